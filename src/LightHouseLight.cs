/*
 * Drives a rotating spotlight that catches the player. When CanSeePlayer passes the manager's
 * checks, it stops the rotation, turns the light toward the player, shifts its colour and
 * schedules the plank explosion and the player's death through the docks manager. ResetLight
 * restores the rotation and colour recorded in Start and restarts the rotation.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(Light))]
public class LightHouseLight : MonoBehaviour {

	public DocksLightHouseManager docksManager;
	public RotateObject rotater;
	public AudioTriggerSystem foundSound;
	
	public Transform playerTransform;
	public Color targetColor = Color.white;
	public float colorChangeTime;

	private Light lightComp;
	private Color startColor;
	/// <summary>
	/// This tells whether I have found the player, and am pointing at him
	/// </summary>
	private bool stopped;
	/// <summary>
	/// Rotation recorded in Start and restored by ResetLight.
	/// </summary>
	private Quaternion lastRotation;

	public bool SawPlayer
	{
		get { return stopped; }
	}

	private void Start()
	{
		lightComp = GetComponent<Light>();
		startColor = lightComp.color;

		lastRotation = this.transform.rotation;
	}

	public void CanSeePlayer() 
	{
		// Skipped while the manager has a save or invincibility active, the player is already
		// dead, or the light has already stopped; a sighting therefore runs once until ResetLight.
		if (!docksManager.playerSave && !docksManager.invincible && !stopped && !docksManager.PlayerDead)
		{
			InputManager.DeactiveInputs = true;
			PlayerBehaviour.PlayerBehaviourInstance.GetComponent<UboaMaskController>().MaskIsOn = false;
			foundSound.Play();
			Stop();
			PointToPlayer();
			ChangeColor();
			docksManager.lockExplosionGroups = true;
			// The planks explode at 0.5 s, the sound stops at 1 s and the player dies at 1.5 s.
			StartCoroutine(ExplodePlanksDelayed());
			StartCoroutine(KillPlayerDelayed());
			foundSound.StopDelayed(1f);
		}
	}

	public void ResetLight()
	{
		this.transform.rotation = lastRotation;
		lightComp.color = startColor;
		rotater.rotateY = true;
		stopped = false;
	}

	public void Stop()
	{
		stopped = true;
		rotater.rotateY = false;
	}

	public void PointToPlayer()
	{
		StartCoroutine(PointToPlayerRoutine());
	}

	IEnumerator PointToPlayerRoutine()
	{
		// Keeps turning until ResetLight clears stopped.
		while(stopped)
		{
			float yRot = this.transform.rotation.y;

			Vector3 targetDir = playerTransform.position - this.transform.position;

			float step = 1f * Time.deltaTime;

			// Turns forward by at most 1 radian per second toward the player; the zero magnitude
			// delta keeps the vector's length.
			Vector3 newDir = Vector3.RotateTowards(this.transform.forward, targetDir, step, 0.0f);

			this.transform.rotation = Quaternion.LookRotation(newDir);

			yield return null;
		}
	}

	public void ChangeColor()
	{
		StartCoroutine(ChangeColorRoutine());
	}

	IEnumerator ChangeColorRoutine()
	{
		float timer = 0f;
		while(timer < colorChangeTime)
		{
			// Reduces to timer / colorChangeTime, so colorChangeTime 2 and timer 1 give 0.5. Each
			// frame lerps from the current colour rather than the starting one, and alpha is kept.
			float progress = ((timer * 100f) / colorChangeTime) * .01f;
			
			float red = lightComp.color.r;
			float green = lightComp.color.g;
			float blue = lightComp.color.b;
			float alpha = lightComp.color.a;

			Color newLightColor = new Color(red, green, blue, alpha);

			newLightColor.r = Mathf.Lerp(red, targetColor.r, progress);
			newLightColor.g = Mathf.Lerp(green, targetColor.g, progress);
			newLightColor.b = Mathf.Lerp(blue, targetColor.b, progress);

			lightComp.color = newLightColor;

			timer += Time.deltaTime;

			yield return null;
		}
	}

	IEnumerator ExplodePlanksDelayed()
	{
		float timer = .5f;
		while(timer > 0f)
		{
			timer -= Time.deltaTime;
			yield return null;
		}
		docksManager.ExplodePlanks();
	}

	IEnumerator KillPlayerDelayed()
	{
		float timer = 1.5f;
		while(timer > 0f)
		{
			timer -= Time.deltaTime;
			yield return null;
		}
		docksManager.PlayerDied(false, true);
	}

}
