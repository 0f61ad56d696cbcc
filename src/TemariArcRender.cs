/*
 * Previews and performs a throw of a ball whose launch velocity comes from the right stick. While
 * the throw button is held, CalculateVariablesFromInputs turns the stick into a velocity and
 * angle, and RenderArc draws the predicted parabola with the LineRenderer. Releasing the button at
 * the end of the Temari animation launches the Start object with that same velocity. OnThrow then
 * blocks previews and throws until SetOnThrow(false) is called from outside.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(LineRenderer))]
public class TemariArcRender : MonoBehaviour
{
    
    /// <summary>
    /// Used only by the drawn arc. The launched Rigidbody falls under the physics gravity setting
    /// instead.
    /// </summary>
    public float TemariGravity = 20f;
    public float MaxVelocity = 15f;
    public float Dim = 2f;

    private LineRenderer TemariLine;
    private Animator anim;

    public Transform HandPosition;
    public Transform Start;
    public Transform StartThrow;
    private float ThrowAngle;
    private float Velocity;
    private int Resolution;
    private float RadianAngle;
    private bool lastTemariInput;
    private bool OnThrow;
    private bool UnderThrow;

    private float Initialx;
    private float Initialy;

    public float differenziale;

    private AudioManager audioManager;
    private PlayerBehaviour playerBehaviour;
    private Controller2D controller;


    void Awake()
    {
        
        OnThrow = false;
        lastTemariInput = false;
        TemariLine = GetComponent<LineRenderer>();
        playerBehaviour = FindObjectOfType<PlayerBehaviour>();
        controller = FindObjectOfType<Controller2D>();        
        anim = FindObjectOfType<LookAtIk>().GetComponent<Animator>();
        audioManager = FindObjectOfType<AudioManager>();

    }

    // Update is called once per frame
    void Update()
    {
        if (InputManager.Temari)
        {
            CalculateVariablesFromInputs();
        }

        // While the player object is inactive, the preview is cleared and no throw can start.
        if (!playerBehaviour.gameObject.activeSelf)
        {
            TemariLine.positionCount = 0;
        }
        else
        {
            // lastTemariInput is updated only inside ThrowTemari, which runs only under this
            // condition. So a release made while airborne is detected on the first grounded frame.
            if (!OnThrow && controller.collisions.below && !playerBehaviour.IsCrawl)
            {               

                if (InputManager.Temari)
                {
                    RenderArc();
                }

                ThrowTemari();
            }
        }

        

        if (!InputManager.Temari)
        {
            TemariLine.positionCount = 0;
        }
    }

    private void ThrowTemari()
    {       
        
        // A throw needs a release edge (held last frame, not held now) while animator layer 1 is
        // in the Temari state and more than 99% through it. Releasing earlier ends the preview
        // without a throw.
        if (InputManager.Temari != lastTemariInput)
        {
            
            if (anim.GetCurrentAnimatorStateInfo(1).IsName("Temari"))
            {
                if (anim.GetCurrentAnimatorStateInfo(1).normalizedTime > 0.99f && !InputManager.Temari)
                {
                    OnThrow = true;
                    playerBehaviour.TemariOn = false;
                    Start.SetParent(null, true);
                    Start.eulerAngles = Vector3.zero;
                    
                    Start.transform.position = new Vector3(StartThrow.position.x, StartThrow.position.y, 0f);

                    audioManager.Play("TemariThrow");
                    // Initialx and Initialy are passed by value, so later stick input cannot
                    // change this launch.
                    StartCoroutine(TemariPh(new Vector2(Initialx, Initialy), new Vector2(StartThrow.position.x, StartThrow.position.y)));

                    TemariLine.positionCount = 0;
                }
            }
        }

        lastTemariInput = InputManager.Temari;
    }


     /// <summary>
     /// Waits briefly, then repeats the rotation and position reset and makes the body dynamic.
     /// ForceMode.VelocityChange sets Vel as an instant velocity change, whatever the mass.
     /// TemariOn is set back to true 5 seconds later in every case.
     /// </summary>
     IEnumerator TemariPh(Vector2 Vel, Vector2 StTh)
    {
        yield return new WaitForSeconds(.01f);
        Start.eulerAngles = Vector3.zero;
        Start.transform.position = StTh;
        Start.gameObject.GetComponent<Rigidbody>().isKinematic = false;
        Start.gameObject.GetComponent<Rigidbody>().AddForce(Vel, ForceMode.VelocityChange);
        yield return new WaitForSeconds(5f);
        playerBehaviour.TemariOn = true;
    }

    public void SetOnThrow(bool condition)
    {
        playerBehaviour.TemariOn = true;
        OnThrow = condition;
    }
    public bool GetOnThrow()
    {
        return OnThrow;
    }

    /// <summary>
    /// Example: a stick at (0.5, -0.5) with MaxVelocity 15 gives Initialx 7.5, Initialy -7.5,
    /// UnderThrow true, an angle of -45 and Velocity ≈ 10.61.
    /// </summary>
    private void CalculateVariablesFromInputs()
    {
        Initialx = InputManager.RightX * MaxVelocity;
        Initialy = InputManager.RightY * MaxVelocity;

        transform.position = StartThrow.position;

        if (Initialx == 0)
        {
            if (Initialy < 0)
                ThrowAngle = -90;
            else
                ThrowAngle = 90;
        }
        else
        {
            if (Initialy < 0)
            {
                UnderThrow = true;
                
                ThrowAngle = Mathf.Atan2(Initialy, Initialx) * Mathf.Rad2Deg;
            }
            else
            {
                UnderThrow = false;
                



                ThrowAngle = Mathf.Atan2(Initialy, Initialx) * Mathf.Rad2Deg;
            }
        }

        // A centred stick falls back to a 45 degree throw with 0.71 × MaxVelocity on each axis
        // (Velocity ≈ 15.06 for 15). It goes right when the player's first child has y rotation
        // 90, otherwise left.
        if(Initialx == 0 && Initialy == 0)
        {
            UnderThrow = false;
            Initialx = 0.71f*MaxVelocity* (playerBehaviour.gameObject.transform.GetChild(0).eulerAngles.y == 90 ? 1 : -1);
            Initialy = 0.71f * MaxVelocity;
            ThrowAngle = Mathf.Atan2(Initialy, Initialx) * Mathf.Rad2Deg;
        }

        Velocity = Mathf.Sqrt(Initialx * Initialx + Initialy * Initialy);
        Resolution = 100;
    }

    private void RenderArc()
    {
        // A straight-up or straight-down throw has cos = 0, which would divide by zero below, so it
        // gets a fixed three-point line instead.
        if (ThrowAngle == 90 || ThrowAngle == -90)
        {
            TemariLine.positionCount = 3;

            Vector3[] Arr = new Vector3[3];

            Arr[0] = transform.position;
            Arr[1] = transform.position + Vector3.up * 4 * Mathf.Sign(ThrowAngle);
            Arr[2] = transform.position;
            TemariLine.SetPositions(Arr);
        }
        else
        {

            TemariLine.positionCount = Resolution + 1;
            TemariLine.SetPositions(CalculateArcArray());
        }

    }

    private Vector3[] CalculateArcArray()
    {
        Vector3[] arcArray = new Vector3[Resolution + 1];

        RadianAngle = ThrowAngle * Mathf.Deg2Rad;
        // Sign(1/Initialx) is the sign of Initialx, so the arc runs Velocity units sideways in the
        // throw direction.
        float maxDistance = Mathf.Sign(1/Initialx) * Velocity;

        for (int i = 0; i <= Resolution; i++)
        {
            float t = (float)i / (float)Resolution;
            arcArray[i] = CalculateArcPoints(t, maxDistance);
        }
        return arcArray;
    }

    /// <summary>
    /// Uses the projectile path y = x·tanθ − g·x²/(2v²cos²θ), offset from StartThrow. Example: the
    /// default 45 degree throw at v ≈ 15.06 with gravity 20 ends at x ≈ 15.06, y ≈ 15.06 − 20 =
    /// −4.94, since x² equals v² and cos² is 0.5.
    /// </summary>
    private Vector3 CalculateArcPoints(float t, float maxDistance)
    {
        float x;
        float y; 

        if (UnderThrow)
        {
             x = t * maxDistance;
             y = x * Mathf.Tan(RadianAngle) - (TemariGravity * x * x / (2 * Velocity * Velocity * Mathf.Cos(RadianAngle) * Mathf.Cos(RadianAngle)));
        }
        else
        {
             x = t * maxDistance;
             y = x * Mathf.Tan(RadianAngle) - (TemariGravity * x * x / (2 * Velocity * Velocity * Mathf.Cos(RadianAngle) * Mathf.Cos(RadianAngle)));
        }
        return new Vector3(transform.position.x + x, transform.position.y + y);
    }

    public void ResetLineRender()
    {
        TemariLine.positionCount = 0;
    }
}
