/*
 * Drives a two-entry vending machine panel. While enabled it blocks player movement and jumping,
 * lets the stick move a selector between indices 0 and 1, and buys the selected entry by marking
 * 10 Yen Coin collectibles used. OnEnable opens the panel only when no CanvasManager exists, or
 * when no menu is open and the assigned toriningen is absent or neither chasing nor killing;
 * otherwise it hides itself. OnDisable reverts each block. Buyability is recomputed from coins
 * collected minus coins used, two seconds after opening and after each purchase.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class VendingMachine : MonoBehaviour {
	public bool debug;

	public Transform selector;
	public ShowAndHide showHide;

	public Sprite statusTrue;
	public Sprite statusFalse;

	public List <Vending> vendings = new List<Vending>();

	private int selectedIndex;

	public Text coinsAmount;
	public PlayerInput playerInput;
	public Camera levelCamera;
	public Image backgroundImage;
	public BlockInput blockInput;

	[Header("Blocker")]
	public ToriningenLogic toriningen;

	[Header("Sounds")]
	public AudioTriggerSystem vendingReceiveDrink;
	public AudioTriggerSystem vendingCoinsBeep;
	public AudioTriggerSystem vendingBeep;
	public AudioTriggerSystem vendingSelect;

	private bool isBuying;

	private bool firstEnable = true;

	private const float delayTime = 1.8f;
	private float closeDelayTimer;

	void Update ()
	{
		// Navigation only ever moves toward the other entry: right or up from 0, and left or down
		// from 1.
		if (!CanvasShow.Interaction) {
			if (selectedIndex == 0) {
				if ((Input.GetAxis ("MainMenuXAxis") > 0 && Input.GetAxis ("MainMenuYAxis") >= 0)
				    || (Input.GetAxis ("MainMenuYAxis") > 0 && Input.GetAxis ("MainMenuXAxis") >= 0)) {
					selectedIndex++;
					MoveSelector (true);
				}
			}

			if (selectedIndex == 1) {
				if ((Input.GetAxis ("MainMenuXAxis") < 0 && Input.GetAxis ("MainMenuYAxis") <= 0)
				    || (Input.GetAxis ("MainMenuYAxis") < 0 && Input.GetAxis ("MainMenuXAxis") <= 0)) {
					selectedIndex--;
					MoveSelector (true);
				}
			}

			// Cancel is ignored until RunCloseDelay has counted 1.8 s since opening or since the
			// last purchase.
			if (GameManagerScript.Instant.GetMenuCancelButtonDown () && closeDelayTimer >= delayTime) {
				showHide.Hide ();
			}

			if (GameManagerScript.Instant.GetMenuSubmitButtonDown ()) {
				Buy ();
			}
		}

		// Reasserted every frame, so OtherPopupOpen stays true while the panel is active.
		if (CanvasManager.Instance != null && !CanvasManager.Instance.OtherPopupOpen) {
			CanvasManager.Instance.OtherPopupOpen = true;
		}
	}

	void UpdateVendings ()
	{
        // Shows yen as coins times 10. For example, 3 collected and 1 used displays ¥20 and makes
        // entries needing up to 2 coins buyable.
        coinsAmount.text = "¥" + (GameManagerScript.Instant.GetCollectibleCount("10 Yen Coin") * 10 - GameManagerScript.Instant.GetAccumulableCollectibleUsed("10 Yen Coin") * 10);
		int currentCoins = GetAvailableCoins ();
	
		for (int i = 0; i < vendings.Count; i++) {
			// Parsed as (manager present and enough coins) or debug, so debug makes every entry
			// buyable.
			if (GameManagerScript.Instant != null && currentCoins >= vendings [i].coinsRequired || debug) {
				vendings [i].Update (statusTrue);
				vendings [i].buyable = true;
			} else {
				vendings [i].Update (statusFalse);
				vendings [i].buyable = false;
			}
		}
	}

	int GetAvailableCoins() {
		return GameManagerScript.Instant.GetCollectibleCount ("10 Yen Coin") - GameManagerScript.Instant.GetAccumulableCollectibleUsed ("10 Yen Coin");
	}

	public void Buy ()
	{
		// Blocks a second purchase while SuccessfullBuy is still running.
		if (isBuying) {
			return;
		}

		if (vendings [selectedIndex].buyable) {
			if (GameManagerScript.Instant != null) {
				GameManagerScript.Instant.SetCollectibleUsed ("10 Yen Coin", true, -1);
			}
			// debug lasts for a single purchase.
			debug = false;
			StartCoroutine (SuccessfullBuy ());
		} else {
			vendingBeep.Play ();
		}
	}

	void MoveSelector (bool playSound = true)
	{
		if (playSound) {
			vendingSelect.Play ();
		}
		selector.position = vendings [selectedIndex].statusImage.transform.position;
	}

	public void MoveSelector (int index) {
		// The select sound plays only when the index actually changes.
		bool change = index != selectedIndex;
		selectedIndex = index;

		MoveSelector (change);
	}

	void OnEnable () {
		// The first enable returns without opening the panel or blocking anything.
		if (firstEnable) {
			firstEnable = false;
            return;
		}
		//Blocking state: open, no toriningen; or open, toriningen far away
		if ((toriningen == null && (CanvasManager.Instance != null && !CanvasManager.Instance.IsMenuOpen()) || CanvasManager.Instance == null) ||
		    (toriningen != null && toriningen.Chase == false && toriningen.killing == false && (CanvasManager.Instance != null && !CanvasManager.Instance.IsMenuOpen()) || CanvasManager.Instance == null)) {
			blockInput.Block ();
			InputManager.Instance.PinchDisabled = true;

			StartCoroutine (RunCloseDelay ());

			coinsAmount.text = "¥" + 0;
			if (CanvasManager.Instance != null) {
				CanvasManager.Instance.OtherPopupOpen = true;
			}

			// Untagging removes this camera from Camera.main lookups while the panel is open;
			// OnDisable restores the tag.
			levelCamera.tag = "Untagged";
			InputManager.DisableMovements = true;
			playerInput.DisableJump = true;

			int avCoins = GameManagerScript.Instant.GetCollectibleCount ("10 Yen Coin");
			int usedCoins = GameManagerScript.Instant.GetAccumulableCollectibleUsed ("10 Yen Coin");

			// Beeps when at least one collected coin is still unspent.
			if (avCoins > 0 && usedCoins != avCoins) {
				vendingCoinsBeep.Play ();
			}
			MoveSelector (false);

			StartCoroutine (UpdateAfterCoins ());
		} else {
			InputManager.Instance.PinchDisabled = false;
			showHide.Hide ();
		}
	}

	void OnDisable () {
		if (CanvasManager.Instance != null) {
			CanvasManager.Instance.SetOtherPopupOpen (false);
		}
		blockInput.RevertBlock ();

		levelCamera.tag = "MainCamera";
		playerInput.DisableJump = false;
		InputManager.DisableMovements = false;

		InputManager.Instance.PinchDisabled = false;
	}

	IEnumerator RunCloseDelay ()
	{
		closeDelayTimer = 0;
		while (closeDelayTimer < delayTime) {
			closeDelayTimer += Time.deltaTime;
			yield return null;
		}
	}

	IEnumerator UpdateAfterCoins ()
	{
		yield return new WaitForSeconds (2);

		UpdateVendings ();
	}

	IEnumerator SuccessfullBuy ()
	{
		StartCoroutine (RunCloseDelay ());
		isBuying = true;

		vendingBeep.Play ();
		yield return new WaitForSeconds (0.5f);

		Color imageColor = backgroundImage.color;
		// Flashes the background translucent white for 0.025 s, then restores its previous colour.
		backgroundImage.color = new Color (1, 1, 1, 0.3f);

		vendingReceiveDrink.Play ();

		// The collectible added is always "Blood Bag", whichever entry is selected; the entry's
		// item is what gets passed to CanvasShow.
		GameManagerScript.Instant.SetCollectibleUsed ("10 Yen Coin", true, 10);
		GameManagerScript.Instant.AddCollectible ("Blood Bag", true);
		CanvasShow.SetAndShow (vendings [selectedIndex].item, Camera.main.GetComponent<CameraBehaviour>(),
			GameManagerScript.Instant.CollectiblesObtained, -1, false);

		yield return new WaitForSeconds (0.025f);
		backgroundImage.color = imageColor;

		isBuying = false;
		UpdateVendings ();
	}
}

[System.Serializable]
public class Vending {
	public Item item;
	public Image statusImage;
	public int coinsRequired;

	public bool buyable;

	public void Update (Sprite status) {
		statusImage.sprite = status;
	}
}
