/*
 * Shows a Japanese caption for the menu button that is currently selected, but only while the game
 * language setting is Japanese. Each frame, Update compares the EventSystem's selection with the
 * one it saw on the previous frame and rewrites the Text only when the selection has changed;
 * known button names map to fixed captions, and every other name clears the text.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class MainMenuJapaneseTranslation : MonoBehaviour
{
    private GameManagerScript gameManager;
    private EventSystem es;
    private GameObject lastSelectedObj;
    private Text text;
    private static Dictionary<string, int> wp;

    /// <summary>
    /// References are looked up only once, so an EventSystem and a GameManagerScript must already
    /// exist when this awakes; because lastSelectedObj starts as the current selection, nothing is
    /// written until the selection first moves.
    /// </summary>
    private void Awake()
    {
        text = GetComponent<Text>();
        es = FindObjectOfType<EventSystem>();
        gameManager = FindObjectOfType<GameManagerScript>();
        lastSelectedObj = es.currentSelectedGameObject;
    }

    private void Update()
    {
        // For any other language, Update returns before lastSelectedObj is refreshed, so the text
        // keeps whatever it last held.
        if (gameManager.CurrentGameSettings.CurrentLanguage != "日本語") 
            return;

        // A change to a null selection leaves the caption as it is; only moving to a different
        // object triggers a rewrite.
        if (es.currentSelectedGameObject != lastSelectedObj && es.currentSelectedGameObject != null)
        {
            switch (es.currentSelectedGameObject.name)
            {
                case "Resume":
                    text.text = string.Empty;
                    break;
                
                case "NewGame":
                    text.text = "はじめて";
                    break;
                
                case "Diary":
                    text.text = "日記";
                    break;
                
                case "Settings":
                    text.text = "設定";
                    break;
                
                case "Extras":
                    text.text = string.Empty;
                    break;
                
                case "Quit":
                    text.text = "おわり";
                    break;
                
                case "Empty":
                    text.text = string.Empty;
                    break;

                case "Language":
                    text.text = "言語";
                    break;
               
                case "Brightness":
                    text.text = string.Empty;
                    break;
               
                case "Audio":
                    text.text = string.Empty;
                    break;
                    
                case "Controls":
                    text.text = string.Empty;
                    break;
                    
                case "Collectibles":
                    text.text = string.Empty;
                    break;
                    
                case "Credits":
                    text.text = string.Empty;
                    break;
                    
                default:
                    text.text = string.Empty;
                    break;
            }
        }

        lastSelectedObj = es.currentSelectedGameObject;
    }
}
