/*
 * Swaps this renderer's main texture or emission color by index from inspector arrays, or scales
 * the current emission color. Awake must run before the other methods, since each of them uses the
 * material fetched there.
 */
using UnityEngine;

public class ChangeShaderProperty : MonoBehaviour
{
    public Texture[] MyTextures;
    Material m_Material;

    public Color[] Colors;

    private void Awake()
    {
        // Reading Renderer.material gives this renderer its own material instance, so these
        // changes do not reach other objects sharing the asset.
        m_Material = GetComponent<Renderer>().material;
    }

    public void ChangeMainTexture(int textureNumber)
    {
        // An index at or past the array end is logged and ignored.
        if (textureNumber >= MyTextures.Length)
        {
            Debug.LogError("JaneDoe: Out of range while changing the main texture!", this);
            return;
        }

        m_Material.mainTexture = MyTextures[textureNumber];
    }

    public void ChangeEmissionColor(int colorNumber)
    {
        if (colorNumber >= Colors.Length)
        {
            Debug.LogError("JaneDoe: Out of range while changing the emission color!", this);
            return;
        }

        m_Material.SetColor("_EmissionColor", Colors[colorNumber]);
    }

    public void ChangeEmissionIntensity(float intensity)
    {
        // Scaling compounds: calling with 2 twice leaves the emission color four times its
        // starting value.
        m_Material.SetColor("_EmissionColor", m_Material.GetColor("_EmissionColor") * intensity);
    }
}
