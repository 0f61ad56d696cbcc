/*
 * Models a pushable chair on the tile grid. On the ReadyToPlay event it marks its tile as an
 * OBSTACLE and tags the open neighbours with a DRAGGABLE sub-type. MoveChair is a coroutine that
 * waits for the interaction button and locks player movement. It then clears the old tile's marks,
 * slides the transform to the neighbour in the pushed direction, moves the tile marks there and
 * unlocks movement. ResetChairPos returns the chair and its marks to initialTile.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections;
using System;

namespace Yumenikki_AoOniMiniGame
{
	public class Chair : MonoBehaviour
	{
		/// <summary>
		/// Tile under the chair; its tiles array is indexed with (int)eMoveDir to find the
		/// destination.
		/// </summary>
		public Tile currentTile = null;

		public Tile initialTile;

		public bool draggable = false;
		/// <summary>
		/// True while MoveChair is sliding; a second MoveChair that sees it set exits without
		/// moving.
		/// </summary>
		public bool isMoving = false;

		// Use this for initialization
		void Start()
		{
			currentTile = initialTile;

			StageManager.ReadyToPlay += ReadyToPlay;
		}

		void ReadyToPlay()
		{
			// Neighbours get only subType changed, so their walkable type is kept; OBSTACLE and
			// missing neighbours are skipped.
			currentTile.type = eTileType.OBSTACLE;

			for(int i = 0;i < currentTile.tiles.Length;i++)
			{
				if(currentTile.tiles[i] == null || currentTile.tiles[i].type.Equals(eTileType.OBSTACLE))
				{
					continue;
				}

				currentTile.tiles[i].subType = eTileType.DRAGGABLE;
			}
		}

		/// <summary>
		/// Skips missing and OBSTACLE neighbours and those already of this type. A NONE neighbour
		/// takes the value as its type; any other takes it as subType. For example, DRAGGABLE on a
		/// PATH neighbour leaves type PATH and sets subType DRAGGABLE.
		/// </summary>
		public void ChangeAroundTiles(eTileType type)
		{
			for (int i = 0; i < currentTile.tiles.Length; i++)
			{
				if (currentTile.tiles[i] == null || currentTile.tiles[i].type.Equals(eTileType.OBSTACLE) || currentTile.tiles[i].type == type)
				{
					continue;
				}

				if (currentTile.tiles[i].type.Equals(eTileType.NONE))
				{
					currentTile.tiles[i].type = type;
				}
				else
				{
					currentTile.tiles[i].subType = type;
				}
			}
		}

		public bool CheckChairIsDraggable(eMoveDir dir)
		{
			// EnableToMove is checked first, so the array is only indexed when that neighbour
			// exists and isn't an obstacle; a PATH destination also refuses the push.
			return currentTile.EnableToMove(dir) && !(currentTile.tiles[(int)dir].type == eTileType.PATH);
		}

		public IEnumerator MoveChair(eMoveDir dir)
		{
			yield return new WaitUntil(() => MovementManager.instance.InteractionButton());

			// The direction is checked again after the press, so a press made after the player
			// turned away does nothing.
			if (dir != MovementManager.instance.GetCurrentDir() || isMoving)
			{
				yield break;
			}

			MovementManager.instance.SetMovable(false);
			isMoving = true;

			PrepareTileToMove();

			SoundManager.instance.PlayChairSE();

			while (this.transform.position != currentTile.tiles[(int)dir].transform.position)
			{
				// Moves 0.2 units per second; MoveTowards clamps at the target, so the exact
				// equality in the loop is reached.
				this.transform.position = Vector2.MoveTowards(this.transform.position, currentTile.tiles[(int)dir].transform.position, Time.deltaTime * 0.2f);

				yield return new WaitForEndOfFrame();
			}

			ResetTileAfterMove(dir);

			MovementManager.instance.SetMovable(true);

			MovementManager.instance.onSpecialTile = false;
			isMoving = false;
		}

		void PrepareTileToMove()
		{
			// A non-NONE type other than OBSTACLE is kept in subType before the tile is cleared; a
			// non-NONE initialType then overrides that subType.
			if (!currentTile.type.Equals(eTileType.NONE))
			{
				if (!currentTile.type.Equals(eTileType.OBSTACLE))
				{
					currentTile.subType = currentTile.type;
				}
				currentTile.type = eTileType.NONE;
			}

			if (!currentTile.initialType.Equals(eTileType.NONE))
			{
				currentTile.subType = currentTile.initialType;
			}

			for (int i = 0; i < currentTile.tiles.Length; i++)
			{
				if (currentTile.tiles[i] == null || currentTile.tiles[i].type.Equals(eTileType.OBSTACLE))
				{
					continue;
				}

				currentTile.tiles[i].subType = eTileType.DRAGGABLE;
			}
		}

		void ResetTileAfterMove(eMoveDir dir)
		{
			// Undoes the old position: the tile's type goes back to initialType, DRAGGABLE
			// sub-types are cleared and non-obstacle neighbours regain their initialType. Only
			// then does currentTile advance, and the new tile and its neighbours are marked.
			currentTile.type = currentTile.initialType;

			for (int i = 0; i < currentTile.tiles.Length; i++)
			{
				if (currentTile.tiles[i] == null)
				{
					continue;
				}

				if (currentTile.tiles[i].subType.Equals(eTileType.DRAGGABLE))
				{
					currentTile.tiles[i].subType = eTileType.NONE;
				}

				if (currentTile.tiles[i].type.Equals(eTileType.OBSTACLE))
				{
					continue;
				}

				currentTile.tiles[i].type = currentTile.tiles[i].initialType;
			}

			currentTile = currentTile.tiles[(int)dir];
			currentTile.type = eTileType.OBSTACLE;
			for (int i = 0; i < currentTile.tiles.Length; i++)
			{
				if (currentTile.tiles[i] == null || currentTile.tiles[i].type.Equals(eTileType.OBSTACLE))
				{
					continue;
				}

				currentTile.tiles[i].subType = eTileType.DRAGGABLE;
			}
		}

		public void ResetChairPos()
		{
			// ChangeAroundTiles(NONE) skips neighbours whose type is NONE and clears the subType
			// of the rest.
			currentTile.type = eTileType.NONE;
			ChangeAroundTiles(eTileType.NONE);

			this.transform.position = initialTile.transform.position;

			currentTile = initialTile;
			currentTile.type = eTileType.OBSTACLE;
			ChangeAroundTiles(eTileType.DRAGGABLE);
		}
	}
}
