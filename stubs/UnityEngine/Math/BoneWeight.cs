// Stand-in for the Unity engine's BoneWeight (UnityEngine): four bone indices and weights of a skinned vertex; written from the callers in src/.
using System;

namespace UnityEngine
{
    [Serializable]
    public struct BoneWeight : IEquatable<BoneWeight>
    {
        public float weight0;
        public float weight1;
        public float weight2;
        public float weight3;
        public int boneIndex0;
        public int boneIndex1;
        public int boneIndex2;
        public int boneIndex3;

        /// <summary>
        /// Weights compare exactly here; Unity's == compares them as Vector4 values, which
        /// tolerates a tiny difference.
        /// </summary>
        public static bool operator ==(BoneWeight lhs, BoneWeight rhs)
        {
            return lhs.Equals(rhs);
        }

        public static bool operator !=(BoneWeight lhs, BoneWeight rhs)
        {
            return !lhs.Equals(rhs);
        }

        public override bool Equals(object other)
        {
            return other is BoneWeight b && Equals(b);
        }

        public bool Equals(BoneWeight other)
        {
            return boneIndex0 == other.boneIndex0 && boneIndex1 == other.boneIndex1 && boneIndex2 == other.boneIndex2 && boneIndex3 == other.boneIndex3
                && weight0 == other.weight0 && weight1 == other.weight1 && weight2 == other.weight2 && weight3 == other.weight3;
        }

        public override int GetHashCode()
        {
            return boneIndex0.GetHashCode() ^ (boneIndex1.GetHashCode() << 2) ^ (boneIndex2.GetHashCode() >> 2) ^ (boneIndex3.GetHashCode() >> 1)
                ^ (weight0.GetHashCode() << 5) ^ (weight1.GetHashCode() << 4) ^ (weight2.GetHashCode() >> 4) ^ (weight3.GetHashCode() >> 3);
        }
    }
}
