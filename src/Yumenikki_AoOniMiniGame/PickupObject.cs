using System.Collections;
using UnityEngine;

namespace Yumenikki_AoOniMiniGame
{
	public abstract class PickupObject : MonoBehaviour
	{
		public Tile currentTile = null;
		public int score;

		eTileType currentTileLastType;

		/// <summary>
		/// Remembers the tile's type so OnDisable can restore it, then blocks the tile and marks
		/// its neighbours for interaction.
		/// </summary>
		public void OnEnable()
		{
			currentTile = transform.GetComponentInParent<Tile>();
			currentTileLastType = currentTile.type;
			currentTile.type = eTileType.OBSTACLE;
			ChangeAroundTiles(eTileType.INTERACTION);
		}

		public void OnDisable()
		{
			currentTile.type = currentTileLastType;
			ChangeAroundTiles(eTileType.NONE);
		}

		public void ChangeAroundTiles(eTileType type)
		{
			for (int i = 0; i < currentTile.tiles.Length; i++)
			{
				if (currentTile.tiles[i] != null && currentTile.tiles[i].type != eTileType.OBSTACLE)
				{
					// initialType is overwritten too, so later resets to initialType keep the
					// INTERACTION marker.
					currentTile.tiles[i].type = type;
					currentTile.tiles[i].initialType = type;
				}
			}
		}

		/// <summary>
		/// Despite its name, this only clears the onSpecialTile flag.
		/// </summary>
		public void SetOnSpecialTile()
		{
			MovementManager.instance.onSpecialTile = false;
		}

		public abstract IEnumerator PickUp(eMoveDir dir);
	}
}
