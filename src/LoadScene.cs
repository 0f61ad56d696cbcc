/*
 * When enabled, either runs Execute at once or, with EnableDelay, counts up in Update until
 * DelayTime has passed and then runs it once. Execute makes the game manager call for each
 * optional flag in turn, and it always ends by asking GameManagerScript to load SceneName with
 * FadeSpeed.
 */
using UnityEngine;
using System;

/// <summary>
/// Starts a fade with an opening action when enabled.
/// </summary>
public class LoadScene : MonoBehaviour {
	public bool SetDreamLevelUnlock;
	public DreamUnlockables.DreamLevel MyDreamLevel;

	public bool SetLevelFinished;
	public DreamUnlockables.DreamLevel LevelToSetAsFinished;

	public bool SetLastAction;
    public RoomAction MyRoomAction;
    public String SceneName;
    public bool EnableDelay;
    public bool DelayWithScaledTime;
    public float DelayTime;

    private float timeCounter;

    public bool SetFadeColor;
    public bool NoFadeNoLoad;

    public float FadeSpeed = 1;
	public Color FadeColor = Color.black;

	void OnEnable () {
        if (!EnableDelay)
        {
            Execute();
        }
        else
        {
            timeCounter = 0;
        }

    }

    private void Update()
    {
        if (EnableDelay)
        {
            // DelayWithScaledTime picks Time.deltaTime, otherwise unscaled time, so a zero time
            // scale stalls only the scaled delay.
            timeCounter += (DelayWithScaledTime ? Time.deltaTime : Time.unscaledDeltaTime);
            if (timeCounter > DelayTime)
            {
                // Clearing EnableDelay makes Execute fire only once. Because the flag is never set
                // back, a later re-enable runs Execute immediately.
                EnableDelay = false;
                Execute();
            }
        }

    }

    private void Execute()
    {
        if (SetDreamLevelUnlock)
        {
            GameManagerScript.Instant.UnlockLevel(MyDreamLevel, true);
        }

        if (SetLastAction)
        {
            StartHandler.SetLastAction(MyRoomAction);
        }

        if (SetFadeColor)
		{
			GameManagerScript.Instant.SetFadeColor(FadeColor);
		}

        if (NoFadeNoLoad)
        {
            GameManagerScript.Instant.SetNoFadeNoLoad(true, true);
        }

        if (SetLevelFinished)
        {
            GameManagerScript.Instant.SetLevelComplete(LevelToSetAsFinished, false);
        }

		GameManagerScript.Instant.LoadNewScene(SceneName, 0f, FadeSpeed);
	}
}
