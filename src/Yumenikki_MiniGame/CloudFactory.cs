/*
 * Keeps a fixed pool of background cloud sprites drifting horizontally between two waypoints. Init
 * creates cloudCount hidden sprite objects; no more are ever made. Update counts down a timer and
 * spawns a pooled cloud every 2 to 3 seconds with a random sprite, height, scale and speed. It
 * then moves every active cloud along moveDirection. When a cloud passes the far waypoint,
 * CloudFinished returns it to the pool. Moving left, clouds start at waypoint A and end at B;
 * moving right, they start at B and end at A.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Yumenikki_MiniGame
{
    [Serializable]
    public class CloudFactory
    {
        public List<Sprite> cloudSprites = new List<Sprite>();

        /// <summary>
        /// Speed is drawn from the float range [cloudSpeedMin, cloudSpeedMax] in units per second,
        /// for example 2.5 when the limits are 1 and 4.
        /// </summary>
        [UnityEngine.Range(0.5f, 3.0f)]
        public float cloudSpeedMin;
        [UnityEngine.Range(3.1f, 10.0f)]
        public float cloudSpeedMax;

        /// <summary>
        /// Caps how many clouds can be on screen at once; with 0, SpawnCloud never finds a cloud
        /// and nothing appears.
        /// </summary>
        [UnityEngine.Range(0, 10)]
        public int cloudCount;

        /// <summary>
        /// Scale limits are cast to float before the draw, so any value between them is possible,
        /// such as 5.4 for limits 3 and 8, not only whole numbers.
        /// </summary>
        [UnityEngine.Range(3, 5)]
        public int cloudScaleMin;
        [UnityEngine.Range(6, 8)]
        public int cloudScaleMax;

 

        public MoveDirection moveDirection;
        
        public Transform highestCloud;
        public Transform lowestCloud;
        public Transform cloudWayPointA;
        public Transform cloudWayPointB;

        /// <summary>
        /// Starts at zero, so the first Update spawns a cloud at once.
        /// </summary>
        private float cloudSpawnTimer = 0;
        private minigame_UiManager uiManager;

        private List<Cloud> inactiveClouds = new List<Cloud>();
        private List<Cloud> activeClouds = new List<Cloud>();

        public void Init(minigame_UiManager uiManager)
        {
            this.uiManager = uiManager;

            for (int i = 0; i < cloudCount; i++)
            {
                GameObject clone = new GameObject();
                clone.name = "Cloud_" + i;
                SpriteRenderer rend2D = clone.AddComponent<SpriteRenderer>();
                rend2D.sortingOrder = 1;

                inactiveClouds.Add(new Cloud(rend2D));
                clone.SetActive(false);
                clone.transform.SetParent(uiManager.inactiveObjects);
            }

        }

        public void DeactivateClouds()
        {
            for (int i = activeClouds.Count - 1; i > -1; i--)
            {
                CloudFinished(activeClouds[i]);
            }
        }

        public void Pause()
        {
            for (int i = 0; i < activeClouds.Count; i++)
            {
                // Only hides the sprite; this class still moves the clouds if Update keeps being
                // called.
                activeClouds[i].Renderer.enabled = false;
            }
        }

        public void Resume()
        {
            for (int i = 0; i < activeClouds.Count; i++)
            {
                activeClouds[i].Renderer.enabled = true;
            }
        }

        public void Update()
        {
            if (cloudSpawnTimer <= 0)
            {
                SpawnCloud();
                // Integer overload with an exclusive upper bound, so the next wait is 2 or 3
                // seconds.
                cloudSpawnTimer = UnityEngine.Random.Range(2, 4);
            }
            else
            {
                cloudSpawnTimer -= Time.deltaTime;
            }

            // Iterates backwards because CloudFinished removes the current entry.
            for (int i = activeClouds.Count - 1; i > -1; i--)
            {
                if (moveDirection == MoveDirection.Left)
                {
                    activeClouds[i].Renderer.transform.Translate(Vector3.left * activeClouds[i].Speed * Time.deltaTime);

                    // A cloud finishes on the first frame its x is at or beyond the end waypoint,
                    // so it may overshoot by one frame's movement.
                    if (activeClouds[i].Renderer.transform.position.x <= cloudWayPointB.position.x)
                    {
                        CloudFinished(activeClouds[i]);
                    }
                }
                else
                {
                    activeClouds[i].Renderer.transform.Translate(Vector3.right * activeClouds[i].Speed * Time.deltaTime);

                    if (activeClouds[i].Renderer.transform.position.x >= cloudWayPointA.position.x)
                    {
                        CloudFinished(activeClouds[i]);
                    }
                }
                
            }
        }

        private void SpawnCloud()
        {
            // With the pool empty the spawn is skipped, yet Update still resets the timer, so the
            // next try waits another 2–3 seconds.
            if (inactiveClouds.Count > 0)
            {
                Cloud item = inactiveClouds[0];
                inactiveClouds.Remove(item);
                // cloudSprites must hold at least one sprite; for an empty list the draw returns 0
                // and the index fails.
                item.Renderer.sprite = cloudSprites[UnityEngine.Random.Range(0, cloudSprites.Count)];

                if (moveDirection == MoveDirection.Left)
                {
                    // Height is a random y between the two marker transforms; z is fixed at -5.2
                    // for every cloud.
                    item.Renderer.transform.position = new Vector3(cloudWayPointA.position.x, UnityEngine.Random.Range(lowestCloud.position.y, highestCloud.position.y), -5.2f);
                }
                else
                {
                    item.Renderer.transform.position = new Vector3(cloudWayPointB.position.x, UnityEngine.Random.Range(lowestCloud.position.y, highestCloud.position.y), -5.2f);
                }
                

                float scale = UnityEngine.Random.Range((float)cloudScaleMin, (float)cloudScaleMax);
                item.Renderer.transform.localScale = new Vector3(scale, scale, 1);

                float speed = UnityEngine.Random.Range(cloudSpeedMin, cloudSpeedMax);

                item.SetSpeed(speed);
                item.Renderer.gameObject.SetActive(true);
                item.Renderer.transform.SetParent(uiManager.activeObjects);

                activeClouds.Add(item);
            }
        }

        /// <summary>
        /// Position is not reset here because SpawnCloud overwrites it when the cloud is reused.
        /// </summary>
        private void CloudFinished(Cloud cloud)
        {
            activeClouds.Remove(cloud);
            cloud.Renderer.gameObject.SetActive(false);
            cloud.Renderer.transform.SetParent(uiManager.inactiveObjects);
            inactiveClouds.Add(cloud);
        }

        /// <summary>
        /// Pairs a cloud's renderer with the speed drawn for its current trip; SetSpeed is called
        /// again each time the cloud is spawned.
        /// </summary>
        internal class Cloud
        {
            private float speed;
            private SpriteRenderer sprite;

            public float Speed
            {
                get{
                    return speed;
                }
            }

            public SpriteRenderer Renderer
            {
                get
                {
                    return sprite;
                }
            }

            public Cloud(SpriteRenderer renderer)
            {
                sprite = renderer;
            }

            public void SetSpeed(float speed)
            {
                this.speed = speed;
            }
        }
    }
}
