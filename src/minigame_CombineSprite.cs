using UnityEngine;

public class minigame_CombineSprite : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        
    }

    /// <summary>
    /// Joins the two sprites' whole backing textures end to end in one pixel array. The new
    /// texture is as wide as the wider texture and as tall as both textures together.
    /// </summary>
    public static Texture2D CombineSpritesAsTexture(Sprite a, Sprite b)
    {
        // Width is the wider of the two textures and height is the sum of both. Example: two
        // 16x16 textures give a 16x32 texture of 512 pixels.
        Texture2D combinedSpritesTexture = new Texture2D(Mathf.Max(a.texture.width, b.texture.width), a.texture.height + b.texture.height);
        Debug.Log("Create texture of size " + combinedSpritesTexture.width + " x " + combinedSpritesTexture.height);

        Color[] cSpriteAPixels = a.texture.GetPixels();
        Debug.Log("Sprite a size/pixels: " + a.texture.width + " x " + a.texture.height + " / " + a.texture.GetPixels().Length);
        Color[] cSpriteBPixels = b.texture.GetPixels();
        Debug.Log("Sprite b size/pixels: " + b.texture.width + " x " + b.texture.height + " / " + b.texture.GetPixels().Length);
        // The array length must match the texture's width times height, or SetPixels fails. Rows
        // of the narrower texture are padded with clear pixels.
        Color[] finalPixels = new Color[combinedSpritesTexture.width * combinedSpritesTexture.height];
        Debug.Log("Pixels: " + finalPixels.Length);

        int pos = 0;
        for (int i = 0; i < cSpriteAPixels.Length; i++)
        {
            pos = (i / a.texture.width) * combinedSpritesTexture.width + i % a.texture.width;
            finalPixels[pos] = cSpriteAPixels[i];
        }
        for (int i = 0; i < cSpriteBPixels.Length; i++)
        {
            pos = (a.texture.height + i / b.texture.width) * combinedSpritesTexture.width + i % b.texture.width;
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
