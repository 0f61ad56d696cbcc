/*
 * Drives one color or texture property of a material, named by VariableName. Start can first write
 * _EmissionColor into it and then caches the resulting color. Update can rewrite that color and
 * assign MyTexture every frame, and the fade methods animate only the cached color's alpha.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SetMaterial : MonoBehaviour
{
    public string VariableName;
    public Material mat;
    public bool SetStartingColor;
    public bool SetTexure;
    public Texture2D MyTexture;

    public Color _EmissionColor = Color.white;
    public bool OnUpdate = true;

    private Color m_StaringColor;
    private Color m_CurrentColor;


    // Start is called before the first frame update
    void Start()
    {
        if (SetStartingColor)
        {
            mat.SetColor(VariableName, _EmissionColor);
        }

        m_StaringColor = mat.GetColor(VariableName);
        // Fades start from this cached copy, so color changes made to the material elsewhere after
        // Start are not picked up.
        m_CurrentColor = mat.GetColor(VariableName);
    }

    // Update is called once per frame
    void Update()
    {
        if (OnUpdate)
        {
            mat.SetColor(VariableName, _EmissionColor);
        }

        if (SetTexure)
        {
            mat.SetTexture(VariableName, MyTexture);
        }
    }


    public void AlphaFadeIn(float speed)
    {
        // Stopping first keeps a fade in and a fade out from running together; the new fade
        // continues from whatever alpha the last one reached.
        StopAllCoroutines();
        StartCoroutine(AlphaFadeInCR(speed));
    }

    public void AlphaFadeOut(float speed)
    {
        StopAllCoroutines();
        StartCoroutine(AlphaFadeOutCR(speed));
    }

    IEnumerator AlphaFadeInCR(float speed)
    {
        while(m_CurrentColor.a < 1)
        {
            // Alpha grows by speed per second: at speed 2 and 60 fps each frame adds about 0.033,
            // so going from 0 to 1 takes about half a second.
            m_CurrentColor.a += Time.deltaTime * speed;
            if(m_CurrentColor.a > 1)
            {
                m_CurrentColor.a = 1;
            }
            mat.SetColor(VariableName, m_CurrentColor);
            yield return null;
        }
    }

    IEnumerator AlphaFadeOutCR(float speed)
    {
        while (m_CurrentColor.a > 0)
        {
            m_CurrentColor.a -= Time.deltaTime * speed;
            if (m_CurrentColor.a < 0)
            {
                m_CurrentColor.a = 0;
            }
            mat.SetColor(VariableName, m_CurrentColor);
            yield return null;
        }
    }
}
