/*
 * Singleton that routes pool requests by name to the matching PooledObj in objectPool. It finds
 * the pool by a linear search on itemName and then delegates the push or pop to it. An unknown
 * name gives false from PushToPool and null from PopFromPool.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Yumenikki_WitchMiniGame
{
    public class PoolManager : MonoBehaviour
    {
        public List<PooledObj> objectPool = new List<PooledObj>();

        public static PoolManager instance = null;

        private void Awake()
        {
            if (instance != null && instance != this)
            {
                Destroy(this.gameObject);
                return;
            }
            instance = this;
        }

        private void Start()
        {
            
        }

        public bool PushToPool(string itemName, GameObject item)
        {
            PooledObj itemToReturn = GetPoolItem(itemName);

            // When no pool matches, the item is neither stored nor deactivated here.
            if (itemToReturn == null) { return false; }

            itemToReturn.PushToPool(item);
            return true;
        }

        public GameObject PopFromPool(string itemName)
        {
            PooledObj itemToPop = GetPoolItem(itemName);

            if (itemToPop == null) { return null; }

            return itemToPop.PopFromPool();
        }

        private PooledObj GetPoolItem(string itemName)
        {
            // The first entry with a matching name wins, so duplicate names leave later entries
            // unused.
            for (int i = 0; i < objectPool.Count; i++)
            {
                if (objectPool[i].itemName.Equals(itemName))
                {
                    return objectPool[i];
                }
            }
            return null;
        }
    }
}
