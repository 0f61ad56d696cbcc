using UnityEngine;

/// <summary>
/// Each mode runs every frame. X, Y and Z copy one target axis; the Revers modes leave the position
/// unchanged.
/// </summary>
public class CameraController : MonoBehaviour
{
    [Header("Camera Target and follow mode")]
    public Transform Target;
    public enum _Follow { X, Y, Z, ReversX, ReversY, ReversZ, Player, FOV, Rotation };
    public CameraController._Follow Follow = CameraController._Follow.Z; //Change follow mode

    [Header("Field of view settings")]
    public enum _FOVAxis { X, Y, Z, Distance, ReversX, ReversY, ReversZ, ReversDistance };
    public CameraController._FOVAxis Axis = CameraController._FOVAxis.Z; //Chage axis type
    public float zoomSpeed = 0.5f; //Changes the speed of the field of view
    public float minFOV = 20.0f; //Sets a minimum field of view
    public float maxFOV = 100.0f; //Sets a maximum field of view


    private Vector3 NewPosition; //A new position for the camera in V3 with altered x or z values
    private Vector3 TargetStartingPos; //The targets starting position
    private float NewFOV; //The caculated new field of view

    private void Update()
    {


        NewPosition = gameObject.transform.position; //Sets the new position to be the camera position

        if (Follow == _Follow.X)
        {
            NewPosition.x = Target.position.x; //Changes the new positon x to the target x
        }
        if (Follow == _Follow.Y)
        {
            NewPosition.y = Target.position.y; //Changes the new positon y to the target y
        }
        if (Follow == _Follow.Z)
        {
            NewPosition.z = Target.position.z; //Changes the new positon z to the target z
        }

        //Use cameras to follow the player
        if (Follow == _Follow.Player)
        {
            gameObject.transform.LookAt(Target.transform); //The camera will look at the targets position
        }
        else if (Follow == _Follow.FOV)
        {
            FieldOfWiew(); //Field of view function
        }
        else if (Follow == _Follow.Rotation)
        {
            // The camera copies the target's rotation every frame.
            gameObject.transform.rotation = Target.rotation;
        }
        else
        {
            gameObject.transform.position = NewPosition; //Positions the camera to the new position
        }
    }

    /// <summary>
    /// The start position is recaptured on each enable, and axis zoom is measured from it.
    /// </summary>
    private void OnEnable()
    {
        TargetStartingPos = Target.position; //Sets the targets position
    }

    private void FieldOfWiew()
    {
        switch (Axis)
        {
            case _FOVAxis.X:
                // Example: minFOV 20, zoomSpeed 0.5, target moved -10 on x gives 20 + 5 = 25.
                // Moving in +x drops below minFOV and is clamped.
                NewFOV = minFOV + (Target.position.x - TargetStartingPos.x) * -zoomSpeed;
                break;

            case _FOVAxis.Y:
                NewFOV = minFOV + (Target.position.y - TargetStartingPos.y) * -zoomSpeed;
                break;

            case _FOVAxis.Z:
                NewFOV = minFOV + (Target.position.z - TargetStartingPos.z) * -zoomSpeed;
                break;

            case _FOVAxis.ReversX:
                // Example: maxFOV 100, zoomSpeed 0.5, target moved -10 gives 95. Moving +10 gives
                // 105, which is clamped to 100.
                NewFOV = maxFOV - (Target.position.x - TargetStartingPos.x) * -zoomSpeed;
                break;

            case _FOVAxis.ReversY:
                NewFOV = maxFOV - (Target.position.y - TargetStartingPos.y) * -zoomSpeed;
                break;

            case _FOVAxis.ReversZ:
                NewFOV = maxFOV - (Target.position.z - TargetStartingPos.z) * -zoomSpeed;
                break;

            case _FOVAxis.Distance:
                // Example: distance 30 with minFOV 20 and zoomSpeed 0.5 gives 35.
                NewFOV = minFOV + Vector3.Distance(Target.position, gameObject.transform.position) * zoomSpeed;
                Debug.Log(NewFOV);
                break;

            case _FOVAxis.ReversDistance:
                NewFOV = maxFOV - (Vector3.Distance(Target.position, gameObject.transform.position) * zoomSpeed);
                break;
        }

        // The result always lands in minFOV..maxFOV. If minFOV exceeds maxFOV, a value below
        // minFOV still gets minFOV.
        if (NewFOV < minFOV) //If the new field of view is less than the minFOV
        {
            gameObject.GetComponent<Camera>().fieldOfView = minFOV; //Set the cameras field of view to the minWOV
        }
        else if (NewFOV > maxFOV) //If the new field of viiew is greater than the maxFOV
        {
            gameObject.GetComponent<Camera>().fieldOfView = maxFOV;
        }
        else //If not greater than or less than the fov is the new fov
        {
            gameObject.GetComponent<Camera>().fieldOfView = NewFOV;
        }
    }
}
