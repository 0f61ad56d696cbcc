/*
 * Breaks this object after the collider named AgentName has hit it HitsNumbers times. A hit counts
 * only if 0.4 seconds have passed since the last counted hit or since Start. Each hit plays a
 * numbered sound. The last hit also plays the drop sound, may unlock EventToDependOn, and after
 * 0.15 seconds spawns CrackedObject and destroys this object. With useEvent set and the event
 * already unlocked, Start fires CrackedEvent and removes the object at once.
 */
using UnityEngine;
using UnityEngine.Events;

public class CrackAble : MonoBehaviour {

	public int HitsNumbers = 1;
	public GameObject CrackedObject;
	public string AgentName;
	public ParticleSystem part;
    public string AudioHitName;
    public string AudioDorpName;
    public bool useEvent;
    public DreamUnlockableEntry EventToDependOn;
    public UnityEvent CrackedEvent;
	private AudioManager audioManager;
	private int HitCount;
    private float timer;

	// Use this for initialization
	void Start () {
        if (useEvent == true)
        {
            if (GameManagerScript.Instant.HasUnlockedEvent(EventToDependOn.GetEvent()) == true)
            {
                CrackedEvent.Invoke();
                Destroy(gameObject);
                return;
            }
        }
        if (part == null)
		{
			part = GetComponent<ParticleSystem>();
		}
		audioManager = FindObjectOfType<AudioManager>();
        timer = Time.time;
	}

	void OnTriggerEnter (Collider other) 
	{
		if(other.name == AgentName && Time.time - timer >= 0.4f)
		{
            timer = Time.time;

            // With HitsNumbers 3, the hits play AudioHitName1, then 2, then 3, and the third hit
            // breaks the object.
            if (HitCount == HitsNumbers - 1) 
			{
				HitCount++;
                audioManager.Play(AudioHitName + HitCount.ToString());
                audioManager.Play(AudioDorpName);

                if (part != null)
				{
					part.Play();
				}
				// Later hits are already blocked for 0.4 seconds, which is longer than the
				// 0.15-second delay before destruction.
				HitCount = 0;
				if(useEvent) {
					GameManagerScript.Instant.UnlockEvent(EventToDependOn.GetEvent(), true);
                 }
				
                Invoke("DestroyAndBreak", 0.15f);
            }
            else
            {
                if (part != null)
				{
					part.Play();
				}
				HitCount++;
                audioManager.Play(AudioHitName + HitCount.ToString());
            }

        }
    }
    public void DestroyAndBreak()
    {
        CrackedEvent.Invoke();

        Instantiate(CrackedObject, transform.position, transform.rotation);
        Destroy(gameObject);
    }
}
