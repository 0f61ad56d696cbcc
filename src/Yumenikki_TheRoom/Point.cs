/*
 * A serializable integer x, y pair used as a grid coordinate.
 */
using UnityEngine;


namespace Yumenikki_TheRoom
{
    [System.Serializable]
    public struct Point
    {
        public int x;
        public int y;

        public Point ( int x, int y )
        {
            this.x = x;
            this.y = y;
        }

    }
}
