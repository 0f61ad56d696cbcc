// Stand-in for the Unity engine's AudioSource (UnityEngine): keeps what the game sets and tracks play state and time; a clip ends after its length (frame tick); no sound.
using System.Collections.Generic;
using UnityEngine.Audio;

namespace UnityEngine
{
    public class AudioSource : Behaviour
    {
        AudioClip m_Clip;
        float m_Volume = 1f;
        float m_Pitch = 1f;
        bool m_Playing;
        bool m_Paused;
        float m_Time;
        float m_Delay;
        readonly List<AudioClip> m_OneShots = new List<AudioClip>();

        static AudioSource()
        {
            EngineHost.FrameTick += EngineAdvanceAll;
        }

        public AudioClip clip
        {
            get { return m_Clip; }
            set { m_Clip = value; }
        }

        public float volume
        {
            get { return m_Volume; }
            set { m_Volume = Mathf.Clamp01(value); }
        }

        public float pitch
        {
            get { return m_Pitch; }
            set { m_Pitch = Mathf.Clamp(value, -3f, 3f); }
        }

        public bool loop { get; set; }

        public bool mute { get; set; }

        public bool playOnAwake { get; set; } = true;

        public float spatialBlend { get; set; }

        public float minDistance { get; set; } = 1f;

        public float maxDistance { get; set; } = 500f;

        public int priority { get; set; } = 128;

        public float panStereo { get; set; }

        public float spread { get; set; }

        public float dopplerLevel { get; set; } = 1f;

        public float reverbZoneMix { get; set; } = 1f;

        public AudioRolloffMode rolloffMode { get; set; }

        public bool ignoreListenerPause { get; set; }

        public bool ignoreListenerVolume { get; set; }

        public bool bypassEffects { get; set; }

        public bool bypassListenerEffects { get; set; }

        public bool bypassReverbZones { get; set; }

        public AudioMixerGroup outputAudioMixerGroup { get; set; }

        // True from Play (or PlayDelayed) until Stop, Pause or the end of a non-looping clip. PlayOneShot does not set it.
        public bool isPlaying
        {
            get { return m_Playing && !m_Paused; }
        }

        public bool isVirtual
        {
            get { return false; }
        }

        // Playback position in seconds.
        public float time
        {
            get { return m_Time; }
            set
            {
                float len = (object)m_Clip != null ? m_Clip.length : 0f;
                m_Time = Mathf.Clamp(value, 0f, len);
            }
        }

        public int timeSamples
        {
            get { return (object)m_Clip != null ? (int)(m_Time * m_Clip.frequency) : 0; }
            set
            {
                if ((object)m_Clip != null && m_Clip.frequency > 0)
                {
                    time = (float)value / m_Clip.frequency;
                }
            }
        }

        public void Play()
        {
            if (!isActiveAndEnabled)
            {
                return; // the engine cannot play a disabled audio source
            }
            if (m_Clip == null)
            {
                m_Playing = false;
                return;
            }
            if (m_Playing)
            {
                m_Time = 0f; // playing again restarts the clip
            }
            m_Playing = true;
            m_Paused = false;
            m_Delay = 0f;
        }

        // Starts after `delay` seconds of (scaled) game time.
        public void PlayDelayed(float delay)
        {
            Play();
            if (m_Playing)
            {
                m_Delay = Mathf.Max(0f, delay);
            }
        }

        public void PlayScheduled(double time)
        {
            Play();
        }

        public void PlayOneShot(AudioClip clip)
        {
            PlayOneShot(clip, 1f);
        }

        // Plays the clip on top of the source without touching clip, time or isPlaying.
        public void PlayOneShot(AudioClip clip, float volumeScale)
        {
            if (clip == null)
            {
                Debug.LogWarning("PlayOneShot was called with a null AudioClip.");
                return;
            }
            if (!isActiveAndEnabled)
            {
                return;
            }
            m_OneShots.Add(clip);
            if (m_OneShots.Count > 64)
            {
                m_OneShots.RemoveAt(0);
            }
        }

        // Host/test view: the last (up to 64) clips given to PlayOneShot on this source, in order.
        public IReadOnlyList<AudioClip> EngineOneShots
        {
            get { return m_OneShots; }
        }

        public void Stop()
        {
            m_Playing = false;
            m_Paused = false;
            m_Time = 0f;
            m_Delay = 0f;
        }

        public void Pause()
        {
            if (m_Playing)
            {
                m_Paused = true;
            }
        }

        public void UnPause()
        {
            m_Paused = false;
        }

        public static void PlayClipAtPoint(AudioClip clip, Vector3 position)
        {
            PlayClipAtPoint(clip, position, 1f);
        }

        // As the engine: a temporary "One shot audio" object plays the clip and is destroyed after it.
        public static void PlayClipAtPoint(AudioClip clip, Vector3 position, float volume)
        {
            if (clip == null)
            {
                return;
            }
            GameObject go = new GameObject("One shot audio");
            go.transform.position = position;
            AudioSource source = go.AddComponent<AudioSource>();
            source.clip = clip;
            source.spatialBlend = 1f;
            source.volume = volume;
            source.Play();
            Object.Destroy(go, clip.length * (Time.timeScale < 0.01f ? 0.01f : Time.timeScale));
        }

        // No sound is mixed, so the spectrum and output are silence.
        public void GetSpectrumData(float[] samples, int channel, FFTWindow window)
        {
            if (samples != null)
            {
                System.Array.Clear(samples, 0, samples.Length);
            }
        }

        public void GetOutputData(float[] samples, int channel)
        {
            if (samples != null)
            {
                System.Array.Clear(samples, 0, samples.Length);
            }
        }

        internal override void OnEngineEnabled()
        {
            if (playOnAwake && m_Clip != null)
            {
                Play();
            }
        }

        internal override void OnEngineDisabled()
        {
            Stop();
        }

        static void EngineAdvanceAll(float deltaTime)
        {
            List<AudioSource> sources = new List<AudioSource>(EngineHost.ActiveComponents<AudioSource>());
            foreach (AudioSource s in sources)
            {
                if (s.isActiveAndEnabled)
                {
                    s.EngineAdvance(deltaTime, Time.unscaledDeltaTime);
                }
            }
        }

        // A delay counts down in game time; playback runs in real time scaled by pitch (audio ignores timeScale).
        internal void EngineAdvance(float scaledDelta, float realDelta)
        {
            if (!m_Playing || m_Paused)
            {
                return;
            }
            if (AudioListener.pause && !ignoreListenerPause)
            {
                return;
            }
            float advance;
            if (m_Delay > 0f)
            {
                m_Delay -= scaledDelta;
                if (m_Delay > 0f)
                {
                    return;
                }
                advance = -m_Delay * Mathf.Abs(m_Pitch);
                m_Delay = 0f;
            }
            else
            {
                advance = realDelta * Mathf.Abs(m_Pitch);
            }
            if (m_Clip == null)
            {
                Stop();
                return;
            }
            float len = m_Clip.length;
            m_Time += advance;
            if (m_Time >= len)
            {
                if (loop && len > 0f)
                {
                    m_Time %= len;
                }
                else
                {
                    Stop();
                }
            }
        }
    }
}
