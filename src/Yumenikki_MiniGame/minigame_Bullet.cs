/*
 * Moves one projectile that Init has wired to a sprite, the game logic and a BulletFactory.
 * AimAndFire stores a direction and activates it, and each UpdateMe call moves it until it reaches
 * maxPosY, where it hands itself back to the factory. While the game logic reports Paused, the
 * bullet stays put.
 */
using UnityEngine;

namespace Yumenikki_MiniGame
{
    public class minigame_Bullet : minigame_ObjectBase
    {
        [SerializeField] private Transform transform;
        [SerializeField] private SpriteRenderer renderer;
        private minigame_GameLogic gameLogic;
        [SerializeField] private BoxCollider2D collider;
        private Vector3 direction;

        public float speed;

        private BulletFactory factory;

        private float maxPosY;

        public Transform Transform
        {
            get { return transform; }
        }

        public SpriteRenderer Renderer
        {
            get { return renderer; }
        }

        public BoxCollider2D Collider
        {
            get { return collider; }
        }

        public void Init(SpriteRenderer bulletObj, minigame_GameLogic gameLogic, float maxPosY, BulletFactory factory)
        {
            this.factory = factory;
            this.maxPosY = maxPosY;
            this.gameLogic = gameLogic;
            transform = bulletObj.transform;
            renderer = bulletObj;
            // The collider goes on the sprite's GameObject, which need not be this component's
            // GameObject.
            collider = renderer.gameObject.AddComponent<BoxCollider2D>();
        }

        public void AimAndFire(Vector3 dir)
        {
            direction = dir;
            gameObject.SetActive(true);
        }

        public void SetBulletSprite(Sprite sprite)
        {
            renderer.sprite = sprite;
        }

        public void UpdateMe()
        {
            if (gameLogic.Paused) return;

            // Translate defaults to Space.Self, so direction is read in the bullet's local axes;
            // distance is speed times the frame time.
            transform.Translate(direction * speed * Time.deltaTime);

            if (transform.position.y >= maxPosY)
            {
                factory.ReturnBullet(this);
            }
        }
    }
}
