/*
 * Shared base for the witch minigame's bullets. While the stage is playing, each frame checks
 * whether the bullet has left the horizontal screen bounds. If it has, it unregisters the bullet
 * from StageManager and returns it to the pool under its item name. It then calls the subclass's
 * Move.
 */
using UnityEngine;

namespace Yumenikki_WitchMiniGame
{
    public abstract class BaseBullet : MonoBehaviour
    {
        [SerializeField]
        protected BulletElements bulletElements;

        private Camera mainCam;
        private Vector3 screenPos;

        private void Start()
        {
            mainCam = Camera.main;
            // Stores the world position of the top-right screen corner. Its x is the right bound
            // and its negation the left, so a corner at x = 9 removes bullets beyond 9 or -9.
            screenPos = mainCam.ScreenToWorldPoint(new Vector3(Screen.width, Screen.height, 0));
        }

        protected abstract void Move();

        protected void Update()
        {
            if (!StageManager.instance.IsPlaying())
            {
                return;
            }

            // Move still runs in the frame the bullet is pooled.
            if (transform.position.x > screenPos.x || transform.position.x < (screenPos.x * -1))
            {
                StageManager.instance.RemoveBullet(this);
                PoolManager.instance.PushToPool(bulletElements.itemName, this.gameObject);
            }

            Move();
        }

        private void OnTriggerEnter2D(Collider2D collision)
        {
           
        }

        public int GetBulletDamage()
        {
            return bulletElements.damage;
        }

        public string GetItemName()
        {
            return bulletElements.itemName;
        }
    }
}
