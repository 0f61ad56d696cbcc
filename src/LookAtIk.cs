/*
 * Turns the character's head and eyes toward a target with animator look-at IK. Entering a trigger
 * named LookZone sets the target to that collider's parent, and leaving it clears the target.
 * OnAnimatorIK then sets the look-at weight and position on each animation pass, keeping the last
 * weights in fields between passes.
 */
using UnityEngine;

public class LookAtIk : MonoBehaviour
{
    public Transform Target;
    Animator anim;

    public float nearLimitOffSet = 2f;

    float LastDis;
    float LastIK;
    float LastLastIK;

    void Start()
    {
        anim = GetComponent<Animator>();
    }

    void OnAnimatorIK(int layerIndex)
    {
        if (Target != null)
        {
            // An inactive target is dropped, and no look-at is set for this pass.
            if (!Target.gameObject.activeSelf)
            {
                Target = null;
                return;
            }
            Vector3 FutureNear = Target.position;
            Vector3 Near = transform.position;
            Vector3 normHead = (Target.position - transform.position).normalized;
            
            // A positive dot product with the forward axis means the target is in front of the
            // character.
            if (Vector3.Dot(normHead, transform.forward) > 0)
            {
                // The window runs from position.x - 1 + nearLimitOffSet to position.x + 1 -
                // nearLimitOffSet, so it exists only while nearLimitOffSet is at most 1. An offset
                // of 0.5 gives position.x ± 0.5.
                if (Target.position.x >= (transform.position + Vector3.left).x + nearLimitOffSet &&
                    Target.position.x <= (transform.position + Vector3.right).x - nearLimitOffSet)
                {
                    // Fades from the last weight toward 0 by eight times the change in distance
                    // since the else branch last ran. A change of 0.125 or more gives 0, because
                    // Lerp clamps its factor. The result is kept for the behind case.
                    LastLastIK =Mathf.Lerp(LastIK, 0, (Mathf.Abs(LastDis - Vector3.Distance(FutureNear.normalized, Near.normalized)) * 8));
                    anim.SetLookAtWeight(Mathf.Lerp(LastIK, 0, (Mathf.Abs(LastDis - Vector3.Distance(FutureNear.normalized, Near.normalized)) * 8)),
                        0.2f, 0.9f, 0.9f, 1);
                    anim.SetLookAtPosition(Target.position);
                }
                else
                {
                    // Distance between the normalized world positions, from 0 to 2. The weight is
                    // 0.8 at a distance of 0 and drops to 0 at 1 or more; a distance of 0.25 gives
                    // 0.6.
                    LastDis = Vector3.Distance(FutureNear.normalized, Near.normalized);
                    LastIK = Mathf.Lerp(0, 0.8f, 1f - Vector3.Distance(FutureNear.normalized, Near.normalized));
                    anim.SetLookAtWeight(Mathf.Lerp(0, 0.8f, 1f - Vector3.Distance(FutureNear.normalized, Near.normalized)),
                        0.2f, 0.9f, 0.9f, 1);
                    anim.SetLookAtPosition(Target.position);
                }
            }
            else
            {   
                Debug.Log("dietro" + LastLastIK);
                // When the target is behind the character, the last faded weight is reused.
                anim.SetLookAtWeight(LastLastIK, 0.2f, 0.9f, 0.9f, 1);
                anim.SetLookAtPosition(Target.position);
            }
        }
    }

    void OnTriggerEnter(Collider other)
    {
        // Any trigger named LookZone works, and leaving any such zone clears the target.
        if (other.name == "LookZone")
        {
             Target = other.transform.parent;
        }
    }

    void OnTriggerExit(Collider other)
    {
        if (other.name == "LookZone")
        {
            Target = null;
        }
    }
}
