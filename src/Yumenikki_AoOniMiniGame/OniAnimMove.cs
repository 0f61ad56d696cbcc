/*
 * Drives an Animator's "Moving", "Up" and "Right" parameters for four-direction movement and
 * switches between this object's SpriteRenderer and a separate idle SpriteRenderer. Each of the
 * four Move methods sets the parameters, records which entry of oniSprites matches that direction
 * and shows the animated renderer. StopMoving clears the parameters and, when a direction was
 * recorded, copies that still sprite onto the idle renderer and shows it instead. The Inspector
 * test flags call the same public methods from Update. Awake caches the Animator, so it must run
 * before any Move or Stop call.
 */
using UnityEngine;

namespace Yumenikki_AoOniMiniGame {

    [RequireComponent(typeof(SpriteRenderer))]
    [RequireComponent(typeof(Animator))]
    public class OniAnimMove : MonoBehaviour
    {
        /// <summary>
        /// Update clears each flag after acting on it, so ticking one in the Inspector fires its
        /// call once. Right and left are cleared as a pair: if both are ticked in one frame, only
        /// MoveRight runs.
        /// </summary>
        [Header("TEST Mode")]
        [SerializeField] private bool moveRight;
        [SerializeField] private bool moveLeft;
        [SerializeField] private bool moveUp;
        [SerializeField] private bool moveDown;
        [SerializeField] private bool stopMove;
        [SerializeField] private bool changeAnimSpeed;

        /// <summary>
        /// Indexed by direction as the Move methods set it: 0 down, 1 left, 2 up, 3 right, so at
        /// least four sprites are needed.
        /// </summary>
        [SerializeField] private Sprite[] oniSprites;
        /// <summary>
        /// -1 means no direction is recorded. It starts at 0, so a StopMoving before any move still
        /// shows sprite 0.
        /// </summary>
        protected int oniSpritesIndex;
        [SerializeField] protected SpriteRenderer idlespriteR;

        /// <summary>
        /// Applied in Start and again whenever changeAnimSpeed is ticked; changing it alone does
        /// nothing at runtime.
        /// </summary>
        [SerializeField, Range(0.1f, 1.0f)] private float animSpeed = 1.0f;

        private SpriteRenderer currentOnispriteR;
        protected Animator animator;

        protected void Awake()
        {
            animator = GetComponent<Animator>();
            currentOnispriteR = GetComponent<SpriteRenderer>();
        }

        protected void Start()
        {
            animator.speed = animSpeed;
        }

        void Update()
        {
            if (moveRight)
            {
                moveRight = false;
                moveLeft = false;
                MoveRight();
            }

            if (moveLeft)
            {
                moveRight = false;
                moveLeft = false;
                MoveLeft();
            }

            if (moveUp)
            {
                moveUp = false;
                moveDown = false;
                MoveUp();
            }

            if (moveDown)
            {
                moveUp = false;
                moveDown = false;
                MoveDown();
            }

            if (changeAnimSpeed)
            {
                changeAnimSpeed = false;
                animator.speed = animSpeed;
            }

            // Stop is checked last, so if a move and a stop are ticked in the same frame, the
            // Animator ends up stopped.
            if (stopMove)
            {
                stopMove = false;
                StopMoving();
            }
        }

        public void StopMoving()
        {
            animator.SetBool("Moving", false);
            animator.SetInteger("Up", 0);
            animator.SetInteger("Right", 0);
            // Resetting to -1 below makes a second StopMoving in a row skip the sprite swap.
            if (oniSpritesIndex != -1)
            {
                //set to idle sprite
                SetSprites(false);
                idlespriteR.sprite = oniSprites[oniSpritesIndex];
                oniSpritesIndex = -1;
            }
        }
        public void MoveUp()
        {
            animator.SetBool("Moving", true);
            animator.SetInteger("Up", 1);
            animator.SetInteger("Right", 0);
            oniSpritesIndex = 2;
            SetSprites(true);
        }

        public void MoveDown()
        {
            animator.SetBool("Moving", true);
            animator.SetInteger("Up", -1);
            // Like the other moves, "Right" is cleared, so no horizontal value set earlier
            // stays on the Animator.
            animator.SetInteger("Right", 0);
            oniSpritesIndex = 0;
            SetSprites(true);
        }

        public void MoveLeft()
        {
            animator.SetBool("Moving", true);
            animator.SetInteger("Right", -1);
            animator.SetInteger("Up", 0);
            oniSpritesIndex = 1;
            SetSprites(true);
        }

        public void MoveRight()
        {
            animator.SetBool("Moving", true);
            animator.SetInteger("Right", 1);
            animator.SetInteger("Up", 0);
            oniSpritesIndex = 3;
            SetSprites(true);
        }

        /// <summary>
        /// Shows exactly one of the two renderers. With no idle renderer assigned, nothing is
        /// toggled and the animated renderer keeps its current state.
        /// </summary>
        private void SetSprites(bool enabled)
        {
            if (idlespriteR != null)
            {
                idlespriteR.enabled = !enabled;
                currentOnispriteR.enabled = enabled;
            }
        }

    }
}
