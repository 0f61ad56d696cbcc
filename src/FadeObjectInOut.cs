/*
 * Fades every child Renderer's material alpha in or out. A single coroutine, FadeSequence, does
 * the work, and the sign of its argument picks the direction. Original colours are cached on first
 * use, so fades never push alpha above each material's own alpha. FadeIn and FadeOut invoke
 * OnStartFade and stop other coroutines before fading. Start, OnEnable and a trigger hit can also
 * start fades. Once a fade-out finishes, the object is deactivated or its renderers are disabled.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class FadeObjectInOut : MonoBehaviour
{
    //fade delay
    public float FadeDelay;

    //curves
    public AnimationCurve FadeInCurve;
    public AnimationCurve FadeOutCurve;

    //init options
    public bool FadeInOnStart;
    public bool FadeOutOnStart;
    public bool InvisibleOnAwake;

    //special
    public bool FadeInOnEnable;
    public bool FadeOutBeforeDisable;
    public bool DeactivateOnFadeOut;

    //events
    public UnityEvent OnStartFade;

    /// <summary>
    /// When set, the next fade-in starts from alpha 0 instead of the current highest alpha.
    /// </summary>
    bool m_LogInitialFadeSequence;

    /// <summary>
    /// Original colour of each child renderer, captured once and reused as the upper bound for
    /// alpha.
    /// </summary>
    Color[] colors;




    public bool KnifeFade = true;
    public float FadeTime = 0.5f;

    void Awake()
    {
        if (InvisibleOnAwake) Invisible();
    }

    IEnumerator Start()
    {
        yield return new WaitForSeconds(FadeDelay);
        if (FadeInOnStart)
        {
            m_LogInitialFadeSequence = true;
            FadeIn();
        }
        if (FadeOutOnStart) FadeOut(FadeTime);
    }

    /// <summary>
    /// Returns the highest alpha among all child materials, or 0 when there are no renderers.
    /// </summary>
    float MaxAlpha()
    {
        var a = 0f;
        var all = GetComponentsInChildren<Renderer>();
        foreach (var item in all)
        {
            a = Mathf.Max(a, item.material.color.a);
        }
        return a;
    }

    IEnumerator FadeSequence(float fadingOutTime)
    {
        var fadingOut = fadingOutTime < 0;
        // Negative when fading out. FadeTime 0.5 gives -2 per second, so alpha falls from 1 to
        // below 0 in about 0.5 s.
        var fadingOutSpeed = 1.0f/fadingOutTime;
        var rendererObjects = GetComponentsInChildren<Renderer>();


        // The cache is filled only on the first call. Invisible, called in Awake, gets here before
        // alpha is zeroed, so the original alphas are kept.
        if (colors == null)
        {
            colors = new Color[rendererObjects.Length];
            for (int i = 0; i < rendererObjects.Length; i++)
            {
                colors[i] = rendererObjects[i].material.color;
            }
        }
        // Renderers are re-enabled because a finished fade-out may have disabled them.
        for (int i = 0; i < rendererObjects.Length; i++)
        {
            rendererObjects[i].enabled = true;
        }

        var alphaValue = MaxAlpha();

        if (m_LogInitialFadeSequence && !fadingOut)
        {
            alphaValue = 0.0f;
            m_LogInitialFadeSequence = false;
        }

        // Fading out runs until the value falls below 0, and fading in runs until it passes 1.
        while ((alphaValue >= 0.0f && fadingOut) || (alphaValue <= 1.0f && !fadingOut))
        {
            alphaValue += Time.deltaTime * fadingOutSpeed;
            for (int i = 0; i < rendererObjects.Length; i++)
            {
                var c = colors != null ? colors[i] : rendererObjects[i].material.color;
                // The minimum with the cached colour caps each material at its own original alpha.
                c.a = Mathf.Min(c.a, alphaValue);
                c.a = Mathf.Clamp(c.a, 0, 1);
                rendererObjects[i].material.SetColor("_Color", c);
            }
            
            yield return null;
        }

        // The object is deactivated or its renderers are hidden only after a fade-out completes.
        if (fadingOut)
        {
            if (DeactivateOnFadeOut)
            {
                gameObject.SetActive(false);
            }
            else
            {
                for (int i = 0; i < rendererObjects.Length; i++)
                {
                    rendererObjects[i].enabled = false;
                }
            }
        }

        yield return null;
    }

	public void FadeIn()
    {
        FadeIn(FadeTime);
    }

    public void FadeOut()
    {
        FadeOut(FadeTime);
    }

    public void FadeIn(float newFadeTime)
    {
        OnStartFade.Invoke();
        StopAllCoroutines();
        StartCoroutine("FadeSequence", newFadeTime);
    }

    public void FadeOut(float newFadeTime)
    {
        OnStartFade.Invoke();
        StopAllCoroutines();
        StartCoroutine("FadeSequence", -newFadeTime);
    }

    /// <summary>
    /// Unlike FadeIn and FadeOut, this does not stop fades that are already running. OutIn fades in
    /// first and then calls FadeOut.
    /// </summary>
    public void FadeOutIn()
    {
        OnStartFade.Invoke();
        StartCoroutine(OutIn());
    }

    IEnumerator OutIn()
    {
        yield return StartCoroutine("FadeSequence", FadeTime);
        yield return null;
        FadeOut();
    }

    public void FadeInOut()
    {
        OnStartFade.Invoke();
        StartCoroutine(InOut());
    }

    /// <summary>
    /// Fades out, waits a frame, then fades in.
    /// </summary>
    IEnumerator InOut()
    {
        yield return StartCoroutine("FadeSequence", -FadeTime);
        yield return null;
        FadeIn();
    }

    void OnTriggerEnter(Collider other)
    {
        // Only a collider with exactly this name triggers the effect, and only while KnifeFade is
        // true. OnStartFade is not invoked here.
        if (other.name == "v03MA_assets_joint_Knife" && KnifeFade == true)
        {
            StartCoroutine(InOut());
        }
    }

    void OnEnable()
    {
        if (FadeInOnEnable)
        {
            // Clearing the flag makes the fade-in start from the current highest alpha, not from
            // 0.
            m_LogInitialFadeSequence = false;
            StartCoroutine("FadeSequence", FadeTime);
        }
    }

    void OnDisable()
    {
        if (FadeOutBeforeDisable) StartCoroutine("FadeSequence", -FadeTime);
    }

    /// <summary>
    /// Sets every child's alpha to 0 but keeps the renderers enabled. It caches the original
    /// colours first so later fade-ins can restore them.
    /// </summary>
    public void Invisible()
    {
        var rendererObjects = GetComponentsInChildren<Renderer>();


        if (colors == null)
        {
            colors = new Color[rendererObjects.Length];
            for (int i = 0; i < rendererObjects.Length; i++)
            {
                colors[i] = rendererObjects[i].material.color;
            }
        }
        for (int i = 0; i < rendererObjects.Length; i++)
        {
            rendererObjects[i].enabled = true;
        }

        var alphaValue = MaxAlpha();

        for (int i = 0; i < rendererObjects.Length; i++)
        {
            var c = colors != null ? colors[i] : rendererObjects[i].material.color;
            c.a = 0;
            rendererObjects[i].material.SetColor("_Color", c);
        }
    }
}
