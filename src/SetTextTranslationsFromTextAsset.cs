using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;


/// <summary>
/// Picks the label text, font and font size for the current language and refreshes when the
/// language changes.
/// </summary>
public class SetTextTranslationsFromTextAsset : MonoBehaviour {
	public string EnglishValue = "New Game"; // value in the component, for english language.
	public bool UsePlatformDependentValues;	// if use platform dependent values. You can use if English value is depended on a specific platform ( Like 'Press X to exit' for PC and 'Press O to exit' for PS4 )
	public List<string> ControllerDependentEnglishValues; // value in the component, for english language.
	public List<InputManager.ControllerTypes> ControllersForEnglishValues; // for which controller this english value is

	// text for non-english languages comes from language-specific files, pointed by the TranslationsAsset
	// a text asset is a simple text file, that contains all key-value items. Each item has the value in each of the supported language
	public TranslationsSettings TranslationsSettingsAsset; // a text asset ( a simple test document ) that contains all values with all language specifics

	private SetTextLanguage TranslationsComponent; // compoent with a reference to a textasset

	private GameSettings gameSet;
	private Text textToSet; // local reference to the text component that must translated
	string LastLanguage;

	public bool OwnTextSizes;
	public List<int> FontSizes; // local font sizes per language, if OwnTextSizes is on

	/// <summary>
	/// Settings are read only when a GameManagerScript exists in the scene; otherwise gameSet stays
	/// null and the text is never translated.
	/// </summary>
	void Start () {
        if (FindObjectOfType<GameManagerScript>() != null) {
            if (GameManagerScript.Instant == null) {
                gameSet = Title.Instance.CurrentGameSettings;
            } else {
                gameSet = GameManagerScript.Instant.CurrentGameSettings;
            }
            LastLanguage = gameSet.CurrentLanguage;
        }
        textToSet = GetComponent<Text>();

        SwitchLanguageText();
	}
    // method that gets the english value depending on the controller
	string getControllerDependentEnglishValue()
    {
        // The two lists are matched by index; the first entry for the current controller wins,
        // otherwise the plain English value is used.
        for (int i = 0; i < ControllersForEnglishValues.Count; i++)
        {
            if (ControllersForEnglishValues[i] == InputManager.CurrentControllerType)
                return ControllerDependentEnglishValues[i];
        }
        
        return EnglishValue;
    }

	// the main function, which is a key of the whole system!
	// based on the game settings, and the TranslationsAsset, sees which value correponds to the current language

    public void SwitchLanguageText()
    {
        // A disabled component keeps its current text.
        if (gameSet == null || !this.enabled)
        {
            return;
        }

        string value = UsePlatformDependentValues ? getControllerDependentEnglishValue() : EnglishValue;
        // Font and font size lists are indexed in the same order as languageNames; an unknown
        // language gives -1 and the indexing fails.
        int index = TranslationsSettingsAsset.languageNames.FindIndex((lang) => lang == gameSet.CurrentLanguage);
        textToSet.text = TranslationsSettingsAsset.GetTranslatedValue(TranslationsSettingsAsset.languageNames[index], value);
        textToSet.font = TranslationsSettingsAsset.fonts[index];
        textToSet.fontSize = OwnTextSizes ? FontSizes[index] : TranslationsSettingsAsset.fontSizes[index];
    }

	void Update()
	{
		// Polls every frame because nothing notifies this component of a language change.
		if(gameSet != null && gameSet.CurrentLanguage != LastLanguage)
		{
			Debug.Log("Language has been switched, object " + this.name + "updating to " + gameSet.CurrentLanguage);
			SwitchLanguageText();
			LastLanguage = gameSet.CurrentLanguage;
		}
	}
}
