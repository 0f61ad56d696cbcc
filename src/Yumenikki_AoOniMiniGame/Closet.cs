/*
 * Hiding closet for the player. PlayAnim sets the "hiding" bool on every listed animator.
 * OniLossPlayer follows an oni until it reaches this closet's parent Room. If the player is hiding
 * by then, OniManager removes the oni. If the oni arrives first, OniCanFindPlayer waits for the
 * player to hide, then 2 seconds, and starts game over.
 */
using System.Collections;
using UnityEngine;

namespace Yumenikki_AoOniMiniGame
{
	public class Closet : MonoBehaviour
	{
		public Tile currentTile = null;
		public Animator[] anims;

		AudioSource audioSource = null;

		Player playerScript;

		// Use this for initialization
		void Start()
		{
			audioSource = GetComponent<AudioSource>();
			playerScript = GameObject.FindWithTag("Player").GetComponent<Player>();
		}

		public void PlayAnim(bool hiding)
		{
			for (int i = 0; i < anims.Length; i++)
			{
				anims[i].SetBool("hiding", hiding);
			}
		}

		IEnumerator OniCanFindPlayer()
		{
			yield return new WaitUntil(() => playerScript.State.Equals(eState.HIDING));

			yield return new WaitForSeconds(2.0f);

			MovementManager.instance.SetMovable(false);

			// Stops this closet's other coroutines; GameOver is started afterwards, so it keeps
			// running.
			StopAllCoroutines();

			StartCoroutine(StageManager.instance.GameOver(true));
		}

		IEnumerator OniLossPlayer(GameObject oni)
		{
			Oni oniScript = oni.GetComponent<Oni>();

			// Checked every frame. Breaking out on hiding skips the final check, because that
			// check also requires the player not to be hiding.
			while (oniScript.currentRoom != gameObject.GetComponentInParent<Room>().roomType)
			{
				yield return new WaitForEndOfFrame();

				if (playerScript.State.Equals(eState.HIDING))
				{
					OniManager.instance.OniDisappear(oni);
					break;
				}
			}

			if (oniScript.currentRoom.Equals(gameObject.GetComponentInParent<Room>().roomType) && !playerScript.State.Equals(eState.HIDING))
			{
				yield return StartCoroutine(OniCanFindPlayer());
			}
		}
	}
}
