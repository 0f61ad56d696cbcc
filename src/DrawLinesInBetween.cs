/*
 * Draws editor gizmos that join the listed transforms in order with lines and mark each one with a
 * sphere of radius PointCenterSize.
 */
using System.Collections.Generic;
using UnityEngine;

public class DrawLinesInBetween : MonoBehaviour
{
	public List<Transform> MyPoints;

	public Color LineColor;

	public float PointCenterSize;

	private void OnDrawGizmos()
	{
		if (this.MyPoints == null || this.MyPoints.Count == 0)
			return;
		Gizmos.color = this.LineColor;
		for (int i = 0; i < this.MyPoints.Count - 1; i++)
		{
			Gizmos.DrawLine(this.MyPoints[i].position, this.MyPoints[i + 1].position);
			Gizmos.DrawSphere(this.MyPoints[i].position, this.PointCenterSize);
		}
		// The last point gets its sphere after the loop, because the loop stops one short so it
		// can pair each point with the next.
		Gizmos.DrawSphere(this.MyPoints[this.MyPoints.Count - 1].position, this.PointCenterSize);
	}
}
