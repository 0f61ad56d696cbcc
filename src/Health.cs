/*
 * Tracks hit points for an object, with optional timed regeneration up to the value it had at
 * Start. Damage goes through LostHealth. On an object named Player, it plays hit or death
 * animations on the first child and toggles InputManager flags. A player death chains through
 * name-based Invoke calls: an optional 2 s wait, then FadeAndRevive fades in, and 2 s later
 * ResetHealtAndPosition restores health, AI and the save point before firing OnGetAlive.
 */
using LogicReference;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using UnityEngine;
using UnityEngine.Events;

public class Health : MonoBehaviour
{
	#region Members

	#region SerializeField

	[SerializeField] private bool healthregenerable = false;
	[SerializeField] private float regenHealth = 10f;
    [SerializeField] private float regenSpeed = 1f;

	#endregion    // SerializeField

	#region Private

	private float regentimer;
    private float timer;
    /// <summary>
    /// Overwritten in Start with the inspector health value; it is both the regeneration cap and
    /// the value ResetHealth restores.
    /// </summary>
    private float startingHealth = 100f;

	#endregion    // Private

	#region Public

    public float health = 100;
	public bool Dead; //Established Death 
	public bool UseDeathAudio = true;
	public Transform SavePoint;
	public bool SetRotation;
	public bool GetHit = false;
	public UnityEvent OnGetAlive;
	public float RedToWhiteSpeed = 0.1f;

	public string DeadAnimation = "none";
	public float LostHealthDelay = 0.5f;

	#endregion    // Public

	#endregion    // Members

	#region Methods

	public virtual void Start()
    {
        startingHealth = health;
		regentimer = Time.time;
	}

    /// <summary>
    /// Health basic purpose method.
    /// </summary>
    public virtual void Update()
	{
        if (healthregenerable)
        {
            HealthRegen();
        }
    }

    private void HealthRegen()
	{
        // Example: with health 75, start 100, regenHealth 10 and regenSpeed 1, one-second steps
        // give 85, 95, then min(105, 100) = 100. At zero health nothing regenerates.
        if (health < startingHealth && health > 0 && Time.time - regentimer >= regenSpeed)
        {
            health = Mathf.Min(health + regenHealth, startingHealth);
            regentimer = Time.time;
        }
    }

	/// <summary>
	/// When Lost health Check what will be happen here. 
	/// </summary>
	public void LostHealth(float amount) {

		// Damage is ignored once health is zero or below, so the death sequence runs once until
		// health is raised again.
		if (health <= 0)
		{
			return;
		}

        health -= amount;

        // Hit reactions need an object named Player, a PlayerBehaviour that is not crawling, and
        // GetHit set.
        if (gameObject.name == "Player" && !GetComponent<PlayerBehaviour>().IsCrawl && GetHit == true)
        {
			if(health > 0)
			{ 
				transform.GetChild(0).GetComponent<Animator>().SetTrigger("Hit");
				InputManager.DeactivateEffects = true;
				// Invoke looks methods up by name string, so renaming RenableEffects or the other
				// invoked methods silently breaks these calls.
				Invoke("RenableEffects", 0.5f);
			}
			else
			{
				if(DeadAnimation != "none")
				transform.GetChild(0).GetComponent<Animator>().Play(DeadAnimation);
			}
        }
        if (health <= 0) {
            Dead = true;
            if (gameObject.name == "Player")
            {
				InputManager.DeactiveInputs = true;

				if (PlayDeathAudio.PlayDeathAudioInstance != null && UseDeathAudio == true)
				{
					PlayDeathAudio.PlayDeathAudioInstance.Play();
				}
				else
				{
					Debug.LogWarning("Can't play death audio, maybe there is no persistent scene.");
				}
				// The sentinel value "none" means there is no death animation, so revival starts
				// at once instead of after 2 seconds.
				if(DeadAnimation != "none")
				{
					Invoke("FadeAndRevive", 2);
					
				}
				else
				{
					FadeAndRevive();
				}
            }
        }
        if (Time.time - timer > LostHealthDelay)
        {
        }
        else
        {
            timer = Time.time;
        }

    }

    /// <summary>
    /// Reset the health to the starting position. Style: the gameObject continue alive. 
    /// </summary>
    public void ResetHealth() {
        health = startingHealth;
        Dead = false;
    }
    /// <summary>
    /// Set a custom quantity of health. 
    /// </summary>
    public void SetHealth(float amount)
    {
        health = amount;
    }

	public void ResetHealtAndPosition()
    {
		InputManager.DeactiveInputs = false;
		GameManagerScript.Instant.FadeOut(5f, 1f, true);
		AIBase.ResetAllAI();
		ResetHealth();
		PlayerBehaviour.PlayerBehaviourInstance.MyledgeClimb.UseIK = false;
		if (SavePoint != null)
		{
			transform.position = SavePoint.position;
			if (SetRotation)
			{
				// Rotation goes to the first child rather than this transform, while position is
				// applied to the root.
				transform.GetChild(0).rotation = SavePoint.rotation;
			}
		}
		PlayDeathAudio.PlayDeathAudioInstance.End();
		OnGetAlive.Invoke();
	}

	/// <summary>
	/// Set the dead state of this gameObject.
	/// </summary>
	public void SetDead(bool dead)
	{
		Dead = dead;
	}

	/// <summary>
	/// Set a new point to restart the position of this gameObject. 
	/// </summary>
	public void SetRespawnPosition(Transform savedArea)
    {
        SavePoint = savedArea;
    }
	/// <summary>
	/// Lost health after the time set. 
	/// </summary>
    public void LostHealth(float m_Amount, float m_Dealay)
    {
        StartCoroutine(LostHealthCRT(m_Amount, m_Dealay));
    }
    IEnumerator LostHealthCRT(float m_Amount, float m_Dealay)
    {
        // Scaled time, so the delay stretches with Time.timeScale, and deactivating the object
        // drops the pending damage.
        yield return new WaitForSeconds(m_Dealay);
        LostHealth(m_Amount);
    }

    /// <summary>
    /// Call this method for fade out and reset all veriables. 
    /// </summary>
    public void FadeAndRevive()
    {
		GameManagerScript.Instant.FadeIn(15f, 0f, false);
        Invoke("ResetHealtAndPosition", 2f);
    }

	public void RenableEffects()
	{
		InputManager.DeactivateEffects = false;
	}
	#endregion    // Methods
}
