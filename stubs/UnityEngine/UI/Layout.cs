// Stand-in for UnityEngine.UI layout (LayoutGroup, GridLayoutGroup, LayoutRebuilder): keep the settings; a rebuild sizes grid cells.
using System;
using UnityEngine.EventSystems;

namespace UnityEngine
{
}

namespace UnityEngine.UI
{
    [DisallowMultipleComponent]
    [ExecuteInEditMode]
    [RequireComponent(typeof(RectTransform))]
    public abstract class LayoutGroup : UIBehaviour
    {
        internal virtual void Rebuild()
        {
        }
    }

    public class GridLayoutGroup : LayoutGroup
    {
        [SerializeField]
        protected Vector2 m_CellSize = new Vector2(100, 100);

        [SerializeField]
        protected Vector2 m_Spacing = Vector2.zero;

        public Vector2 spacing
        {
            get { return m_Spacing; }
            set { m_Spacing = value; }
        }

        // A grid gives each active child the cell size.
        internal override void Rebuild()
        {
            // Unlike Unity's grid, this only sizes children: it never positions them and ignores
            // spacing.
            for (int i = 0; i < transform.childCount; i++)
            {
                Transform child = transform.GetChild(i);
                RectTransform rt = child as RectTransform;
                if (rt != null && child.gameObject.activeInHierarchy)
                {
                    rt.sizeDelta = m_CellSize;
                }
            }
        }
    }

    public static class LayoutRebuilder
    {
        public static void ForceRebuildLayoutImmediate(RectTransform layoutRoot)
        {
            if (layoutRoot == null)
            {
                return;
            }
            foreach (LayoutGroup group in layoutRoot.GetComponentsInChildren<LayoutGroup>())
            {
                if (group.isActiveAndEnabled)
                {
                    group.Rebuild();
                }
            }
        }
    }
}
