/*
 * A key or item that the player picks up by facing it and pressing interaction, provided
 * ItemManager still lists it as live; it then applies its effect and hands itself to ItemManager.
 * An item found on a Shelves tile tags its tile's neighbour at index 1 with PickUp and can only be
 * taken while the player stands on a chair.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Yumenikki_AoOniMiniGame
{
    public class Item : PickupObject
    {
        public eItemType type;
        public string itemName;
        private Player player;
        public bool onShelve = false;

        private void OnEnable()
        {
            base.OnEnable();
            player = GameObject.FindWithTag("Player").GetComponent<Player>();

            if (currentTile.CompareTag("Shelves"))
            {
                onShelve = true;
                currentTile.tiles[1].tag = "PickUp";
            }
        }

        /// <summary>
        /// Started by MovementManager with the facing direction. It ends with no effect if the
        /// player turned away before pressing, or if ItemManager no longer lists this object, which
        /// stops a second pickup.
        /// </summary>
        public override IEnumerator PickUp(eMoveDir dir)
        {
            if (onShelve)
            {
                if (player.State != eState.ON_CHAIR)
                {
                    yield break;
                }
                yield return new WaitForSeconds(0.1f);
            }

            yield return new WaitUntil(() => MovementManager.instance.InteractionButton());

            if (dir != MovementManager.instance.GetCurrentDir())
            {
                yield break;
            }

            if (ItemManager.instance.KeyItemsContains(gameObject) == false)
            { 
                yield break;
            }

            ItemEffect();
            ItemManager.instance.GainItem(gameObject);
        }

        private void ItemEffect()
        {
            switch (type)
            {
                case eItemType.MANSION_KEY:
                    {
                        player.HasMansionKey = true;
                        break;
                    }
                case eItemType.ROOM_KEY:
                    {
                        player.HasRoomKey = true;
                        break;
                    }
            }

            NumberManager.instance.GotItem(type);

            // A shelf tile stays an obstacle after its item is gone, while a floor tile becomes
            // plain NONE.
            if (onShelve)
            {
                currentTile.type = eTileType.OBSTACLE;
            }
            else
            {
                currentTile.type = eTileType.NONE;
            }

            StageManager.instance.AddScore(score, false);
            SoundManager.instance.PlayerPickupSE();
            SetOnSpecialTile();
        }
    }
}
