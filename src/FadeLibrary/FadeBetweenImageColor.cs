using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace FadeLibrary
{
    /// <summary>
    /// One event list that is invoked once after its delay in seconds.
    /// </summary>
    [System.Serializable]
    public class EventSetup
    {
        public float delay;
        #pragma warning disable 0649
        public UnityEngine.Events.UnityEvent events;
        #pragma warning restore 0649
    }

    /// <summary>
    /// This class is able to fade between the original color of the sprite (or UI image) and the target color (in specified seconds) periodically.
    /// It can also execute specified events after certain delays only when the images reached the target color again.
    /// </summary>
    public class FadeBetweenImageColor : MonoBehaviour
    {
//      Public variables
        public float FadeDuration
        {
            get
            {
                return fadeDuration;
            }

            set
            {
                fadeDuration = value;
            }
        }

        public float CurrentFadeProgress
        {
            get
            {
                return currentFadeProgress;
            }
        }

        public bool IsFading
        {
            get
            {
                return isFading;
            }
        }

        /// <summary>
        /// The color to fade to.
        /// </summary>
        public Color targetColor = Color.white;
        /// <summary>
        /// A higher smoothness value leads to a smoother but lower fading. Can be seen as the entire fading steps. (Performance relevant)
        /// </summary>
        public float smoothness = 0.02f;
        /// <summary>
        /// The sprite renderer where the sprite color should gradual change to the target color.
        /// </summary>
        #pragma warning disable 0649
        public SpriteRenderer targetSprite;
        #pragma warning restore 0649
        /// <summary>
        /// Enables or disables the fading of a sprite renderer
        /// </summary>
        #pragma warning disable 0649
        public bool useSprite;
        #pragma warning restore 0649
        /// <summary>
        /// The UI image where the image color should gradual change to the target color.
        /// </summary>
        #pragma warning disable 0649
        public Image targetImage;
        #pragma warning restore 0649
        /// <summary>
        /// Enables or disables the fading of a UI image.
        /// </summary>
        #pragma warning disable 0649
        public bool useImage;
        #pragma warning restore 0649
        /// <summary>
        /// The type of fading. This decides if the image color should fade only to the target color or fading from target color to the original and vise versa.
        /// </summary>
        public StartColor startColor = StartColor.Invalid;
        /// <summary>
        /// The duration in which the fading can take place.
        /// </summary>
        #pragma warning disable 0649
        public float fadeDuration;
        #pragma warning restore 0649
        /// <summary>
        /// The waiting time before next event or fade sequence be executed.
        /// </summary>
        #pragma warning disable 0649
        public float waitBetweenLoop;
        #pragma warning restore 0649
        /// <summary>
        /// The value is depending on the given target color. If using a image/sprite with different colors within, the image color always fades to a color over the colored parts of the image.
        /// </summary>
        public List<EventSetup> eventsOnTargetColorFinish = new List<EventSetup>();
        /// <summary>
        /// The value is independent of the given target color and the image. The fade is going to finish a complete transition between two colors rather than doing a step around it.
        /// </summary>
        public List<EventSetup> eventsOnOriginalColorFinish = new List<EventSetup>();
        /// <summary>
        /// A collider in which the image colors are getting a smooth transition between the original and target color.
        /// </summary>
        #pragma warning disable 0649
        public BoxCollider zone;
        #pragma warning restore 0649
        /// <summary>
        /// Is used to enable or disable the transition of the fading in a specific zone (using a collider).
        /// This parameter will overwrite other fading commands because the image will always decide what color its gonna be depending on the object position within the assigned collider area.
        /// </summary>
        #pragma warning disable 0649
        public bool useZoneForFading;
        #pragma warning restore 0649
        /// <summary>
        /// This is the game object that's getting a notification if it enters or exits the collider for passing a command to change or end change its images color.
        /// </summary>
        #pragma warning disable 0649
        public GameObject affectedObj;
        #pragma warning restore 0649


//      Private Variables
        private StartColor lastActiveColor = StartColor.Invalid;
        private Color originalSpriteColor;
        private WaitForSeconds betweenFade;
        private Vector3 zoneCenter;
        private Vector3 zoneSize;
        private float currentFadeProgress;
        private bool fadeBetweenColors;
        private bool isFading;
        private bool fadeLoopRunning;


//      Unity Methods
        private void Awake()
        {
            lastActiveColor = startColor;
            // Reads from the sprite only when useSprite is set, otherwise from the image, so the
            // one that is read must be assigned before Awake.
            originalSpriteColor = useSprite ? targetSprite.color : targetImage.color;
            // Built once, so changes to waitBetweenLoop after Awake have no effect on the pause.
            betweenFade = new WaitForSeconds(waitBetweenLoop);
        }

        private void OnDisable()
        {
            fadeLoopRunning = false;
            isFading = false;
        }

        private void OnTriggerStay(Collider other)
        {
            if (zone != null && useZoneForFading && other.gameObject == affectedObj)
            {
                // The zone is measured along world x only, centred on this transform, not on the
                // collider's own center offset.
                zoneCenter = transform.position;
                zoneSize = zone.size;                                                                 //     -------------
                float triggerMinX = zoneCenter.x - zoneSize.x * 0.5f;                                   //   -     -50     -
                float triggerMaxX = zoneCenter.x + zoneSize.x * 0.5f;                                   //  -              -
                                                                                                        //-50              -50  ... cause -50 and -50 atributes affect each other to create a smooth transition
                float triggerLength = triggerMaxX - triggerMinX;
                // Object position measured from the left edge: in a zone of width 4 centred at x
                // 10, an object at x 9 gives objectPos 1.
                float objectPos = other.transform.position.x - triggerMinX;

                float positionInPercent = MathExtension.PercentageOfWay(0, triggerLength, objectPos);
                // The result is treated as a percentage, so it is scaled to 0–1 before lerping.
                Color fadedSpriteColor = Color.Lerp(originalSpriteColor, targetColor, positionInPercent * 0.01f);
                if (useSprite)
                {
                    targetSprite.color = fadedSpriteColor;
                }
                if (useImage)
                {
                    targetImage.color = fadedSpriteColor;
                }
            }
        }

//      Public Methods
        public void FadeToTargetColor()
        {
            StartCoroutine(FadeColorRoutine(StartColor.TargetColor));
        }

        public void FadeToOriginalColor()
        {
            StartCoroutine(FadeColorRoutine(StartColor.OriginalColor));
        }

        public void StartFadeBetween()
        {
            fadeBetweenColors = true;
            if(lastActiveColor == StartColor.Invalid)
            {
                // With no colour recorded yet, this marks the opposite of startColor as last, so
                // the first fade goes toward startColor.
                lastActiveColor = startColor == StartColor.OriginalColor ? StartColor.TargetColor : StartColor.OriginalColor;
            }
            // Only one loop runs at a time, and StopFadeBetween only ends it after its
            // current fade and pause.
            if (!fadeLoopRunning)
            {
                fadeLoopRunning = true;
                StartCoroutine(FadeBetweenColorsRoutine());
            }
        }

        public void StopFadeBetween()
        {
            fadeBetweenColors = false;
        }

//      IEnumerator Routines
        IEnumerator FadeColorRoutine(StartColor targetC)
        {
            Debug.Log("Fade to target color");
            Color startC = useSprite ? targetSprite.color : targetImage.color;

            float progress = 0f;
            isFading = true;
            // Steps of smoothness seconds: a smoothness of 0.02 and a fadeDuration of 1 give 0.02
            // per step, about 50 steps. A fadeDuration of 0 makes the step infinite, so the loop
            // only runs once.
            float increment = smoothness / fadeDuration;

            // The colour is set exactly once more after the loop, because the float steps may stop
            // short of 1.
            while (progress <= 1f)
            {
                currentFadeProgress = progress;
                Color fadingColor =  Color.Lerp(startC, targetC == StartColor.OriginalColor ? originalSpriteColor : targetColor, progress);
                if (useSprite)
                {
                    targetSprite.color = fadingColor;                   
                }
                if (useImage)
                {
                    targetImage.color = fadingColor;
                }
                progress += increment;
                yield return new WaitForSeconds(smoothness);
            }

            if (useSprite)
            {
                targetSprite.color = targetC == StartColor.OriginalColor ? originalSpriteColor : targetColor;
            }
            if (useImage)
            {
                targetImage.color = targetC == StartColor.OriginalColor ? originalSpriteColor : targetColor;
            }

            currentFadeProgress = 1f;
            isFading = false;
            lastActiveColor = targetC;

            // Each event list starts its own delay timer, so lists with different delays fire
            // independently.
            if(targetC == StartColor.OriginalColor)
            {
                for (int i = 0; i < eventsOnOriginalColorFinish.Count; i++)
                {
                    StartCoroutine(ExecuteEvents(eventsOnOriginalColorFinish[i].events, eventsOnOriginalColorFinish[i].delay));
                }
            }

            if (targetC == StartColor.TargetColor)
            {
                for (int i = 0; i < eventsOnTargetColorFinish.Count; i++)
                {
                   StartCoroutine(ExecuteEvents(eventsOnTargetColorFinish[i].events, eventsOnTargetColorFinish[i].delay));
                }
            }
        }

        IEnumerator FadeBetweenColorsRoutine()
        {
            while (fadeBetweenColors)
            {
                // Waits for the whole fade to finish before pausing, then fades toward the colour
                // opposite to the one just reached.
                yield return StartCoroutine(FadeColorRoutine(lastActiveColor == StartColor.OriginalColor ? StartColor.TargetColor : StartColor.OriginalColor));
                yield return betweenFade;
            }
            fadeLoopRunning = false;
        }

        IEnumerator ExecuteEvents(UnityEngine.Events.UnityEvent events, float delay)
        {
            float timer = 0f;
            // Counts scaled frame time, so the timer does not advance while the time scale is 0.
            while (timer < delay)
            {
                timer += Time.deltaTime;
                yield return null;
            }

            events.Invoke();
        }
    }
}
