#region Title
//
// Wheel_Ship.cs
//
//
// Handles the behavior of the ships in the shooting minigame
// Defines three types of ships which all derive from this class
//
#endregion
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace Yumenikki_WitchMiniGame
{
    /// <summary>
    /// Defines a ship with all its basic attributes
    /// </summary>
    public abstract class BaseShip : MonoBehaviour
    {
        #region Ship Attributes
        [SerializeField] protected ShipElements shipElements;

        protected bool invincible;
        #endregion

        protected bool alreadyDead = false;

        #region Misc Stuff Vars
        protected Camera mainCam;
        private Vector3 screenPos;
        #endregion


        #region Unity Methods
        // Start is called before the first frame update
        void Start()
        {
            mainCam = Camera.main;
            screenPos = mainCam.ScreenToWorldPoint(new Vector3(Screen.width, Screen.height));
        }

        /// <summary>
        /// Clears the death flag each time a pooled ship is reused, so it can die again.
        /// </summary>
        private void OnEnable()
        {
            alreadyDead = false;
        }

        #endregion

        #region Bullets/Ammo Methods
        protected void Fire(string _bulletName)
        {
            GameObject bullet = PoolManager.instance.PopFromPool(_bulletName);

            bullet.transform.position = transform.position;

            // The position is set before activation, so the bullet never appears for a frame at
            // its old pooled spot.
            bullet.SetActive(true);
        }
        #endregion

        #region Health Methods
        // Take damage from a bullet
        protected void Damaged(int bulletDamage)
        {
            shipElements.life -= bulletDamage;
        }
        #endregion

        #region Misc. Methods
        // Return the ship if it is off the screen
        // Mostly used for enemy spawns
        public void Disappear(string itemName)
        {
            if (transform.position.x < -10)
            {
                PoolManager.instance.PushToPool(itemName, gameObject);
            }
        }

        // Returns the item name stored in ship elements
        public string GetItemName()
        {
            return shipElements.itemName;
        }
        #endregion
    }
}
