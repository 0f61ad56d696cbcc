using UnityEngine;

/// <summary>
/// Carries one passenger along with this object while the parent is tagged "Player". It also slows
/// PushableObjectToSlowDown while a passenger is aboard.
/// </summary>
public class Passenger : MonoBehaviour 
{
    public string[] PassengerNames;
    GameObject m_Passenger;
    Rigidbody m_Rigidbody;
    Vector3 m_CurrentPosition;
    Vector3 m_LastPosition;
    Vector3 m_MoveVector;
    Vector3 m_NoMovingPosition;
    Vector3 m_StartingPosition;
    RigidbodyConstraints m_MyRigidbodyConstraints;
    public PushableObject PushableObjectToSlowDown;


    void Start() 
    {
        m_StartingPosition = transform.position;
    }

    void OnEnable()
    {
        // 1.2 is the normal push speed. OnTriggerEnter lowers it to 0.5 while a passenger is
        // inside.
        PushableObjectToSlowDown.PushSpeed = 1.2f;
        // Get our rigidbody
        m_Rigidbody = GetComponent<Rigidbody>();
        // If we don't have one -> add one and set the right constraits
        if(m_Rigidbody == null)
        {
            m_Rigidbody = gameObject.AddComponent(typeof(Rigidbody)) as Rigidbody;
            // On the first enable these are default constraints. After that they are the ones
            // saved before OnTriggerEnter destroyed the rigidbody.
            m_Rigidbody.constraints = m_MyRigidbodyConstraints;
        }
        // Save our constraints in case we don't have a rb yet
        else
            m_MyRigidbodyConstraints = m_Rigidbody.constraints;
    }

    void OnDisable()
    {
        PushableObjectToSlowDown.PushSpeed = 1.2f;
        // Start runs only once, so this always returns to the first activation position.
        transform.position = m_StartingPosition;
    }

    void FixedUpdate()
    {
        // Save our current position
        m_CurrentPosition = transform.position;

        // If we have a passenger set and our parent object is being moved by the player
        if(m_Passenger != null && (transform.parent).tag == "Player")
        {
            // Calculate how far the player moved from the last frame, then move our passenger in the same direction
            m_MoveVector = m_CurrentPosition - m_LastPosition;
            // Example: if this object moved from x 2.0 to 2.1 since the last step, the passenger
            // shifts 0.1 on x.
            m_Passenger.transform.position += m_MoveVector;
            m_NoMovingPosition = m_Passenger.transform.position;
        }

        // Save our last position
        m_LastPosition = m_CurrentPosition;
    }

    void OnTriggerEnter (Collider other)
    {
        // If one of our passengers enter within the trigger
        if(System.Array.Exists(PassengerNames, pas => pas == other.name))
        {
            PushableObjectToSlowDown.PushSpeed = 0.5f;
            // disable gravity for pushable floor, might not be necessary after new physics change?
            Destroy(gameObject.GetComponent<Rigidbody>());
            // Save the gameobject
            m_Passenger = other.gameObject;
            // Save a default value in case the player collides with the passenger without moving (prevent the passenger from jumping to 0,0,0)
            m_NoMovingPosition = m_Passenger.transform.position;
        }
    }

    void OnTriggerExit (Collider other)
    {
        // If one of our passengers exit the trigger
        if(m_Passenger != null && other.name == m_Passenger.name)
        {
            PushableObjectToSlowDown.PushSpeed = 1.2f;
            // We set our variable to null to stop moving the passenger with the player
            m_Passenger = null;
        }
    }
       
    public bool V3Equal(Vector3 a, Vector3 b){
        // 0.0001 is a squared distance, so points count as equal when they are under 0.01 units
        // apart.
        return Vector3.SqrMagnitude(a - b) < 0.0001; // or some other number you deem appropriate
    }
}
