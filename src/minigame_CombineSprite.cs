using UnityEngine;

public class minigame_CombineSprite : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        
    }

    /// <summary>
    /// Joins the two sprites' regions of their textures end to end in one pixel array. The new
    /// texture is as wide as the wider sprite and as tall as both sprites together.
    /// </summary>
    public static Texture2D CombineSpritesAsTexture(Sprite a, Sprite b)
    {
        int aWidth = (int)a.rect.width, aHeight = (int)a.rect.height;
        int bWidth = (int)b.rect.width, bHeight = (int)b.rect.height;
        // Width is the wider of the two sprites and height is the sum of both. Example: two
        // 16x16 sprites give a 16x32 texture of 512 pixels.
        Texture2D combinedSpritesTexture = new Texture2D(Mathf.Max(aWidth, bWidth), aHeight + bHeight);
        Debug.Log("Create texture of size " + combinedSpritesTexture.width + " x " + combinedSpritesTexture.height);

        Color[] cSpriteAPixels = a.texture.GetPixels((int)a.rect.x, (int)a.rect.y, aWidth, aHeight);
        Debug.Log("Sprite a size/pixels: " + aWidth + " x " + aHeight + " / " + cSpriteAPixels.Length);
        Color[] cSpriteBPixels = b.texture.GetPixels((int)b.rect.x, (int)b.rect.y, bWidth, bHeight);
        Debug.Log("Sprite b size/pixels: " + bWidth + " x " + bHeight + " / " + cSpriteBPixels.Length);
        // The array length must match the texture's width times height, or SetPixels fails. Rows
        // of the narrower sprite are padded with clear pixels.
        Color[] finalPixels = new Color[combinedSpritesTexture.width * combinedSpritesTexture.height];
        Debug.Log("Pixels: " + finalPixels.Length);

        int pos = 0;
        for (int i = 0; i < cSpriteAPixels.Length; i++)
        {
            pos = (i / aWidth) * combinedSpritesTexture.width + i % aWidth;
            finalPixels[pos] = cSpriteAPixels[i];
        }
        for (int i = 0; i < cSpriteBPixels.Length; i++)
        {
            pos = (aHeight + i / bWidth) * combinedSpritesTexture.width + i % bWidth;
            finalPixels[pos] = cSpriteBPixels[i];
        }

        // GetPixels and SetPixels need textures readable from the CPU, and Apply uploads the
        // result to the GPU.
        combinedSpritesTexture.SetPixels(finalPixels);
        combinedSpritesTexture.Apply();

        return combinedSpritesTexture;
    }

    public static Sprite CombineSpritesAsSprite(Sprite a, Sprite b)
    {
        Texture2D combinedSpritesTexture = CombineSpritesAsTexture(a, b);
        // The sprite covers the whole combined texture, with its pivot at the center.
        Sprite combinedSprites = Sprite.Create(combinedSpritesTexture, new Rect(0f, 0f, (float)combinedSpritesTexture.width, (float)combinedSpritesTexture.height), new Vector2(0.5f, 0.5f));

        return combinedSprites;
    }
}
