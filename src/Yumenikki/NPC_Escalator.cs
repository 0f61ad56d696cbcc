/*
 * Defines Path, a serializable list of PathNode, and PathNode, a scene component holding links to
 * other nodes, an escalator direction and side, and a floor. Each node's floor is set at Start
 * from its world height.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Yumenikki
{
    [System.Serializable]
    public class Path
    {
        public List<PathNode> pathNodes = new List<PathNode>();
    }

    public class PathNode : MonoBehaviour
    {
        public List<PathNode> connectedNodes = new List<PathNode>();
        public bool connectToEnd;
        public EscalatorVerticalDirection escalatorDirection;
        public EscalatorHorizontalDirection escalatorSide;
        public Floor floor;

        /// <summary>
        /// Checks only this node's own list, so a link counts in one direction unless both nodes
        /// list each other.
        /// </summary>
        public bool IsConnected(PathNode node)
        {
            if (connectedNodes.Contains(node))
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        private void Start()
        {
            // Height bands: y below 4 is the first floor, 4 up to below 9 the second, 9 and above
            // the third; y = 5 gives Second_Floor. This overwrites any floor set in the inspector.
            if(gameObject.transform.position.y < 4.0f)
            {
                floor = Floor.First_Floor;
            }
            else if(gameObject.transform.position.y < 9.0f)
            {
                floor = Floor.Second_Floor;
            }
            else
            {
                floor = Floor.Third_Floor;
            }
        }
    }
}
