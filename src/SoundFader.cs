/*
 * Crossfades two audio sources, either over time on request or by the player's horizontal position
 * inside a trigger zone. Awake records each source's configured volume as its full level, and
 * Start mutes the source not chosen as firstSound. Every timed fade targets full level for one
 * source and zero for the other.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SoundFader : MonoBehaviour {
	public Direction firstSound;
	public AudioSource soundLeft;
	public AudioSource soundRight;
	[Tooltip("Required if used with a collider as trigger.")]
	public BoxCollider zone;
	private float soundLeftVolume, soundRightVolume;
	private Vector3 zoneCenter, zoneSize;

	void Awake() {
		soundLeftVolume = soundLeft.volume;
		soundRightVolume = soundRight.volume;
	}
		
	private void Start ()
	{
		if (firstSound == Direction.Left) {
			soundRight.volume = 0f;
		} else {
			soundLeft.volume = 0f;
		}
	}

	public void FadeToLeft(float fadeSpeed = 1f) {
		FadeMusic (Direction.Left, fadeSpeed);
	}

	public void FadeToRight(float fadeSpeed = 1f) {
		FadeMusic (Direction.Right, fadeSpeed);
	}

	public void FadeMusic(Direction activeMusic, float fadeSpeed = 1f) {
		FadeMusic (activeMusic == Direction.Left ? soundLeftVolume : 0f,
			activeMusic == Direction.Right ? soundRightVolume : 0f, fadeSpeed);
	}

	public void FadeMusic (float targetVolumeSoundLeft, float targetVolumeSoundRight, float fadeSpeed) {
		// Stopping any running fade first means only one fade writes the volumes at a time.
		StopAllCoroutines ();
		StartCoroutine (Fade (targetVolumeSoundLeft, targetVolumeSoundRight, fadeSpeed));
	}

	void OnTriggerStay(Collider other) {
		if (other.tag == "Player") {
			zoneCenter = transform.position;
			zoneSize = zone.size;

			// The left edge is this transform's x minus half the box width, and max works out to
			// the width itself. For a zone at x=10 with width 4, a player at x=9 gives 25% right,
			// so the left source plays at 75% of its full level.
			float left = zoneCenter.x - zoneSize.x * 0.5f;
			float max = zoneCenter.x + zoneSize.x * 0.5f - left;
			float n = other.transform.position.x - left;

			float percentRight = n * 100f / max;
			// Only the upper end is clamped.
			if (percentRight > 100f) {
				percentRight = 100f;
			}
			float percentLeft = 100f - percentRight;

			soundLeft.volume = soundLeftVolume * percentLeft / 100f;
			soundRight.volume = soundRightVolume * percentRight / 100f;
		}
	}

	private IEnumerator Fade(float targetVolumeSoundLeft, float targetVolumeSoundRight, float fadeSpeed) {
		float progress = 0f;
		float startVolumeSoundLeft = soundLeft.volume;
		float startVolumeSoundRight = soundRight.volume;

		while (progress <= 1f) {
			float leftVol = Mathf.Lerp (startVolumeSoundLeft, targetVolumeSoundLeft, progress);
			float rightVol = Mathf.Lerp (startVolumeSoundRight, targetVolumeSoundRight, progress);

			soundLeft.volume = leftVol;
			soundRight.volume = rightVol;

			// fadeSpeed is in fades per second: 1 takes about a second and 2 takes half that. It
			// must be positive for the loop to end.
			progress += Time.deltaTime * fadeSpeed;

			yield return null;
		}
		soundLeft.volume = targetVolumeSoundLeft;
		soundRight.volume = targetVolumeSoundRight;
	}
}
