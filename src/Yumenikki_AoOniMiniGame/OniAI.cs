using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Yumenikki_AoOniMiniGame
{
    /// <summary>
    /// The chaser. Once it shares a room with the player it chases: every tile the player steps on
    /// is added to followTiles, and the oni walks them one by one at its speed while the onis may
    /// move. It walks a way around obstacles to a tile it cannot step to, and through a door when
    /// the next tile is the start tile behind the PATH tile it stands on. Standing on the player's
    /// tile catches the player; a player hiding in a closet is only caught when the oni saw it.
    /// </summary>
    public class OniAI : Oni
    {
        public List<Tile> followTiles = new List<Tile>();
        // Saw the player hide.
        public bool bFindout;
        public bool bChase;
        public float speed;
        public Tile currentTile;

        /// <summary>
        /// Seconds the oni looks for a hidden player before it gives up and disappears.
        /// </summary>
        [SerializeField]
        private float searchTime = 2.0f;

        private Tile targetTile;
        private bool searching;
        private OniAnimMove anim;

        /// <summary>
        /// A chasing oni follows the player from room to room.
        /// </summary>
        public bool isSameRoomWithPlayer
        {
            get
            {
                return bChase;
            }
        }

        void Awake()
        {
            anim = GetComponentInChildren<OniAnimMove>();
        }

        void Update()
        {
            if (!bChase || !OniManager.instance.CanMove)
            {
                return;
            }

            AddFollowTile(MovementManager.instance.currentTile);

            if (targetTile == null && !NextTarget())
            {
                anim.StopMoving();
                CheckCatch();
                return;
            }

            transform.position = Vector3.MoveTowards(transform.position, targetTile.transform.position, Time.deltaTime * speed);

            if (transform.position == targetTile.transform.position)
            {
                currentTile = targetTile;
                targetTile = null;
            }

            CheckCatch();
        }

        /// <summary>
        /// Puts the new oni on tile with the given speed.
        /// </summary>
        public void Appear(Tile tile, float stepSpeed)
        {
            StandOn(tile);
            speed = stepSpeed;
            CheckPlayerRoom();
        }

        /// <summary>
        /// An oni that is not chasing starts when the player is in its room; called when it
        /// appears and after every room change of the player.
        /// </summary>
        public void CheckPlayerRoom()
        {
            if (!bChase && currentRoom == PlayerScript().CurrentRoom)
            {
                bChase = true;
                SoundManager.instance.PlayOniChasingBGM(GetComponent<AudioSource>(), this);
            }
        }

        /// <summary>
        /// Started when the player hides while this oni chases, or when the oni reaches the closet
        /// of a player it did not see hide: if the player is still hidden
        /// after the oni has searched searchTime seconds (paused time not counted) and the oni did
        /// not see the hiding, the oni disappears.
        /// </summary>
        public IEnumerator OniDisappearPlayerHiding()
        {
            searching = true;
            float searched = 0f;

            while (searched < searchTime)
            {
                yield return null;

                if (OniManager.instance.CanMove)
                {
                    searched += Time.deltaTime;
                }
            }

            if (PlayerScript().State == eState.HIDING && !bFindout && !StageManager.instance.IsGameOver())
            {
                OniManager.instance.OniDisappear(gameObject);
            }

            searching = false;
        }

        Player PlayerScript()
        {
            return MovementManager.instance.player.GetComponent<Player>();
        }

        /// <summary>
        /// A tile already in the list means the player went back, so the loop after it is
        /// dropped.
        /// </summary>
        void AddFollowTile(Tile tile)
        {
            int index = followTiles.IndexOf(tile);

            if (index >= 0)
            {
                followTiles.RemoveRange(index + 1, followTiles.Count - index - 1);
                return;
            }

            followTiles.Add(tile);
        }

        bool NextTarget()
        {
            while (followTiles.Count > 0)
            {
                Tile next = followTiles[0];
                followTiles.RemoveAt(0);

                if (next == currentTile)
                {
                    continue;
                }

                int dir = System.Array.IndexOf(currentTile.tiles, next);

                if (dir >= 0)
                {
                    targetTile = next;
                    Walk((eMoveDir)dir);
                    return true;
                }

                // Through the door the player took.
                if (currentTile.NextMapStartTile == next)
                {
                    StandOn(next);
                    continue;
                }

                // A tile the oni cannot reach is skipped.
                List<Tile> path = new List<Tile>();
                if (FindPath(currentTile, next, path))
                {
                    followTiles.InsertRange(0, path);
                }
            }

            return false;
        }

        /// <summary>
        /// A* over the tile grid with the tiles' f, g, h and nextTile, searched from the goal so
        /// that nextTile leads from start to goal. Fills path with the tiles after start up to
        /// goal. Only the goal may be an obstacle (the player can stand on the chair).
        /// </summary>
        bool FindPath(Tile start, Tile goal, List<Tile> path)
        {
            List<Tile> open = new List<Tile>();
            HashSet<Tile> closed = new HashSet<Tile>();

            goal.g = 0;
            goal.h = Distance(goal, start);
            goal.f = goal.h;
            goal.nextTile = null;
            open.Add(goal);

            while (open.Count > 0)
            {
                Tile tile = open[0];
                for (int i = 1; i < open.Count; i++)
                {
                    if (open[i].f < tile.f)
                    {
                        tile = open[i];
                    }
                }

                if (tile == start)
                {
                    for (Tile t = start.nextTile; t != null; t = t.nextTile)
                    {
                        path.Add(t);
                    }
                    return true;
                }

                open.Remove(tile);
                closed.Add(tile);

                for (int i = 0; i < tile.tiles.Length; i++)
                {
                    Tile next = tile.tiles[i];

                    if (next == null || closed.Contains(next) || (next != start && next.type == eTileType.OBSTACLE))
                    {
                        continue;
                    }

                    float g = tile.g + 1;
                    bool inOpen = open.Contains(next);

                    if (inOpen && g >= next.g)
                    {
                        continue;
                    }

                    next.g = g;
                    next.h = Distance(next, start);
                    next.f = g + next.h;
                    next.nextTile = tile;

                    if (!inOpen)
                    {
                        open.Add(next);
                    }
                }
            }

            return false;
        }

        float Distance(Tile a, Tile b)
        {
            return Mathf.Abs(a.Index.x - b.Index.x) + Mathf.Abs(a.Index.y - b.Index.y);
        }

        /// <summary>
        /// Standing on the player's tile is game over, unless the player hides there unseen.
        /// </summary>
        void CheckCatch()
        {
            if (currentTile != MovementManager.instance.currentTile || StageManager.instance.IsGameOver())
            {
                return;
            }

            bool hiding = PlayerScript().State == eState.HIDING;

            // An oni that finds the closet shut searches as well, so it does not wait there for
            // good.
            if (hiding && !bFindout)
            {
                if (!searching)
                {
                    StartCoroutine(OniDisappearPlayerHiding());
                }
                return;
            }

            MovementManager.instance.SetMovable(false);
            OniManager.instance.OniCanMove(false);
            anim.StopMoving();
            StartCoroutine(StageManager.instance.GameOver(hiding));
        }

        void StandOn(Tile tile)
        {
            transform.position = tile.transform.position;
            currentTile = tile;
            currentRoom = tile.GetComponentInParent<Room>().roomType;
        }

        void Walk(eMoveDir dir)
        {
            switch (dir)
            {
                case eMoveDir.UP:
                    anim.MoveUp();
                    break;
                case eMoveDir.DOWN:
                    anim.MoveDown();
                    break;
                case eMoveDir.LEFT:
                    anim.MoveLeft();
                    break;
                case eMoveDir.RIGHT:
                    anim.MoveRight();
                    break;
            }
        }
    }
}
