/*
 * Scrolls the texture offset of the renderer's first material and fades that material's colour
 * alpha toward a target value. Start writes StartOffset to both the main and emission maps and
 * reads the current alpha as the target, so no fade happens until HideBackground or ShowBackground
 * changes the target. Each Update moves the main texture offset by MovementSpeed and steps the
 * alpha toward the target.
 */
using UnityEngine;

[RequireComponent(typeof(MeshRenderer))]
public class AnimatedBackground : MonoBehaviour
{
    public float ColorFadeSpeed = 1.0f;

    public Vector2 MovementSpeed;
    public Vector2 StartOffset;
    public Vector2 MaxOffset;

    private MeshRenderer Renderer;
    private int MainTexID;
    private int EmissionTexID;
    private int MainColorID;

    private float TargetAlpha = 1.0f;

    /// <summary>
    /// Keeps each StartOffset axis strictly inside (-1, 1). For example, 1.2 becomes 0.9 and -1
    /// becomes -0.9.
    /// </summary>
    private void OnValidate()
    {
        if (StartOffset.x >= 1)
        {
            StartOffset.x = 0.9f;
        }
        if (StartOffset.x <= -1)
        {
            StartOffset.x = -0.9f;
        }
        if(StartOffset.y >= 1)
        {
            StartOffset.y = 0.9f;
        }
        if (StartOffset.y <= -1)
        {
            StartOffset.y = -0.9f;
        }
    }

    private void Start()
    {
        Renderer = GetComponent<MeshRenderer>();
        MainTexID = Shader.PropertyToID("_MainTex");
        EmissionTexID = Shader.PropertyToID("_EmissionMap");
        MainColorID = Shader.PropertyToID("_Color");
        // Renderer.materials returns this renderer's own material instances, so offset and colour
        // changes stay on this object and do not reach the shared asset.
        Renderer.materials[0].SetTextureOffset(MainTexID, StartOffset);
        Renderer.materials[0].SetTextureOffset(EmissionTexID, StartOffset);
        TargetAlpha = Renderer.materials[0].GetColor(MainColorID).a;
    }

    public void HideBackground()
    {
        TargetAlpha = 0.0f;
    }

    public void ShowBackground()
    {
        TargetAlpha = 1.0f;
    }

    /// <summary>
    /// Sets the alpha directly, clamped to 0..1, and leaves TargetAlpha as it is, so Update fades
    /// it back. With TargetAlpha 1, setting 0.2 climbs again by ColorFadeSpeed per second.
    /// </summary>
    public void SetMainColorAlpha(float value)
    {
        value = Mathf.Clamp(value, 0, 1);
        Color MainColor = Renderer.materials[0].GetColor(MainColorID);
        MainColor.a = value;
        Renderer.materials[0].SetColor(MainColorID, MainColor);
    }

    private void Update()
    {
        Vector2 TextureOffset = Renderer.materials[0].GetTextureOffset(MainTexID);
        Vector2 EmissionOffset = Renderer.materials[0].GetTextureOffset(EmissionTexID);
        TextureOffset.x += MovementSpeed.x * Time.deltaTime;
        TextureOffset.y += MovementSpeed.y * Time.deltaTime;
        // An axis that passes its limit in the direction of travel is mirrored, not reset. With
        // MaxOffset.x 0.5 and a positive speed, 0.52 becomes -0.52 and keeps rising. A zero speed
        // on an axis skips both checks.
        if (MovementSpeed.x > 0 && TextureOffset.x >= MaxOffset.x)
        {
            TextureOffset.x *= -1;
        }
        if (MovementSpeed.x < 0 && TextureOffset.x <= MaxOffset.x * -1)
        {
            TextureOffset.x *= -1;
        }
        if (MovementSpeed.y > 0 && TextureOffset.y >= MaxOffset.y)
        {
            TextureOffset.y *= -1;
        }
        if (MovementSpeed.y < 0 && TextureOffset.y <= MaxOffset.y * -1)
        {
            TextureOffset.y *= -1;
        }
        Renderer.materials[0].SetTextureOffset(MainTexID, TextureOffset);
        Renderer.materials[0].SetTextureOffset(EmissionTexID, EmissionOffset);

        Color MainColor = Renderer.materials[0].GetColor(MainColorID);
        // The alpha moves by ColorFadeSpeed per second in whichever direction reaches TargetAlpha.
        // Nothing happens when it already equals the target.
        if (MainColor.a > TargetAlpha)
        {
            MainColor.a -= ColorFadeSpeed * Time.deltaTime;
        }
        if (MainColor.a < TargetAlpha)
        {
            MainColor.a += ColorFadeSpeed * Time.deltaTime;
        }
        Renderer.materials[0].SetColor(MainColorID, MainColor);
    }
}
