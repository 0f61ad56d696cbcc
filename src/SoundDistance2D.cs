/*
 * Sets an AudioSource's volume from the distance between soundLocation and affectedObject. Start
 * chooses the source (from the AudioTrigger, the assigned one, or one on this object) and mutes
 * it, then either sets up a trigger sphere of radius maxDistance so updates run only while
 * affectedObject is inside, or starts updating at once. UpdateSoundSource recomputes the volume
 * every frame while the tracked object and source exist; leaving the sphere clears the tracked
 * object, which ends the loop, and sets the volume to minVolume.
 */
using System.Collections;
using UnityEngine;

public class SoundDistance2D : MonoBehaviour
{
    public AudioTrigger audioTrigger;
    [Tooltip("Uses only maxVolume and distance")]
    public bool useAudioTriggerValues;
    public bool useAudioTriggerAudioSource;
    public bool useCollider;

    public float amplifier = 1.0f;
    public float maxVolume;
    public float minVolume;
    public float maxDistance;
    public float soundScale = 1.0f;
    public Transform soundLocation;
    public AudioSource audioSource;

    public GameObject affectedObject;
    GameObject player; //player will be set.

    SphereCollider collider;

    private float currentVolume;

    private void Start()
    {
        if(soundLocation == null)
        {
            soundLocation = transform;
        }


        // The AudioTrigger's source replaces any assigned one.
        if (useAudioTriggerAudioSource)
        {
            if (audioTrigger != null)
            {
                audioSource = audioTrigger.targetSource;
            }
        }
        else if (audioSource == null && GetComponent<AudioSource>() != null)
        {
            audioSource = GetComponent<AudioSource>();
        }

        if(audioSource != null)
        {
            audioSource.volume = 0;
        }

        if (useCollider)
        {

            // An existing SphereCollider is reused; either way it becomes a trigger with radius
            // maxDistance, taking maxDistance and maxVolume from the AudioTrigger when
            // useAudioTriggerValues is set.
            if (soundLocation.GetComponent<SphereCollider>() == null)
            {
                collider = soundLocation.gameObject.AddComponent<SphereCollider>();
                collider.isTrigger = true;

                if (!useAudioTriggerValues)
                {
                    collider.radius = maxDistance;
                }
                else
                {
                    maxDistance = audioTrigger.maxDistance;
                    collider.radius = maxDistance;
                    maxVolume = audioTrigger.volume;
                }
            }
            else 
            {
                collider = soundLocation.GetComponent<SphereCollider>();
                collider.isTrigger = true;

                if (!useAudioTriggerValues)
                {
                    collider.radius = maxDistance;
                }
                else
                {
                    maxDistance = audioTrigger.maxDistance;
                    collider.radius = maxDistance;
                    maxVolume = audioTrigger.volume;
                }
            }
        }
        else
        {
            if(useAudioTriggerValues)
            {
                maxDistance = audioTrigger.maxDistance;
                maxVolume = audioTrigger.volume;
            }



            // Without the collider, affectedObject is tracked from the start at any distance;
            // beyond maxDistance the volume is held at minVolume by the clamp.
            player = affectedObject;
            StartCoroutine(UpdateSoundSource());
        }
    }

    private void OnTriggerEnter(Collider other)
    {
        if (other.gameObject == affectedObject)
        {
            player = other.gameObject;
            StartCoroutine(UpdateSoundSource());
        }
    }

    private void OnTriggerExit(Collider other)
    {
        if (other.gameObject == affectedObject)
        {
            player = null;

            audioSource.volume = minVolume;
        }
    }

    public float CurrentVolume { get => currentVolume;  }

    IEnumerator UpdateSoundSource()
    {
        while (player != null && audioSource != null)
        {
            float distance = Vector3.Distance(soundLocation.position, player.transform.position);

            // 100 at the source, 0 at maxDistance, negative beyond it.
            float distancePercent = (maxDistance - distance) * 100 / maxDistance;

            currentVolume = maxVolume * distancePercent * 0.01f;

            // Example: maxVolume 1, maxDistance 10, distance 5 gives 50 percent and 0.5; amplifier
            // 1 doubles that to 1.0, and soundScale 1 keeps it there, so full volume is reached
            // halfway in.
            currentVolume = (currentVolume + (currentVolume * amplifier)) * soundScale;


            // Clamped to minVolume..maxVolume; if minVolume exceeds maxVolume, minVolume wins
            // because it is checked last.
            if (currentVolume > maxVolume)
            {
                currentVolume = maxVolume;
            }

            if(currentVolume < minVolume)
            {
                currentVolume = minVolume;
            }

            audioSource.volume = currentVolume;
            yield return null;
        }

    }


}
