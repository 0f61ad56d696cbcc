/*
 * Takes over the player's physics for a short time when an animation event calls Manipulate. It
 * turns off the player behaviour's own gravity flag, sets a start mass, zeroes velocity and sets
 * world gravity. Each frame for ManipulationDuration seconds it then raises mass and pushes
 * gravity further down, and finally restores the values captured in Start. Physics.gravity is
 * global, so the ramp affects every rigidbody in the scene.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


public class PlayerBehaviourGravityAnimHelper : MonoBehaviour
{
    Rigidbody PlayerRigidbody;

    public float StartGravity;
    public float StartRbMass;

    public float ManipulationDuration;

    public float IncreaseGravitySpeed = 1;
    public float IncreaseRbMassSpeed = 1;

    float OriginalPlayerRigidbodyMass;

    bool WasApplyingGravity;
    Vector3 OriginalGravity;

    // Start is called before the first frame update
    void Start()
    {
        // These values are captured in Start, so the restore returns to the state at startup, not
        // the state when Manipulate ran.
        WasApplyingGravity = PlayerBehaviour.PlayerBehaviourInstance.ApplyGravity;

        PlayerRigidbody = PlayerBehaviour.PlayerBehaviourInstance.GetComponent<Rigidbody>();
        if(PlayerRigidbody != null)
        {
            OriginalPlayerRigidbodyMass = PlayerRigidbody.mass;
        }
        OriginalGravity = Physics.gravity;
    }

    //Called by Animator
    public void Manipulate()
    {
        PlayerBehaviour.PlayerBehaviourInstance.ApplyGravity = false;
        PlayerRigidbody.mass = StartRbMass;
        PlayerRigidbody.velocity = new Vector3(0,0,0);
        Physics.gravity = new Vector3(0, StartGravity, 0);

        StartCoroutine(Manipulation());
    }

    IEnumerator Manipulation()
    {
        float progress = 0;
        float currentRbMass = StartRbMass;
        Vector3 currentGravity = Physics.gravity;
        // Each frame subtracts deltaTime × IncreaseGravitySpeed from gravity's y. For example,
        // StartGravity -9.81 with speed 1 over a 2 s duration ends near (0, -11.81, 0) before the
        // restore.
        while (progress < ManipulationDuration)
        {
            //Increase Rb Mass
            PlayerRigidbody.mass = currentRbMass += Time.deltaTime * IncreaseRbMassSpeed;
            //Increase Falg Gravity
            Physics.gravity = currentGravity -= new Vector3(0, Time.deltaTime * IncreaseGravitySpeed, 0);

            progress += Time.deltaTime;
            yield return null;
        }

        //Restore Settings
        PlayerBehaviour.PlayerBehaviourInstance.ApplyGravity = WasApplyingGravity;
        PlayerRigidbody.mass = OriginalPlayerRigidbodyMass;
        Physics.gravity = OriginalGravity;
        PlayerRigidbody.useGravity = false;

    }

}
