/*
 * Places three friend prefabs in three different random rooms each time StageManager raises
 * ReadyToPlay, and keeps track of them until the next round. Clean refills the pool of candidate
 * rooms from the serialized rooms array and destroys the previous round's friends. ReadyToPlay
 * then draws one room per friend and takes it out of the pool. Disappear hides a friend and parks
 * it in a second list, so it is only destroyed by the next Clean.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Yumenikki_AoOniMiniGame
{
    public class FriendManager : MonoBehaviour
    {
        //벽, 오브젝트 포함
        [SerializeField]
        Room[] rooms;
        //프렌즈 
        [SerializeField]
        GameObject[] friendPrefabs;

        private int roomNum;
        private const int friendNum = 3;

        //생성 가능한 방이 담길 리스트
        private List<Room> stageRooms;
        //친구
        private GameObject friend;

        /// <summary>
        /// Set by the first Awake; any later copy destroys its own GameObject, so other scripts
        /// reach this one through instance.
        /// </summary>
        public static FriendManager instance = null;
        //리스트
        public List<GameObject> friendList;
        public List<GameObject> friendListToDestroyLater;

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
            stageRooms = new List<Room>();
            StageManager.ReadyToPlay += ReadyToPlay;
        }

        void ReadyToPlay()
        {
            Clean();
            if (friendList == null)
            {
                friendList = new List<GameObject>();
            }
            friendListToDestroyLater = new List<GameObject>();

            // friendPrefabs needs at least friendNum entries, one per pass. Random.Range with int
            // arguments excludes its upper bound, so with 5 rooms left the draw is 0 to 3.
            // Removing the chosen room keeps two friends out of the same room.
            for (int i = 0; i < friendNum; i++)
            {
                roomNum = Random.Range(0, stageRooms.Count - 1);
                friend = Instantiate(friendPrefabs[i], stageRooms[roomNum].friendSpawnTile.transform);
                friendList.Add(friend);
                stageRooms.Remove(stageRooms[roomNum]);
            }
        }

        private void Clean()
        {
            stageRooms.Clear();
            for (int i = 0; i < rooms.Length; i++)
            {
                stageRooms.Add(rooms[i]);
            }

            // When friendList is null there is nothing to destroy, and this returns before
            // friendListToDestroyLater is read.
            if (friendList == null)
            {
                return;
            }

            for (int i = 0; i < friendList.Count; i++)
            {

                Destroy(friendList[i]);

            }

            for (int i = 0; i < friendListToDestroyLater.Count; i++)
            {


                Destroy(friendListToDestroyLater[i]);


            }

            friendListToDestroyLater.Clear();
            friendList.Clear();
        }


        /// <summary>
        /// At most one entry is removed. The hidden friend stays alive in friendListToDestroyLater
        /// until Clean runs at the next ReadyToPlay.
        /// </summary>
        public void Disappear(GameObject friend)
        {
            for (int i = 0; i < friendList.Count; i++)
            {
                if (friendList[i] == friend)
                {
                    friendList[i].SetActive(false);
                    friendListToDestroyLater.Add(friendList[i]);
                    friendList.Remove(friend);
                    break;
                }
            }
        }

        public bool FriendListContains(GameObject friend)
        {
            return friendList.Contains(friend);
        }
    }
}
