/*
 * Drives a rigidbody through a list of waypoints in a coroutine, steering its velocity and facing
 * toward each one in turn, then stops it and records where it ended. While FixPosition is set,
 * Update pins the object to FinalPosition every frame.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Collections;
using System.Xml.Schema;
public class CritterInCage : MonoBehaviour
{
    public EnemyStats MyEnemyStats;
    public Rigidbody MyRigidbody;
    public float OtionalSpeedDeceleration;
    public List<Transform> WayPoints;
    public int NextWayPoint;
	public float MinDistanceFromArrival = 1.5f;
	public bool FixPosition;
	public Vector3 FinalPosition;

	void Start()
	{
		MyRigidbody = GetComponent<Rigidbody>();
	}

	public void StartMoving()
	{
		StartCoroutine(Move());
    }

	public void SetFixPosition(bool value)
	{
		FixPosition = value;
	}

	public void SetFinalPosition(Transform value)
	{
		FinalPosition = value.position;
	}

	void Update()
	{
		if(FixPosition)
		{
			transform.position = FinalPosition;
		}
	}

	/// <summary>
	/// Each frame sets velocity toward the current waypoint at MovementSpeed minus
	/// OtionalSpeedDeceleration, and moves on once within MinDistanceFromArrival. With an empty
	/// list it just stops, and the end position overwrites any value given to SetFinalPosition.
	/// </summary>
	IEnumerator Move()
	{
		while (NextWayPoint < WayPoints.Count)
		{
			var targetDir = WayPoints[NextWayPoint].position - transform.position;
			MyRigidbody.velocity = targetDir.normalized * (MyEnemyStats.MovementSpeed - OtionalSpeedDeceleration);
			var step = MyEnemyStats.RotationSpeed * Time.deltaTime;
			var newDir = Vector3.RotateTowards(transform.forward, targetDir, step, 0.0F);
			transform.rotation = Quaternion.LookRotation(newDir);

			if(Vector3.Distance(transform.position, WayPoints[NextWayPoint].position) <= MinDistanceFromArrival)
			{
				NextWayPoint++;
			}
			yield return null;
		}

		MyRigidbody.velocity = Vector3.zero;
		FinalPosition = transform.position;
	}
}
