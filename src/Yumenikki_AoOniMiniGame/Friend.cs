/*
 * Handles a collectible friend on a tile. When the interaction button is pressed, PickUp saves the
 * friend: it scores, plays a sound, removes the friend and clears its tile. TurnToOni instead
 * spawns this friend's oni and records the friend as eaten.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
namespace Yumenikki_AoOniMiniGame
{
    public class Friend : PickupObject
    {
        public eFriend who;
        public override IEnumerator PickUp(eMoveDir dir)
        {
            yield return new WaitUntil(() =>
            {
                return MovementManager.instance.InteractionButton();
            });
            // Both conditions are checked again after the wait, because the player may have turned
            // or the friend may have left the list in the meantime.
            if (dir != MovementManager.instance.GetCurrentDir() || !FriendManager.instance.FriendListContains(this.gameObject)) yield break;
            StageManager.instance.AddScore(score, false);
            SoundManager.instance.PlayFriendSE();
            FriendManager.instance.Disappear(this.gameObject);
            NumberManager.instance.FriendSaved(who);
            currentTile.type = eTileType.NONE;
            SetOnSpecialTile();
        }

        public void TurnToOni()
        {
            OniManager.instance.GetFriendOniFromPrefab(who);
            FriendManager.instance.Disappear(this.gameObject);
            NumberManager.instance.FriendEaten(who);
            currentTile.type = eTileType.NONE;
        }
    }
}
