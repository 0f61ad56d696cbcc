namespace Yumenikki_WitchMiniGame
{
    /// <summary>
    /// A bullet's settings. GameManager holds one per bullet kind; each BaseBullet copies damage and
    /// speed from it into its own value and keeps its own itemName (its pool name).
    /// </summary>
    [System.Serializable]
    public struct BulletElements
    {
        public string itemName;
        public int damage;
        public float speed;
    }
}
