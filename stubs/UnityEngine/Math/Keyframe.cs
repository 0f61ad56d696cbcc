// Stand-in for the Unity engine's Keyframe (UnityEngine): one key of an AnimationCurve (time, value, tangents, weights); written from the callers in src/.
using System;

namespace UnityEngine
{
    public enum WeightedMode
    {
        None = 0,
        In = 1,
        Out = 2,
        Both = 3
    }

    /// <summary>
    /// Only two constructors are offered here. Unity also has one that takes inWeight and
    /// outWeight, and it exposes the obsolete tangentMode property, whose backing field below has
    /// no accessor in this stub.
    /// </summary>
    [Serializable]
    public struct Keyframe
    {
        private float m_Time;
        private float m_Value;
        private float m_InTangent;
        private float m_OutTangent;
        private float m_InWeight;
        private float m_OutWeight;
        private int m_WeightedMode;
        private int m_TangentMode;

        public Keyframe(float time, float value)
        {
            m_Time = time;
            m_Value = value;
            m_InTangent = 0f;
            m_OutTangent = 0f;
            m_InWeight = 1f / 3f;
            m_OutWeight = 1f / 3f;
            m_WeightedMode = 0;
            m_TangentMode = 0;
        }

        public Keyframe(float time, float value, float inTangent, float outTangent)
        {
            m_Time = time;
            m_Value = value;
            m_InTangent = inTangent;
            m_OutTangent = outTangent;
            m_InWeight = 1f / 3f;
            m_OutWeight = 1f / 3f;
            m_WeightedMode = 0;
            m_TangentMode = 0;
        }

        public float time { get { return m_Time; } set { m_Time = value; } }
        public float value { get { return m_Value; } set { m_Value = value; } }
        public float inTangent { get { return m_InTangent; } set { m_InTangent = value; } }
        public float outTangent { get { return m_OutTangent; } set { m_OutTangent = value; } }
        public float inWeight { get { return m_InWeight; } set { m_InWeight = value; } }
        public float outWeight { get { return m_OutWeight; } set { m_OutWeight = value; } }
        public WeightedMode weightedMode { get { return (WeightedMode)m_WeightedMode; } set { m_WeightedMode = (int)value; } }
    }
}
