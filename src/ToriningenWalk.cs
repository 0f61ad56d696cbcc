/*
 * Drives the monster's body each frame: starts looping walk and run step sounds, detects being
 * airborne with a short ground raycast, sets the Jump and Fall animator flags and passes the
 * current move speed to logic.Move. Its trigger reacts to level nodes: Finish nodes ahead end a
 * run, waypoints make it wait and turn, jump nodes launch it after a short delay, and fall nodes
 * start a timed fall. Touching a living player on the same level starts a kill. The jumping,
 * falling and killing flags it sets on ToriningenLogic are also read by the view script.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ToriningenWalk : MonoBehaviour
{
    public ToriningenLogic logic;
    public Rigidbody vRb;

    [Header("Audio")]
    public float walkSoundTiming;
    public float runSoundTiming;

    public List<AudioTriggerSystem> walkSounds;
    public List<AudioTriggerSystem> runSounds;

    public Vector3 rayOffset = new Vector3(0, 0.5f, 0);

    /// <summary>
    /// True from hitting a jump node until the impulse is applied, so the still-grounded frames
    /// before takeoff are not taken as a landing that clears the Jump flag.
    /// </summary>
    bool delayingJump;
    /// <summary>
    /// Lets only one sound loop of each kind run; each loop clears its flag when it ends, but with
    /// an empty sound list it exits without clearing it, so that loop is not started again.
    /// </summary>
    bool playingWalkSound;
    bool playingRunSound;
    float fallTimer;

    /// <summary>
    /// -1 is the value restored on landing; after a jump node it holds that node's jumpSpeed until
    /// the monster lands.
    /// </summary>
    float tempMoveSpeed = -1;

    void Update()
    {
        if (logic.walk && !playingWalkSound)
        {
            playingWalkSound = true;
            StartCoroutine(PlayWalkSound());
        }
        if(logic.Chase && !logic.screaming && !playingRunSound)
        {
            playingRunSound = true;
            StartCoroutine(PlayRunSound());
        }

        // The Jump animation is only forced when lift-off came from a jump node, so a fall keeps
        // its Fall animation.
        if (!Grounded())
        {          
            logic.jumping = true;
            if (logic.hitJumpNode)
            {
                logic.animator.SetBool("Jump", true);
            }
        }
        else
        {
            // Landing clears both animation flags and the jump speed, but not while a jump is
            // still waiting to take off.
            if(logic.jumping && !delayingJump)
            {
                logic.hitJumpNode = false;
                logic.jumping = false;
                logic.animator.SetBool("Jump", false);
                logic.animator.SetBool("Fall", false);
                tempMoveSpeed = -1;
            }
        }
        logic.Move(tempMoveSpeed);
    }

    public void PlayScreamAudio()
    {
        logic.PlayScreamAudio();
    }

    private bool Grounded()
    {
        // After a fall node this reports airborne for 0.5 s of summed frame time, about 30 frames
        // at 60 fps, before any raycast, so the fall state holds even if ground is still under the
        // ray.
        if(fallTimer < 0.5f && logic.hitFallNode)
        {
            fallTimer += Time.deltaTime;
            return false;
        }
        fallTimer = 0;
        logic.hitFallNode = false;
        RaycastHit hit;
        // The ray starts 0.5 ahead of the monster and, with the default rayOffset of 0.5 up, goes
        // down 0.5, ending level with the transform's origin; 512 is passed as the layer mask, so
        // only colliders on those layers count.
        Physics.Raycast(transform.position + 
            logic.transform.forward * 0.5f + rayOffset, Vector3.down, out hit, 0.5f, 512);

        return hit.collider == null ? false : true;
    }

    private void OnDrawGizmos()
    {
        Gizmos.color = Color.red;
        Gizmos.DrawRay(transform.position + logic.transform.forward * 0.5f + rayOffset, Vector3.down * 0.5f); 
    }

    void OnTriggerEnter(Collider other)
    {
        if(logic.debugMe)
        {
            if (other.tag == "Player")
                Debug.Log("Toriningen Walk onTriggerEnter: " + other.gameObject.name);
        }

        if(logic.Chase && logic.running)
        {
            if (other.tag == "Finish")
            {
                // Only a Finish node ahead in the current facing direction stops the run; one
                // behind is ignored.
                if ((other.transform.position.x > logic.transform.position.x && logic.currentDirection == Direction.Right) ||
                    (other.transform.position.x < logic.transform.position.x && logic.currentDirection == Direction.Left))
                {
                    if (logic.debugMe)
                        Debug.Log("Stop running, hit force stop!");
                    logic.StopChasing(logic.transform.position);
                }
            }
        }

        if (!logic.jumping && !logic.Chase)
        {
            if (other.tag == "WaypointNode")
            {
                if (logic.Rotating == false && logic.waitFromBeginning == false)
                {
                    logic.wait = true;
                    logic.RotateToriningen();
                }
            }
        }

        if (other.tag == "Player")
        {
            Vector3 pos = new Vector3(other.transform.position.x, logic.transform.position.y, other.transform.position.z);
            if(logic.debugMe)
                Debug.Log("player climbing: " + logic.GetCurrentLedgeClimb().UseIK + " Tori falling: " + logic.falling);
            if (!logic.GetCurrentLedgeClimb().UseIK && !logic.falling)
            {
                if (logic.debugMe)
                    Debug.Log("Player on same level: " + logic.ObjectOnSameLevel(other.transform) + " Player already dead? " 
                        + logic.levelManager.PlayerDead + " Tori jumping? " + logic.jumping);
                // Kills only a living player on the same level, whether or not the monster is
                // jumping.
                if (logic.ObjectOnSameLevel(other.transform) && logic.levelManager.PlayerDead == false)
                {
                    if (logic.debugMe)
                        Debug.Log("(ToriningenWalk) WaitForRotForKilling");
                    logic.levelManager.PlayerDead = true;
                    logic.WaitForRotForKilling(
                        pos.x > logic.transform.position.x ? Direction.Right : Direction.Left);
                }
            }
        }

        if (other.tag == "JumpNode" && logic.levelManager.PlayerDead == false)
        {
            if (logic.debugMe)
                Debug.Log("Jump!");

            JumpNode jNode = other.GetComponent<JumpNode>();
            // A jump node only fires when its jumpDirection matches the direction the monster is
            // walking.
            if(jNode.jumpDirection == logic.currentDirection)
            {
                logic.hitJumpNode = true;
                logic.animator.SetBool("Jump", true);
                delayingJump = true;
                StartCoroutine(DelayJump(jNode));
            }
        }

        if(other.tag == "FallNode" && logic.levelManager.PlayerDead == false)
        {
            if(logic.debugMe)
                Debug.Log("Grounded check for fall node: " + Grounded());
            if (logic.debugMe)
                Debug.Log("Fall!");
            logic.fallSound.Play();
            logic.jumping = true;
            logic.falling = true;
            logic.animator.SetBool("Fall", true);
            logic.hitFallNode = true;
            StartCoroutine(WaitAfterFallLanding());
        }
    }

    /// <summary>
    /// One second after a fall node the monster holds still for 0.2 s, then falling is cleared
    /// unless a kill is in progress.
    /// </summary>
    IEnumerator WaitAfterFallLanding()       
    {
        yield return new WaitForSeconds(1f);
        logic.wait = true;
        yield return new WaitForSeconds(0.2f);
        logic.wait = false;
        if (!logic.killing)
        {
            logic.falling = false;
        }
    }

    IEnumerator DelayJump(JumpNode jumpNode)
    {
        float delay = 0;
        // Waits about 0.05 s of frame time so the Jump animation starts before the jumpPower
        // impulse is added.
        while(delay< 0.05f)
        {
            delay += Time.deltaTime;
            yield return null;
        }
        logic.jumpSound.Play();
        float jumpForce = jumpNode.jumpPower;
        logic.rb.AddForce(Vector3.up * jumpForce, ForceMode.Impulse);
        tempMoveSpeed = jumpNode.jumpSpeed;
        delayingJump = false;
    }

    IEnumerator PlayWalkSound()
    {
        if (walkSounds.Count == 0)
            yield break;

        while(logic.walk)
        {
            // Steps pause while the monster turns; Random.Range with ints excludes the upper
            // bound, so with three sounds index 0, 1 or 2 is picked.
            while(logic.Rotating)
            {
                yield return null;
            }
            yield return new WaitForSeconds(walkSoundTiming);
            walkSounds[Random.Range(0, walkSounds.Count)].Play();
        }

        playingWalkSound = false;
    }

    IEnumerator PlayRunSound()
    {
        if (runSounds.Count == 0)
            yield break;

        // Ends when the chase ends or screaming starts, which lets Update start a new loop later.
        while (logic.Chase && !logic.screaming)
        {
            while(logic.Rotating)
            {
                yield return null;
            }

            yield return new WaitForSeconds(runSoundTiming);

            if (runSounds.Count > 0)
            {
                runSounds[Random.Range(0, runSounds.Count)].Play();
            }

        }

        playingRunSound = false;
    }
}
