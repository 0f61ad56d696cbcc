/*
 * Pools ghost objects in one line per arm and drives them in one of two modes picked by
 * useSystem1. Awake builds every pool inactive before Start activates anything. In the first mode,
 * ghosts spawn at distance from this object in random directions. One ghost per line is released
 * each interval, slides toward this object and returns to its pool within 30 units. In the second
 * mode, SpiralCreator supplies the arms and each ghost starts at a random waypoint of its arm's
 * reversed path. All ghosts activate at once, and Update fires a ghost's path-finished event when
 * its waypoints run out.
 */
using System.Collections.Generic;
using UnityEngine;

public class GhostSpiralManager : MonoBehaviour {

	/// <summary>
	/// Number of lines built in the first mode only; the second mode takes its line count from the
	/// spiral's arms.
	/// </summary>
	public int ghostArms = 4;
	
	public GameObject ghostPrefab;
	
	public SpiralCreator spiralCreator;
	
	/// <summary>
	/// Ghosts created per line in both modes, which also caps how many of a line can be active at
	/// once.
	/// </summary>
	public int numberOfGhostsPerArm;
	public float secondsBetweenGhosts;
	public float towardsSpeed;
	/// <summary>
	/// Offset along world z from this object at which each ghost is instantiated; in the first mode
	/// it is the radius of the circle ghosts are swung onto.
	/// </summary>
	public float distance;

	// If true, the spiral 'tries' to centralize in the middle of the arena. If facing the arena, it goes counter-clockwise
	// If false, each arm goes to their own spiral path, where they are placed, going CCW also
	public bool useSystem1;

	/// <summary>
	/// Pool for one arm, split into an inactive list and an active list; the methods below move a
	/// ghost from one list to the other.
	/// </summary>
	[System.Serializable]
	private class GhostLine {
		private List<MoveObject> deactivatedGhosts = new List<MoveObject>();
		public List<MoveObject> activatedGhosts = new List<MoveObject>();

		public void ActivateNewGhost() {
			// Takes the most recently pooled ghost; does nothing once the pool is empty.
			if(deactivatedGhosts.Count > 0) {
				MoveObject ghost = deactivatedGhosts[deactivatedGhosts.Count - 1];
				deactivatedGhosts.Remove(ghost);
				ghost.gameObject.SetActive(true);
				activatedGhosts.Add(ghost);
				ghost.Move();
			}
		}

		public void DeactivateGhost(int index) {
			// Out-of-range indices are ignored; otherwise the ghost is hidden, returned to the
			// pool and stopped.
			if(index < activatedGhosts.Count && index >= 0) {
				MoveObject ghostToDeactivate = activatedGhosts[index];
				ghostToDeactivate.gameObject.SetActive(false);
				activatedGhosts.Remove(ghostToDeactivate);
				deactivatedGhosts.Add(ghostToDeactivate);
				ghostToDeactivate.Stop();
			}
		}

		public void ActivateAllGhosts() {
			// Counts down from the pool size instead of testing the live count, since each
			// ActivateNewGhost call shrinks the list it reads.
			for (int i = deactivatedGhosts.Count - 1; i >= 0; i--) {
				ActivateNewGhost();
			}
		}

		public void AddGhost(MoveObject ghost) {
			deactivatedGhosts.Add(ghost);
		}

		public void RemoveGhost(MoveObject ghost) {
			deactivatedGhosts.Remove(ghost);
		}
	}

	private List<GhostLine> ghostLines;
	private Spiral spiral;
	/// <summary>
	/// Seconds since the last first-mode release.
	/// </summary>
	private float spawnTimer;

	void Awake() 
	{
		Init();
	}

	void Start () 
	{
		// The first mode releases one ghost per line now and the rest on the timer; the second
		// mode releases every ghost at once.
		if(useSystem1) {
			for (int i = 0; i < ghostLines.Count; i++)
			{
				ghostLines[i].ActivateNewGhost();
			}
		}
		else {
			for (int i = 0; i < ghostLines.Count; i++)
			{
				ghostLines[i].ActivateAllGhosts();
			}
		}
	}

	void Update () 
	{
		if(useSystem1) {
			CheckGhostDistance();

			spawnTimer += Time.deltaTime;

			// Strictly greater, and the timer resets to zero, so time past the threshold is
			// dropped rather than carried into the next interval.
			if(spawnTimer > secondsBetweenGhosts) {
				spawnTimer = 0;

				for(int i = 0; i < ghostLines.Count; i++) {
					ghostLines[i].ActivateNewGhost();
				}
			}
			
			for (int i = 0; i < ghostLines.Count; i++)
			{
				for (int j = 0; j < ghostLines[i].activatedGhosts.Count; j++)
				{
					// MoveTowards steps at most towardsSpeed units per second toward this object
					// and stops on it instead of overshooting.
					ghostLines[i].activatedGhosts[j].transform.position = Vector3.MoveTowards(ghostLines[i].activatedGhosts[j].transform.position, this.transform.position, Time.deltaTime * towardsSpeed);
				}
			}
		}
		else {
			for (int i = 0; i < ghostLines.Count; i++)
			{
				for (int j = ghostLines[i].activatedGhosts.Count - 1; j >= 0; j--)
				{
					// A ghost with no waypoints left fires OnPathFinished, then has its waypoint
					// events reset.
					if(!ghostLines[i].activatedGhosts[j].HasWaypointsLeft()) {
						ghostLines[i].activatedGhosts[j].OnPathFinished.ExecuteOnCall();
						ghostLines[i].activatedGhosts[j].ResetWaypointEvents();
					}
				}
			}
		}
	}

	private void CheckGhostDistance() {
		for (int i = 0; i < ghostLines.Count; i++)
		{
			// Walks backwards because DeactivateGhost removes the ghost from activatedGhosts,
			// shifting later entries down one index.
			for (int j = ghostLines[i].activatedGhosts.Count - 1; j >= 0; j--)
			{
				if(Vector3.Distance(ghostLines[i].activatedGhosts[j].transform.position, this.transform.position) < 30f) {
					ghostLines[i].DeactivateGhost(j);
				}
			}
		}
	}

	private void Init() {
		ghostLines = new List<GhostLine>();

		if(useSystem1) {
			for (int i = 0; i < ghostArms; i++)
			{
				GhostLine ghostLine = new GhostLine();
				for (int j = 0; j < numberOfGhostsPerArm; j++)
				{
					GameObject ghost = CreateNewGhost();
					ghost.SetActive(false);
					ghostLine.AddGhost(ghost.GetComponent<MoveObject>());
				}
				ghostLines.Add(ghostLine);
			}
		}
		else {
			spiral = spiralCreator.CreateSpiral();
			
			// These are the arms
			for(int i = 0; i < spiral.Arms.Count; i++) {
				GhostLine ghostLine = new GhostLine();
				
				// The arm's reversed positions form the waypoint list, and the draws below remove
				// entries from it.
				List<Vector3> positions = spiral.Arms[i].GetPositionsReversed();
				List<int> indexUsed = new List<int>();
				
				List<Vector3> GhostsPosition = new List<Vector3>();
				// The arm needs at least numberOfGhostsPerArm positions, since each draw indexes
				// and removes one.
				for(int k = 0; k < numberOfGhostsPerArm; k++) {
					int RndWayPoint = Random.Range(0, positions.Count);
					GhostsPosition.Add(positions[RndWayPoint]);
					positions.RemoveAt(RndWayPoint);
				}

				for(int j = 0; j < GhostsPosition.Count; j++) {
					GameObject ghost = CreateNewGhost();
					
					// indexUsed gathers each chosen start and its two neighbours and is passed as
					// the exclusion set for the next draw.
					int RandIndex = MathExtension.RandomExcluding(0, positions.Count, indexUsed);
					indexUsed.Add(RandIndex);
					indexUsed.Add(RandIndex - 1);
					indexUsed.Add(RandIndex + 1);
					
					ghost.transform.position = positions[RandIndex];

					MoveObject moveObject = ghost.GetComponent<MoveObject>();
					// The ghost stands on the chosen waypoint and receives the list with the
					// following index, so its path continues from the point after its spawn.
					moveObject.ApplyWaypoints(positions, RandIndex + 1);
					moveObject.RotateTowardsNextWaypointNow();
					moveObject.useWaypoints = true;

					ghostLine.AddGhost(moveObject);
					
					// Kept inactive until Start calls ActivateAllGhosts.
					ghost.SetActive(false);
				}

				ghostLines.Add(ghostLine);
			}
		}
	}

	private GameObject CreateNewGhost() {
		// Instantiated as a child of this object, at its position plus distance along world z,
		// with identity rotation.
		GameObject newGhost = Instantiate(ghostPrefab, transform.position + new Vector3(0f, 0f, distance), Quaternion.identity, this.transform);
		if(useSystem1) {
			SetRandomRotation(newGhost);
		}
		return newGhost;
	}

	private void SetRandomRotation(GameObject ghost) {
		// The integer overload makes rndRot a whole degree from 0 to 349. The ghost swings that
		// far around this object's vertical axis and gets local yaw rndRot minus 90; rndRot 120
		// gives local yaw 30.
		float rndRot = Random.Range(0, 350);
		ghost.transform.RotateAround(transform.position, Vector3.up, rndRot);
		ghost.transform.localEulerAngles = new Vector3(0, rndRot - 90, 0);
	}

	private void OnDrawGizmos() {
	}
}
