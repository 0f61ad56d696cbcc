/*
 * Pools the bullet objects of this minigame so they can be reused instead of created each shot.
 * Init builds a number of bullets ahead of time, each hidden under the manager's inactive parent.
 * SpawnBullet takes a pooled bullet, or builds a new one when the pool is empty, moves it to the
 * active list and parent, and fires it. Update and Pause/Resume act only on active bullets.
 * ReturnBullet puts a bullet back in the pool. Init must run first, because CreateNewBullet reads
 * uiManager.gameLogic.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Yumenikki_MiniGame
{
    [Serializable]
    public class BulletFactory
    {
        /// <summary>
        /// Only the y of this transform is read, once per bullet when it is created, and passed to
        /// the bullet as its height limit.
        /// </summary>
        public Transform bulletMaxHeight;
        public Sprite normalShotSprite;
        public Sprite specialShotSprite;

        private minigame_UiManager uiManager;
        /// <summary>
        /// Each bullet should sit in exactly one of these two lists; SpawnBullet and ReturnBullet
        /// move it between them.
        /// </summary>
        private List<minigame_Bullet> inactiveBullets = new List<minigame_Bullet>();
        private List<minigame_Bullet> activeBullets = new List<minigame_Bullet>();

        public void Init(int prewarmCount, minigame_UiManager uiManager)
        {
            this.uiManager = uiManager;

            for (int i = 0; i < prewarmCount; i++)
            {
                minigame_Bullet newBullet = CreateNewBullet();
                newBullet.Renderer.transform.position = Vector3.zero;
                newBullet.Renderer.transform.SetParent(uiManager.inactiveObjects);
                newBullet.Renderer.gameObject.SetActive(false);
                inactiveBullets.Add(newBullet);
            }
        }

        public void SpawnBullet(Transform position, bool special, Vector3 aim)
        {
            minigame_Bullet bullet = null;

            if (inactiveBullets.Count > 0)
            {
                // Takes the oldest pooled bullet; Remove then finds it at index 0.
                bullet = inactiveBullets[0];
                inactiveBullets.Remove(bullet);
            }
            else
            {
                bullet = CreateNewBullet();
            }

            // Guards against listing the same bullet twice, since Update would then tick it twice
            // per frame.
            if (!activeBullets.Contains(bullet))
            {
                activeBullets.Add(bullet);
            }

            bullet.SetBulletSprite((special) ? specialShotSprite : normalShotSprite);
            bullet.Transform.SetParent(uiManager.activeObjects);
            // Spawns half a unit above the given transform; a shooter at (2, -3, 0) fires from (2,
            // -2.5, 0).
            bullet.Transform.position = new Vector3(position.position.x, position.position.y + 0.5f, position.position.z);
            bullet.AimAndFire(aim);
        }

        public void Pause()
        {
            for (int i = 0; i < activeBullets.Count; i++)
            {
                // Renderer and bullet component live on the same GameObject (see CreateNewBullet),
                // so this hides the same object that ReturnBullet hides.
                activeBullets[i].gameObject.SetActive(false);
            }
        }

        public void Resume()
        {
            for (int i = 0; i < activeBullets.Count; i++)
            {
                activeBullets[i].gameObject.SetActive(true);
            }
        }

        public void Update()
        {
            for (int i = 0; i < activeBullets.Count; i++)
            {
                activeBullets[i].UpdateMe();
            }
        }

        public void ReturnBullet(minigame_Bullet bullet)
        {
            activeBullets.Remove(bullet);
            inactiveBullets.Add(bullet);
            // Pooled bullets stay hidden through Resume, because Resume only touches
            // activeBullets.
            bullet.Renderer.gameObject.SetActive(false);
            bullet.Transform.position = Vector3.zero;
            bullet.Transform.SetParent(uiManager.inactiveObjects);
        }

        public void ReturnAllBullets()
        {
            // Walks backwards because ReturnBullet removes entries from activeBullets while the
            // loop runs.
            for (int i = activeBullets.Count - 1; i > -1; i--)
            {
                ReturnBullet(activeBullets[i]);
            }
        }

        /// <summary>
        /// Builds a bullet GameObject with a sprite on the "Front" sorting layer, wires it to game
        /// logic, the height limit and this factory, and sets its speed, a threefold scale and a
        /// small trigger collider with rounded edges.
        /// </summary>
        private minigame_Bullet CreateNewBullet()
        {
            GameObject newBulletGameObject = new GameObject();
            newBulletGameObject.name = "BulletObj";

            SpriteRenderer renderer = newBulletGameObject.AddComponent<SpriteRenderer>();
            renderer.sortingLayerName = "Front";

            minigame_Bullet newBullet = newBulletGameObject.AddComponent<minigame_Bullet>();
            newBullet.Init(renderer, uiManager.gameLogic, bulletMaxHeight.position.y, this);

            newBullet.speed = uiManager.gameLogic.baseBulletSpeed;
            newBullet.Transform.localScale = new Vector3(3.0f, 3.0f, 1.0f);

            newBullet.Collider.size = new Vector2(0.10f, 0.10f);
            newBullet.Collider.edgeRadius = 0.05f;
            // As a trigger, the collider reports overlaps without pushing other bodies.
            newBullet.Collider.isTrigger = true;
            return newBullet;
        }
    }
}
