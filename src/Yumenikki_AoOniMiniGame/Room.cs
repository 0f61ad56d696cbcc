/*
 * Builds a width-by-height grid of its child tiles on Start and resets its chair whenever
 * StageManager raises ReadyToPlay. Tiles are laid out row by row in the order
 * GetComponentsInChildren returns them, and the grid is indexed [x, y].
 */
using UnityEngine;

namespace Yumenikki_AoOniMiniGame
{
    public class Room : MonoBehaviour
    {
        public eRoomType roomType;
        public Vector3 camPos;
        public Vector3 playerPos;
        public bool bLocked;

        public int mapWidth;
        public int mapHeight;
        public Tile[] tiles;
        public Tile[,] _mapData;

        public Tile oniSpawnTile;
        public Tile friendSpawnTile;
        public Tile[] itemSpawnTiles;
        public Chair chair;

        private void Start()
        {
            bLocked = false;
            tiles = gameObject.GetComponentsInChildren<Tile>();
            _mapData = new Tile[mapWidth, mapHeight];
            GenerateMapData();

            StageManager.ReadyToPlay += ReadyToPlay;
        }

        private void ReadyToPlay()
        {
            ResetPosition();
        }

        public void ResetPosition()
        {
            if (chair != null)
            {
                chair.ResetChairPos();
            }
        }

        /// <summary>
        /// Fills one row of mapWidth tiles before moving to the next. With mapWidth 3, tiles 0 to 2
        /// land at y 0 and tile 3 at (0, 1). The child tile count must not exceed mapWidth times
        /// mapHeight, or the last row overflows the grid.
        /// </summary>
        private void GenerateMapData()
        {
            int x = 0;
            int y = 0;

            Tile tile = null;

            for (int i = 0; i < tiles.Length; ++i)
            {
                if (x > mapWidth - 1)
                {
                    x = 0;
                    y += 1;
                }

                tile = tiles[i];

                _mapData[x, y] = tile;

                x += 1;
            }
        }
    }
}
