/*
 * Bundles small public actions for a scene. These play and stop sounds found by clip name, toggle
 * objects found by name, invoke indexed UnityEvents, switch renderer materials and shake the
 * camera. Input is controlled through the static InputManager and PlayerInput flags. Delayed
 * variants go through MonoBehaviour.Invoke, and forced inputs run in coroutines that rewrite input
 * values every frame until a stop condition is met. Name lookups search inspector-filled arrays
 * and take the first match, and a lookup that finds nothing logs a message and returns.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Pairs a renderer with candidate materials; SwitchMaterial() needs at least two entries, and
/// SwitchMaterial(int) needs an entry at the given index.
/// </summary>
[System.Serializable]
public class MaterialToSwitch
{
    public Material[] MyMaterials;
    public Renderer RendererToApply;
}
public class AnimationEvents : MonoBehaviour
{
    public AudioSource[] MyAudioSources;

    public CameraShake MyCameraShake;
    /// <summary>
    /// Strength passed to CameraShake.ShakeCamera. When ShakeIncrease is on, it grows by
    /// ShakeAmountIncrease on every ShakeCamera call and is never reset here, e.g. 1.2, then 2.2,
    /// then 3.2 with the defaults.
    /// </summary>
    public float StartCameraShake = 1.2f;
    public float ShakeAmountIncrease=1;
    public bool ShakeIncrease;

    public MonoBehaviour MyMonoBehaviour;

    public GameObject[] MyGameObjects;

    public UnityEvent[] Events;

    public CameraBehaviour MyCamera;

    public MaterialToSwitch[] MyMaterialsToSwitch;

    /// <summary>
    /// Read by the running ForceDirectionCR loop; StopForceDirection sets it so the loop exits on
    /// its next frame.
    /// </summary>
    bool m_StopForceDirection=false;

    public Animator PlayerAnimator;
    public void PlaySound(string SoundName)
    {
        // Array.Find returns the first source whose clip name matches, so later sources with the
        // same name are ignored here; PlayMultipleSound plays all of them.
        AudioSource sound = System.Array.Find(MyAudioSources, source => source.clip.name == SoundName);
        if (sound == null)
        {
            Debug.Log("Sound " + SoundName + " not found!");
            return;
        }
        sound.Play();
    }

    public void PlaySoundFromPersistent(string SoundName)
    {
       AudioManager.AudioManagerInstant.Play(SoundName);
    }


    public void PlaySound(string SoundName, float volume)
    {
        AudioSource sound = System.Array.Find(MyAudioSources, source => source.clip.name == SoundName);
        if (sound == null)
        {
            Debug.Log("Sound " + SoundName + " not found!");
            return;
        }
        // The volume is written to the AudioSource itself, so later plays of the same source keep
        // it.
        sound.volume = volume;
        sound.Play();
    }

    public void PlayMultipleSound(string SoundName)
    {
        AudioSource[] sounds = System.Array.FindAll(MyAudioSources, sound => sound.clip.name == SoundName);
        if (sounds == null)
        {
            Debug.Log("Sound " + SoundName + " not found!");
            return;
        }

        for (int i = 0; i < sounds.Length; i++)
        {
            sounds[i].Play();
        }
    }

    public void StopSound(string SoundName)
    {
        AudioSource sound = System.Array.Find(MyAudioSources, source => source.clip.name == SoundName);
        if (sound == null)
        {
            Debug.Log("Sound " + SoundName + " not found!");
            return;
        }
        sound.Stop();
    }

    public void ShakeCamera()
    {
        if (ShakeIncrease)
        {
            StartCameraShake += ShakeAmountIncrease;
        }
        MyCameraShake.ShakeCamera(StartCameraShake, 100);
    }

    public void ActivateMonoBehaviour()
    {
        MyMonoBehaviour.enabled = true;
    }
    public void DeactivateMonoBehaviour()
    {
        MyMonoBehaviour.enabled = false;
    }
    public void ActivateGameObject(string m_Name = "Undeclared")
    {
        // An empty array is reported as an error, while a name that is not found is only a
        // warning.
        if (MyGameObjects.Length==0)
        {
            Debug.LogError("The array you are locking in is length 0! GameObject locking for: " + m_Name);
            return;
        }
        GameObject g = System.Array.Find(MyGameObjects, obj => obj.name == m_Name);
        if (g == null)
        {
            Debug.LogWarning("GameObject: " + m_Name + " not found!");
            return;
        }
        g.SetActive(true);
    }
    public void DeactivateGameObject(string m_Name = "Undeclared")
    {
        if (MyGameObjects.Length == 0)
        {
            Debug.LogError("The array is length 0! GameObject name: " + m_Name);
            return;
        }
        GameObject g = System.Array.Find(MyGameObjects, obj => obj.name == m_Name);
        if (g == null)
        {
            Debug.LogWarning("GameObject: " + m_Name + " not found!");
            return;
        }
        g.SetActive(false);
    }

    public void CallEvent(int pointer)
    {
        // pointer indexes the inspector-filled Events array directly, and an index outside it
        // throws.
        Events[pointer].Invoke();
    }

    public void DisableInputsDelayed(float delay)
    {
        Invoke(nameof(DisableInputs),delay);
    }

    public void DisableInputs()
    {
        InputManager.DeactiveInputs = true;
        InputManager.AllowReenablingInputs = false;
    }

    public void EnableInputsDelayed(float delay)
    {
        Invoke(nameof(EnableInputs), delay);
    }

    public void EnableInputs()
    {
        InputManager.AllowReenablingInputs = true;
        InputManager.DeactiveInputs = false;
    }

    public void ForceInputs(string input)
    {
        StartCoroutine(ForceInputsTime(input));
    }
    IEnumerator ForceInputsTime(string input)
    {
        // Works in two phases. It forces the input while inputs are still enabled, then keeps
        // forcing it while they are disabled, so the coroutine ends only after inputs have been
        // turned off and back on. Only the string Umbrella sets anything; any other value just
        // waits through both phases.
        while (!InputManager.DeactiveInputs)
        {
            if(input == "Umbrella")
            {
                InputManager.Umbrella = true;
            }
            yield return null;
        }

        while (InputManager.DeactiveInputs)
        {
            if (input == "Umbrella")
            {
                InputManager.Umbrella = true;
            }
            yield return null;
        }
    }

    public void ForceDirection(float m_InputDirection)
    {
        m_StopForceDirection = false;
        PlayerInput.Instance.ForceInput = true;
        StartCoroutine(ForceDirectionCR(m_InputDirection));
    }

    public void StopForceDirection()
    {
        m_StopForceDirection = true;
        PlayerInput.Instance.ForceInput = false;
    }

    /// <summary>
    /// Rewrites the horizontal input every frame until the flag is raised. It then resets
    /// InputManager, drops ForceInput and lowers the flag again so the next ForceDirection starts
    /// from false.
    /// </summary>
    IEnumerator ForceDirectionCR(float m_InputDirection)
    {
        while (!m_StopForceDirection)
        {
            InputManager.LeftX = m_InputDirection;
            PlayerInput.Instance.forcedInput = m_InputDirection;
            yield return null;
        }

        InputManager.ResetInputs();
        PlayerInput.Instance.ForceInput = false;
        m_StopForceDirection = false;
    }

    public void EnableComponent(string m_ComponentName)
    {
        
    }

    public void LoadScene(string NewSceneName)
    {
        GameManagerScript.Instant.LoadNewScene(NewSceneName,0,0);
    }

    public void SwitchMaterial()
    {
        for (int i = 0; i < MyMaterialsToSwitch.Length; i++)
        {
            // Any material other than slot 0 switches back to slot 0. The shared material is
            // compared so the assigned asset is matched directly.
            if (MyMaterialsToSwitch[i].RendererToApply.sharedMaterial == MyMaterialsToSwitch[i].MyMaterials[0])
            {
                MyMaterialsToSwitch[i].RendererToApply.material = MyMaterialsToSwitch[i].MyMaterials[1];
            }
            else
            {
                MyMaterialsToSwitch[i].RendererToApply.material = MyMaterialsToSwitch[i].MyMaterials[0];
            }
        }
    }

    public void SwitchMaterial(int pointer)
    {
        for (int i = 0; i < MyMaterialsToSwitch.Length; i++)
        {
            // Every entry is set to the same slot, so each MyMaterials array must be long enough
            // for pointer.
            MyMaterialsToSwitch[i].RendererToApply.material = MyMaterialsToSwitch[i].MyMaterials[pointer];
        }
    }

    public void PlayPlayerAnimation(string StateName)
    {
        PlayerBehaviour.PlayerBehaviourInstance.Anim.Play(StateName);
    }
}
