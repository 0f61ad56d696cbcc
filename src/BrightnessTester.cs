/*
 * Blacks out the scene's ambient lighting while this component is enabled and restores it when the
 * component is disabled. The first child of MainMenuBGParent is hidden for the same period.
 * OnEnable saves the four ambient settings into fields, and OnDisable writes them back, so
 * OnDisable relies on an earlier OnEnable.
 */
using UnityEngine;
using UnityEngine.Rendering;

public class BrightnessTester : MonoBehaviour
{
    float storedAmbientIntensity;
    Color storedAmbientColor;
    Color storedAmbientSkyColor;
    AmbientMode storedAmbientMode;

    void Awake()
    {
    }
    
    void Start()
    {
    }
    
    void Update()
    {
    }

    void OnEnable()
    {
        storedAmbientIntensity = RenderSettings.ambientIntensity;
        storedAmbientColor = RenderSettings.ambientLight;
        storedAmbientSkyColor = RenderSettings.ambientSkyColor;
        storedAmbientMode = RenderSettings.ambientMode;
        GameObject bgfirst = GameObject.Find("MainMenuBGParent");
        if (bgfirst != null)
        {
            bgfirst.transform.GetChild(0).gameObject.SetActive(false);
        }

        // Flat mode with a black colour and zero intensity removes all ambient light, leaving only
        // direct lights to show the scene.
        RenderSettings.ambientIntensity = 0.0f;
        RenderSettings.ambientLight = Color.black;
        RenderSettings.ambientSkyColor = Color.black;
        RenderSettings.ambientMode = AmbientMode.Flat;

    }

    void OnDisable()
    {
        RenderSettings.ambientIntensity = storedAmbientIntensity;
        RenderSettings.ambientLight = storedAmbientColor;
        RenderSettings.ambientSkyColor = storedAmbientSkyColor;
        RenderSettings.ambientMode = storedAmbientMode;
        GameObject bgfirst = GameObject.Find("MainMenuBGParent");
        if (bgfirst != null)
        {
            bgfirst.transform.GetChild(0).gameObject.SetActive(true);
        }

    }


}
