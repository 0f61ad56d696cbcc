/*
 * A pooled heart pickup that bounces diagonally inside the GameManager margins. Awake copies
 * speed, lifetime and margins from GameManager. Each OnEnable restores full opacity, resets the
 * timer, picks a new diagonal and registers with StageManager. Update moves it, dims it to half
 * opacity when under 3 seconds remain, and returns it to the pool when time runs out. Touching the
 * player plays the pickup sound, calls GetHeart and pools it.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

namespace Yumenikki_WitchMiniGame
{
    public class HeartItem : MonoBehaviour
    {
        [SerializeField]
        private string itemName;

        [Range(0.1f, 10.0f)]
        [SerializeField]
        private float speed;
        [Range(0.1f, 20.0f)]
        [SerializeField]
        private float timeExpire;

        [SerializeField]
        private Image image;

        private PlayerShip playerShip;
        private Camera mainCam;

        private Transform leftMargin;
        private Transform rightMargin;
        private Transform upMargin;
        private Transform downMargin;

        private float xMovement;
        private float yMovement;
        private float timePassed;

        /// <summary>
        /// Makes GrayOut run once per activation instead of every frame of the last 3 seconds.
        /// </summary>
        private bool willExpireSoon = false;

        private void Awake()
        {
            leftMargin = GameManager.instance.leftMargin;
            rightMargin = GameManager.instance.rightMargin;
            upMargin = GameManager.instance.upMargin;
            downMargin = GameManager.instance.downMargin;

            speed = GameManager.instance.heartSpeed;
            timeExpire = GameManager.instance.heartInitialTime;

            // A lifetime of 0 means the heart never expires; Update then skips all timing.
            if (timeExpire != 0)
            {
                timePassed = timeExpire;
            }
        }

        private void Start()
        {
            mainCam = Camera.main;
        }

        private void Update()
        {
            Move();
            if (timeExpire != 0)
            {
                timePassed -= Time.deltaTime;
                // With a 10-second lifetime the heart dims after 7 seconds and is pooled after 10.
                // With a lifetime of 3 or less it dims on its first frame.
                if (!willExpireSoon && timePassed < 3.0f)
                {
                    willExpireSoon = true;
                    GrayOut();
                }
                if (timePassed < 0)
                {
                    PoolManager.instance.PushToPool(itemName, this.gameObject);
                }
            }
        }

        private void GrayOut()
        {
            // A tween of duration 0 sets the alpha at once.
            image.DOFade(0.5f, 0);
        }

        private void OnEnable()
        {
            image.DOFade(1, 0);
            willExpireSoon = false;
            if (timeExpire != 0)
            {
                timePassed = timeExpire;
            }
            RandomizeMovement();
            StageManager.instance.AddItem(this);
        }

        private void RandomizeMovement()
        {
            int xy;

            // The integer draw gives 0 or 1 with equal chance, so each axis gets +1 or -1.
            xy = Random.Range(0, 2);
            if (xy == 0)
            {
                xMovement = 1;
            }
            else
            {
                xMovement = -1;
            }

            xy = Random.Range(0, 2);
            if (xy == 0)
            {
                yMovement = 1;
            }
            else
            {
                yMovement = -1;
            }

        }

        private void SwitchXMovement()
        {
            if (xMovement == 1)
            {
                xMovement = -1;
            }
            else
            {
                xMovement = 1;
            }
        }

        private void SwitchYMovement()
        {
            if (yMovement == 1)
            {
                yMovement = -1;
            }
            else
            {
                yMovement = 1;
            }
        }

        private void Move()
        {
            // Flips an axis once the heart is more than 0.3 beyond a margin, so it visibly crosses
            // the margin before turning back.
            if (transform.position.y > (upMargin.position.y + 0.3f) || transform.position.y < (downMargin.position.y - 0.3f))
            {
                SwitchYMovement();
            }          

            if (transform.position.x > (rightMargin.position.x + 0.3f) || transform.position.x < (leftMargin.position.x - 0.3f))
            {
                SwitchXMovement();
            }

            // Both components are ±1, so the real speed is speed × √2; a speed of 2 moves about
            // 2.83 units per second.
            transform.position += new Vector3(xMovement, yMovement) * speed * Time.deltaTime;
        }

        private void OnTriggerEnter2D(Collider2D collision)
        {
            if (collision.CompareTag("Player"))
            {
                SoundManager.instance.PlayPickupSE();
                // Caches the PlayerShip from the first player collider touched and reuses it on
                // later pickups.
                if (playerShip == null)
                {
                    playerShip = collision.GetComponent<PlayerShip>();
                }
                
                playerShip.GetHeart();
                PoolManager.instance.PushToPool(itemName, this.gameObject);
            }
        }
    }
}
