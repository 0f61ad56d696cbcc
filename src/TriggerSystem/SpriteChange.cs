/*
 * Steps an Image and/or SpriteRenderer through a sprite list at a fixed interval while active, in
 * ascending, descending, random or back-and-forth order. Start picks the targets and shows the
 * start sprite. Each changeTime seconds, Update moves selectedIndex by the chosen order, then
 * SetSprite clamps that index and applies it. Bounce order counts turnarounds and, after
 * bounceTimes of them, either stops or resets the count depending on repeat.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace TriggerSystem
{
    public class SpriteChange : MonoBehaviour
    {
        public bool active;
        public bool repeat;
        public float changeTime = 1.0f;
        public int startIndex = 0;
        public Order order = Order.Ascending;
        public Order bounceStartDirection = Order.Invalid;
        public int bounceTimes = 0;
        public List<Sprite> spriteList = new List<Sprite>();

        public Image targetImage;
        public SpriteRenderer targetSpriteRenderer;

        private float timer = 0;
        private int selectedIndex = 0;
        private Order bounceDirection = Order.Ascending;
        /// <summary>
        /// Number of direction changes since the last reset, compared against bounceTimes.
        /// </summary>
        private int bounced = 0;

        public void Activate()
        {
            active = true;
        }

        public void Deactivate()
        {
            active = false;
        }

        public void ResetBounce()
        {
            bounced = 0;
        }

        public void ChangeBounceDirection()
        {
            // Any direction other than Ascending, including Invalid, becomes Ascending.
            bounceDirection = (bounceDirection == Order.Ascending ? Order.Descending : Order.Ascending);
        }

        private void Start()
        {
            // Components are looked up only when neither target is assigned; setting one in the
            // inspector skips the lookup for the other.
            if (targetImage == null && targetSpriteRenderer == null)
            {
                targetImage = GetComponent<Image>();
                targetSpriteRenderer = GetComponent<SpriteRenderer>();
            }

            SetSprite(startIndex);
            // selectedIndex keeps startIndex as given, even if SetSprite had to clamp it for
            // display.
            selectedIndex = startIndex;
            // With the default Invalid direction, Bounce order leaves the index unchanged until
            // ChangeBounceDirection is called.
            bounceDirection = bounceStartDirection;
        }

        private void Update()
        {
            if (active)
            {
                // The timer grows only while active, so Deactivate holds the current sprite as
                // long as changeTime is positive.
                timer += Time.deltaTime;
            }

            if (timer >= changeTime)
            {
                timer = 0;

                switch (order)
                {
                    case Order.Ascending:
                        selectedIndex++;
                        // Without repeat the index keeps growing past the end and SetSprite clamps
                        // it, so the last sprite stays shown.
                        if (selectedIndex >= spriteList.Count && repeat)
                        {
                            selectedIndex = 0;
                        }
                        break;
                    case Order.Descending:
                        selectedIndex--;
                        if (selectedIndex < 0 && repeat)
                        {
                            selectedIndex = spriteList.Count - 1;
                        }
                        break;
                    case Order.Random:
                        // Random.Range with int arguments excludes the upper bound, so any valid
                        // index can be drawn, repeats included.
                        selectedIndex = Random.Range(0, spriteList.Count);
                        break;
                    case Order.Bounce:
                        if (bounceDirection == Order.Ascending)
                        {
                            selectedIndex++;
                            if (selectedIndex >= spriteList.Count)
                            {
                                // Turning at the end skips the last frame on the way back: four
                                // sprites play 0, 1, 2, 3, 2, 1, 0, 1. A single sprite gives -1,
                                // which is clamped to 0.
                                selectedIndex = spriteList.Count - 2;

                                if (selectedIndex < 0)
                                {
                                    selectedIndex = 0;
                                }

                                bounced++;
                                bounceDirection = Order.Descending;

                                // With bounceTimes 0 or 1, the first turnaround already meets the
                                // limit.
                                if (!repeat && bounced >= bounceTimes)
                                {
                                    active = false;
                                }
                                else if (repeat && bounced >= bounceTimes)
                                {
                                    ResetBounce();
                                }
                            }
                        }
                        else if (bounceDirection == Order.Descending)
                        {
                            selectedIndex--;
                            if (selectedIndex < 0)
                            {
                                // Restarts at index 1 so the first sprite is not shown twice; a
                                // one-sprite list is pulled back to 0.
                                selectedIndex = 1;

                                if (selectedIndex >= spriteList.Count)
                                {
                                    selectedIndex = spriteList.Count - 1;
                                }

                                bounced++;
                                bounceDirection = Order.Ascending;

                                if (!repeat && bounced >= bounceTimes)
                                {
                                    active = false;
                                }
                                else if (repeat && bounced >= bounceTimes)
                                {
                                    ResetBounce();
                                }
                            }
                        }
                        break;
                    default:
                        break;
                }
                SetSprite(selectedIndex);
            }
        }

        public void SetSprite(int index)
        {
            // An empty list only logs a warning and leaves both targets' sprites untouched.
            if (spriteList.Count == 0)
            {
                Debug.LogWarning("No sprites in list. (" + gameObject.name + " - InstanceID: " + GetInstanceID() + ")");
                return;
            }

            if (index >= spriteList.Count)
            {
                index = spriteList.Count - 1;
            }

            if (index < 0)
            {
                index = 0;
            }

            if (targetImage != null)
            {
                targetImage.sprite = spriteList[index];
            }

            if (targetSpriteRenderer != null)
            {
                targetSpriteRenderer.sprite = spriteList[index];
            }
        }
    }
}
