using System.Collections;
using UnityEngine;

public class LookAtRight : MonoBehaviour
{
    public Transform ToRotate;

    public float RotationSpeed = 1;

    public void RotateToRight()
    {
        StartCoroutine(RotateToRightCR());
    }

    private IEnumerator RotateToRightCR()
    {
        // For this object name, the player's animated transform is turned instead.
        if(ToRotate.gameObject.name == "FinalMadotsuki" && PlayerBehaviour.PlayerBehaviourInstance != null)
        {
            ToRotate = PlayerBehaviour.PlayerBehaviourInstance.Anim.transform;
        }
        // Compares rotations by angle since the Euler y can read back slightly off 90; RotateTowards stops at the target so the loop
        // still ends. Example: at speed 1 and 60 fps each step is about 11.7°.
        while (Quaternion.Angle(ToRotate.rotation, Quaternion.Euler(0, 90f, 0)) > 0f)
        {
            ToRotate.rotation = Quaternion.RotateTowards(ToRotate.rotation, Quaternion.Euler(0, 90f, 0), 700f * RotationSpeed * Time.deltaTime);
            yield return null;
        }
        // Snaps to exactly 90° and clears any leftover x or z tilt.
        ToRotate.eulerAngles = new Vector3(0, 90f, 0);
        yield return null;
    }
}
