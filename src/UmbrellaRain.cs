/*
 * Runs a rain or snow particle effect that follows Target. StartRain picks the snow set when
 * MafuraIsOn is true and the rain set otherwise, records each system's emission rate and shows the
 * effect. While following, Update calls StopRain once the umbrella or the controller's rain flag
 * goes off. RainOff fades emission to zero, holds it for a second, fires the stop event, waits
 * longer for snow, hides both effects and restores the recorded rates. StopAllCoroutines and
 * DisappearingInProgress let a new StartRain cut a fade short.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class UmbrellaRain : MonoBehaviour
{
    /// <summary>
    /// When true, the stop check reads CharacterController3D's IsRaining instead of whether the
    /// PlayerBehaviour umbrella is active.
    /// </summary>
    public bool NoPlayerBehaviour;
    public Transform Target;

    [HideInInspector] public bool IsRaining;
    /// <summary>
    /// Start and stop events fire only when UseEvent is set. When UseConditionForStartEvent is also
    /// set, StartEventCondition must be true, and this condition gates the stop events as well.
    /// </summary>
    public bool UseConditionForStartEvent;
    public bool StartEventCondition;
    public bool UseEvent = false;

    public UnityEvent EventOnStartRain;
    public UnityEvent EventOnStartSnow;
    public UnityEvent EventOnStopRain;
    public UnityEvent EventOnStopSnow;

    /// <summary>
    /// Set by StartRain and cleared near the end of RainOff. While it is true, Update moves this
    /// object to Target and runs the stop check.
    /// </summary>
    private bool StartFollow;

    private float[] StartingEmissions;
    private float[] StartingEmissionsSnow;
    private float[] StartingEmissionsRain;

    private ParticleSystem[] MyParticles;
    /// <summary>
    /// EmissionModules and StartingEmissions point at either the snow arrays or the rain arrays.
    /// Each array is sized on first use from that set's particle count and reused afterwards.
    /// </summary>
    private ParticleSystem.EmissionModule[] EmissionModules;
    private ParticleSystem.EmissionModule[] RainEmissionModules;
    private ParticleSystem.EmissionModule[] SnowEmissionModules;
    private GameObject SnowObject;
    private GameObject RainObject;

    private Mafurakontroller MafuraKontroller;

    private bool DisappearingInProgress;

    /// <summary>
    /// This is the fade time for rain: the highest-rate system reaches zero in this many seconds,
    /// or 0.5 for snow. Snow then stays for another 7.5 seconds.
    /// </summary>
    private float ParticleDisapearTime = 1;
    private float SnowDisappearTime = 0.5f;
    private float SnowAdditionalTime = 7.5f;

    void Start()
    {
        // Uses the player's Mafurakontroller when a PlayerBehaviour exists, and the one on
        // CharacterController3D otherwise.
        MafuraKontroller = PlayerBehaviour.PlayerBehaviourInstance != null ? PlayerBehaviour.PlayerBehaviourInstance.GetComponent<Mafurakontroller>() : CharacterController3D.Instance.MafurakoController;
        Transform snowmaybe = transform.Find("Snows");
        Transform rainmaybe = transform.Find("Rains");
        SnowObject = snowmaybe != null ? transform.Find("Snows").gameObject : null;
        RainObject = rainmaybe != null ? transform.Find("Rains").gameObject : null;
        MyParticles = null;
    }

    public bool UseEventField { get { return UseEvent; } set { UseEvent = value; } }
    public bool StartEventConditonField { get { return StartEventCondition; } set { StartEventCondition = value; } }

    private void Update()
    {
        if (StartFollow)
        {
            transform.position = Target.position;
            // StopRain is called only while IsRaining is true, and StopRain clears that flag, so
            // one stop condition triggers only one stop.
            if ((!NoPlayerBehaviour && IsRaining && PlayerBehaviour.PlayerBehaviourInstance != null && PlayerBehaviour.PlayerBehaviourInstance.UmbrellaItem.activeSelf == false) || NoPlayerBehaviour && IsRaining && !CharacterController3D.Instance.IsRaining)
            {
                StopRain();
                AudioManager.AudioManagerInstant.StopWithFade("Rain1", 1);
                if (PlayerBehaviour.PlayerBehaviourInstance != null)
                {
                    PlayerBehaviour.PlayerBehaviourInstance.MyAudioEvents.UmbrellaSoundOut();
                }
                
            }
        }
    }
    public void StartRain()
    {
        // Any running RainOff is abandoned here. If a fade was in progress, the old set's rates
        // are put back and both effects hidden before the new set starts.
        StopAllCoroutines();

        if (DisappearingInProgress)
        {
            if (MyParticles != null)
            {
                for (int i = 0; i < MyParticles.Length; i++)
                {
                    EmissionModules[i].rateOverTime = StartingEmissions[i];
                }
            }

            if (SnowObject != null)
            {
                SnowObject.SetActive(false);
            }

            if (RainObject != null)
            {
                RainObject.SetActive(false);
            }
        }


        MyParticles = null;

        IsRaining = true;

        if (MyParticles == null)
        {
            // The Mafura state at this moment decides snow or rain. RainOff reads it again later
            // to pick the fade time and the event.
            if (MafuraKontroller != null && MafuraKontroller.MafuraIsOn)
            {
                MyParticles = SnowObject.GetComponentsInChildren<ParticleSystem>(true);
                if (SnowEmissionModules == null) { SnowEmissionModules = new ParticleSystem.EmissionModule[MyParticles.Length]; }
                EmissionModules = SnowEmissionModules;
                if (StartingEmissionsSnow == null) { StartingEmissionsSnow = new float[MyParticles.Length]; }
                StartingEmissions = StartingEmissionsSnow;
                if (UseEvent)
                {
                    if (!UseConditionForStartEvent || StartEventCondition)
                    {
                        EventOnStartSnow.Invoke();
                    }
                }
            }
            else
            {
                MyParticles = RainObject.GetComponentsInChildren<ParticleSystem>(true);
                if (RainEmissionModules == null) { RainEmissionModules = new ParticleSystem.EmissionModule[MyParticles.Length]; }
                EmissionModules = RainEmissionModules;
                if (StartingEmissionsRain == null) { StartingEmissionsRain = new float[MyParticles.Length]; }
                StartingEmissions = StartingEmissionsRain;
                if (UseEvent)
                {
                    if (!UseConditionForStartEvent || StartEventCondition)
                    {
                        EventOnStartRain.Invoke();
                    }
                }
            }

            for (int i = 0; i < MyParticles.Length; i++)
            {
                // Rates are read after any interrupted fade has been undone above, so the recorded
                // values are the set's undimmed rates.
                EmissionModules[i] = MyParticles[i].emission;
                StartingEmissions[i] = EmissionModules[i].rateOverTime.constant;
            }
        }
        else
        {
            for (int i = 0; i < MyParticles.Length; i++)
            {
                EmissionModules[i].rateOverTime = StartingEmissions[i];
            }
        }

        StartFollow = true;

        // Only rain fades in the Rain1 sound.
        if (MafuraKontroller != null && MafuraKontroller.MafuraIsOn)
        {
            SnowObject.SetActive(true);
        }
        else
        {
            AudioManager.AudioManagerInstant.PlayWithFade("Rain1");
            RainObject.SetActive(true);
        }
    }

    public void StopRain()
    {
        StopAllCoroutines();
        IsRaining = false;

        StartCoroutine(RainOff());
    }

    private IEnumerator RainOff()
    {
        Debug.Log("<Color=blue>Rain off</Color>");

        DisappearingInProgress = true;

        bool done = false;
        float higherValue = 0;
        int higherPosition = 0;
        if (MyParticles != null)
        {
            for (int i = 0; i < MyParticles.Length; i++) // get the higher value emmision rate
            {
                if (EmissionModules[i].rateOverTime.constant > higherValue)
                {
                    higherValue = EmissionModules[i].rateOverTime.constant;
                    higherPosition = i;
                }
            }
        }
        // The step size lets the highest-rate system reach zero within the fade time. A peak of
        // 200 over 1 second drops 200 per second, and lower systems reach zero sooner and are then
        // held there.
        float speed = higherValue / ((MafuraKontroller != null ? (MafuraKontroller.MafuraIsOn ? SnowDisappearTime : ParticleDisapearTime) : ParticleDisapearTime));

        // The loop ends when the highest-rate system reaches zero, or straight away when there is
        // no particle set.
        while (!done)
        {
            if (MyParticles != null)
            {
                for (int i = 0; i < MyParticles.Length; i++)
                {
                    EmissionModules[i].rateOverTime = EmissionModules[i].rateOverTime.constant - speed * Time.deltaTime;
                    if (higherPosition == i)
                    {
                        if (EmissionModules[i].rateOverTime.constant <= 0)
                        {
                            done = true;
                            EmissionModules[i].rateOverTime = 0;
                            continue;
                        }
                    }

                    if (EmissionModules[i].rateOverTime.constant <= 0) // do it the rest of the particles at 0
                    {
                        EmissionModules[i].rateOverTime = 0;
                    }
                }
            }
            else
            {
                done = true;
            }

            yield return null;
        }

        Debug.Log("<Color=blue>Rain off particle emission finished</Color>");

        float timer = Time.time;
        if (MyParticles != null)
        {
            while (Time.time - timer < 1) // wait 1 second with emission at 0
            {
                for (int i = 0; i < MyParticles.Length; i++)
                {
                    EmissionModules[i].rateOverTime = 0;
                }

                yield return null;
            }
        }
        Debug.Log("<Color=blue>Rian off 1 second timer</Color>");


        // Following and the stop check end here, before the stop event fires.
        StartFollow = false;

        if (MafuraKontroller != null && MafuraKontroller.MafuraIsOn)
        {
            Debug.Log("<Color=blue>Invoke Snow off event </Color>");
            if (UseEvent)
            {
                if (!UseConditionForStartEvent || StartEventCondition)
                {
                    EventOnStopSnow.Invoke();
                }
            }

            timer = Time.time;
            // Snow stays visible for SnowAdditionalTime more seconds before both effects are
            // hidden.
            while (Time.time - timer < SnowAdditionalTime)
            {
                yield return null;
            }
            Debug.Log("<Color=blue>finished snow additional time</Color>");
        }
        else
        {
            if (UseEvent)
            {
                if (!UseConditionForStartEvent || StartEventCondition)
                {
                    EventOnStopRain.Invoke();
                }
            }
        }


        if (SnowObject != null)
        {
            SnowObject.SetActive(false);
        }

        if (RainObject != null)
        {
            RainObject.SetActive(false);
        }

        if (MyParticles != null)
        {
            int i = 0;
            // Rates are restored one system per frame after the objects are hidden, so the next
            // StartRain records full values.
            while (i < MyParticles.Length)  // restore emission to the original values
            {
                EmissionModules[i].rateOverTime = StartingEmissions[i];
                yield return null;
                i++;
            }
        }
        yield return null;

        // Until this runs, a new StartRain restores the rates and hides both effects itself.
        DisappearingInProgress = false;
    }
}
