/*
 * Lays out keys and items for each round when StageManager raises ReadyToPlay. Clean first removes
 * the previous round's objects and unlocks the room locked last time. Every item spawn tile of
 * every room is then pooled; SetKeyRooms puts the mansion key and the room key in two different
 * rooms and locks the mansion key's room, and SetItems places three more items on free tiles. Live
 * items sit in keyAndItems, and GainItem moves a collected one, hidden, to
 * keyAndItemstoDestroyLater until the next Clean.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Yumenikki_AoOniMiniGame
{
    public class ItemManager : MonoBehaviour
    {
        //아이템 타일 리스트 - 방에서 받아옴 
        [SerializeField]
        Room[] rooms;
        /// <summary>
        /// Start replaces any list set here with an empty one, and ReadyToPlay refills it every
        /// round.
        /// </summary>
        [SerializeField]
        List<Tile> itemTiles;
        //아이템 프리팹 
        [SerializeField]
        GameObject[] itemPrefabs;

        [SerializeField]
        GameObject trapDoor;
        [SerializeField]
        GameObject holeDoor;
        //키리스트
        private List<GameObject> keyAndItems;
        private List<GameObject> keyAndItemstoDestroyLater;
        /// <summary>
        /// Holds the room with the mansion key; Clean unlocks it before the next SetKeyRooms picks
        /// another.
        /// </summary>
        private Room currentLockedRoom = new Room();

        //싱글톤
        public static ItemManager instance = null;

        //  Unity methods

        GameObject go;
        int room_num_mansionKey;
        int room_num_roomKey;


        void Awake()
        {
            // Only one instance allowed
            if (instance != null && instance != this)
            {
                Destroy(this.gameObject);
                return;
            }

            instance = this;
        }

        // Start is called before the first frame update
        void Start()
        {
            //아이템 타일 선언
            itemTiles = new List<Tile>();
            keyAndItems = new List<GameObject>();
            keyAndItemstoDestroyLater = new List<GameObject>();
            StageManager.ReadyToPlay += ReadyToPlay;
        }

        private void ReadyToPlay()
        {
            Clean();

            for (int i = 0; i < rooms.Length; i++)
            {
                for (int j = 0; j < rooms[i].itemSpawnTiles.Length; j++)
                {
                    itemTiles.Add(rooms[i].itemSpawnTiles[j]);
                }
            }

            SetKeyRooms();
            SetItems();
        }


        private void SetKeyRooms()
        {
            //키 위치를 정한다
            //맨션 키
            room_num_mansionKey = Random.Range(0, rooms.Length);
            //랜덤으로 방 선택
            do
            {
                //룸 키
                room_num_roomKey = Random.Range(0, rooms.Length);
            }while(room_num_mansionKey == room_num_roomKey);

            // The do-while redraws until the two rooms differ, so rooms needs at least two entries
            // or it never ends. Each tile index draws over the full itemSpawnTiles length, since
            // int Random.Range excludes its upper bound.
            int RoomItem_num_mansionKey = Random.Range(0, rooms[room_num_mansionKey].itemSpawnTiles.Length);
            int RoomItem_num_roomKey = Random.Range(0, rooms[room_num_roomKey].itemSpawnTiles.Length);

            //맨션키 배치
            go = Instantiate(itemPrefabs[0], rooms[room_num_mansionKey].itemSpawnTiles[RoomItem_num_mansionKey].transform);
            keyAndItems.Add(go);

            //방키 배치
            go = Instantiate(itemPrefabs[1], rooms[room_num_roomKey].itemSpawnTiles[RoomItem_num_roomKey].transform);
            keyAndItems.Add(go); //아이템 담기 

            //음악실 열쇠는 함정문을 활성화 시킴 
            currentLockedRoom = rooms[room_num_mansionKey];
            // Only a mansion key in the music room turns the trap door on; in any other room the
            // hole door shows instead.
            if (currentLockedRoom.roomType == eRoomType.MUSIC_ROOM)
            {
                ToggleTrapDoor();
            }
            else
            {
                ToggleTrapDoor(false);
            }
            //배치하면서 currentLockedroom을 선언해준다
            currentLockedRoom.bLocked = true;
        }

        public void ToggleTrapDoor(bool enabled = true)
        {
            trapDoor.SetActive(enabled);
            holeDoor.SetActive(!enabled);
        }

        private void SetItems()
        {

            // Walks backwards so that removing a tile does not skip the one after it. This drops
            // tiles that already hold an Item child, such as the keys just placed.
            for (int i = itemTiles.Count - 1; i >= 0; i--)
            {
                if (itemTiles[i].GetComponentInChildren<Item>())
                {
                    itemTiles.Remove(itemTiles[i]);
                }
            }

            //ItemSpawn타일에 아이템을 할당
            int num = Random.Range(0, itemTiles.Count - 1);
            //플래시 배치
            go = Instantiate(itemPrefabs[2], itemTiles[num].transform);
            keyAndItems.Add(go);
            itemTiles.Remove(itemTiles[num]);

            // The tile used above is gone from itemTiles, so this draw cannot land on it. With 10
            // free tiles the first draw covered 0 to 8, and this one covers 0 to 7 of the 9 left.
            int num2 = Random.Range(0, itemTiles.Count - 1);
            //빨간 베일 배치
            go = Instantiate(itemPrefabs[3], itemTiles[num2].transform);
            keyAndItems.Add(go);
            itemTiles.Remove(itemTiles[num2]);

            int num3 = Random.Range(0, itemTiles.Count - 1);
            //봉제인형 배치
            go = Instantiate(itemPrefabs[4], itemTiles[num3].transform);
            keyAndItems.Add(go);
        }


        private void Clean()
        {
            itemTiles.Clear();

            for (int i = 0; i < keyAndItems.Count; i++)
            {
                // Unity's overloaded null check skips entries already destroyed. Each live item's
                // tile neighbour at index 1 loses the tag that Item sets for shelf items.
                if (keyAndItems[i] != null)
                {
                    keyAndItems[i].GetComponent<Item>().currentTile.tiles[1].tag = "Untagged";
                    Destroy(keyAndItems[i]);
                }
            }

            for (int i = 0; i < keyAndItemstoDestroyLater.Count; i++)
            {
                if (keyAndItemstoDestroyLater[i] != null)
                {
                    Destroy(keyAndItemstoDestroyLater[i]);
                }
            }

            // Unlocks last round's key room before SetKeyRooms picks and locks the next one.
            currentLockedRoom.bLocked = false;
            keyAndItemstoDestroyLater.Clear();
            keyAndItems.Clear();
        }

        /// <summary>
        /// The item is hidden, not destroyed, and kept until the next Clean. Removing it from
        /// keyAndItems makes KeyItemsContains false, so Item.PickUp cannot gain it twice.
        /// </summary>
        public void GainItem(GameObject item)
        {
            for (int i = 0; i < keyAndItems.Count; i++)
            {
                if (keyAndItems[i] == item)
                {
                    keyAndItems[i].GetComponent<Item>().currentTile.tiles[1].tag = "Untagged";
                    keyAndItemstoDestroyLater.Add(keyAndItems[i]);
                    keyAndItems[i].SetActive(false);
                    keyAndItems.RemoveAt(i);
                }
            }
        }

        /// <summary>
        /// Touches only items still in keyAndItems; each one needs an Animator with a Pause bool.
        /// </summary>
        public void ToggleItemAnimation(bool pause)
        {
            for (int i = 0; i < keyAndItems.Count; i++)
            {
                keyAndItems[i].GetComponent<Animator>().SetBool("Pause", pause);
            }
        }

        public bool KeyItemsContains(GameObject item)
        {
            return keyAndItems.Contains(item);
        }
    }
}
