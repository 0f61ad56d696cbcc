using UnityEngine;

/// <summary>
/// Destroys its GameObject on the first frame the source is not playing. The clip must therefore
/// already be playing by the first Update.
/// </summary>
public class DestroyAfterAudioPlayed : MonoBehaviour {

    AudioSource m_AudioSource;

    // Use this for initialization
    void Start ()
    {
        m_AudioSource = GetComponent<AudioSource>();
    }
	
	// Update is called once per frame
	void Update ()
    {
        if (m_AudioSource.isPlaying)
            return;

        Destroy(gameObject);
	}
}
