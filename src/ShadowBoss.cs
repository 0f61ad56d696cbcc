/*
 * Drives a chasing boss. While the player is inside the sphere trigger, whose radius Start sets to
 * PlayerAttractionDistance, the player's move speed depends on their distance to the boss, and
 * inside CatchDistance the boss catches them. A catch stops the spawner and mover, triggers the
 * kill animation, explodes the boss lights and runs ResetRoutine. In the first stage that routine
 * kills the player, moves the boss back and restarts movement once the player is alive and the
 * fade has cleared; in the second stage it reloads the current scene instead.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(SphereCollider))]
public class ShadowBoss : MonoBehaviour
{
    public MoveObject Mover;
    public Animator Animator;
    public BossLight BossLight;
    public FadeScreenBoolean ScreenFader;    

    [Header("1st Stage Reset Stuff")]
    public ObstacleSpawner ObstacleSpawner;
    public bool SecondStage;
    public float WaitBeforeFadeOut = 1.0f;
    public float PlayerAttractionDistance = 3.0f;
    public float MinPlayerSpeed = 1.0f;
    public float WaitAfterReset = 2.0f;
    public float CatchDistance = 1.0f;

    [Header("2nd Stage Stuff")]
    public List<Transform> waypoints = new List<Transform>();

    private const float OriginalMoveSpeed = 4.5f;
    private float NewMoveSpeed;
    private Vector3 bossResetPosition;
    private Vector3 playerResetPosition;

    private bool resetting = false;

    // Use this for initialization
    void Start ()
    {
        GetComponent<SphereCollider>().radius = PlayerAttractionDistance;

        // Waypoint transforms are converted to positions once here, so moving a waypoint later
        // does not change the path handed to Mover.
        if (waypoints.Count > 0 && Mover != null)
        {
            List<Vector3> pos = new List<Vector3>();
            for (int id = 0; id < waypoints.Count; id++)
            {
                pos.Add(waypoints[id].position);
            }

            Mover.ApplyWaypoints(pos, 0);
        }
    }

    private void OnTriggerStay(Collider other)
    {
        if (other.gameObject.tag == "Player")
        {
            float dist = Vector3.Distance(this.transform.position, PlayerBehaviour.PlayerBehaviourInstance.transform.position);
            // Distance is expressed as a share of the attraction radius, and that share picks a
            // speed between MinPlayerSpeed and OriginalMoveSpeed.
            float perc = MathExtension.PercentageOfWay(0, PlayerAttractionDistance, dist);
            NewMoveSpeed = MathExtension.ValueOfPercentageOfWay(MinPlayerSpeed, OriginalMoveSpeed, perc);            

            PlayerBehaviour.PlayerBehaviourInstance.moveSpeed = NewMoveSpeed;

            // resetting stays true until the first-stage ResetRoutine finishes, so the trigger
            // cannot start a second catch while one is in progress.
            if(dist < CatchDistance && !resetting)
            {
                resetting = true;
                CoughtPlayer();
            }
        }
    }

    private void OnTriggerExit(Collider other)
    {
        if (other.gameObject.tag == "Player")
        {
            // Leaving the trigger restores the fixed speed of 4.5, not whatever speed the player
            // had before entering.
            PlayerBehaviour.PlayerBehaviourInstance.moveSpeed = OriginalMoveSpeed;
        }
    }

    public void CoughtPlayer()
    {
        if (ObstacleSpawner != null)
        {
            ObstacleSpawner.StopSpawning();
        }
            
        if (Mover != null)
        {
            Mover.speed = 0;
        }

        Animator.SetTrigger("Kill");

        if (BossLight != null)
        {
            BossLight.ExplodeAll();
        }

        StartCoroutine(ResetRoutine());
    }

    /// <summary>
    /// Must be called before a first-stage reset; otherwise bossResetPosition is the zero vector
    /// and the boss's parent is moved to the world origin.
    /// </summary>
    public void SaveResetPosition()
    {
        bossResetPosition = this.transform.position;
        playerResetPosition = PlayerBehaviour.PlayerBehaviourInstance.transform.position;
    }

    /// <summary>
    /// Runs the same routine as a catch but without the stop steps and without setting resetting,
    /// although the first-stage path clears resetting at its end.
    /// </summary>
    public void ResetBoss()
    {
        StartCoroutine(ResetRoutine());
    }

    IEnumerator ResetRoutine()
    {
        yield return new WaitForSeconds(WaitBeforeFadeOut);

        // In the second stage the scene is reloaded and the rest of the routine, including
        // clearing resetting, is skipped.
        if (SecondStage)
        {
            PlayerBehaviour.PlayerBehaviourInstance.MyHealth.LostHealth(100);
            GameManagerScript.Instant.SetNoFadeNoLoad(false, true);
            GameManagerScript.Instant.LoadNewScene(GameManagerScript.Instant.CurrentSceneName);
            yield break;
        }

        if (ObstacleSpawner != null)
        {
            ObstacleSpawner.StartSpawning();
        }

        PlayerBehaviour.PlayerBehaviourInstance.MyHealth.LostHealth(100);

        // The parent transform is moved rather than this object, so the boss keeps its offset
        // inside the parent.
        transform.parent.position = bossResetPosition;

        ScreenFader.SetReenableInput(true);

        yield return new WaitForSeconds(WaitAfterReset);
        Animator.SetTrigger("Walk");

        // Waits for the player's death handling to end before turning the lights back on, and then
        // for the fade image to become fully transparent before moving again.
        while (PlayerBehaviour.PlayerBehaviourInstance.MyHealth.Dead)
        {
            yield return null;
        }        
        
        if (BossLight != null)
        {
            BossLight.TurnOnLights();
        }

        while (GameManagerScript.Instant.FadeImage.color.a > 0)
        {
            yield return null;
        }

        if (Mover != null)
        {
            // Movement restarts at speed 2, not at the value the Mover had before the catch.
            Mover.speed = 2;
        }

        resetting = false;
    }

    private void OnDrawGizmos()
    {
        // The orange sphere shows the attraction range that slows the player; the red sphere shows
        // the catch range.
        Gizmos.color = new Color(1f, 0.5f, 0f, 0.3f);
        Gizmos.DrawSphere(transform.position, PlayerAttractionDistance);

        Gizmos.color = new Color(1f, 0f, 0f, 0.3f);
        Gizmos.DrawSphere(transform.position, CatchDistance);
    }
}
