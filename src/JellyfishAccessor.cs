using UnityEngine;

public class JellyfishAccessor : MonoBehaviour
{

    public GameObject ColliderToToggle;
    public GameObject CameraClampToToggle;

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    /// <summary>
    /// Entering disables both objects, but leaving turns back on only the collider; the camera
    /// clamp stays off.
    /// </summary>
    public void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.tag == "Player")
        {
            ColliderToToggle.SetActive(false);
            CameraClampToToggle.SetActive(false);
        }
    }

    public void OnTriggerExit(Collider other)
    {
        if (other.gameObject.tag == "Player")
        {
            ColliderToToggle.SetActive(true);
        }
    }

    

}
