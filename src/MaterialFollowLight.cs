using UnityEngine;

/// <summary>
/// Enables a object emission follow the light intensity
/// </summary>
public class MaterialFollowLight : MonoBehaviour
{
    public Light MyLight;

    private Material m_Material;
    private Color m_Color;
    private Color m_MaxColor;


    // Start is called before the first frame update
    void Start()
    {
        // Using .material gives this renderer its own copy, so other objects that share the
        // material are not changed.
        m_Material = GetComponent<Renderer>().material;

        // The starting emission is the ceiling. Only its red channel is compared with the
        // intensity, so a max of (2,1,1) with intensity 1.5 gives grey 1.5.
        m_MaxColor = m_Material.GetColor("_EmissionColor");
    }

    // Update is called once per frame
    void Update()
    {
        //If we go over the MaxColor we dont get any light from the renderer, so we cap it
        m_Color = MyLight.intensity >= m_MaxColor.r ? m_MaxColor : new Color(MyLight.intensity, MyLight.intensity, MyLight.intensity);

        m_Material.SetColor("_EmissionColor", m_Color);
    }
}
