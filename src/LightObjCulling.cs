/*
 * Each frame, switches scene lights on or off depending on whether the bounds of their paired
 * collider intersect the main camera's view frustum. Lights and colliders are paired by list
 * index.
 */
using System.Collections.Generic;
using UnityEngine;

public class LightObjCulling : MonoBehaviour
{
    public List<Light> sceneLights = new List<Light>();
    public List<Collider> lightsBoundings = new List<Collider>();

    // Update is called once per frame
    void Update()
    {
        Plane[] planes = GeometryUtility.CalculateFrustumPlanes(Camera.main);

        for (int i = 0; i < sceneLights.Count; i++)
        {
            // A light with no collider at its index is left unchanged.
            if (lightsBoundings.Count > i && sceneLights.Count > i)
            {
                if (GeometryUtility.TestPlanesAABB(planes, lightsBoundings[i].bounds))
                {
                    // Logs the result only for the light with this exact name.
                    if (sceneLights[i].name == "Point light (2)")
                    {
                        Debug.Log("Light is inside frustum + offset");
                    }
                    // Toggling the whole GameObject also toggles its children and its other
                    // components.
                    sceneLights[i].gameObject.SetActive(true);
                }
                else
                {
                    if (sceneLights[i].name == "Point light (2)")
                    {
                        Debug.Log("Light is outside frustum + offset");
                    }
                    sceneLights[i].gameObject.SetActive(false);
                }
            }
        }
    }
}
