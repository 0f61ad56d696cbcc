using UnityEngine;

/// <summary>
/// Enables to switch material textures
/// </summary>
[ExecuteInEditMode]
public class TvMovie : MonoBehaviour
{
    public Material mat;
    public Texture2D text;

    private Texture2D lastText;

    // Start is called before the first frame update
    void Start()
    {
        mat.SetTexture("_MainTex", text);
    }

    // Update is called once per frame
    void Update()
    {
        //Check if text is changed
        if(lastText != text)
        {
            mat.SetTexture("_MainTex", text);
            mat.SetTexture("_EmissionMap", text);
        }
        // The material is only rewritten when the field changes. With ExecuteInEditMode this also
        // runs in the editor.
        lastText = text;
    }
}
