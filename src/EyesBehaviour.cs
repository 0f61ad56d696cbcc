/*
 * Drives a rolling enemy with physics in FixedUpdate. Outside MinAttackDistance it rolls toward
 * Target; once inside, it jumps at the target with an impulse and stays in an attacking phase for
 * AttackSpeed seconds. Stop freezes the movement choices but not the attack timer.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;


public class EyesBehaviour : Enemy
{
    public bool Stop;

    [SerializeField]
    private float Speed = 2f;

    [SerializeField]
    private float JumpForce = 5;

    [SerializeField]
    private float JumpHeight = 2;

    [SerializeField]
    private float MinAttackDistance = 2;

    [SerializeField]
    private float AttackSpeed = 2;

    private Vector3 direction;

    private bool attacking=false;

    private float timer;
    private void OnCollisionEnter(Collision collision)
    {
       if(collision.gameObject.tag== "Ground")
        {
            Debug.Log("drop");
            Play("EyeDrop");
        }
    }
    public override void OnTriggerEnter(Collider other)
    {
        base.OnTriggerEnter(other);
        if (other.tag == "Player")
        {
            // Random.Range with int bounds excludes the upper bound, so this picks EyeHit0,
            // EyeHit1 or EyeHit2.
            Play("EyeHit"+Random.Range(0, 3).ToString());
        }
    }

    void FixedUpdate()
    {
        if (!Stop)
        {
            if (!attacking && TargetDistance() < MinAttackDistance)
            {
                direction = Target.transform.position - transform.position;
                // Lifting the aim by JumpHeight makes the impulse arc upward instead of going
                // straight at the target.
                direction.y += JumpHeight;
                Jump(direction, JumpForce, ForceMode.Impulse);
                Stop("EyeRoll");
                Play("EyeJump");
                attacking = true;
                timer = Time.time;
            }
            else
            {
                // Rolling uses half of Speed and moving during an attack uses the full Speed, e.g.
                // 1 versus 2 with the default.
                if (!attacking)
                {
                    MoveByPhysics(Target.transform.position - transform.position, Speed / 2);
                    Debug.Log("roll");
                    Play("EyeRoll");
                }
                else
                {
                    MoveByPhysics(Target.transform.position - transform.position, Speed);
                }
            }
        }    
        if (attacking && Time.time - timer >= AttackSpeed)
        {
            attacking = false;
        }
    }
}
