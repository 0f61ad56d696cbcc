/*
 * Play assigns audioClip to audioSource and starts it; Start and Update are empty.
 */
using UnityEngine;

public class SoundPlayer : MonoBehaviour
{

	public AudioSource audioSource;

	public AudioClip audioClip;

	void Start()
	{

	}

	void Update()
	{

	}

	void Play()
	{
		audioSource.clip = audioClip;
		audioSource.Play();
	}
}
