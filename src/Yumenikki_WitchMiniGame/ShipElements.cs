using UnityEngine;

namespace Yumenikki_WitchMiniGame
{
    /// <summary>
    /// A ship's settings. GameManager holds one per ship kind, and each BaseShip keeps its own copy,
    /// whose life, speed, accel and score it overwrites from GameManager while keeping its own
    /// itemName (its pool name) and animator.
    /// </summary>
    [System.Serializable]
    public struct ShipElements
    {
        public string itemName;
        public int life;
        public float speed;
        public float accel;
        public int score;
        public Animator animator;
        public int animatorIndex;
    }
}
