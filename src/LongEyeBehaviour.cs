/*
 * Runs a patrolling, jumping enemy in Update by setting Animator bools and moving the transform.
 * When TargetXDistance(3f) is within agroDistance it chases the target. When close, it winds up a
 * jump (PreJump) and launches toward where the target stood when the windup began. Otherwise it
 * walks back and forth between two points captured in Awake. Forward steps happen only in the
 * later part of each animation loop, and the attacking flag times out after AttackSpeed seconds
 * even while Stop is set.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;


public class LongEyeBehaviour : Enemy
{
    public bool Stop;

    public Transform StartTransform;
    public Transform EndTransform;

    Vector3 startPosition;
    Vector3 endPosition;

    [SerializeField]
    private float Speed = 2f;

    [SerializeField]
    private float agroSpeed=3f;

    [SerializeField]
    private float JumpForce = 5;

    [SerializeField]
    private float JumpHeight = 2;

    [SerializeField]
    private float MinAttackDistance = 2;

    [SerializeField]
    private float AttackSpeed = 2;

    [SerializeField]
    private float agroDistance;

    Vector3 appoggio;

    bool agro;

    Vector3 direction;
    Vector3 attackPosition;

    bool attacking=false;

    float timer;

    Animator anim;

    bool lastPreJumpState;
    public override void Awake()
    {
        base.Awake();
        // Positions are copied once here, so moving StartTransform or EndTransform afterwards does
        // not change the patrol.
        startPosition = StartTransform.position;
        endPosition = EndTransform.position;
        anim = GetComponent<Animator>();
    }

    public override void OnTriggerEnter(Collider other)
    {
        base.OnTriggerEnter(other);
        if (other.tag == "Player")
        {
            Play("Hit"+Random.Range(0,3).ToString());
        }
    }
    // Update is called once per frame
    void Update()
    {
        if (!Stop)
        {
            // CONTROLLARE AGGRONAMENTO
            if (TargetXDistance(3f) <= agroDistance)
            {
                agro = true;
                anim.SetBool("OutOfRange",false);
            }
            else
            {
                // Leaving range also clears PreJump and Jump, which cancels a windup or jump in
                // progress.
                anim.SetBool("OutOfRange",true);
                anim.SetBool("PreJump",false);
                anim.SetBool("Jump",false);
                agro = false;
            }
            
            
            if (agro)
            {
                // Once PreJump is set, it keeps this branch chosen even if the target moves beyond
                // MinAttackDistance, so a windup runs to its launch unless range is lost.
                if (!attacking && (TargetDistance() < MinAttackDistance || anim.GetBool("PreJump")))// CONTROLLARE DISTANZA ATTACCO
                {
                    anim.SetBool("PreJump",true);

                    // True only on the frame PreJump flips from false to true, because
                    // lastPreJumpState holds the previous frame's value. The target position is
                    // captured then, and the jump aims there rather than at the target's position
                    // at launch.
                    if(lastPreJumpState != anim.GetBool("PreJump"))
                    {
                        Debug.Log("Set attack pos");
                        attackPosition = Target.transform.position;
                    }

                    // Yaw 270 faces negative x and yaw 90 faces positive x, so the enemy turns
                    // toward whichever side the target is on.
                    if (Target.transform.position.x < transform.position.x)
                    {
                        RotateTo(Quaternion.Euler(0f, 270f, 0f));
                    }
                    else
                    {
                        RotateTo(Quaternion.Euler(0f, 90f, 0f));
                    }

                    
                    if (anim.GetCurrentAnimatorStateInfo(0).IsName("PreJump"))
                    {
                        // The launch happens once the PreJump clip is 55% through its current
                        // play.
                        if (anim.GetCurrentAnimatorStateInfo(0).normalizedTime >= 0.55)
                        {
                            anim.SetBool("Jump", true);
                            anim.SetBool("PreJump", false);
                            
                            Play("EyeJump");

                            direction = attackPosition - transform.position;
                            direction.y += JumpHeight;
                            Jump(direction, JumpForce, ForceMode.Impulse);
                            attacking = true;
                            timer = Time.time;
                        }
                    }
                }
                else
                {
                    if (!attacking)
                    {
                        anim.SetBool("Run", true);

                        if (Target.transform.position.x < transform.position.x)
                        {
                            RotateTo(Quaternion.Euler(0f, 270f, 0f));
                        }
                        else
                        {
                            RotateTo(Quaternion.Euler(0f, 90f, 0f));
                        }

                        // The fractional part of normalizedTime is the progress within the current
                        // loop, so the enemy advances only in the last 40% of each cycle. For
                        // example, 2.7 leaves 0.7 and moves, while 2.3 leaves 0.3 and does not.
                        if (anim.GetCurrentAnimatorStateInfo(0).normalizedTime - Mathf.Floor(anim.GetCurrentAnimatorStateInfo(0).normalizedTime) >= 0.6f)
                        {
                            MoveByPositioning(transform.forward, agroSpeed * Time.deltaTime);
                        }

                    }
                }                
            }
            else
            {
                anim.SetBool("Run",false);

                // Within 0.2 units of the end point on x, the two endpoints swap so the enemy
                // turns and walks back toward the other one.
                if (Mathf.Abs(transform.position.x - endPosition.x) <= 0.2f)
                {
                    Debug.Log("chang Direction");
                    appoggio = endPosition;
                    endPosition = startPosition;
                    startPosition = appoggio;
                }
                if (endPosition.x < transform.position.x)
                {
                    RotateTo(Quaternion.Euler(0f, 270f, 0f));
                }
                else
                {
                    RotateTo(Quaternion.Euler(0f, 90f, 0f));
                }
                if (anim.GetCurrentAnimatorStateInfo(0).normalizedTime-Mathf.Floor(anim.GetCurrentAnimatorStateInfo(0).normalizedTime) >= 0.6f)
                {
                    MoveByPositioning(transform.forward, Speed * Time.deltaTime);
                }
            }

            // Stored after all of this frame's changes so the edge check above can detect the next
            // flip.
            lastPreJumpState = anim.GetBool("PreJump");
        }
        
        if (attacking && Time.time - timer >= AttackSpeed)
        {
            attacking = false;
        }
    }
    void OnCollisionEnter(Collision collision)
    {
        if (collision.gameObject.tag == "Player")
        {
            
        }
        else
        {
            // A jump is cleared only by a non-player collision that arrives while the animator is
            // already in the Land 0 state.
            if (anim.GetBool("Jump") && !anim.GetBool("PreJump"))
            {
                
                if (anim.GetCurrentAnimatorStateInfo(0).IsName("Land 0"))
                {
                    anim.SetBool("Jump", false);
                }
            }
        }
        if (collision.gameObject.tag == "Ground")
        {
            Play("EyeDrop");
        }
        
    }
    public void Crawl()
    {
        Play("CrawlNormal");
    }
}
