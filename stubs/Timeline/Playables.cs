// Stand-in for UnityEngine.Playables (PlayableDirector, PlayableAsset, PlayState, DirectorWrapMode): the director's time runs with the engine's frames; nothing is animated.
using System;
using System.Collections.Generic;

namespace UnityEngine.Playables
{
    public enum PlayState
    {
        Paused,
        Playing,
        Delayed
    }

    public enum DirectorWrapMode
    {
        Hold,
        Loop,
        None
    }

    public enum DirectorUpdateMode
    {
        DSPClock,
        GameTime,
        UnscaledGameTime,
        Manual
    }

    public abstract class PlayableAsset : ScriptableObject
    {
        /// <summary>Length in seconds; 0 unless a subclass says otherwise.</summary>
        public virtual double duration
        {
            get { return EngineDuration; }
        }

        internal virtual double EngineDuration
        {
            get { return 0d; }
        }
    }

    public sealed class PlayableDirector : Behaviour
    {
        private static readonly List<PlayableDirector> s_Playing = new List<PlayableDirector>();

        private readonly Dictionary<Object, Object> bindings = new Dictionary<Object, Object>();
        private PlayableAsset m_PlayableAsset;
        private PlayState m_State = PlayState.Paused;

        public bool playOnAwake = true;
        public DirectorWrapMode extrapolationMode = DirectorWrapMode.None;
        public DirectorUpdateMode timeUpdateMode = DirectorUpdateMode.GameTime;
        public double initialTime;
        public double time;

        public event Action<PlayableDirector> played;
        public event Action<PlayableDirector> stopped;

        static PlayableDirector()
        {
            EngineHost.FrameTick += Tick;
            EngineHost.Resetting += () => s_Playing.Clear();
        }

        public PlayableAsset playableAsset
        {
            get { return m_PlayableAsset; }
            set
            {
                if (!ReferenceEquals(m_PlayableAsset, value))
                {
                    if (m_State == PlayState.Playing)
                    {
                        Stop();
                    }
                    m_PlayableAsset = value;
                }
            }
        }

        public double duration
        {
            get { return m_PlayableAsset == null ? 0d : m_PlayableAsset.duration; }
        }

        public PlayState state
        {
            get { return m_State; }
        }

        /// <summary>Starts (or resumes) playing from the current time; needs an asset and a live component.</summary>
        public void Play()
        {
            if (m_PlayableAsset == null || !isActiveAndEnabled)
            {
                return;
            }
            if (m_State == PlayState.Playing)
            {
                return;
            }
            m_State = PlayState.Playing;
            if (!s_Playing.Contains(this))
            {
                s_Playing.Add(this);
            }
            Action<PlayableDirector> handler = played;
            if (handler != null)
            {
                handler(this);
            }
        }

        /// <summary>Stops playing and puts the time back to the initial time.</summary>
        public void Stop()
        {
            bool wasPlaying = m_State == PlayState.Playing;
            m_State = PlayState.Paused;
            s_Playing.Remove(this);
            time = initialTime;
            if (wasPlaying)
            {
                Action<PlayableDirector> handler = stopped;
                if (handler != null)
                {
                    handler(this);
                }
            }
        }

        public void SetGenericBinding(Object key, Object value)
        {
            if ((object)key == null)
            {
                return;
            }
            // The binding is only stored, so no track drives the bound object as it would in
            // Unity.
            bindings[key] = value;
        }

        internal override void OnEngineEnabled()
        {
            base.OnEngineEnabled();
            if (playOnAwake)
            {
                Play();
            }
        }

        internal override void OnEngineDisabled()
        {
            base.OnEngineDisabled();
            Stop();
        }

        private static void Tick(float deltaTime)
        {
            foreach (PlayableDirector director in s_Playing.ToArray())
            {
                if (director == null || !director.isActiveAndEnabled)
                {
                    s_Playing.Remove(director);
                    if ((object)director != null)
                    {
                        director.m_State = PlayState.Paused;
                    }
                    continue;
                }
                if (director.m_State != PlayState.Playing || director.timeUpdateMode == DirectorUpdateMode.Manual)
                {
                    continue;
                }
                // DSPClock and GameTime both take the frame's deltaTime in this stub, whereas
                // Unity drives DSPClock from the audio clock.
                director.Advance(director.timeUpdateMode == DirectorUpdateMode.UnscaledGameTime ? Time.unscaledDeltaTime : deltaTime);
            }
        }

        private void Advance(double deltaTime)
        {
            time += deltaTime;
            double length = duration;
            if (time < length)
            {
                return;
            }
            switch (extrapolationMode)
            {
                case DirectorWrapMode.Hold:
                    time = length;
                    break;
                case DirectorWrapMode.Loop:
                    time = length > 0d ? time % length : 0d;
                    break;
                default:
                    Stop();
                    break;
            }
        }
    }
}
