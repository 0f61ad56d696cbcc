using UnityEngine;
using UnityEngine.Audio;

/// <summary>
/// Plain serializable settings for one clip. The source field is assigned at runtime and hidden in
/// the inspector.
/// </summary>
[System.Serializable]
public class Sound {

	public string name;
	public AudioClip clip;
	[HideInInspector]
	public AudioSource source;

	[Range(0, 1)]
	public float volume;
	/// <summary>
	/// The inspector limits pitch to between 1 and 3.
	/// </summary>
	[Range(1, 3)]
	public float pitch;

    public float delay;

    public bool loop;
	public bool playOnAwake;

    public AudioMixerGroup MixerTag;

    public string NextSong;
    public bool useRestTime;
    public float restTime = 0.05f;

	[HideInInspector]
    public Coroutine RunningCoroutine;

}
