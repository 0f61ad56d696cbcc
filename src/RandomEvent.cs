/*
 * On each enable, it raises GameEvent if RandomNumber.CheckPercentage returns true for Percentage.
 */
using UnityEngine;

public class RandomEvent : MonoBehaviour
{
    public RandomNumberFloat RandomNumber;
	public float Percentage;
	public GameEvent GameEvent;

	void OnEnable()
	{
		bool generateRandomVal = RandomNumber.CheckPercentage(Percentage);
		if (generateRandomVal == true)
			GameEvent.Raise();
	}
}
