/*
 * A grid tile that, in Start, parses its own name and its parent's name to find neighbouring
 * tiles, set its index and fill the four-entry tiles array. Neighbours are found only when tiles
 * are named tile_NN under siblings named line_NN. A neighbour counts as enterable when its type is
 * FLOOR, INTERACTION or PATH. The f, g, h and nextTile properties are plain storage and are never
 * set here.
 */
using UnityEngine;


namespace Yumenikki_TheRoom
{
    public class Tile : MonoBehaviour
    {
        #region 주변 타일.
        /// <summary>
        /// Filled by MakeArray in the order up, down, left, right, with null wherever no neighbour
        /// was found.
        /// </summary>
        public Tile[] tiles = new Tile[4];
        public Tile UpSide;
        public Tile DownSide;
        public Tile LeftSide;
        public Tile RightSide;

        public Tile NextMapStartTile;
        #endregion

        //string 포멧
        private string format = "0#";

        //인덱스.
        [SerializeField]
        private Point index;
        public Point Index
        {
            get { return this.index; }
            set { this.index = value; }
        }
        public eTileType type;

        #region Astar 알고리즘

        public float f { get; set; }
        public float g { get; set; }
        public float h { get; set; }

        #endregion
        /// <summary>
        /// Copy of type taken in Start, so the starting type is kept even if type changes later.
        /// </summary>
        public eTileType initialType;
        public Tile nextTile { get; set; }

        public bool bFloor;
        public bool bRuggedFloor;
        SpriteRenderer spriteRenderer;

        void Start()
        {
            spriteRenderer = gameObject.GetComponent < SpriteRenderer > ();
            initialType = type;
            // FindAroundTile must run before MakeArray, which copies the neighbour fields into
            // tiles.
            FindAroundTile();
            SetTileIdx();
            MakeArray();
        }

        void ReadyToPlay ()
        {
        }



        #region 인덱스 가져오기. 인덱스

        private void FindAroundTile()
        {
            int tempNumber = 0;
            // tile_05 looks up siblings tile_04 and tile_06. A non-numeric suffix parses to 0, and
            // a name shorter than two characters makes Substring throw.
            int.TryParse(name.Substring(name.Length - 2), out tempNumber);
            // The "0#" format pads to two digits, so 9 gives "09", which matches the sibling names
            // under the same parent.
            Transform tempObj = transform.parent.Find("tile_" + (tempNumber - 1).ToString(format));
            LeftSide = (tempObj != null) ? tempObj.gameObject.GetComponent<Tile>() : null;

            tempObj = transform.parent.Find("tile_" + (tempNumber + 1).ToString(format));
            RightSide = (tempObj != null) ? tempObj.gameObject.GetComponent<Tile>() : null;

            int.TryParse(transform.parent.name.Substring(transform.parent.name.Length - 2), out tempNumber);
            // Up is the line numbered one less and down the line one more, and the neighbour there
            // must carry the same tile name. For example, tile_05 in line_03 finds line_02/tile_05
            // above and line_04/tile_05 below.
            tempObj = transform.parent.parent.Find("line_" + (tempNumber - 1).ToString(format));
            if (tempObj != null)
            {
                if (tempObj.Find(name) != null)
                {
                    if (tempObj.Find(name).gameObject.GetComponent<Tile>())
                    {
                        UpSide = tempObj.Find(name).gameObject.GetComponent<Tile>();
                    }
                }
            }

            tempObj = transform.parent.parent.Find("line_" + (tempNumber + 1).ToString(format));
            if (tempObj != null)
            {
                if (tempObj.Find(name) != null)
                {
                    if (tempObj.Find(name).gameObject.GetComponent<Tile>())
                    {
                        DownSide = tempObj.Find(name).gameObject.GetComponent<Tile>();
                    }
                }
            }
        }

        //인덱스 셋팅하기.
        void SetTileIdx()
        {
            int tempNumber = 0;
            int.TryParse(name.Substring(name.Length - 2), out tempNumber);
            // The index is zero-based: tile_05 under line_03 gets x 4, y 2.
            index.x = tempNumber - 1;
            int.TryParse(transform.parent.name.Substring(transform.parent.name.Length - 2), out tempNumber);
            index.y = tempNumber - 1;
        }
        //배열 만들기.
        void MakeArray()
        {
            tiles[0] = UpSide;
            tiles[1] = DownSide;
            tiles[2] = LeftSide;
            tiles[3] = RightSide;
        }

        #endregion

        /// <summary>
        /// A missing neighbour is never enterable; otherwise its type is read at call time, not
        /// cached.
        /// </summary>
        public bool EnableMoveUp()
        {
            return (UpSide != null && (UpSide.type == eTileType.FLOOR || UpSide.type == eTileType.INTERACTION || UpSide.type == eTileType.PATH));
        }
        public bool EnableMoveDown()
        {
            return (DownSide != null && (DownSide.type == eTileType.FLOOR || DownSide.type == eTileType.INTERACTION || DownSide.type == eTileType.PATH));
        }
        public bool EnableMoveLeft()
        {
            return (LeftSide != null && (LeftSide.type == eTileType.FLOOR || LeftSide.type == eTileType.INTERACTION || LeftSide.type == eTileType.PATH));
        }
        public bool EnableMoveRight()
        {
            return (RightSide != null && (RightSide.type == eTileType.FLOOR || RightSide.type == eTileType.INTERACTION || RightSide.type == eTileType.PATH));
        }
        /// <summary>
        /// Any direction outside the four cases returns false.
        /// </summary>
        public bool EnableToMove(Yumenikki_AoOniMiniGame.eMoveDir dir)
        {
            bool bReturn = false;

            switch (dir)
            {
                case Yumenikki_AoOniMiniGame.eMoveDir.UP:
                    {
                        bReturn = EnableMoveUp();
                        break;
                    }
                case Yumenikki_AoOniMiniGame.eMoveDir.DOWN:
                    {
                        bReturn = EnableMoveDown();
                        break;
                    }
                case Yumenikki_AoOniMiniGame.eMoveDir.RIGHT:
                    {
                        bReturn = EnableMoveRight();
                        break;
                    }
                case Yumenikki_AoOniMiniGame.eMoveDir.LEFT:
                    {
                        bReturn = EnableMoveLeft();
                        break;
                    }
            }

            return bReturn;
        }

        /// <summary>
        /// Tints the sprite: 1 gives gray, 2 gives translucent purple, and other values leave the
        /// color unchanged. It needs Start to have run first so that spriteRenderer is set.
        /// </summary>
        public void SetColor ( int i = 1 )
        {
            switch ( i )
            {
                case 1: // gray
                {
                    spriteRenderer.color = Color.gray;
                    break;
                }
                case 2: // purple
                {
                    spriteRenderer.color = new Color ( 95f / 255f, 0f, 255f / 255f, 0.5f );
                    break;
                }
            }
        }
    }
}
