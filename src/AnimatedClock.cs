/*
 * Drives analog clock hands by rotating the hour, minute and second pointer transforms around one
 * chosen local axis. Start seeds the internal time from the inspector values or the system clock.
 * Update advances the seconds by scaled frame time and carries them into minutes and hours.
 * GetRotationForTime converts that shared time state into angles for the three Update*Pointer
 * methods. OnValidate keeps the start fields inside valid ranges while editing.
 */
using System;
using UnityEngine;
using UnityEngine.UI;


public class AnimatedClock : MonoBehaviour
{


	enum TimePart
	{
		Hour,
		Minute,
		Second
	};


	public Transform HoursPointer;
	public Transform MinutesPointer;
	public Transform SecondsPointer;

	/// <summary>
	/// Only X, Y or Z change a hand; with any other value every component keeps its current local
	/// angle, so no pointer moves.
	/// </summary>
	public RotationAxis RotateOnAxis = RotationAxis.Invalid;

	public bool UseSystemTime;
	public bool HourSystem24 = true;
	public HourSystem12 StartDayCycle = HourSystem12.Invalid;
	public int StartHour;
	public int StartMinute;
	public int StartSecond;
	public bool SmoothSecondsPointer;
	/// <summary>
	/// Multiplier on real time: at 1 the clock runs at real speed, and at 60 one clock minute
	/// passes per real second.
	/// </summary>
	public float TimeLapse = 1f;

	/// <summary>
	/// Hour on the 0-11 dial, used for the hour-hand angle; ShownHours separately follows the 24 or
	/// 12 hour setting.
	/// </summary>
	private int CurrentHours;
	private int ShownHours;
	private int CurrentMinutes;
	private float CurrentSeconds;
	/// <summary>
	/// Whole second seen last; comparing it with the floored CurrentSeconds detects when a second
	/// boundary is crossed.
	/// </summary>
	private int LastSecond;
	private HourSystem12 CurrentDayCycle;


	/// <summary>
	/// Editor clamping. In 24-hour mode StartHour stays in 0..23; in 12-hour mode an hour above 12
	/// is shifted down and marked PM, so 15 becomes 3 PM. Minutes and seconds are held in 0..59.
	/// </summary>
	void OnValidate()
	{
		if (HourSystem24)
		{
			if (StartHour > 23)
			{
				StartHour = 23;
			}
			if (StartHour < 0)
			{
				StartHour = 0;
			}
		}
		else
		{
			if (StartHour > 24)
			{
				StartHour = 24;
				if (StartHour > 12)
				{
					StartHour = StartHour - 12;
					if (StartHour < 12)
					{
						StartDayCycle = HourSystem12.AM;
					}
					else
					{
						StartDayCycle = HourSystem12.PM;
					}
				}
			}
			else if (StartHour > 12)
			{
				StartHour = StartHour - 12;
				StartDayCycle = HourSystem12.PM;
			}

			if (StartHour < 0)
			{
				StartHour = 0;
				StartDayCycle = HourSystem12.AM;
			}
		}

		if (StartMinute > 59)
		{
			StartMinute = 59;
		}
		if (StartMinute < 0)
		{
			StartMinute = 0;
		}
		if (StartSecond > 59)
		{
			StartSecond = 59;
		}
		if (StartSecond < 0)
		{
			StartSecond = 0;
		}
	}


	// Use this for initialization
	void Start ()
	{
		if (UseSystemTime)
		{
			// System time replaces the inspector start values, so the Start fields only matter
			// when this is off.
			StartHour = DateTime.Now.Hour;
			StartMinute = DateTime.Now.Minute;
			StartSecond = DateTime.Now.Second;
		}

		// Folds a 24-hour start onto the 12-hour dial, so 15 becomes 3. An hour of 12 stays 12,
		// which GetRotationForTime turns into 360 degrees, the same position as 0.
		CurrentHours = StartHour > 12 ? StartHour - 12 : StartHour;
		ShownHours = StartHour;
		CurrentMinutes = StartMinute;
		CurrentSeconds = StartSecond;
		LastSecond = StartSecond;
		CurrentDayCycle = StartDayCycle;
		// All three hands are placed once so the start time shows at once. Otherwise, with smooth
		// mode off, the second hand would keep its authored angle until the first whole second
		// passes.
		UpdateHoursPointer();
		UpdateMinutesPointer();
		UpdateSecondsPointer();

	}

	// Update is called once per frame
	void Update ()
	{
		// In smooth mode the second hand is updated every frame; otherwise only on frames where a
		// new whole second begins.
		bool forceSeconds = SmoothSecondsPointer;
		// Example: at 60 fps with TimeLapse 1 each frame adds about 0.0167 seconds, so a boundary
		// is crossed roughly every 60 frames.
		CurrentSeconds += Time.deltaTime * TimeLapse;


		if (LastSecond != Mathf.FloorToInt(CurrentSeconds))
		{
			LastSecond = Mathf.FloorToInt(CurrentSeconds);
			forceSeconds = true;

			// Reaching 60 rolls the seconds to zero and carries one minute. Any fraction past 60
			// is dropped because CurrentSeconds is reset to exactly 0.
			if (LastSecond >= 60)
			{
				LastSecond = 0;
				CurrentSeconds = 0f;
				CurrentMinutes++;
				// A minute rollover carries into both hour counters: CurrentHours wraps at 12 for
				// the dial, while ShownHours wraps according to the hour system below.
				if (CurrentMinutes >= 60)
				{
					CurrentMinutes = 0;
					CurrentHours++;
					ShownHours++;

					if (CurrentHours >= 12)
					{
						CurrentHours = 0;
					}

					// Update day cycle
					if (CurrentDayCycle == HourSystem12.AM && CurrentHours >= 12)
					{
						CurrentDayCycle = HourSystem12.PM;
					}
					else if (CurrentDayCycle == HourSystem12.PM && CurrentHours >= 12)
					{
						CurrentDayCycle = HourSystem12.AM;
					}

					// Update hours
					if (HourSystem24 && ShownHours >= 24)
					{
						ShownHours = 0;
					}
					else if (!HourSystem24 && CurrentDayCycle == HourSystem12.PM && ShownHours >= 13)
					{
						ShownHours = 1;
					}
					else if (!HourSystem24 && CurrentDayCycle == HourSystem12.AM && ShownHours >= 12)
					{
						ShownHours = 0;
					}
				}
			}

		}


		// Hour and minute hands are refreshed every frame, so the hour hand advances half a degree
		// per clock minute instead of jumping once an hour.
		UpdateHoursPointer();
		UpdateMinutesPointer();
		if (forceSeconds)
		{
			UpdateSecondsPointer();
		}

	}


	private void UpdateHoursPointer ()
	{
		if (HoursPointer != null)
		{
			float hourRotation = GetRotationForTime(TimePart.Hour);

			HoursPointer.localEulerAngles = new Vector3
			(
				RotateOnAxis == RotationAxis.X ? hourRotation : HoursPointer.localEulerAngles.x,
				RotateOnAxis == RotationAxis.Y ? hourRotation : HoursPointer.localEulerAngles.y,
				RotateOnAxis == RotationAxis.Z ? hourRotation : HoursPointer.localEulerAngles.z
			);
		}
	}


	private void UpdateMinutesPointer ()
	{
		if (MinutesPointer != null)
		{
			float minuteRotation = GetRotationForTime(TimePart.Minute);

			MinutesPointer.localEulerAngles = new Vector3
			(
				RotateOnAxis == RotationAxis.X ? minuteRotation : MinutesPointer.localEulerAngles.x,
				RotateOnAxis == RotationAxis.Y ? minuteRotation : MinutesPointer.localEulerAngles.y,
				RotateOnAxis == RotationAxis.Z ? minuteRotation : MinutesPointer.localEulerAngles.z
			);
		}
	}


	private void UpdateSecondsPointer ()
	{
		if (SecondsPointer != null)
		{
			float secondRotation = GetRotationForTime(TimePart.Second);

			SecondsPointer.localEulerAngles = new Vector3
			(
				RotateOnAxis == RotationAxis.X ? secondRotation : SecondsPointer.localEulerAngles.x,
				RotateOnAxis == RotationAxis.Y ? secondRotation : SecondsPointer.localEulerAngles.y,
				RotateOnAxis == RotationAxis.Z ? secondRotation : SecondsPointer.localEulerAngles.z
			);
		}
	}


	/// <summary>
	/// Converts the current time to degrees. The hour hand turns 0.5 per dial minute, the minute
	/// hand 6 per whole minute, and the second hand 6 per fractional second, which smooth mode
	/// relies on. Example: 3:30:15 gives 105, 180 and 90 degrees.
	/// </summary>
	private float GetRotationForTime (TimePart timePart)
	{
		float rotation = 0f;

		switch (timePart)
		{
			case TimePart.Hour :
				rotation = 0.5f * (60 * CurrentHours + CurrentMinutes);
				break;
			case TimePart.Minute :
				rotation = 6 * CurrentMinutes;
				break;
			case TimePart.Second :
				rotation = 6f * CurrentSeconds;
				break;
		}

		return rotation;
	}


}
