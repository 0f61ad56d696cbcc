/*
 * Draws numbers and HUD icons by swapping sprites: each number is split into decimal digits, and
 * each digit picks a sprite from numberSprite. The targets are the stage screen, the title screen,
 * the stage-clear screen and two HUD layouts, 16:9 and 16:10. Where a method targets one layout,
 * StageManager's aspect check picks it. Picking up items and rescuing friends update the icons and
 * the clear-screen counts (1000 points per item, 3000 per friend), open a message and switch
 * StageManager to ITEMSCREEN. A static instance set in Awake gives other classes, such as Tile,
 * access.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Yumenikki_AoOniMiniGame
{
	public class NumberManager : MonoBehaviour
	{
		/// <summary>
		/// Graphics/Numbers
		/// </summary>
		[Header("Graphics/Numbers")]
		[SerializeField]
		Sprite[] numberSprite;

		/// <summary>
		/// Indexed by Tile in the order PURPLE, GREEN, ORANGE, RED.
		/// </summary>
		public Sprite[] floorSprite;
		public Sprite[] kitchenfloorSprite;

		/// <summary>
		/// Stage Screen
		/// </summary>
		[Header("Stage Screen")]
		[SerializeField]
		Image[] stageScreenStage;
		
		/// <summary>
		/// Title Screen
		/// </summary>
		[Header("Title Screen")]
		[SerializeField]
		Image[] titleScreenHiScore;

		/// <summary>
		/// Stage Clear Screen
		/// </summary>
		[Header("Stage Clear Screen")]
		[SerializeField]
		Image[] stageScreenClearStage;
		[SerializeField]
		Image stageScreenClearItemsFound;
		[SerializeField]
		Image stageScreenClearFriendsRescued;
		[SerializeField]
		Image[] stageScreenClearFriendScore;
		[SerializeField]
		Image[] stageScreenClearItemScore;
		[SerializeField]
		Image[] stageScreenClearScore;
		[SerializeField]
		Image[] stageScreenClearHiScore;
		/// <summary>
		/// PingPongNewHiScore uses elements 0–3, alternating pair 0–1 with pair 2–3.
		/// </summary>
		[SerializeField]
		Image[] stageScreenClearNewHiScore;
		/// <summary>
		/// Revealed in array order by ShowStageClear.
		/// </summary>
		[SerializeField]
		GameObject[] stageScreenClearGmObjs;

		/// <summary>
		/// Game Screen UI 16:9
		/// </summary>
		[Header("Game Screen UI 16:9")]
		[SerializeField]
		Image[] GameScreen169_Score;
		[SerializeField]
		Image[] GameScreen169_HiScore;
		[SerializeField]
		Image[] GameScreen169_Stage;
		[SerializeField]
		GameObject[] GameScreen169_RescuedFriends;
		[SerializeField]
		GameObject[] GameScreen169_UnrescuedFriends;
		[SerializeField]
		GameObject[] GameScreen169_UnrescuedOni;
		[SerializeField]
		GameObject[] GameScreen169_Keys;
		[SerializeField]
		GameObject[] GameScreen169_Items;

		/// <summary>
		/// Game Screen UI 16:10
		/// </summary>
		[Header("Game Screen UI 16:10")]
		[SerializeField]
		Image[] GameScreen1610_Score;
		[SerializeField]
		Image[] GameScreen1610_HiScore;
		[SerializeField]
		Image[] GameScreen1610_Stage;
		[SerializeField]
		GameObject[] GameScreen1610_RescuedFriends;
		[SerializeField]
		GameObject[] GameScreen1610_UnrescuedFriends;
		[SerializeField]
		GameObject[] GameScreen1610_UnrescuedOni;
		[SerializeField]
		GameObject[] GameScreen1610_Keys;
		[SerializeField]
		GameObject[] GameScreen1610_Items;

		/// <summary>
		/// MessageBox
		/// </summary>
		[Header("Message Box")]
		[SerializeField]
		GameObject TextBox;
		[SerializeField]
		GameObject[] Messages;
		/// <summary>
		/// Last message opened; CloseMessageBox and IsMessageBoxShowing dereference it, so a
		/// SetMessageBox call must come first.
		/// </summary>
		GameObject ActiveMessage = null;

		/// <summary>
		/// Counts behind the clear-screen item and friend totals; ResetAllValues zeroes them.
		/// </summary>
		int itemsObtained = 0;
		int friendsSaved = 0;
		public static NumberManager instance = null; 
		/// <summary>
		/// Cached yield objects, reused by the coroutines instead of allocating a new one each
		/// wait.
		/// </summary>
		WaitForSeconds hiScoreTime = new WaitForSeconds(0.2f);
		WaitForSeconds showGmobjsTime = new WaitForSeconds(0.5f);

		void Start()
		{
		}

		/// <summary>
		/// Keeps a single instance; a duplicate destroys itself and leaves instance as it is.
		/// </summary>
		void Awake()
		{
			if (instance != null && instance != this)
			{
				Destroy(this.gameObject);
				return;
			}
			instance = this;
		}

		/// <summary>
		/// Logs the seven decimal digits, most significant first, using the same split as
		/// SetSpriteValue: 1234 logs 0,0,0,1,2,3,4.
		/// </summary>
		void CheckMath(int value)
		{
			List<int> values = new List<int>();

			for (int i = 6; i >= 0; i--)
			{
				int tempValue = value / (int)Mathf.Pow(10, i);
				value = value % (int)Mathf.Pow(10, i);

				values.Add(tempValue);
			}

			for(int i = 0;i < values.Count; i++)
			{
				Debug.Log(values[i]);
			}
		}

		public bool IsMessageBoxShowing()
		{
			return TextBox.activeSelf && ActiveMessage.activeSelf;
		}

		/// <summary>
		/// Stage digits are always zeroed, while score and clear-screen data are optional. The HUD
		/// goes back to all friends unrescued with keys and items hidden. CancelNewHiScore also
		/// stops every coroutine on this component, including a running ShowStageClear.
		/// </summary>
		public void ResetAllValues(bool resetScore = false, bool resetClearStageData = false)
		{
			SetSpriteValue(stageScreenStage, 0);
			SetSpriteValue(GameScreen169_Stage, 0);
			SetSpriteValue(GameScreen1610_Stage, 0);

			if (resetScore)
			{
				ResetScore();
			}

			if (resetClearStageData)
			{
				ResetClearScreenData();
			}

			SetGmObjActive(GameScreen169_RescuedFriends, false);
			SetGmObjActive(GameScreen169_UnrescuedFriends, true);
			SetGmObjActive(GameScreen169_UnrescuedOni, false);
			SetGmObjActive(GameScreen169_Keys, false);
			SetGmObjActive(GameScreen169_Items, false);

			SetGmObjActive(GameScreen1610_RescuedFriends, false);
			SetGmObjActive(GameScreen1610_UnrescuedFriends, true);
			SetGmObjActive(GameScreen1610_UnrescuedOni, false);
			SetGmObjActive(GameScreen1610_Keys, false);
			SetGmObjActive(GameScreen1610_Items, false);

			SetGmObjActive(Messages, false);

			TextBox.SetActive(false);

			SetSpriteValue(stageScreenClearItemsFound, 0);
			SetSpriteValue(stageScreenClearFriendsRescued, 0);
			CancelNewHiScore();

			itemsObtained = 0;
			friendsSaved = 0;
		}

		void ResetClearScreenData()
		{
			SetSpriteValue(stageScreenClearStage, 0);
			SetSpriteValue(stageScreenClearScore, 0);
			SetSpriteValue(stageScreenClearItemScore, 0);
			SetSpriteValue(stageScreenClearFriendScore, 0);

			// Leaves only the ones digit visible, so the zeroed totals show a single 0.
			ToggleNumberSprite(stageScreenClearItemScore, false);
			ToggleNumberSprite(stageScreenClearFriendScore, false);

			SetGmObjActive(stageScreenClearGmObjs, false);
		}

		void ResetScore()
		{
			SetSpriteValue(GameScreen169_Score, 0);
			SetSpriteValue(GameScreen1610_Score, 0);
		}

		void SetGmObjActive(GameObject[] gmObjs, bool active)
		{
			for (int i = 0; i < gmObjs.Length; i++)
			{
				gmObjs[i].SetActive(active);
			}
		}

		/// <summary>
		/// Splits value into seven digits from 10^6 down to 10^0. img[i] then takes values[6 - i],
		/// the 10^i digit. For example, 4500 on five images gives img[0]=0, img[1]=0, img[2]=5,
		/// img[3]=4, img[4]=0.
		/// </summary>
		void SetSpriteValue(Image[] img, int value)
		{
			List<int> values = new List<int>();

			for (int i = 6; i >= 0; i--)
			{
				int tempValue = value / (int)Mathf.Pow(10, i);
				value = value % (int)Mathf.Pow(10, i);

				values.Add(tempValue);
			}

			for (int i = 0; i < img.Length; i++)
			{
				img[i].sprite = numberSprite[values[values.Count - 1 - i]];
			}
		}

		void ToggleNumberSprite(Image[] img, bool active = true)
		{
			// Starts at 1 so the ones digit always stays visible.
			for (int i = 1; i < img.Length; i++)
			{
				img[i].gameObject.SetActive(active);
			}
		}

		void SetSpriteValue(Image img, int value)
		{
			// The value is used directly as the sprite index, so it must be a single digit.
			img.sprite = numberSprite[value];
		}

		/// <summary>
		/// Updates both HUD layouts and the clear-screen total; the overload below only writes the
		/// active layout and only for ITEMSCREEN.
		/// </summary>
		public void SetScore(int value)
		{
			SetSpriteValue(GameScreen169_Score, value);
			SetSpriteValue(GameScreen1610_Score, value);

			SetSpriteValue(stageScreenClearScore, value);
		}

		public void SetScore(eGameMode screen, int value)
		{
			if (screen.Equals(eGameMode.ITEMSCREEN))
			{
				if (StageManager.instance.IsAspectRatio169())
				{
					SetSpriteValue(GameScreen169_Score, value);
				}
				else
				{
					SetSpriteValue(GameScreen1610_Score, value);
				}
			}
		}

		public void SetStage(int value)
		{
			SetSpriteValue(stageScreenClearStage, value);

			SetSpriteValue(stageScreenStage, value);

			if (StageManager.instance.IsAspectRatio169())
			{
				SetSpriteValue(GameScreen169_Stage, value);
			}
			else
			{
				SetSpriteValue(GameScreen1610_Stage, value);
			}
		}

		public void SetMessageBox(int doorIndex)
		{
			TextBox.SetActive(true);

			// doorIndex indexes Messages directly; the item overload offsets by 2 (an item with
			// value 3 opens Messages[5]), friends use slot 8 and stage clear uses the last slot.
			ActiveMessage = Messages[doorIndex];
			ActiveMessage.SetActive(true);
		}

		public void SetMessageBox(eItemType item)
		{
			TextBox.SetActive(true);

			ActiveMessage = Messages[(int)item + 2];
			ActiveMessage.SetActive(true);
		}

		public void SetMessageBox(eFriend friend)
		{
			TextBox.SetActive(true);

			// The friend argument isn't used, so every friend shows the same message.
			ActiveMessage = Messages[8];
			ActiveMessage.SetActive(true);
		}

		public void SetMessageBox(bool clearStage)
		{
			TextBox.SetActive(true);

			ActiveMessage = Messages[Messages.Length - 1];
			ActiveMessage.SetActive(true);
		}

		public void CloseMessageBox()
		{
			TextBox.SetActive(false);

			ActiveMessage.SetActive(false);
		}

		/// <summary>
		/// ROOM_KEY and MANSION_KEY light key slots 0 and 1. DOLL, LIGHTER and HANKY use the enum
		/// value minus 3 as their slot, are moved last among their siblings and add 1000 each: two
		/// items give 2000. Every call, including keys and unlisted values, opens the item message
		/// and enters ITEMSCREEN.
		/// </summary>
		public void GotItem(eItemType item)
		{
			switch (item)
			{
				case eItemType.ROOM_KEY:
					if (StageManager.instance.IsAspectRatio169())
					{
						GameScreen169_Keys[0].SetActive(true);
					}
					else
					{
						GameScreen1610_Keys[0].SetActive(true);
					}
					break;
				case eItemType.MANSION_KEY:
					if (StageManager.instance.IsAspectRatio169())
					{
						GameScreen169_Keys[1].SetActive(true);
					}
					else
					{
						GameScreen1610_Keys[1].SetActive(true);
					}
					break;
				case eItemType.DOLL:
				case eItemType.LIGHTER:
				case eItemType.HANKY:
					if (StageManager.instance.IsAspectRatio169())
					{
						GameScreen169_Items[(int)item - 3].SetActive(true);
						GameScreen169_Items[(int)item - 3].transform.SetAsLastSibling();
					}
					else
					{
						GameScreen1610_Items[(int)item - 3].SetActive(true);
						GameScreen1610_Items[(int)item - 3].transform.SetAsLastSibling();
					}

					itemsObtained++;
					SetSpriteValue(stageScreenClearItemsFound, itemsObtained);
					SetSpriteValue(stageScreenClearItemScore, itemsObtained * 1000);
					ToggleNumberSprite(stageScreenClearItemScore, true);
					break;
			}

			SetMessageBox(item);

			StageManager.instance.SetGameMode(eGameMode.ITEMSCREEN);
		}

		/// <summary>
		/// The friend value indexes both icon arrays. Each rescue adds 3000, so two rescues show
		/// 6000.
		/// </summary>
		public void FriendSaved(eFriend friend)
		{
			if (StageManager.instance.IsAspectRatio169())
			{
				GameScreen169_UnrescuedFriends[(int)friend].SetActive(false);
				GameScreen169_RescuedFriends[(int)friend].SetActive(true);
			}
			else
			{
				GameScreen1610_UnrescuedFriends[(int)friend].SetActive(false);
				GameScreen1610_RescuedFriends[(int)friend].SetActive(true);
			}

			friendsSaved++;
			SetSpriteValue(stageScreenClearFriendsRescued, friendsSaved);
			SetSpriteValue(stageScreenClearFriendScore, friendsSaved * 3000);
			ToggleNumberSprite(stageScreenClearFriendScore, true);

			SetMessageBox(friend);

			StageManager.instance.SetGameMode(eGameMode.ITEMSCREEN);
		}

		/// <summary>
		/// Only swaps icons; no counter, score or message changes.
		/// </summary>
		public void FriendEaten(eFriend friend)
		{
			if (StageManager.instance.IsAspectRatio169())
			{
				GameScreen169_UnrescuedFriends[(int)friend].SetActive(false);
				GameScreen169_UnrescuedOni[(int)friend].SetActive(true);
			}
			else
			{
				GameScreen1610_UnrescuedFriends[(int)friend].SetActive(false);
				GameScreen1610_UnrescuedOni[(int)friend].SetActive(true);
			}
		}

		public void StageCleared()
		{
			StartCoroutine(ShowStageClear());
		}

		IEnumerator ShowStageClear()
		{
			// The first object appears at once and each later one 0.5 seconds after the previous.
			stageScreenClearGmObjs[0].gameObject.SetActive(true);

			for (int i = 1; i < stageScreenClearGmObjs.Length; i++)
			{
				stageScreenClearGmObjs[i].gameObject.SetActive(true);

				yield return showGmobjsTime;
			}
		}

		public void SetHiScore(eGameMode screen, int value)
		{
			switch (screen)
			{
				case eGameMode.STARTSCREEN:
					SetSpriteValue(titleScreenHiScore, value);
					break;
				case eGameMode.GAMESCREEN:
					// GAMESCREEN writes both layouts whatever the aspect ratio; modes other than
					// these two are ignored.
					SetSpriteValue(GameScreen169_HiScore, value);
					SetSpriteValue(GameScreen1610_HiScore, value);
					break;
				default:
					break;
			}
		}

		public void SetHiScores(int value)
		{
			SetHiScore(eGameMode.STARTSCREEN, value);
			SetHiScore(eGameMode.GAMESCREEN, value);
		}

		public void ClearStageScreenNewHiScore()
		{
			StartCoroutine(PingPongNewHiScore());
		}

		void CancelNewHiScore()
		{
			StopAllCoroutines();
			for(int i = 0;i < stageScreenClearNewHiScore.Length; i++)
			{
				stageScreenClearNewHiScore[i].gameObject.SetActive(false);
			}
		}

		/// <summary>
		/// Shows pair 0–1, then pair 2–3, 0.2 seconds each. It then starts a fresh copy of itself,
		/// so it repeats until CancelNewHiScore stops all coroutines.
		/// </summary>
		IEnumerator PingPongNewHiScore()
		{
			for(int i = 0;i < 2; i++)
			{
				stageScreenClearNewHiScore[i].gameObject.SetActive(true);
				stageScreenClearNewHiScore[i + 2].gameObject.SetActive(false);
			}
			yield return hiScoreTime;

			for (int i = 0; i < 2; i++)
			{
				stageScreenClearNewHiScore[i].gameObject.SetActive(false);
				stageScreenClearNewHiScore[i + 2].gameObject.SetActive(true);
			}
			yield return hiScoreTime;

			StartCoroutine(PingPongNewHiScore());
		}

		/// <summary>
		/// Prefixes "#" and parses as an HTML colour, so "FF0000" gives red; white is returned when
		/// parsing fails.
		/// </summary>
		Color GetColor(string colorCode)
		{
			Color myColor;
			Color result = Color.white;

			if (ColorUtility.TryParseHtmlString("#" + colorCode, out myColor))
			{
				result = myColor;
			}

			return result;
		}
	}
}
