using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Preconditioned for UI or SpriteRenderer flickr based fading and controlling. In addition this script has the possibility to randomize the flicker strenthg for an internaltervalimplementation.
/// </summary>
public class FlickrObj : MonoBehaviour
{
    public FlickrTargetType targetType;
    public float curveMultiplier = 1f;
    public float curveTimeMultiplier = 1f;
    public float speed = 1f;
    public AnimationCurve flickrCurve;

    /// <summary>
    /// The maximum random flicker strength that can be influenced on the base flicker strength.
    /// </summary>
    public float randomMaxStrength;
    /// <summary>
    /// The minimum random flicker strength that can be influenced on the base flicker strength.
    /// </summary>
    public float randomMinStrength;

    /// <summary>
    /// This will randomize the flicker strength within two values (float range).
    /// </summary>
    public bool randomizeStrength;

    /// <summary>
    /// Flags if you wanna reverse the flicker.
    /// </summary>
    public bool reversed;

    /// <summary>
    /// Mark the childs of this object to have the same reactions to the flicker functions.
    /// </summary>
    public bool flickrChildsToo;

    /// <summary>
    /// Continous loop for flickering.
    /// </summary>
    public bool loop;

    /// <summary>
    /// A waiting time when to be restart the flicker. This is the min value when randomizing.
    /// </summary>
    public float randomMinLoopRestart;

    /// <summary>
    /// A waiting time when to be restart the flicker. This is the max value when randomizing.
    /// </summary>
    public float randomMaxLoopRestart;

    /// <summary>
    /// Random the loop time for restarting the flickr.
    /// </summary>
    public bool randomizeLoopRestart;
    
    private List<Image> targetImages;
    private List<SpriteRenderer> targetSpriteRenderers;
    public bool autoStart;
    private bool gatheringComponents;

    // Unity Methods
    private void OnEnable()
    {
        if (autoStart)
        {
            Flickr();
        }
    }
    

    //Private methods
    void GatherComponents()
    {
        switch(targetType)
        {
            case FlickrTargetType.UI_Image:
                if (GetComponent<Image>() != null)
                {
                    targetImages = new List<Image>();
                    targetImages.Add(GetComponent<Image>());
                    if (flickrChildsToo)
                    {
                        Image[] childs = transform.GetComponentsInChildren<Image>();
                        for (int i = 0; i < childs.Length; i++)
                        {
                            if (!targetImages.Contains(childs[i]))
                            {
                                targetImages.Add(childs[i]);
                            }
                        }
                    }
                }
                else
                {
                    Debug.Log("Couldn't find image component to flickr.");
                }
                break;
            case FlickrTargetType.SpriteRenderer:
                if (GetComponent<SpriteRenderer>() != null)
                {
                    targetSpriteRenderers = new List<SpriteRenderer>();
                    targetSpriteRenderers.Add(GetComponent<SpriteRenderer>());
                    if (flickrChildsToo)
                    {
                        SpriteRenderer[] childs = transform.GetComponentsInChildren<SpriteRenderer>();
                        for (int i = 0; i < childs.Length; i++)
                        {
                            if (!targetSpriteRenderers.Contains(childs[i]))
                            {
                                targetSpriteRenderers.Add(childs[i]);
                            }
                        }
                    }
                }
                else
                {
                    Debug.Log("Couldn't find SpriteRenderer component to flickr.");
                }
                break;
        }
    }


//  Public methods
    public void TurnLoopOn()
    {
        loop = true;
    }

    public void TurnLoopOff()
    {
        loop = false;
    }

    public void Flickr()
    {
        switch (targetType)
        {
            case FlickrTargetType.UI_Image:
                if (targetImages == null || targetImages.Count == 0)
                {
                    GatherComponents();
                }
                if (targetImages != null && targetImages.Count > 0)
                {
                    StartCoroutine(FlickrRoutine());
                }
                break;
            case FlickrTargetType.SpriteRenderer:
                if (targetSpriteRenderers == null || targetSpriteRenderers.Count == 0)
                {
                    GatherComponents();
                }
                if (targetSpriteRenderers != null && targetSpriteRenderers.Count > 0)
                {
                    StartCoroutine(FlickrRoutine());
                }
                break;
        }
    }



//  IEnumerator
    IEnumerator FlickrRoutine()
    {
        // Timer runs in curve time multiplied by curveTimeMultiplier and is divided back before
        // Evaluate. It counts down from the end when reversed. The curve length here is the time
        // of its last key.
        float curveEnd = flickrCurve.length > 0 ? flickrCurve[flickrCurve.length - 1].time : 0f;
        float flickrTimer = reversed ? curveEnd * curveTimeMultiplier : 0f;

        while(gatheringComponents)
        {
            yield return null;
        }

        while (reversed ? flickrTimer > 0f : flickrTimer < curveEnd * curveTimeMultiplier)
        {
            // The same random offset adds to curveMultiplier for all three channels, so only
            // brightness changes. Alpha is always 1.
            float randomized = randomizeStrength ? Random.Range(randomMinStrength, randomMaxStrength) : 0f;
            Color flickrColor = new Color(flickrCurve.Evaluate(flickrTimer / curveTimeMultiplier) * (curveMultiplier + randomized), flickrCurve.Evaluate(flickrTimer / curveTimeMultiplier) * (curveMultiplier + randomized), flickrCurve.Evaluate(flickrTimer / curveTimeMultiplier) * (curveMultiplier + randomized), 1f);
            switch (targetType)
            {
                case FlickrTargetType.UI_Image:
                    for (int i = 0; i < targetImages.Count; i++)
                    {
                        targetImages[i].color = flickrColor;
                    }
                    break;
                case FlickrTargetType.SpriteRenderer:
                    for (int i = 0; i < targetSpriteRenderers.Count; i++)
                    {
                        targetSpriteRenderers[i].color = flickrColor;
                    }
                    break;
            }
            flickrTimer += reversed ? Time.deltaTime * -1f * speed : Time.deltaTime * speed;
            yield return null;
        }

        if (loop)
        {
            if(randomizeLoopRestart)
            {
                // Flickr is called again after the pause, which starts a new coroutine. Components
                // are gathered only if the lists are empty.
                float randomTimer = Random.Range(randomMinLoopRestart, randomMaxLoopRestart);
                while (randomTimer > 0f)
                {
                    randomTimer -= Time.deltaTime;
                    yield return null;
                }
            }
            Flickr();
        }
    }
}
