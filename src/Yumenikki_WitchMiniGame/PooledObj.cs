#region Title
//
// PoolManager.cs
//
//
// Handles the pool of objects to save memory
//
#endregion

using System.Collections.Generic;
using UnityEngine;

namespace Yumenikki_WitchMiniGame
{
    /// <summary>
    /// Pooled object. A collection of these objects make up a pool
    /// </summary>
    [System.Serializable]
    public class PooledObj
    { 
        /// <summary>
        /// Name of the intended game object
        /// </summary>
        public string itemName;

        /// <summary>
        /// The prefab for the object
        /// </summary>
        public GameObject prefab;

        /// <summary>
        /// How many objects to add in the pool at one time
        /// </summary>
        public int poolCount;

        public Transform parent;

        List<GameObject> poolList = new List<GameObject>();

        /// <summary>
        /// Fills the pool
        /// </summary>
        public void Initialize()
        {
            // Clears the pool
            poolList.Clear();

            // Fill the Pool
            for (int i = 0; i < poolCount; i++)
            {
                // New items are created inactive under parent and named itemName.
                poolList.Add(CreateItem());
            }
        }

        /// <summary>
        /// Returns the passed in game object to the pool's list, 
        /// and disables it so the user is assured that this object is now
        /// in the pool and it can't interact with game elements
        /// </summary>
        public void PushToPool(GameObject item)
        {
            // Deactivates the item before storing it, so nothing in the pool can act in the game.
            // Pushing the same item twice stores it twice.
            item.SetActive(false);

            poolList.Add(item);
        }

        /// <summary>
        /// Gives a gameobject from this pool
        /// </summary>
        public GameObject PopFromPool()
        {
            // If the pool is empty, create a new object 
            // to give to the user
            if (poolList.Count == 0)
            {
                poolList.Add(CreateItem());
            }

            // Get the first item of the list, then remove it
            // Return the storedItem and give it to the outside user
            GameObject storedItem = poolList[0];
            // Removing at index 0 shifts the whole list down; the cost grows with the pool size.
            poolList.RemoveAt(0);

            return storedItem;
        }

        /// <summary>
        /// This is the true instantiate method which creates the gameobject
        /// </summary>
        public GameObject CreateItem()
        {
            // Uses Object.Instantiate from UnityEngine, since this is not a MonoBehaviour.
            GameObject item = Object.Instantiate(prefab, parent);

            item.name = itemName;

            item.SetActive(false);

            return item;
        }
    }
}
