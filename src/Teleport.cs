/*
 * Plays the visual side of a teleport between two points. SetOn places a start halo, an end halo,
 * a particle group and its light, and raises the flags that FixedUpdate reads. FixedUpdate then
 * runs separate phases on each physics tick: it shrinks the start halo, which hands over to the
 * end halo through SecondLight; it brightens and then fades the body emission; and it slides the
 * particles toward the end point. Child objects are found by name on every tick, so the hierarchy
 * must keep those names.
 */
using UnityEngine;
using DG.Tweening;

public class Teleport : MonoBehaviour
{
    public Transform Player;
    /// <summary>
    /// Renderers that glow during the jump. Only index 0 decides when each glow phase ends, so the
    /// array must not be empty.
    /// </summary>
    public Renderer[] BodyParts;

    /// <summary>
    /// True from SetOn until the start halo's range has shrunk to 0.1 or less.
    /// </summary>
    private bool inTransitionLight = false;
    private bool inTransitionOutLight = false;
    private bool inTransitionBody = false;

    private Vector3 MoveParEnd = Vector3.zero;
    private Vector3 MoveParStart = Vector3.zero;

    public Light ParticleLight;
    // Start is called before the first frame update
    void Start()
    {
        
    }

    /// <summary>
    /// Starts one effect from start to end. Both particle bursts are switched off before they are
    /// moved, so re-enabling PartStart here (and PartEnd in FixedUpdate) shows them at the new
    /// points. Both halos begin at range 4 and intensity 27, the values FixedUpdate counts down
    /// from.
    /// </summary>
    public void SetOn(Vector3 start, Vector3 end)
    {
        inTransitionLight = true;
        inTransitionBody = true;

        MoveParEnd = end;
        MoveParStart = start;

        ParticleLight.intensity = 8;

        transform.GetChild(0).Find("PartEnd").gameObject.SetActive(false);
        transform.GetChild(0).Find("PartStart").gameObject.SetActive(false);


        
        transform.Find("TeleportHalo").GetComponent<Light>().intensity = 27;
        transform.Find("TeleportHalo").gameObject.SetActive(true);        
        transform.Find("TeleportHalo").position = MoveParStart;
        transform.Find("TeleportHalo").GetComponent<Light>().range = 4f;

        transform.Find("TeleportHaloEnd").GetComponent<Light>().intensity = 27;
        transform.Find("TeleportHaloEnd").position = MoveParEnd;
        transform.Find("TeleportHaloEnd").GetComponent<Light>().range = 4f;

        transform.GetChild(0).Find("Light").position = MoveParEnd;

        transform.GetChild(0).Find("Particles").position = MoveParStart;
        transform.GetChild(0).Find("PartStart").position = MoveParStart;
        transform.GetChild(0).Find("PartEnd").position = MoveParEnd;

        transform.GetChild(0).Find("PartStart").gameObject.SetActive(true);
        transform.GetChild(0).Find("Particles").gameObject.SetActive(true);

        // Turning the object off and on fires OnDisable and OnEnable on it and its children after
        // they have been moved.
        gameObject.SetActive(false);
        gameObject.SetActive(true);
    }

    private void FixedUpdate()
    {
        if (inTransitionLight)
        {
            // The range falls by 6% each tick. From 4 it takes 60 ticks to pass 0.1 (4 × 0.94^60 ≈
            // 0.099), and then SecondLight switches the end halo on.
            if (transform.Find("TeleportHalo").GetComponent<Light>().range <= 0.1f)
            {
                Invoke("SecondLight", 0.01f);
                inTransitionLight = false;
            }
            else
            {
                transform.GetChild(0).Find("PartEnd").gameObject.SetActive(true);

                transform.Find("TeleportHalo").GetComponent<Light>().range = Mathf.Lerp(transform.Find("TeleportHalo").GetComponent<Light>().range, 0f, 0.06f);
                transform.Find("TeleportHalo").GetComponent<Light>().intensity = Mathf.Lerp(transform.Find("TeleportHalo").GetComponent<Light>().intensity, 0f, -0.0001f);
                transform.Find("TeleportHalo").GetChild(0).GetComponent<Light>().intensity = Mathf.Lerp(transform.Find("TeleportHalo").GetChild(0).GetComponent<Light>().intensity, 2f, 0.4f);
                transform.Find("TeleportHalo").GetChild(0).GetComponent<Light>().spotAngle = Mathf.Lerp(transform.Find("TeleportHalo").GetChild(0).GetComponent<Light>().spotAngle, 150f, 0.02f);
            }
            
        }
        else
        {
            
            // This runs on every tick outside the start phase, even before any SetOn. It fades the
            // start halo out; once its intensity is 0.1 or less, it resets the child spot to angle
            // 40 and intensity 4 for the next run.
            transform.Find("TeleportHalo").GetComponent<Light>().intensity = Mathf.Lerp(transform.Find("TeleportHalo").GetComponent<Light>().intensity, 0f, 0.02f);
            transform.Find("TeleportHalo").GetChild(0).GetComponent<Light>().intensity = Mathf.Lerp(transform.Find("TeleportHalo").GetChild(0).GetComponent<Light>().intensity, 0f, 0.2f);

            if (transform.Find("TeleportHalo").GetComponent<Light>().intensity <= 0.1f)
            {
                
                transform.Find("TeleportHalo").GetChild(0).GetComponent<Light>().spotAngle = 40;
                transform.Find("TeleportHalo").GetChild(0).GetComponent<Light>().intensity = 4;
                transform.Find("TeleportHalo").gameObject.SetActive(false);
            }
        }
        if (inTransitionOutLight)
        {
            // The range falls by 8% each tick, so from 4 it takes 45 ticks to reach 0.1.
            if (transform.Find("TeleportHaloEnd").GetComponent<Light>().range <= 0.1f)
            {
                inTransitionOutLight = false;
            }
            else
            {
                transform.Find("TeleportHaloEnd").position = Player.position;
                transform.Find("TeleportHaloEnd").GetChild(0).GetComponent<Light>().intensity = Mathf.Lerp(transform.Find("TeleportHaloEnd").GetChild(0).GetComponent<Light>().intensity, 2f, 0.2f);
                transform.Find("TeleportHaloEnd").GetComponent<Light>().range = Mathf.Lerp(transform.Find("TeleportHaloEnd").GetComponent<Light>().range, 0f, 0.08f);
                transform.Find("TeleportHaloEnd").GetComponent<Light>().intensity = Mathf.Lerp(transform.Find("TeleportHaloEnd").GetComponent<Light>().intensity, 0f, -0.01f);
            }
            
        }
        else
        {
            // After the shrink, the child spot widens toward 150 degrees and loses 5% a tick; once
            // it is nearly dark it is reset and the halo is hidden.
            transform.Find("TeleportHaloEnd").GetChild(0).GetComponent<Light>().spotAngle = Mathf.Lerp(transform.Find("TeleportHaloEnd").GetChild(0).GetComponent<Light>().spotAngle, 150f, 0.03f);
            transform.Find("TeleportHaloEnd").GetChild(0).GetComponent<Light>().intensity = Mathf.Lerp(transform.Find("TeleportHaloEnd").GetChild(0).GetComponent<Light>().intensity, 0f, 0.05f);

            if (transform.Find("TeleportHaloEnd").GetChild(0).GetComponent<Light>().intensity <= 0.0001f)
            {
                transform.Find("TeleportHaloEnd").GetChild(0).GetComponent<Light>().spotAngle = 40;
                transform.Find("TeleportHaloEnd").GetChild(0).GetComponent<Light>().intensity = 4;
                transform.Find("TeleportHaloEnd").GetChild(0).GetComponent<Light>().intensity = 0;
                transform.Find("TeleportHaloEnd").gameObject.SetActive(false);
            }
        }
        if (inTransitionBody)
        {
            // Only BodyParts[0] is sampled. Every loop sets all parts alike, so they move
            // together.
            if (BodyParts[0].material.GetColor("_EmissionColor").r >= 1f)
            {
                inTransitionBody = false;
            }
            else
            {
                foreach (Renderer r in BodyParts)
                {
                    r.material.SetColor("_EmissionColor", Color.Lerp(r.material.GetColor("_EmissionColor"), Color.white * 100f, 5f));

                }
            }
            
        }
        else
        {
            // After the glow-up, the parts stay fully lit until the particles are within 0.1 of
            // the end point. Then they fade 4% a tick, and once red is 0.1 or less they are set
            // straight to black.
            if (BodyParts[0].material.GetColor("_EmissionColor").r <= 0.1f)
            {
                foreach(Renderer r in BodyParts)
                {
                    r.material.SetColor("_EmissionColor", Color.black);
                }
            }
            else
            {
                if (Vector3.Distance(transform.GetChild(0).Find("Particles").position, MoveParEnd) <= 0.1f)
                {
                    foreach (Renderer r in BodyParts)
                    {
                        r.material.SetColor("_EmissionColor", Color.Lerp(r.material.GetColor("_EmissionColor"), Color.black, 0.04f));
                    }
                }
                else
                {
                    foreach (Renderer r in BodyParts)
                    {
                        r.material.SetColor("_EmissionColor", Color.white * 100f);
                    }
                }
                
            }            
        }
        // The particles close 5% of the remaining gap each tick. From 10 units away they come
        // within 0.1 after 90 ticks (10 × 0.95^90 ≈ 0.099), and that is when the body starts to
        // fade.
        if(Vector3.Distance(transform.GetChild(0).Find("Particles").position, MoveParEnd) >= 0.001f)
        {            
            transform.GetChild(0).Find("Particles").position = Vector3.Lerp(transform.GetChild(0).Find("Particles").position, MoveParEnd, 0.05f);
            ParticleLight.intensity = Mathf.Lerp(ParticleLight.intensity, 0f, 0.05f);

        }
        else
        {            
            
            ParticleLight.intensity = Mathf.Lerp(ParticleLight.intensity, 0f, 0.1f);
        }
    }

    /// <summary>
    /// Called by name through Invoke from FixedUpdate, so renaming it breaks the handover from
    /// start halo to end halo.
    /// </summary>
    private void SecondLight()
    {
        inTransitionOutLight = true;        
        transform.Find("TeleportHaloEnd").gameObject.SetActive(true);
    }


}
