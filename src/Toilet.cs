/*
 * Scripts walking through one toilet door and out the other. The sequence is a door-open animation
 * with root motion, a flush sound, a half turn of a camera pivot, a switch between the normal and
 * inversed camera views, opening the opposite door, and moving the player out. The door routines
 * switch off player input and effects through InputManager, and they stay off until a few seconds
 * after the exit move. UseToiletDoorA or UseToiletDoorB start the full chain and record which door
 * was used; UseToilet starts from the flush step without the door animation.
 */
using System.Collections;
using UnityEngine;
using Cinemachine;

public class Toilet : MonoBehaviour {
    public BlockWorldPromptColorHandler PromptHandler;

    public CinemachineBrain CameraBrain;
    public CinemachineBrainManipulator CameraBrainManipulator;
    public CinemachineVirtualCamera NormalCameraView;
    public CinemachineVirtualCamera InversedCameraView;
    public CinemachineVirtualCamera ToiletCamera;
    public Transform RotationCenter;
    public AudioTriggerSystem ToiletFlushSound;
    public float ToiletFlushSoundDelay;
    public Transform DoorA;
    public Collider ColliderDoorA;
    public Transform DoorB;
    public Collider ColliderDoorB;
    

    public MovePlayerToPosition MovePlayer;

    private enum UsedToiletDoor
    {
        Invalid = 0,
        A = 1,
        B = 2,
    }
    private UsedToiletDoor UsedDoor;

    public float RotationSpeed = 1;
    public float WaitTillAnimateDoor = 2f;
    public float DoorAnimSpeed = 0.5f;

    private Vector3 OriginalPos;
    private float OriginalSmoothness;
    private CinemachineVirtualCamera LastActiveCamera;


    IEnumerator RevertBlendSpeed()
    {
        // Waiting to the end of the frame lets a blend started this frame show up in IsBlending
        // before the loop checks it; the brain backup is restored only once blending has finished.
        yield return new WaitForEndOfFrame();
        while (CameraBrain.IsBlending) yield return null;
        CameraBrainManipulator.RestoreBrainBackup();
    }

    IEnumerator RotateCamera()
    {
        Debug.Log("(RotateCamera Enumerator) Start");
        ToiletCamera.m_Follow = null;
        Quaternion startRotation = RotationCenter.rotation;
        Quaternion targetRotation = RotationCenter.rotation * new Quaternion(0, 180, 0, 0);

        float progress = 0;
        while (progress <= 4)
        {
            // Each frame slerps from the current rotation by progress × RotationSpeed × 0.001, so
            // with RotationSpeed 1 the step is 0.001 after one second and 0.004 at the end. The
            // loop lasts about four seconds whatever the speed, and the rotation is then set to
            // the target.
            RotationCenter.rotation = Quaternion.Slerp(RotationCenter.rotation, targetRotation, progress * (RotationSpeed * .001f));
            progress += Time.deltaTime;
            yield return null;
        }
        RotationCenter.rotation = targetRotation;

        ToiletCamera.m_Priority = 9;
        Debug.Log("(RotateCamera Enumerator) Done");
    }

    public void UseToiletDoorA(Transform nextPlayerPosition)
    {
        Debug.Log("<b>UseToiletDoorA</b>");
        ToiletCamera.enabled = true;
        ToiletCamera.m_Priority = 15;
        // Toggling both views swaps which one is enabled, and LastActiveCamera records the view
        // now in use.
        NormalCameraView.enabled = !NormalCameraView.enabled;
        InversedCameraView.enabled = !InversedCameraView.enabled;
        LastActiveCamera = NormalCameraView.enabled ? NormalCameraView : InversedCameraView;
        // The animator's local position is saved so it can be reset after root motion has moved
        // the model.
        OriginalPos = PlayerBehaviour.PlayerBehaviourInstance.Anim.transform.localPosition;
        UsedDoor = UsedToiletDoor.A;

        PlayerBehaviour.PlayerBehaviourInstance.Anim.applyRootMotion = true;
        PlayerBehaviour.PlayerBehaviourInstance.Anim.Play("OpenNormalDoor");

        StartCoroutine(UseToiletDoorA_Routine(nextPlayerPosition));
    }

    IEnumerator UseToiletDoorA_Routine(Transform nextPlayerPosition)
    {
        Debug.Log("<b>UseToiletDoorA_Routine</b>");

        InputManager.DeactiveInputs = true;
        InputManager.DeactivateEffects = true;

        while (PlayerBehaviour.PlayerBehaviourInstance.IsUsingAnyEffect()) yield return null;

        // This runs only after every active player effect has ended. The door starts swinging
        // WaitTillAnimateDoor seconds later, and the toilet step waits until the door animation is
        // 99% through.
        yield return new WaitForSeconds(WaitTillAnimateDoor);
        StartCoroutine(AnimateDoor(DoorA));

        while (PlayerBehaviour.PlayerBehaviourInstance.Anim.GetCurrentAnimatorStateInfo(0).normalizedTime < 0.99f) yield return null;

        StartCoroutine(UseToiletRoutine(nextPlayerPosition));
    }

    public void UseToiletDoorB(Transform nextPlayerPosition)
    {
        Debug.Log("<b>UseToiletDoorB</b>");
        ToiletCamera.enabled = true;
        ToiletCamera.m_Priority = 15;
        NormalCameraView.enabled = !NormalCameraView.enabled;
        InversedCameraView.enabled = !InversedCameraView.enabled;
        LastActiveCamera = NormalCameraView.enabled ? NormalCameraView : InversedCameraView;
        OriginalPos = PlayerBehaviour.PlayerBehaviourInstance.Anim.transform.localPosition;
        UsedDoor = UsedToiletDoor.B;

        PlayerBehaviour.PlayerBehaviourInstance.Anim.applyRootMotion = true;
        PlayerBehaviour.PlayerBehaviourInstance.Anim.Play("OpenNormalDoor");
        StartCoroutine(UseToiletDoorB_Routine(nextPlayerPosition));
    }

    IEnumerator UseToiletDoorB_Routine(Transform nextPlayerPosition)
    {
        Debug.Log("<b>UseToiletDoorB_Routine</b>");

        InputManager.DeactiveInputs = true;
        InputManager.DeactivateEffects = true;

        while (PlayerBehaviour.PlayerBehaviourInstance.IsUsingAnyEffect()) yield return null;

        yield return new WaitForSeconds(WaitTillAnimateDoor);
        StartCoroutine(AnimateDoor(DoorB));

        while (PlayerBehaviour.PlayerBehaviourInstance.Anim.GetCurrentAnimatorStateInfo(0).normalizedTime < 0.99f) yield return null;

        StartCoroutine(UseToiletRoutine(nextPlayerPosition));
    }

    public void UseToilet(Transform nextPlayerPosition)
    {
        StartCoroutine(UseToiletRoutine(nextPlayerPosition));
    }

    public void CloseDoorA()
    {
        StartCoroutine(CloseDoorRoutine(DoorA, ColliderDoorA));
    }

    public void CloseDoorB()
    {
        StartCoroutine(CloseDoorRoutine(DoorB, ColliderDoorB));
    }

    IEnumerator AnimateDoor(Transform door)
    {
        Debug.Log("<b>AnimateDoor </b>" + door.name);

        // The door opens to -50 degrees about local y, holds for two seconds, swings back, and
        // then re-enables both door colliders.
        Vector3 startAngle = new Vector3(0, 0, 0);
        Vector3 targetAngle = new Vector3(0, -50f, 0);

        float progress = 0;
        while (progress < 1)
        {
            door.localEulerAngles = Vector3.Lerp(startAngle, targetAngle, progress);
            // At DoorAnimSpeed 0.5, each swing takes two seconds.
            progress += Time.deltaTime *DoorAnimSpeed;
            yield return null;
        }
        door.localEulerAngles = targetAngle;
        yield return new WaitForSeconds(2f);
        progress = 0;
        while (progress < 1)
        {
            door.localEulerAngles = Vector3.Lerp(targetAngle, startAngle, progress);
            progress += Time.deltaTime * DoorAnimSpeed;
            yield return null;
        }
        door.localEulerAngles = startAngle;

        ColliderDoorA.enabled = true;
        ColliderDoorB.enabled = true;
    }

    IEnumerator UseToiletRoutine(Transform nextPlayerPosition)
    {
        Debug.Log("<b>UseToiletRoutine</b>");

        PromptHandler.UpdatePromptColors(InversedCameraView.enabled);

        if (ToiletFlushSound != null) ToiletFlushSound.PlayDelayed(ToiletFlushSoundDelay);
        yield return new WaitForSeconds(1.5f);

        // The horizontal offset that root motion gave the animator is moved onto the player root,
        // so after the animator position is reset the character stays where the animation left it.
        PlayerBehaviour.PlayerBehaviourInstance.transform.position += 
            new Vector3(PlayerBehaviour.PlayerBehaviourInstance.Anim.transform.localPosition.x, 0, PlayerBehaviour.PlayerBehaviourInstance.Anim.transform.localPosition.z);
        PlayerBehaviour.PlayerBehaviourInstance.Anim.transform.localPosition = OriginalPos;
        PlayerBehaviour.PlayerBehaviourInstance.Anim.applyRootMotion = false;

        yield return StartCoroutine(RotateCamera());
        yield return new WaitForSeconds(1.5f);
        // Follow is restored from LookAt only when the normal view is the active one.
        if (NormalCameraView.enabled)
        {
            ToiletCamera.m_Follow = ToiletCamera.m_LookAt;
        }
        ToiletCamera.enabled = false;

        MovePlayer.TargetPosition = nextPlayerPosition;
        // The player leaves through the opposite door: entry by A opens B and uses MoveInverted.
        // Any other value, including Invalid after a plain UseToilet, opens A and uses Move.
        if (UsedDoor == UsedToiletDoor.A)
        {
            StartCoroutine(OpenDoorRoutine(DoorB, ColliderDoorB));
            yield return new WaitForSeconds(1f);
            MovePlayer.MoveInverted();
        }
        else
        {
            StartCoroutine(OpenDoorRoutine(DoorA, ColliderDoorA));
            yield return new WaitForSeconds(1f);
            MovePlayer.Move();
        }

        // Inputs and effects are re-enabled 3.5 s after the move call, ending the lock set by the
        // door routines.
        yield return new WaitForSeconds(3.5f);

        InputManager.DeactivateEffects = false;
        InputManager.DeactiveInputs = false;
    }

    IEnumerator OpenDoorRoutine(Transform door, Collider doorCollider)
    {
        // The collider is disabled before the swing so the doorway is not blocked while it opens.
        doorCollider.enabled = false;

        Vector3 startAngle = new Vector3(0, 0, 0);
        Vector3 targetAngle = new Vector3(0, -90f, 0);

        float progress = 0;
        while (progress < 1)
        {
            door.localEulerAngles = Vector3.Lerp(startAngle, targetAngle, progress);
            progress += Time.deltaTime * DoorAnimSpeed;
            yield return null;
        }
        door.localEulerAngles = targetAngle;
    }

    IEnumerator CloseDoorRoutine(Transform door, Collider doorCollider)
    {
        Vector3 startAngle = new Vector3(0, 0, 0);
        Vector3 targetAngle = new Vector3(0, -90f, 0);

        float progress = 0;
        while (progress < 1)
        {
            door.localEulerAngles = Vector3.Lerp(targetAngle, startAngle, progress);
            // Closing runs at twice DoorAnimSpeed, e.g. one second at 0.5, and always sweeps from
            // -90 to 0 whatever the door's current angle; the collider returns only once the door
            // is closed.
            progress += Time.deltaTime * (DoorAnimSpeed * 2);
            yield return null;
        }
        door.localEulerAngles = startAngle;

        doorCollider.enabled = true;
    }

    public void ActivateLastActiveCamera()
    {
        // Falls back to the normal view when no door has been used yet.
        if (LastActiveCamera == null)
        {
            LastActiveCamera = NormalCameraView;
        }
        LastActiveCamera.enabled = true;
    }
}
