/*
 * Hides a block's glow when the scene starts. On ShowBlock it raises the block one unit over about
 * a second while fading its colour alpha to 1 and its emission from black back to the saved
 * colour. At the end it switches the material to opaque Standard-shader settings, moves the object
 * to layer 9 and enables its BoxCollider.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class FinalBlockEvent : MonoBehaviour
{
    public float Speed = 1.0f;
    public AudioTriggerSystem AppearSound;
    private Color TargetEmissionColor;

    private void Start()
    {
        // The emission colour set on the material is saved as the fade target before it is
        // blackened.
        TargetEmissionColor = GetComponent<Renderer>().materials[0].GetColor("_EmissionColor");
        GetComponent<Renderer>().materials[0].SetColor("_EmissionColor", new Color(0, 0, 0));
    }

    public void ShowBlock()
    {
        StartCoroutine(Show());
    }

    private IEnumerator Show()
    {
        float progress = 0.0f;
        Renderer blockRenderer = GetComponent<Renderer>();
        Material blockMaterial = blockRenderer.materials[0];

        Color startColor = blockMaterial.GetColor("_Color");
        Color startEmissionColor = new Color(0, 0, 0);
        Color targetColor = startColor;
        targetColor.a = 1;

        Vector3 startPosition = transform.position;
        Vector3 targetPosition = startPosition;
        targetPosition.y += 1;
        while(progress < 1.0f)
        {
            transform.position = Vector3.Slerp(startPosition, targetPosition, progress);
            blockMaterial.SetColor("_Color", Color.Lerp(startColor, targetColor, progress));
            blockMaterial.SetColor("_EmissionColor", Color.Lerp(startEmissionColor, TargetEmissionColor, progress));
            // progress grows by frame time, so the fade lasts about one second at any frame rate.
            // The loop can stop just short of 1, which is why the final colour and position are
            // written after it.
            progress += Time.deltaTime;
            yield return null;
        }
        blockMaterial.SetColor("_Color", targetColor);
        transform.position = targetPosition;
        blockRenderer.gameObject.layer = 9;
        // These values match the Standard shader's opaque render mode. A renderQueue of -1 returns
        // the material to the shader's own queue.
        blockMaterial.SetFloat("_Mode", 0);
        blockMaterial.SetInt("_SrcBlend", (int)UnityEngine.Rendering.BlendMode.One);
        blockMaterial.SetInt("_DstBlend", (int)UnityEngine.Rendering.BlendMode.Zero);
        blockMaterial.SetInt("_ZWrite", 1);
        blockMaterial.DisableKeyword("_ALPHATEST_ON");
        blockMaterial.DisableKeyword("_ALPHABLEND_ON");
        blockMaterial.DisableKeyword("_ALPHAPREMULTIPLY_ON");
        blockMaterial.renderQueue = -1;
        blockMaterial.SetOverrideTag("RenderType", "Opaque");
        GetComponent<BoxCollider>().enabled = true;
    }
}
