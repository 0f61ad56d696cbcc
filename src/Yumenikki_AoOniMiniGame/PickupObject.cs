/*
 * Base for objects placed on a tile. When enabled, it finds the parent Tile and records that
 * tile's type plus each neighbour's type and initialType. It then marks its own tile OBSTACLE and
 * the neighbours INTERACTION. When disabled, it restores the tile and the neighbours. Subclasses
 * supply the PickUp coroutine.
 */
using System.Collections;
using UnityEngine;

namespace Yumenikki_AoOniMiniGame
{
	public abstract class PickupObject : MonoBehaviour
	{
		public Tile currentTile = null;
		public int score;

		eTileType currentTileLastType;
		eTileType[] aroundLastTypes;
		eTileType[] aroundLastInitialTypes;

		public void OnEnable()
		{
			currentTile = transform.GetComponentInParent<Tile>();
			currentTileLastType = currentTile.type;
			currentTile.type = eTileType.OBSTACLE;
			aroundLastTypes = new eTileType[currentTile.tiles.Length];
			aroundLastInitialTypes = new eTileType[currentTile.tiles.Length];
			for (int i = 0; i < currentTile.tiles.Length; i++)
			{
				if (currentTile.tiles[i] != null)
				{
					aroundLastTypes[i] = currentTile.tiles[i].type;
					aroundLastInitialTypes[i] = currentTile.tiles[i].initialType;
				}
			}
			ChangeAroundTiles(eTileType.INTERACTION);
		}

		public void OnDisable()
		{
			currentTile.type = currentTileLastType;
			RestoreAroundTiles();
		}

		private void RestoreAroundTiles()
		{
			for (int i = 0; i < currentTile.tiles.Length; i++)
			{
				Tile tile = currentTile.tiles[i];
				// A neighbour is left alone if it is now an obstacle, was one when saved, or
				// touches another enabled pickup; this keeps the other pickup's INTERACTION marks.
				// Saved INTERACTION values are restored as NONE.
				if (tile == null || tile.type == eTileType.OBSTACLE || aroundLastTypes[i] == eTileType.OBSTACLE || BordersOtherPickup(tile))
					continue;
				tile.type = aroundLastTypes[i] == eTileType.INTERACTION ? eTileType.NONE : aroundLastTypes[i];
				tile.initialType = aroundLastInitialTypes[i] == eTileType.INTERACTION ? eTileType.NONE : aroundLastInitialTypes[i];
			}
		}

		private bool BordersOtherPickup(Tile tile)
		{
			// Looks for an enabled PickupObject other than this one under any neighbour of the
			// given tile.
			for (int j = 0; j < tile.tiles.Length; j++)
			{
				if (tile.tiles[j] == null)
					continue;
				foreach (PickupObject pickup in tile.tiles[j].GetComponentsInChildren<PickupObject>())
				{
					if (pickup != this && pickup.isActiveAndEnabled)
						return true;
				}
			}
			return false;
		}

		public void ChangeAroundTiles(eTileType type)
		{
			for (int i = 0; i < currentTile.tiles.Length; i++)
			{
				if (currentTile.tiles[i] != null && currentTile.tiles[i].type != eTileType.OBSTACLE)
				{
					currentTile.tiles[i].type = type;
					// initialType is overwritten too, so code that resets tiles to initialType
					// keeps the INTERACTION mark.
					currentTile.tiles[i].initialType = type;
				}
			}
		}

		public void SetOnSpecialTile()
		{
			// Clears MovementManager's onSpecialTile flag.
			MovementManager.instance.onSpecialTile = false;
		}

		public abstract IEnumerator PickUp(eMoveDir dir);
	}
}
