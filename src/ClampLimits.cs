/*
 * Serializable per-direction flags, each paired with a bound; the bounds default to 999 upward and
 * -999 downward until edited.
 */
using System;

[Serializable]
public class ClampLimits
{
	public bool LimitTop = false;
	public bool LimitDown = false;

	public bool LimitRight = false;
	public bool LimitLeft = false;

	public bool LimitForward = false;
	public bool LimitBack = false;

	public float Top = 999;
	public float Down = -999;

	public float Right = 999;
	public float Left = -999;

	public float Forward = 999;
	public float Back = -999;


}
