using UnityEngine;

public class minigame_CombineSprite : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        
    }

    /// <summary>
    /// Joins the two sprites' whole backing textures end to end in one pixel array. The new
    /// texture's size comes from the sprite rects.
    /// </summary>
    public static Texture2D CombineSpritesAsTexture(Sprite a, Sprite b)
    {
        // Width and height are each the sum of the two rects. Example: two 16x16 sprites give a
        // 32x32 texture of 1024 pixels, while their textures give 512 pixels.
        Texture2D combinedSpritesTexture = new Texture2D((int)a.rect.width + (int)b.rect.width, (int)a.rect.height + (int)b.rect.height);
        Debug.Log("Create texture of size " + combinedSpritesTexture.width + " x " + combinedSpritesTexture.height);

        Color[] cSpriteAPixels = a.texture.GetPixels();
        Debug.Log("Sprite a size/pixels: " + a.texture.width + " x " + a.texture.height + " / " + a.texture.GetPixels().Length);
        Color[] cSpriteBPixels = b.texture.GetPixels();
        Debug.Log("Sprite b size/pixels: " + b.texture.width + " x " + b.texture.height + " / " + b.texture.GetPixels().Length);
        // The array length must match the texture's width times height, or SetPixels fails. That
        // only holds when the sizes happen to match up.
        Color[] finalPixels = new Color[cSpriteAPixels.Length + cSpriteBPixels.Length];
        Debug.Log("Pixels: " + finalPixels.Length);

        int pos = 0;
        for (int i = 0; i < cSpriteAPixels.Length; i++)
        {
            finalPixels[pos] = cSpriteAPixels[i];
            pos++;
        }
        for (int i = 0; i < cSpriteBPixels.Length; i++)
        {
            finalPixels[pos] = cSpriteBPixels[i];
            pos++;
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
