/*
 * A serializable value that pairs a grid Point with a float weight. The second constructor builds
 * the point in place from x and y.
 */
using UnityEngine;


namespace Yumenikki_TheRoom
{
    [System.Serializable]
    public struct Direction
    {
        public Point point;
        public float weight;

        public Direction ( Point point, float weight )
        {
            this.point = point;
            this.weight = weight;
        }

        public Direction ( int x, int y, float weight )
        {
            this.point.x = x;
            this.point.y = y;
            this.weight = weight;
        }
    }
}
