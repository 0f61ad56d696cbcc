/*
 * Fills the graphics settings labels. The quality level name is translated into the current
 * language and drawn with that language's font and size. One frame later the labels get the screen
 * resolution and vSync count. The labels refresh on every enable, and UpdateLevelText can be
 * called again after a setting changes.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class GraphicsSettingsController : MonoBehaviour
{
    public Text currentLevelText;
    public Text currentResText;
    public Text currentVSyncText;

    public TranslationsSettings TranslationSettingsAsset;
    
    private int previousLevel = -1;

    void Awake()
    {
    }

    private void Start()
    {

    }

    void OnEnable()
    {
        UpdateLevelText();
    }

    public void UpdateLevelText()
    {
        int currentQualityLevel = QualitySettings.GetQualityLevel();
        // Position of the current language in languageNames, used to pick the font and size; a
        // language missing from the list gives -1, and the fonts lookup then throws.
        int langIndex = this.TranslationSettingsAsset.languageNames.FindIndex(x => x == GameManagerScript.Instant.CurrentGameSettings.CurrentLanguage);
        // Only quality levels 0 to 3 have a label; any other level keeps the previous text but
        // still gets the font.
        switch (currentQualityLevel)
        {
            case 0:
                this.currentLevelText.text = this.TranslationSettingsAsset.GetTranslatedValue(GameManagerScript.Instant.CurrentGameSettings.CurrentLanguage, "Low");
                break;
            case 1:
                this.currentLevelText.text = this.TranslationSettingsAsset.GetTranslatedValue(GameManagerScript.Instant.CurrentGameSettings.CurrentLanguage, "Medium");
                break;
            case 2:
                this.currentLevelText.text = this.TranslationSettingsAsset.GetTranslatedValue(GameManagerScript.Instant.CurrentGameSettings.CurrentLanguage, "Good");
                break;
            case 3:
                this.currentLevelText.text = this.TranslationSettingsAsset.GetTranslatedValue(GameManagerScript.Instant.CurrentGameSettings.CurrentLanguage, "Best");
                break;
        }
        this.currentLevelText.font = this.TranslationSettingsAsset.fonts[langIndex];
        this.currentLevelText.fontSize = this.TranslationSettingsAsset.fontSizes[langIndex];
        this.previousLevel = currentQualityLevel;
        this.StartCoroutine(this.UpdateResolutionTextAfterEndOfFrame());
    }

    private IEnumerator UpdateResolutionTextAfterEndOfFrame()
    {
        // Waits one frame before reading the screen size, so the resolution text is written after
        // the current frame.
        yield return null;
        this.currentResText.text = Screen.width.ToString() + "x" + Screen.height.ToString();
        this.currentVSyncText.text = QualitySettings.vSyncCount.ToString();
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
