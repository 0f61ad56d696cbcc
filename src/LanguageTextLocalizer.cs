/*
 * Serializable records for the Inspector that pair a language name or controller type with the
 * text, font, size, sprites or UnityEvent to use for it; none of them holds any logic.
 */
using UnityEngine;
using UnityEngine.UI;

[System.Serializable]
public class Language
{
    public string LanguageName;
    [TextArea]
    public string RelatedText;
    public Font RelatedFont;
    public int RelatedSize;
}
[System.Serializable]
public class LanguageImage
{
    public string LanguageName;
    public Sprite RelatedSprite;
}
[System.Serializable]
public class ControlImage
{
    public InputManager.ControllerTypes Controller;
    public Sprite RelatedSprite;
    public Sprite RelatedSpriteJapanese;
}
[System.Serializable]
public class ControlEvent
{
    public InputManager.ControllerTypes Controller;
    public UnityEngine.Events.UnityEvent EventToExecute;
}
