using UnityEngine;

public class SwitchMaterial : MonoBehaviour
{
    /// <summary>
    /// Enables you to switch materials, usefull when implementing ui's
    /// </summary>
    public Material[] MyMaterials;

    public int CurrentMaterial;


    Renderer m_Renderer;

    // Start is called before the first frame update
    void Start()
    {
        m_Renderer = GetComponent<Renderer>();
        m_Renderer.material = MyMaterials[CurrentMaterial];
    }

    /// <summary>
    /// Select a material to use using a integert
    /// </summary>
    /// <param name="pointer"></param>
    public void SetMaterial(int pointer)
    {
        // An index past the end logs and leaves the material unchanged. CurrentMaterial is not
        // updated here, so SetNextMaterial carries on from its own index.
        if (pointer >= MyMaterials.Length)
        {
            Debug.LogError("Out of range! " + name, gameObject);
            return;
        }

        m_Renderer.material = MyMaterials[pointer];
    }

    /// <summary>
    /// Set next material
    /// </summary>
    public void SetNextMaterial()
    {
        CurrentMaterial++;

        // Wraps back to the first material, so with three materials the index runs 0, 1, 2, 0.
        if (CurrentMaterial >= MyMaterials.Length)
        {
            CurrentMaterial = 0;
        }

        m_Renderer.material = MyMaterials[CurrentMaterial];
    }
}
