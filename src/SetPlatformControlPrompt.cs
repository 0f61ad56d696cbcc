/*
 * Shows the button prompt sprite for the current controller type on this object's UI Image,
 * SpriteRenderer, or both. SwitchControlImage takes the first platforms entry whose Controller
 * equals InputManager.CurrentControllerType. It uses that entry's Japanese sprite when the game
 * language is 日本語 and such a sprite is set, then records the controller type and language it used.
 * Update calls it again whenever either of those differs.
 */
using UnityEngine;
using UnityEngine.UI;

public class SetPlatformControlPrompt : MonoBehaviour
{
    public ControlImage[] platforms;

    public Color SelectedColor = Color.white;

    public Color DeselectedColor = Color.gray;

    private Image targetImage;

    private SpriteRenderer targetSpriteRenderer;

    private InputManager.ControllerTypes LastControllerType;

    private string LastLanguage = string.Empty;

    void Awake()
    {
        // Either component may be absent, and SwitchControlImage and Deselected update whichever
        // one exists.
        targetImage = GetComponent<Image>();
        targetSpriteRenderer = GetComponent<SpriteRenderer>();
        SwitchControlImage();
    }

    public void SwitchControlImage()
    {
        for (int i = 0; i < platforms.Length; ++i)
        {
            if (platforms[i].Controller == InputManager.CurrentControllerType)
            {
                if (targetImage != null)
                {
                    if (GameManagerScript.Instant.CurrentGameSettings.CurrentLanguage == "日本語" && platforms[i].RelatedSpriteJapanese != null)
                    {
                        targetImage.sprite = platforms[i].RelatedSpriteJapanese;
                    }
                    else
                    {
                        targetImage.sprite = platforms[i].RelatedSprite;
                    }
                }
                if (targetSpriteRenderer != null)
                {
                    if (GameManagerScript.Instant.CurrentGameSettings.CurrentLanguage == "日本語" && platforms[i].RelatedSpriteJapanese != null)
                    {
                        targetSpriteRenderer.sprite = platforms[i].RelatedSpriteJapanese;
                    }
                    else
                    {
                        targetSpriteRenderer.sprite = platforms[i].RelatedSprite;
                    }
                }
                LastControllerType = InputManager.CurrentControllerType;
                LastLanguage = GameManagerScript.Instant.CurrentGameSettings.CurrentLanguage;
                return;
            }
        }
        // With no matching entry, the last entry's default sprite is shown but the recorded type
        // and language are not updated. Update may then repeat this search and error log every
        // frame until a match appears.
        Debug.LogError("No image assigned for current controller type");
        if (targetImage != null)
        {
            targetImage.sprite = platforms[platforms.Length - 1].RelatedSprite;
        }
        if (targetSpriteRenderer != null)
        {
            targetSpriteRenderer.sprite = platforms[platforms.Length - 1].RelatedSprite;
        }
    }

    public void Selected()
    {
        // Tints only the UI Image, so an Image must be on this object.
        targetImage.color = SelectedColor;
    }

    public void Deselected()
    {
        if (targetImage != null)
        {
            targetImage.color = DeselectedColor;
        }
        if (targetSpriteRenderer != null)
        {
            targetSpriteRenderer.color = DeselectedColor;
        }
    }

    public void Update()
    {
        // Checked every frame, so GameManagerScript.Instant and its CurrentGameSettings must exist
        // while this object is active.
        if (LastControllerType != InputManager.CurrentControllerType || LastLanguage != GameManagerScript.Instant.CurrentGameSettings.CurrentLanguage)
        {
            SwitchControlImage();
        }
    }

}
