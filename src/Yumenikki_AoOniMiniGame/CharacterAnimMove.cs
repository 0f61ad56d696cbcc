using UnityEngine;

namespace Yumenikki_AoOniMiniGame
{
    /// <summary>
    /// The OniAnimMove of the player characters: moves by eMoveDir, can turn without walking, and
    /// can be drawn above the other sprites.
    /// </summary>
    public class CharacterAnimMove : OniAnimMove
    {
        /// <summary>
        /// Added to the sorting order of both renderers while SetPriority(true) is on.
        /// </summary>
        [SerializeField] private int priorityOrder = 100;

        public void MoveDirection(eMoveDir dir)
        {
            switch (dir)
            {
                case eMoveDir.UP:
                    MoveUp();
                    break;
                case eMoveDir.DOWN:
                    MoveDown();
                    break;
                case eMoveDir.LEFT:
                    MoveLeft();
                    break;
                case eMoveDir.RIGHT:
                    MoveRight();
                    break;
            }
        }

        /// <summary>
        /// Faces dir without touching "Moving", so a walk in progress keeps walking; the next
        /// StopMoving shows the still frame of dir.
        /// </summary>
        public void LookDirection(eMoveDir dir)
        {
            switch (dir)
            {
                case eMoveDir.UP:
                    SetFacing(1, 0, 2);
                    break;
                case eMoveDir.DOWN:
                    SetFacing(-1, 0, 0);
                    break;
                case eMoveDir.LEFT:
                    SetFacing(0, -1, 1);
                    break;
                case eMoveDir.RIGHT:
                    SetFacing(0, 1, 3);
                    break;
            }
        }

        /// <summary>
        /// Puts both renderers priorityOrder above where they were, or back; calls come in pairs.
        /// </summary>
        public void SetPriority(bool priority)
        {
            int change = priority ? priorityOrder : -priorityOrder;

            GetComponent<SpriteRenderer>().sortingOrder += change;
            idlespriteR.sortingOrder += change;
        }

        private void SetFacing(int up, int right, int spriteIndex)
        {
            animator.SetInteger("Up", up);
            animator.SetInteger("Right", right);
            oniSpritesIndex = spriteIndex;
        }
    }
}
