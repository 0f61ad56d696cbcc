/*
 * Loads a delimited translation table from a text asset into a dictionary keyed by (language name,
 * first-column text), and looks up translations in it. The header row supplies the language names,
 * and languageNames is rebuilt from it on every generation. Each later row maps every language to
 * its own field. Generation runs lazily from the property getter or from GetTranslatedValue. On
 * any failure the table is marked broken, so lookups return the untranslated input.
 */
using UnityEngine;
using System.Collections.Generic;

[CreateAssetMenu]
[System.Serializable]
public class TranslationsSettings : ScriptableObject {

    [Tooltip("The name of the languages on the CSV file.")]
    public List<string> languageNames;

    [Tooltip("The size each language should use - Preferably smaller than input value, but leave at 0 to keep default size.")]
    public List<int> fontSizes;

    [Tooltip("The font each language should use - Preferably a TTF font.")]
    public List<Font> fonts;

    public TextAsset CSVFile;

    [Tooltip("Character used to split the fields. Default is ';'.")]
    public char FieldSplitChar = ';';

#region Dictionary translationsWithEnglishTextKey
    /// <summary>
    /// Example: header "English;French" and row "Hello;Bonjour" give (English, Hello) -&gt; Hello
    /// and (French, Hello) -&gt; Bonjour, so the first column is both a key and a value.
    /// </summary>
    Dictionary<KeyValuePair<string, string>, string> translationsWithEnglishTextKey;

    public Dictionary<KeyValuePair<string, string>, string> TranslationsWithEnglishTextKey
    {
        get
        {
            if (this.dictionaryGenerated == false || this.translationsWithEnglishTextKey == null)
            {
                GenerateDictionary();
            }
            return this.translationsWithEnglishTextKey;
        }
    }
#endregion

    /// <summary>
    /// A failed generation does not change this flag, so after a first failure every later lookup
    /// tries generating again.
    /// </summary>
    [ReadOnly]
    public bool dictionaryGenerated;
    private bool dictionaryBroken;


    void Awake()
    {
        this.dictionaryGenerated = false;
        this.dictionaryBroken = false;
    }

    public void GenerateDictionary()
    {
        string debugStatus = string.Empty;
        try
        {
            // Rows are separated by "\r\n" or by bare "\n".
            string[] lines = this.CSVFile.text.Split(new string[] { "\r\n", "\n" }, System.StringSplitOptions.None);

            // Clearing first makes the Count check always true, so the header row always replaces
            // the list.
            this.languageNames.Clear();
            if (this.languageNames.Count == 0)
            {
                // Splitting is plain, with no quoting, so a field containing FieldSplitChar
                // becomes two fields.
                string[] catNames = lines[0].Split(new char[] { FieldSplitChar });
                foreach (string cat in catNames)
                {
                    this.languageNames.Add(cat);
                    debugStatus = "Adding language name: " + cat;
                }
            }

            if (this.translationsWithEnglishTextKey != null)
            {
                this.translationsWithEnglishTextKey.Clear();
            } else
            {
                this.translationsWithEnglishTextKey = new Dictionary<KeyValuePair<string, string>, string>();
            }

            string[] wordsLine = null;

            //Starts at 1 to skip the category names.
            for (int i = 1; i < lines.Length; i++)
            {
                if (lines[i].Length == 0)
                    continue;
                wordsLine = lines[i].Split(new char[] { FieldSplitChar });
                debugStatus = "Current line has " + wordsLine.Length + " elements.";
                // Every row needs at least as many fields as the header. A shorter non-empty row
                // throws and marks the dictionary broken.
                for (int j = 0; j < this.languageNames.Count; j++)
                {
                    debugStatus = "Element " + j + ": " + wordsLine[j];
                    // Add throws on a repeated first-column value, which marks the whole
                    // dictionary broken. Fields past the header's count are ignored. A failure
                    // part-way through leaves the entries added so far in place.
                    this.translationsWithEnglishTextKey.Add(new KeyValuePair<string, string>(this.languageNames[j], wordsLine[0]), wordsLine[j]);
                }
            }

            this.dictionaryGenerated = true;
            this.dictionaryBroken = false;
        }
        catch (System.Exception e)
        {
            this.dictionaryBroken = true;
            Debug.LogError("Couldn't create translations dictionary! Please check the relevant files. Meanwhile Defaulting to English. Exception Text: " + e);
            Debug.LogError("Debug string: " + debugStatus);
        }
    }





    public string GetTranslatedValue(string language, string englishValue)
    {
        bool ERROR = false;
        if(language == null)
        {
            Debug.LogError("Language is null!");
            ERROR = true;
        }
        if(englishValue == null)
        {
            Debug.LogError("EnglishValue is null!");
            ERROR = true;
        }

        // A null argument returns null rather than the input.
        if (ERROR)
            return null;
        
        if (this.dictionaryGenerated == false || this.translationsWithEnglishTextKey == null)
            GenerateDictionary();

        try
        {
            if (this.dictionaryBroken == true)
                return englishValue;

            else
                return this.translationsWithEnglishTextKey[new KeyValuePair<string, string>(language, englishValue)];
        }

        catch (System.Exception e)
        {
            // A language and text pair missing from the table lands here and returns the input
            // unchanged.
            Debug.LogError("Couldn't find word " + englishValue + " in the dictionary. Defaulting to english value. " + e);
            return englishValue;
        }
    }
}
