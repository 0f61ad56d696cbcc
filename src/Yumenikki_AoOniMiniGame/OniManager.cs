using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Yumenikki_AoOniMiniGame
{
    /// <summary>
    /// Brings the onis of a stage: the oni appears in the player's room once the stage's
    /// OniAppearance seconds of play have passed, and comes back that long after it disappears. A
    /// friend turned to an oni joins them. Holds whether the onis may move.
    /// </summary>
    public class OniManager : MonoBehaviour
    {
        //싱글톤
        public static OniManager instance = null;

        [SerializeField]
        GameObject oniPrefab;
        //eFriend 순서
        [SerializeField]
        GameObject[] friendOniPrefabs;
        /// <summary>
        /// Oni speed as a share of the player's speed, by eOniClass.
        /// </summary>
        [SerializeField]
        float[] classSpeeds = { 0.7f, 0.85f, 1.0f };

        public List<GameObject> wholeOniList = new List<GameObject>();

        public bool CanMove { get; private set; }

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

        void Start()
        {
            StageManager.ReadyToPlay += ReadyToPlay;
        }

        private void ReadyToPlay()
        {
            Clean();
            StartCoroutine(AppearLater());
        }

        /// <summary>
        /// Counts only the time the onis may move, so pauses and message boxes do not bring the oni
        /// sooner.
        /// </summary>
        IEnumerator AppearLater()
        {
            float waited = 0f;

            while (waited < StageManager.instance.curStage.oniAppearance)
            {
                yield return null;

                if (CanMove)
                {
                    waited += Time.deltaTime;
                }
            }

            SpawnOnis(true);
        }

        private void Clean()
        {
            StopAllCoroutines();

            for (int i = 0; i < wholeOniList.Count; i++)
            {
                Destroy(wholeOniList[i]);
            }

            wholeOniList.Clear();
        }

        public void OniCanMove(bool canMove)
        {
            CanMove = canMove;
        }

        /// <summary>
        /// With newOni a new oni appears on the oni spawn tile of the player's room (or of the
        /// first room that has one). Every oni then checks the player's room, so after a room
        /// change the chasing onis follow and an oni in the new room starts chasing.
        /// </summary>
        public void SpawnOnis(bool newOni)
        {
            if (newOni)
            {
                Room[] rooms = MovementManager.instance.rooms;
                Tile tile = rooms[(int)MovementManager.instance.player.GetComponent<Player>().CurrentRoom].oniSpawnTile;

                for (int i = 0; tile == null && i < rooms.Length; i++)
                {
                    tile = rooms[i].oniSpawnTile;
                }

                AddOni(Instantiate(oniPrefab), tile);
            }

            for (int i = 0; i < wholeOniList.Count; i++)
            {
                wholeOniList[i].GetComponent<OniAI>().CheckPlayerRoom();
            }
        }

        /// <summary>
        /// Stops the oni's chase music, removes it, and brings an oni back after the stage's
        /// appearance time. An oni not in the list is ignored.
        /// </summary>
        public void OniDisappear(GameObject oni)
        {
            if (oni == null || !wholeOniList.Contains(oni))
            {
                return;
            }

            // Only a chasing oni searches for the hidden player and disappears.
            SoundManager.instance.RemoveOniChasing(oni.GetComponent<OniAI>());
            wholeOniList.Remove(oni);
            Destroy(oni);
            StartCoroutine(AppearLater());
        }

        /// <summary>
        /// The friend who turns to an oni is replaced by its oni on the friend's tile. Answers null
        /// when that friend is not in the mansion.
        /// </summary>
        public GameObject GetFriendOniFromPrefab(eFriend who)
        {
            List<GameObject> friends = FriendManager.instance.friendList;

            for (int i = 0; i < friends.Count; i++)
            {
                Friend friend = friends[i].GetComponent<Friend>();

                if (friend.who == who)
                {
                    GameObject oni = Instantiate(friendOniPrefabs[(int)who]);
                    AddOni(oni, friend.currentTile);
                    return oni;
                }
            }

            return null;
        }

        void AddOni(GameObject oni, Tile tile)
        {
            float rate = classSpeeds[(int)StageManager.instance.curStage.oniClass];

            wholeOniList.Add(oni);
            oni.GetComponent<OniAI>().Appear(tile, MovementManager.instance.speed * rate);
        }
    }
}
