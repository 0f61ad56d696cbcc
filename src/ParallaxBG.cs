using UnityEngine;

/// <summary>
/// Enables a 2.5d parallax effect on the on object
/// </summary>
public class ParallaxBG : MonoBehaviour
{
    private float lastCameraX;
    private float currentCameraX;
    private Transform cam;
    [SerializeField]
    private float parallaxSpeed = 3;

    // Start is called before the first frame update
    void Start()
    {
        cam = Camera.main.transform;
        lastCameraX = cam.position.x;
        currentCameraX = lastCameraX;
    }

    // Update is called once per frame
    void Update()
    {
        currentCameraX = cam.position.x;
        float cameraDelataX = currentCameraX - lastCameraX;

        if(Mathf.Abs(cameraDelataX) > 0)
        {
            // The target is shifted opposite to the camera's movement.
            Vector3 newPosition = new Vector3(transform.position.x - cameraDelataX, transform.position.y, transform.position.z);

            // Each frame moves at most deltaTime * parallaxSpeed, for example 0.05 units at 60 fps
            // with speed 3. Any camera movement beyond that is dropped, not carried over.
            transform.position = Vector3.MoveTowards(transform.position, newPosition, Time.deltaTime * parallaxSpeed);

            lastCameraX = currentCameraX;
        }
    }
}
