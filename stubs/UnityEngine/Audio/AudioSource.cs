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

        public bool playOnAwake { get; set; } = true;

        public float spatialBlend { get; set; }

        public float minDistance { get; set; } = 1f;

        public float maxDistance { get; set; } = 500f;

        public int priority { get; set; } = 128;

        public bool ignoreListenerPause { get; set; }

        public AudioMixerGroup outputAudioMixerGroup { get; set; }

        // True from Play (or PlayDelayed) until Stop, Pause or the end of a non-looping clip. PlayOneShot does not set it.
        public bool isPlaying
        {
            get { return m_Playing && !m_Paused; }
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
