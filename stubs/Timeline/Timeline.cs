// Stand-in for UnityEngine.Timeline (TimelineAsset, TrackAsset): a timeline holding its output tracks and a length; no clips are played.
using System.Collections.Generic;
using UnityEngine.Playables;

namespace UnityEngine.Timeline
{
    public class TimelineAsset : PlayableAsset
    {
        public enum DurationMode
        {
            BasedOnClips,
            FixedLength
        }

        private readonly List<TrackAsset> m_Tracks = new List<TrackAsset>();

        public DurationMode durationMode = DurationMode.BasedOnClips;
        public double fixedDuration;

        /// <summary>
        /// The length in seconds: the fixed length, or else the end of the longest track. Setting it switches
        /// the asset to a fixed length (how a host gives a timeline its length).
        /// </summary>
        public new double duration
        {
            get { return ComputeDuration(); }
            set
            {
                durationMode = DurationMode.FixedLength;
                fixedDuration = value < 0d ? 0d : value;
            }
        }

        public TrackAsset GetOutputTrack(int index)
        {
            if (index < 0 || index >= m_Tracks.Count)
            {
                return null;
            }
            return m_Tracks[index];
        }

        public T CreateTrack<T>(string trackName) where T : TrackAsset, new()
        {
            T track = ScriptableObject.CreateInstance<T>();
            track.name = trackName ?? typeof(T).Name;
            track.timelineAsset = this;
            m_Tracks.Add(track);
            return track;
        }

        internal double ComputeDuration()
        {
            if (durationMode == DurationMode.FixedLength)
            {
                return fixedDuration;
            }
            double end = 0d;
            foreach (TrackAsset track in m_Tracks)
            {
                if (track.end > end)
                {
                    end = track.end;
                }
            }
            return end;
        }

        internal override double EngineDuration
        {
            get { return ComputeDuration(); }
        }
    }

    public class TrackAsset : PlayableAsset
    {
        public bool muted;
        public double end;

        public TimelineAsset timelineAsset { get; internal set; }
    }

    /// <summary>A track driving a GameObject's Animator; the kind the game binds objects to.</summary>
    public class AnimationTrack : TrackAsset
    {
    }
}
