/*
 * Runs a three-digit number puzzle in which the shown number is multiplied by 3 or halved until it
 * matches FinalSequence. Each operation packs CurrentSequence into an integer, does the
 * arithmetic, writes the digits back and starts UpdateNumberCR to animate the displays. An
 * overflow, or a reset that isn't a win, restores StartingSequence and plays OnGameLostEvents in
 * order. If EventToCheck is already unlocked, Start jumps straight to the solved state.
 */
using UnityEngine;
using UnityEngine.Events;
using System.Collections;

public class Shotengai_Slaughterhouse_Minigame : MonoBehaviour
{
	public ChangeShaderProperty[] NumbersOnScreen;

	public UnityEvent OnGameWinEvent;

	public UnityEvent[] OnGameLostEvents;

	public DreamUnlockableEntry EventToCheck;

	/// <summary>
	/// Range(3, 3) pins the inspector value to 3.
	/// </summary>
	[Range(3, 3)]
	public int SequenceLength = 3;

	[Range(0, 9)]
	public int[] StartingSequence = { 1, 2, 3 };

	[Range(0, 9)]
	public int[] CurrentSequence = { 1, 2, 3 };

	[Range(0, 9)]
	public int[] FinalSequence = new int[3];

	private WaitForSeconds Steps = new WaitForSeconds(0.01f);

	private WaitForSeconds RedWait = new WaitForSeconds(1);

	private void Start()
	{
		if (StartingSequence.Length != SequenceLength || CurrentSequence.Length != SequenceLength || FinalSequence.Length != SequenceLength)
		{
			Debug.LogError("The size of StartingSequence,CurrentSequence and FinalSequence must be equal to SequenceLength!", this);
		}
		for (int i = 0; i < SequenceLength; i++)
		{
			CurrentSequence[i] = StartingSequence[i];
			NumbersOnScreen[i].ChangeMainTexture(StartingSequence[i]);
		}
		if(GameManagerScript.Instant.HasUnlockedEvent(EventToCheck.GetEvent()))
		{
			ForceWin();
		}
	}
	private bool GameWin()
	{
		for (int i = 0; i < SequenceLength; i++)
		{
			if (CurrentSequence[i] != FinalSequence[i])
			{
				return false;
			}
		}
		return true;
	}
	public void MultiplyBy3()
	{
		int temp = 0;
		for (int i = 0; i < CurrentSequence.Length; i++)
		{
			// Digits are most significant first, so {1,2,3} becomes 100 + 20 + 3 = 123.
			temp += CurrentSequence[i] * System.Convert.ToInt32(System.Math.Pow(10, CurrentSequence.Length-i-1));
		}

		temp *=3;
		// Example: 123 * 3 = 369 still fits, but 400 * 3 = 1200 needs four digits, so the puzzle
		// resets as a loss.
		if (temp > 999) 
		{
			ResetToOverflow();
			return;
		}

		for (int i = CurrentSequence.Length - 1; i >= 0; i--)
		{
			CurrentSequence[i] =  (temp % 10);
			temp /= 10;
		}
		StartCoroutine(UpdateNumberCR());
	}
	public void DividedBy2()
	{
		int temp = 0;
		for (int i = 0; i < CurrentSequence.Length; i++)
		{
			temp += CurrentSequence[i] * System.Convert.ToInt32(System.Math.Pow(10, CurrentSequence.Length - i - 1));
		}

		// Integer division drops the remainder, so 369 becomes 184.
		temp /= 2;

		for (int i = CurrentSequence.Length - 1; i >= 0; i--)
		{
			CurrentSequence[i] = (temp % 10);
			temp /= 10;
		}
		StartCoroutine(UpdateNumberCR());
	}
	public void ResetToStart()
    {
		// Resetting checks for a match first, so a winning number is confirmed instead of being
		// thrown away.
		if(GameWin())
        {
			OnGameWinEvent.Invoke();
			return;
		}
        for (int i = 0; i < SequenceLength; i++)
        {
			CurrentSequence[i] = StartingSequence[i];
		}
		StartCoroutine(UpdateNumberCR(true));
	}
	public void ResetToOverflow()
	{
		for (int i = 0; i < SequenceLength; i++)
		{
			CurrentSequence[i] = StartingSequence[i];
		}
		StartCoroutine(UpdateNumberCR(true));
	}
	IEnumerator UpdateNumberCR(bool checkUpdate = false)
	{
		if(checkUpdate)
        {
			for(int i = 0; i < SequenceLength; i++)
			{
				// Shows texture indices 10 and above, outside the 0-9 digit range, before the two
				// lost events fire one second apart.
				NumbersOnScreen[i].ChangeMainTexture(10 + i);
			}
			OnGameLostEvents[0].Invoke();
			yield return RedWait;
			OnGameLostEvents[1].Invoke();
		}

		// Twenty rounds of random digits, each about 0.01 seconds, play before the real digits
		// appear.
		for (int i = 0; i < 20; i++)
		{
			for (int j = 0; j < SequenceLength; j++)
			{
				NumbersOnScreen[j].ChangeMainTexture(UnityEngine.Random.Range(0, 10));
			}
			yield return Steps;
		}
		UpdateNumbersOnScreen();
	}
	void UpdateNumbersOnScreen()
    {
		for (int i = 0; i < SequenceLength; i++)
		{
			NumbersOnScreen[i].ChangeMainTexture(CurrentSequence[i]);
		}
	}

	public void ForceWin()
    {
		for (int i = 0; i < SequenceLength; i++)
		{
			CurrentSequence[i] = FinalSequence[i];
		}
		UpdateNumbersOnScreen();
		OnGameWinEvent.Invoke();
	}
}
