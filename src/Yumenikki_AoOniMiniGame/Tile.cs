/*
 * Holds grid cells built from scene naming: tiles named with a two-digit column suffix sit under
 * rows named with a two-digit row suffix. Point and Direction are serializable value types for
 * coordinates and weighted steps. In Start, each Tile records its initial type, links its four
 * neighbours by name lookup, derives a zero-based index and fills tiles in the order up, down,
 * left, right. On StageManager's ReadyToPlay event, floor tiles take a sprite from NumberManager
 * that matches the stage colour.
 */
using System;
using UnityEngine;

namespace Yumenikki_AoOniMiniGame
{
    [Serializable]
    public struct Point
    {
        public int x, y;

        public Point(int x, int y)
        {
            this.x = x;
            this.y = y;
        }
    }

    [Serializable]
    public struct Direction
    {
        public Point point;
        public float weight;

        public Direction(Point point, float weight)
        {
            this.point = point;
            this.weight = weight;
        }

        public Direction(int x, int y, float weight)
        {
            // A struct constructor must assign every field; setting both fields of point covers
            // it.
            this.point.x = x;
            this.point.y = y;
            this.weight = weight;
        }
    }

    public class Tile : MonoBehaviour
    {
        //상하좌우 타일의 레퍼런스
        public Tile UpSide = null;
        public Tile DownSide = null;
        public Tile LeftSide = null;
        public Tile RightSide = null;
        public Tile NextMapStartTile = null;

        //4방향의 타일 레퍼런스를 담을 배열
        public Tile[] tiles = new Tile[4];

        //타일의 종류
        public eTileType type;
        /// <summary>
        /// Secondary marker, such as DRAGGABLE, that Chair sets without touching type.
        /// </summary>
        public eTileType subType;
        /// <summary>
        /// Copied from type in Start; PickupObject may overwrite it.
        /// </summary>
        public eTileType initialType;

        public bool bFloor;
        public bool kitchenFloor;
        public bool bDoor;
        public bool bDoorHatch;

        private SpriteRenderer spriteRenderer;

        /// <summary>
        /// Pads to two digits: 5 gives "05", 12 gives "12".
        /// </summary>
        string format = "0#";


        public float f { get; set; }
        public float g { get; set; }
        public float h { get; set; }
        public Tile nextTile { get; set; }
        [SerializeField]
        Point index;

        public Point Index
        {
            get
            {
                return index;
            }
            set
            {
                index = value;
            }
        }

        // Use this for initialization
        void Start()
        {
            spriteRenderer = gameObject.GetComponent<SpriteRenderer>();

            initialType = type;

            // Neighbours must be found before MakeArray copies them into tiles.
            FindAroundTile();
            SetTileIdx();

            MakeArray();

            // Paired with the unsubscribe in OnDestroy.
            StageManager.ReadyToPlay += ReadyToPlay;
        }

        void ReadyToPlay()
        {
            ChangeFloorTileColor();
        }

        void OnDestroy()
        {
            StageManager.ReadyToPlay -= ReadyToPlay;
        }

        void ChangeFloorTileColor()
        {
            if(kitchenFloor)
            {
                // Colours other than the four listed leave the sprite unchanged. If both flags are
                // set, the bFloor switch below runs last and wins.
                switch (StageManager.instance.curStage.tileColor)
                {
                    case eTileColor.PURPLE:
                        spriteRenderer.sprite = NumberManager.instance.kitchenfloorSprite[0];

                        break;
                    case eTileColor.GREEN:
                        spriteRenderer.sprite = NumberManager.instance.kitchenfloorSprite[1];
                        break;
                    case eTileColor.ORANGE:
                        spriteRenderer.sprite = NumberManager.instance.kitchenfloorSprite[2];
                        break;
                    case eTileColor.RED:
                        spriteRenderer.sprite = NumberManager.instance.kitchenfloorSprite[3];
                        break;
                }
            }

            if (!bFloor)
            {
                return;
            }

            switch (StageManager.instance.curStage.tileColor)
            {
                case eTileColor.PURPLE:
                    spriteRenderer.sprite = NumberManager.instance.floorSprite[0];

                    break;
                case eTileColor.GREEN:
                    spriteRenderer.sprite = NumberManager.instance.floorSprite[1];
                    break;
                case eTileColor.ORANGE:
                    spriteRenderer.sprite = NumberManager.instance.floorSprite[2];
                    break;
                case eTileColor.RED:
                    spriteRenderer.sprite = NumberManager.instance.floorSprite[3];
                    break;
            }                
        }

        /// <summary>
        /// For a tile "tile_07" in row "line_03", the left and right neighbours are sibling
        /// "tile_06" and "tile_08". Up and down are the same-named tiles under "line_02" and
        /// "line_04". Left and right become null when not found, while up and down keep any
        /// serialized value.
        /// </summary>
        void FindAroundTile()
        {
            int tmp;
            int.TryParse(this.name.Substring(this.name.Length - 2), out tmp);

            Transform t = this.transform.parent.Find("tile_" + (tmp - 1).ToString(format));
            LeftSide = t != null ? t.gameObject.GetComponent<Tile>() : null;

            t = this.transform.parent.Find("tile_" + (tmp + 1).ToString(format));
            RightSide = t != null ? t.gameObject.GetComponent<Tile>() : null;

            int.TryParse(this.transform.parent.name.Substring(this.transform.parent.name.Length - 2), out tmp);

            t = this.transform.parent.parent.Find("line_" + (tmp - 1).ToString(format));

            if (t != null && t.Find(this.name) != null && t.Find(this.name).gameObject.GetComponent<Tile>() != null)
            {
                UpSide = t.Find(this.name).gameObject.GetComponent<Tile>();
            }

            t = this.transform.parent.parent.Find("line_" + (tmp + 1).ToString(format));

            if (t != null && t.Find(this.name) != null && t.Find(this.name).gameObject.GetComponent<Tile>() != null)
            {
                DownSide = t.Find(this.name).gameObject.GetComponent<Tile>();
            }
        }

        /// <summary>
        /// Both suffixes are one-based, so "tile_07" under "line_03" gets index (6, 2).
        /// </summary>
        void SetTileIdx()
        {
            int tmp;
            int.TryParse(this.name.Substring(this.name.Length - 2), out tmp);

            index.x = tmp - 1;


            int.TryParse(this.transform.parent.name.Substring(this.transform.parent.name.Length - 2), out tmp);

            index.y = tmp - 1;
        }

        void MakeArray()
        {
            tiles[0] = UpSide;
            tiles[1] = DownSide;
            tiles[2] = LeftSide;
            tiles[3] = RightSide;
        }

        //Enable to Moving
        public bool EnableMoveUp()
        {
            // Only a missing or OBSTACLE neighbour blocks; every other type counts as passable
            // here.
            return ((UpSide != null) && (!UpSide.type.Equals(eTileType.OBSTACLE)));
        }

        public bool EnableMoveDown()
        {
            return ((DownSide != null) && (!DownSide.type.Equals(eTileType.OBSTACLE)));
        }

        public bool EnableMoveLeft()
        {
            return ((LeftSide != null) && (!LeftSide.type.Equals(eTileType.OBSTACLE)));
        }

        public bool EnableMoveRight()
        {
            return ((RightSide != null) && (!RightSide.type.Equals(eTileType.OBSTACLE)));
        }

        public bool EnableToMove(eMoveDir dir)
        {
            // Directions outside the four cases return false.
            bool result = false;

            switch (dir)
            {
                case eMoveDir.UP:
                    result = EnableMoveUp();
                    break;
                case eMoveDir.DOWN:
                    result = EnableMoveDown();
                    break;
                case eMoveDir.RIGHT:
                    result = EnableMoveRight();
                    break;
                case eMoveDir.LEFT:
                    result = EnableMoveLeft();
                    break;
            }

            return result;
        }
    }
}
