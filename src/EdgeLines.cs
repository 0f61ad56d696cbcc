/*
 * Runs the camera's rendered image through an edge-detection material each frame. The material is
 * built once in Start from a shader found by name, and every OnRenderImage pushes the threshold,
 * colour and edge size before blitting source to destination.
 */
using UnityEngine;

[ExecuteInEditMode]
public class EdgeLines : MonoBehaviour
{
    public float Threshold = 0.01f;
    public Color LinesColor;
    public float EdgeSize = 0.75f;

    private Material EdgeMat;
    private Shader EdgeLinesShader;
    private Texture2D Tex;

    private void Start()
    {
        EdgeLinesShader = Shader.Find("Hidden/EdgeDetectionShader");
        EdgeMat = new Material(EdgeLinesShader);
    }

    /// <summary>
    /// Parameters are set every frame, so inspector changes show up at once; Start must have run
    /// first or EdgeMat is null.
    /// </summary>
    private void OnRenderImage(RenderTexture source, RenderTexture destination)
    {
        EdgeMat.SetTexture("_MainTex", source);
        EdgeMat.SetFloat("_Threshold", Threshold);
        EdgeMat.SetColor("_EdgeColor", LinesColor);
        EdgeMat.SetFloat("EdgeSize", EdgeSize);
        Graphics.Blit(source, destination, EdgeMat);
    }


}
