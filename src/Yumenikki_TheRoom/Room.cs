/*
 * Collects the Tile components under this object and lays them into a mapWidth by mapHeight grid,
 * row by row, in the order GetComponentsInChildren returns them.
 */
using UnityEngine;

namespace Yumenikki_TheRoom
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

        private void Start()
        {
            bLocked = false;
            tiles = gameObject.GetComponentsInChildren<Tile>();
            _mapData = new Tile[mapWidth, mapHeight];
            GenerateMapData();
        }

        private void ReadyToPlay()
        {
            ResetPosition();
        }

        public void ResetPosition()
        {
        }

        /// <summary>
        /// Fills the grid row-major. With mapWidth 3, tiles 0 to 2 go to (0,0), (1,0) and (2,0),
        /// and tile 3 wraps to (0,1). There must be no more tiles than mapWidth*mapHeight, or the
        /// _mapData index goes out of range.
        /// </summary>
        private void GenerateMapData()
        {
            int x = 0;
            int y = 0;
            Tile tile = null;

            for (int i = 0; i < tiles.Length; i++)
            {
                if(x > mapWidth - 1)
                {
                    x = 0;
                    y++;
                }
                tile = tiles[i];
                _mapData[x, y] = tile; // 2차원 맵 배열
                x++;
            }
        }
    }
}
