// Stand-in for the Unity engine's LayerMask (UnityEngine): a 32-bit layer mask and the layer name table (built-in layers, other names get free slots 8..31 in order of first use); written from the callers in src/.
using System;

namespace UnityEngine
{
    [Serializable]
    public struct LayerMask
    {
        private int m_Mask;

        private static readonly object s_Lock = new object();
        private static readonly string[] s_Names = CreateTable();

        private static string[] CreateTable()
        {
            string[] names = new string[32];
            names[0] = "Default";
            names[1] = "TransparentFX";
            names[2] = "Ignore Raycast";
            names[4] = "Water";
            names[5] = "UI";
            return names;
        }

        public int value
        {
            get { return m_Mask; }
            set { m_Mask = value; }
        }

        public static implicit operator int(LayerMask mask)
        {
            return mask.m_Mask;
        }

        public static implicit operator LayerMask(int intVal)
        {
            LayerMask mask;
            mask.m_Mask = intVal;
            return mask;
        }

        public static string LayerToName(int layer)
        {
            if (layer < 0 || layer > 31)
            {
                return "";
            }
            lock (s_Lock)
            {
                return s_Names[layer] ?? "";
            }
        }

        // Built-in names answer their fixed index; any other name is given the next free user layer (8..31)
        // the first time it is asked for and keeps it; -1 once all are taken or for an empty name.
        public static int NameToLayer(string layerName)
        {
            if (string.IsNullOrEmpty(layerName))
            {
                return -1;
            }
            lock (s_Lock)
            {
                for (int i = 0; i < 32; i++)
                {
                    if (s_Names[i] == layerName)
                    {
                        return i;
                    }
                }
                for (int i = 8; i < 32; i++)
                {
                    if (s_Names[i] == null)
                    {
                        s_Names[i] = layerName;
                        return i;
                    }
                }
            }
            return -1;
        }

        public static int GetMask(params string[] layerNames)
        {
            if (layerNames == null)
            {
                throw new ArgumentNullException("layerNames");
            }
            int mask = 0;
            foreach (string name in layerNames)
            {
                int layer = NameToLayer(name);
                if (layer != -1)
                {
                    mask |= 1 << layer;
                }
            }
            return mask;
        }
    }
}
