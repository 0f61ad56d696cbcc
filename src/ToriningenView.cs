/*
 * Works as the monster's line of sight: a trigger box on ToriningenLogic whose depth along local z
 * is kept at the distance to the nearest view-clamp node or puzzle box. A player inside the box
 * counts as seen, unless the puzzle handler's lift is in mid range and not paused, and is chased.
 * Within 0.2 units the player is flagged dead and a kill starts. A player leaving the box high
 * above the monster has the last seen position recorded and may end the chase.
 */
using TriggerSystem;
using UnityEngine;

public class ToriningenView : MonoBehaviour
{
    public ToriningenLogic logic;
    public PuzzleHandler puzzleHandler;

    Vector3 childOffset;

    void Start()
    {
        childOffset = transform.localPosition;
    }

    void Update()
    {
        // Recomputed every frame so the depth follows the closest clamp; the center sits at half
        // the depth so the box runs forward from the local origin, e.g. dist 6 gives size.z 6 and
        // center.z 3, covering z 0 to 6.
        float dist = logic.GetDistanceToClosestViewClamp();

        logic.viewTriggerBox.size = new Vector3(logic.viewTriggerBox.size.x, logic.viewTriggerBox.size.y, dist);
        logic.viewTriggerBox.center = new Vector3(logic.viewTriggerBox.center.x, logic.viewTriggerBox.center.y, dist * 0.5f);
    }

    void OnTriggerEnter(Collider other)
    {
        if (other.tag == "Player" && logic.Rotating == false && logic.GetCurrentLedgeClimb().UseIK == false)
        {
            logic.state = "Toriningen saw player";

            // && binds tighter than ||, so sight is allowed with no handler, with LiftWeight above
            // 0.9 or at most 0.1, or while the handler is both moving and paused; LiftWeight 0.5
            // with no pause blocks it.
            if (puzzleHandler == null || (puzzleHandler != null && (puzzleHandler.LiftWeight > 0.9f || puzzleHandler.LiftWeight <= 0.1f ||
                puzzleHandler.moving && puzzleHandler.pause)))
            {
                logic.canSeePlayer = true;
                if (logic.debugMe)
                    Debug.Log("Is Toriningen already chasing? " + logic.Chase);
                if (!logic.Chase)
                {
                    logic.StartChasing(other.gameObject);
                    // The player is measured at the monster's own height, so vertical offset is
                    // ignored.
                    Vector3 pos = new Vector3(other.transform.position.x, logic.transform.position.y, other.transform.position.z);
                    float dist = Vector3.Distance(logic.transform.position, pos);
                    if (!logic.falling && dist < 0.2f && logic.GetCurrentLedgeClimb().UseIK == false && logic.levelManager.PlayerDead == false)
                    {
                        if(logic.debugMe)
                            Debug.Log("(Kill OnTriggerEnter (" + other.gameObject.name + ") ToriningenView)");
                        // PlayerDead is set before the kill routine so that this check and the
                        // same check in the walk trigger do not start a second kill.
                        logic.levelManager.PlayerDead = true;
                        logic.WaitForRotForKilling(pos.x > logic.transform.position.x ? Direction.Right : Direction.Left);
                    }
                }
            }
        }
    }

    void OnTriggerStay(Collider other)
    {
        // Fallback depth when the staying collider is not a blocker; each stay callback rewrites
        // the box, and Update recomputes it from the closest clamp.
        float distanceView = logic.distanceView;

        if (other.tag == "ViewClampNode" || other.tag == "PuzzleBox")
        {
            distanceView = Vector3.Distance(other.transform.position, transform.position);
        }

        logic.viewTriggerBox.size = new Vector3(logic.viewTriggerBox.size.x, logic.viewTriggerBox.size.y, distanceView);
        logic.viewTriggerBox.center = new Vector3(logic.viewTriggerBox.center.x, logic.viewTriggerBox.center.y, distanceView * 0.5f);

        if (other.tag == "Player" && logic.GetCurrentLedgeClimb().UseIK == false && logic.levelManager.PlayerDead == false)
        {
            if (puzzleHandler == null || (puzzleHandler != null && (puzzleHandler.LiftWeight > 0.9f || puzzleHandler.LiftWeight <= 0.1f || 
                puzzleHandler.moving && puzzleHandler.pause)))
            {
                logic.canSeePlayer = true;
                if (!logic.Chase)
                {
                    logic.StartChasing(other.gameObject);
                }
                // Here y and z both come from the monster, so dist is only the x gap: player x 3.1
                // and monster x 3.0 give 0.1, which kills.
                Vector3 pos = new Vector3(other.transform.position.x, logic.transform.position.y, logic.transform.position.z);
                float dist = Vector3.Distance(logic.transform.position, pos);
                if (dist < 0.2f && logic.levelManager.PlayerDead == false && logic.killing == false && logic.jumping == false)
                {
                    // killing is set first so later stay callbacks skip this block; unlike the
                    // enter path, this also fires while already chasing.
                    logic.killing = true;
                    Debug.Log("BUSTED by view trigger");
                    InputManager.DeactiveInputs = true;
                    InputManager.DisableMovements = true;
                    logic.StopCoroutines();
                    logic.rb.velocity = new Vector3(0, 0, 0);
                    logic.levelManager.PlayerDead = true;
                    logic.KillPlayer(pos.x > logic.transform.position.x ? Direction.Right : Direction.Left);
                }
            }
        }
    }

    void OnTriggerExit(Collider other)
    {
        if (other.tag == "Player")
        {
            if (other.transform.position.y >= transform.position.y + logic.MaxHeightFollowOffset)
            {
                if (logic.debugMe)
                    Debug.Log("Player.y: " + other.transform.position.y + " Tori.y: " + logic.transform.position.y);
                if (logic.Chase)
                {
                    // The chase ends only if the player is at least 1.2 above the monster and the
                    // umbrella item is active; the last seen position is stored either way.
                    if (other.transform.position.y >= logic.transform.position.y + 1.2f && 
                        PlayerBehaviour.PlayerBehaviourInstance.UmbrellaItem.activeSelf)
                    {
                        Debug.Log("STOP CHASING FROM VIEW!");
                        logic.StopChasing(other.transform.position);
                    }
                }
                logic.SetLastSeenPosition(other.transform.position);
            }
        }

        if (other.tag == "ViewClampNode" || other.tag == "PuzzleBox")
        {
            if (logic.debugMe)
                Debug.Log("Adjust distance on exit");
            // A blocker left the box, so the depth is reset from the closest remaining clamp.
            float dist = logic.GetDistanceToClosestViewClamp();

            logic.viewTriggerBox.size = new Vector3(logic.viewTriggerBox.size.x, logic.viewTriggerBox.size.y, dist);
            logic.viewTriggerBox.center = new Vector3(logic.viewTriggerBox.center.x, logic.viewTriggerBox.center.y, dist * 0.5f);
        }
    }
}
