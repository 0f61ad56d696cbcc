/*
 * Controls a shadow enemy in FixedUpdate. It patrols between two points and chases the player on x
 * when it has line of sight and the player is within agroDistance. It grabs when the player is
 * close and below the top of its box collider. A grab that reaches DeadDistance, or any trigger
 * contact with the player, starts a kill: the player's movement and animator are switched off and
 * its body made dynamic, FadeKill removes health after one second, and KillsadPlayer restores the
 * player and sends the shadow to its patrol end two seconds later. A lantern aimed at a facing
 * shadow slows it by Decreaser.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class ShadowBehaviour : MonoBehaviour
{
    public GameObject player;


    [SerializeField]
    public bool Stop;

    [SerializeField]
    [Tooltip("Go to Edit -> Project Settings -> Tags and Layers.")]
    private int[] PhysiscIgnoreLayers;
    public enum MovementTipe
    {
        WithForce,
        ByPositioning,
        others
    }
    public MovementTipe MoveTipe;
    
    public Transform StartTransform;
    public Transform EndTransform;

    Vector3 startPosition;
    Vector3 endPosition;

    [SerializeField]
    private float Speed = 2f;

    [SerializeField]
    private float agroDistance;

    [SerializeField]
    private float DeadDistance;

    Vector3 appoggio;

    bool agro;

    Vector3 direction;
    bool attacking=false;

    [SerializeField]
    private float MinAttackDistance = 2;

    Animator anim;

    bool kill;

    [SerializeField]
    float Decreaser =2;
    /// <summary>
    /// Divisor for walking and chasing speed: 1 normally and Decreaser while scared, e.g. Speed 2
    /// and Decreaser 2 give 1 unit per second.
    /// </summary>
    float SpeedDecreaser = 1;

    public Texture2D GizmoText;

    bool escape = false;

    float MissTimer;

    public Transform EyeTransform;

    public LayerMask collisionMask;

    void Start()
    {
        startPosition = StartTransform.position;
        endPosition = EndTransform.position;
        anim = GetComponent<Animator>();

        foreach (int layer in PhysiscIgnoreLayers)
        {
            Physics.IgnoreLayerCollision(gameObject.layer, layer);
        }
    }

    private void OnDrawGizmos()
    {
        Gizmos.color = new Color(1, 0, 0, 0.5f);
        // Both squares sit above the collider at size.y plus 0.9; red spans MinAttackDistance and
        // blue spans DeadDistance on each side, matching the x ranges used for grabbing and
        // killing. A BoxCollider on the object is required here and throughout.
        Gizmos.DrawCube(new Vector3(transform.position.x, transform.position.y + GetComponent<BoxCollider>().size.y+0.9f, transform.position.z), new Vector3(MinAttackDistance * 2, MinAttackDistance * 2, 0.01f));
        Gizmos.color = new Color(0, 0, 1, 0.5f);
        Gizmos.DrawCube(new Vector3(transform.position.x, transform.position.y + GetComponent<BoxCollider>().size.y + 0.9f, transform.position.z), new Vector3(DeadDistance * 2, DeadDistance * 2, 0.01f));

    }
    private void FixedUpdate()
    {
        // While kill is set, this runs even if Stop is true, so a started kill still completes.
        if (!Stop || kill)
        {
            if (ImSeeingPlayer() && Mathf.Abs(player.transform.position.x - transform.position.x) <= agroDistance)// CONTROLLARE AGGRONAMENTO
            {
                agro = true;
                
                anim.SetBool("Agro", true);
            }
            else
            {
                agro = false;
                
                anim.SetBool("Agro", false);
                anim.SetBool("Take", false);

                attacking = false;
            }


            if (agro)
            {
                // The height check adds the collider's local size.y to the shadow's y, so the
                // player must be lower than that top for a grab to start.
                if (!attacking && player.transform.position.y < transform.position.y + GetComponent<BoxCollider>().size.y && Mathf.Abs(player.transform.position.x - transform.position.x) < MinAttackDistance)// CONTROLLARE DISTANZA ATTACCO
                {
                    anim.SetBool("Take", true);
                    attacking = true;
                    escape = false;
                    MissTimer = Time.time;
                }
                else
                {
                    if (!attacking)
                    {
                        // Only ByPositioning moves the shadow while chasing, and the other
                        // movement types leave it standing until it grabs. Time.deltaTime inside
                        // FixedUpdate is the fixed step, so Speed stays per second.
                        if (MoveTipe == MovementTipe.ByPositioning)
                        {
                            if (player.transform.position.x < transform.position.x)
                            {
                                transform.rotation = Quaternion.Euler(0f, 270f, 0f);
                            }
                            else
                            {
                                transform.rotation = Quaternion.Euler(0f, 90f, 0f);
                            }
                            transform.position += transform.forward * (Speed / SpeedDecreaser) * Time.deltaTime;
                        }
                    }
                }
            }
            else
            {
                // The patrol always moves by positioning, whatever MoveTipe is, and swaps
                // endpoints within 0.2 units on x.
                if (Mathf.Abs(transform.position.x - endPosition.x) <= 0.2f)
                {
                    appoggio = endPosition;
                    endPosition = startPosition;
                    startPosition = appoggio;
                }
                if (endPosition.x < transform.position.x)
                {
                    transform.rotation = Quaternion.Euler(0f, 270f, 0f);

                }
                else
                {
                    transform.rotation = Quaternion.Euler(0f, 90f, 0f);
                }
                transform.position += transform.forward * (Speed / SpeedDecreaser) * Time.deltaTime;
            }

            if (attacking)
            {
                if (!kill && !escape)
                {
                    // A kill needs the player inside DeadDistance while the grab is active, with
                    // neither a kill nor an escape already under way.
                    if (player.transform.position.y < transform.position.y + GetComponent<BoxCollider>().size.y && Mathf.Abs(player.transform.position.x - transform.position.x) <= DeadDistance)
                    {
                        Debug.Log("KillPlayer");
                        kill = true;
                        player.GetComponent<Controller2D>().DisableMovements = true;
                        player.GetComponent<PlayerBehaviour>().DisableMovements = true;
                        player.transform.GetChild(0).GetComponent<Animator>().enabled = false;

                        player.GetComponent<Rigidbody>().isKinematic = false;
                        player.GetComponent<Rigidbody>().useGravity = true;
                        player.GetComponent<BoxCollider>().isTrigger = false;

                        Invoke(nameof(FadeKill), 1);
                    }
                }

                // Outside the Take state the attack lunges forward at full Speed, ignoring the
                // lantern slowdown.
                if (!anim.GetCurrentAnimatorStateInfo(0).IsName("Take"))
                {
                    transform.position += transform.forward * (Speed) * Time.deltaTime;
                }
            }

            if (player.GetComponent<PlayerBehaviour>().LanternItem.activeSelf)
            {
                // Scared only when the two face each other. That is the player on the left looking
                // toward +x (yaw 90) while the shadow looks toward -x (yaw 270), or the mirror
                // case.
                if (player.transform.position.x < transform.position.x && player.transform.GetChild(0).eulerAngles.y == 90 && transform.eulerAngles.y == 270
                    || player.transform.position.x > transform.position.x && player.transform.GetChild(0).eulerAngles.y == 270 && transform.eulerAngles.y == 90)
                {
                    
                    anim.SetBool("Scared", true);
                    SpeedDecreaser = Decreaser;
                }
                else
                {
                    anim.SetBool("Scared", false);
                    SpeedDecreaser = 1;
                }
            }
            else
            {
                SpeedDecreaser = 1;
                anim.SetBool("Scared", false);
            }
        }



        // This lunge runs even while Stop is set, so a transition into Take still carries the
        // shadow forward.
        if (anim.GetAnimatorTransitionInfo(0).IsName("Run -> Take") || anim.GetAnimatorTransitionInfo(0).IsName("Scared -> Take") || anim.GetAnimatorTransitionInfo(0).IsName("Walk -> Take"))
        {
            transform.position += transform.forward * (Speed) * Time.deltaTime;
        }

        // A grab that has not killed within 0.9 s is treated as a miss. escape then stays true
        // until the next grab starts.
        if (!kill && attacking && Time.time - MissTimer > 0.9f) // finita animazione
        {
            anim.SetBool("Take", false);
            attacking = false;
            escape = true;
            MissTimer = Time.time;
        }
    }

    private void OnTriggerEnter(Collider other)
    {
        // Touching the player's trigger kills at once, without the distance checks of the grab
        // path.
        if (other.tag == "Player" && !kill)
        {
            anim.SetBool("Take", true);
            kill = true;
            player.GetComponent<Controller2D>().DisableMovements = true;
            player.GetComponent<PlayerBehaviour>().DisableMovements = true;
            player.transform.GetChild(0).GetComponent<Animator>().enabled = false;

            player.GetComponent<Rigidbody>().isKinematic = false;
            player.GetComponent<Rigidbody>().useGravity = true;
            player.GetComponent<BoxCollider>().isTrigger = false;

            Invoke(nameof(FadeKill), 1);
        }
    }
    public void FadeKill()
    {
        attacking = false;
        // Clears attacking before the damage; LostHealth receives 100, and the player is restored
        // two seconds later.
        player.GetComponent<Health>().LostHealth(100);
        Invoke(nameof(KillsadPlayer), 2);
    }

    public void KillsadPlayer()
    {
        // Sets the player's Rigidbody back to kinematic without gravity and its collider back to a
        // trigger, so these must be the player's normal settings. The shadow restarts from its
        // current patrol end.
        transform.position = endPosition;
        kill = false;
        player.GetComponent<Controller2D>().DisableMovements = false;
        player.GetComponent<PlayerBehaviour>().DisableMovements = false;
        player.transform.GetChild(0).GetComponent<Animator>().enabled = true;

        player.GetComponent<Rigidbody>().isKinematic = true;
        player.GetComponent<Rigidbody>().useGravity = false;
        player.GetComponent<BoxCollider>().isTrigger = true;
    }

    bool ImSeeingPlayer()
    {
        RaycastHit hit;
        Vector3 direction = player.transform.position - EyeTransform.position;
        Debug.DrawRay(EyeTransform.position, direction, Color.green);
        // The ray stops at the exact distance to the player, so any collisionMask hit before that
        // point means the view is blocked.
        if (Physics.Raycast(EyeTransform.position, direction, out hit, Vector3.Distance(EyeTransform.position, player.transform.position), collisionMask))
        {
            Debug.DrawRay(EyeTransform.position, direction, Color.red);
            return false;
        }
        return true;
    }
}
