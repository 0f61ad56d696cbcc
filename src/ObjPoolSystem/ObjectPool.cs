using System.Collections.Generic;
using UnityEngine;

namespace ObjPoolSystem
{
    /// <summary>
    /// Inactive instances stored by key; an empty pool makes a new instance from its entry's prefab.
    /// </summary>
    public class ObjectPool
    {
        class Entry
        {
            public GameObject prefab;
            public Transform parent;
            public Stack<GameObject> inactive = new Stack<GameObject>();
            public int created;
        }

        Dictionary<int, Entry> entries = new Dictionary<int, Entry>();

        /// <summary>
        /// Throws when the key already has an entry, as Dictionary.Add does.
        /// </summary>
        public void CreateNewObjectPoolEntry(GameObject prefab, int key, int count, GameObject parent)
        {
            Entry entry = new Entry { prefab = prefab, parent = parent.transform };
            entries.Add(key, entry);
            for (int i = 0; i < count; i++)
            {
                GameObject obj = Object.Instantiate(prefab, entry.parent);
                obj.SetActive(false);
                entry.inactive.Push(obj);
                entry.created++;
            }
        }

        /// <summary>
        /// Null for a key without an entry.
        /// </summary>
        public GameObject GetInstance(int key)
        {
            Entry entry;
            if (!entries.TryGetValue(key, out entry))
            {
                return null;
            }
            GameObject obj;
            if (entry.inactive.Count > 0)
            {
                obj = entry.inactive.Pop();
            }
            else
            {
                obj = Object.Instantiate(entry.prefab, entry.parent);
                entry.created++;
            }
            obj.hideFlags = HideFlags.None;
            obj.SetActive(true);
            return obj;
        }

        /// <summary>
        /// An object whose PoolObject type differs from objType, or whose key has no entry, is not stored.
        /// </summary>
        public void ReturnObject(GameObject obj, ObjectType objType, bool hideInHierarchy)
        {
            Entry entry;
            if (obj.GetComponent<PoolObject>().objectType != objType || !entries.TryGetValue((int)objType, out entry))
            {
                return;
            }
            obj.SetActive(false);
            obj.hideFlags = hideInHierarchy ? HideFlags.HideInHierarchy : HideFlags.None;
            entry.inactive.Push(obj);
        }

        public void PrintStats()
        {
            foreach (KeyValuePair<int, Entry> pair in entries)
            {
                Debug.Log("ObjectPool " + (ObjectType)pair.Key + ": " + pair.Value.created + " created, " + pair.Value.inactive.Count + " inactive, " + (pair.Value.created - pair.Value.inactive.Count) + " in use");
            }
        }
    }
}
