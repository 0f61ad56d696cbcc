/*
 * Handles the ball after launch. It either recalls the ball to the hand after a set time or, when
 * the ball hits a surface with enough room around it, teleports the player to just above that
 * point. Update reads TemariArcRender's OnThrow flag to tell whether the ball is in flight. Both
 * outcomes clear that flag through SetOnThrow(false) and deactivate the ball.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
public class TemariBehaviuor : MonoBehaviour
{    

    public GameObject TeleportEffect;
    public Transform HandPosition;
    public TemariArcRender Arc;
    /// <summary>
    /// Kept at the last time the ball was not in flight, so Time.time − LastTime gives the flight
    /// time.
    /// </summary>
    private float LastTime;
    

    public float TeleportDelay = 0.001f;
    public float TimeToDisappear = 2f;

    private Transform Player;
    private SphereCollider col;

    private Vector3 MoveParStart = Vector3.zero;
    private Vector3 MoveParEnd = Vector3.zero;

    private AudioManager audioManager;
  
    void Start()
    {
        col = GetComponent<SphereCollider>();
        Player = GameObject.FindGameObjectWithTag("Player").transform;
        audioManager = FindObjectOfType<AudioManager>();
    }

    // Update is called once per frame
    void Update()
    {       
        if (Arc.GetOnThrow())
        {                  
            // With TimeToDisappear at 2, the ball starts glowing 1 second into the flight and is
            // recalled at 2 seconds.
            if (Time.time - LastTime >= TimeToDisappear - 1f)
            {
                GetComponent<Renderer>().material.SetColor("_EmissionColor", Color.Lerp(GetComponent<Renderer>().material.GetColor("_EmissionColor"), Color.white * 100, 0.5f));
                transform.GetChild(0).GetComponent<Light>().intensity = Mathf.Lerp(transform.GetChild(0).GetComponent<Light>().intensity, 27, 0.05f);
            }

            if (Time.time - LastTime >= TimeToDisappear)
            {
                GetComponent<Rigidbody>().isKinematic = true;
                Arc.GetComponent<TemariArcRender>().SetOnThrow(false);
                transform.SetParent(HandPosition);                
                transform.localPosition = Vector3.zero;
                transform.localEulerAngles = Vector3.zero;
                GetComponent<Renderer>().material.SetColor("_EmissionColor", Color.black);
                gameObject.SetActive(false);
            }

        }
        else
        {
            transform.GetChild(0).GetComponent<Light>().intensity = 0;
            LastTime = Time.time;
        }
    }

    private void OnCollisionEnter(Collision collision)
    {
        audioManager.Play("TemariHit");
        // The hit sound plays on every contact. A teleport needs an object not tagged Player, more
        // than 0.5 of room on each side, a vertical gap over 2.3 and ceiling clearance over 0.2.
        // Example: ground 0.3 below and ceiling 2.2 above pass, since 2.5 > 2.3.
        if (collision.gameObject.tag != "Player" && LeftDistance() > 0.5f && RightDistance() > 0.5f && GroundDistance() + CeilingDistance() > 2.3f && CeilingDistance() > 0.2f)
        {
            GetComponent<Rigidbody>().isKinematic = true;
            Arc.GetComponent<TemariArcRender>().SetOnThrow(false);
            MoveParStart = Player.transform.position;

            // The destination is 1.2 units above the ball's position at contact, and MovePlayer
            // gets the same point.
            MoveParEnd = transform.position + Vector3.up * 1.2f;

            TeleportEffect.GetComponent<Teleport>().SetOn(MoveParStart, MoveParEnd);     


            StartCoroutine(MovePlayer(transform.position + Vector3.up * 1.2f));
        }
    }

    /// <summary>
    /// Waits TeleportDelay so the effect started by SetOn shows first, then moves the player and
    /// parks and hides the ball at the hand.
    /// </summary>
    IEnumerator MovePlayer(Vector3 pos)
    {
        yield return new WaitForSeconds(TeleportDelay);
        audioManager.Play("Teleport");
        Player.transform.position = pos;        
        this.transform.SetParent(HandPosition);
        this.transform.localPosition = Vector3.zero;

        GetComponent<Renderer>().material.SetColor("_EmissionColor", Color.black);
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Each deactivation, by timeout or by teleport, re-enables throwing on the player.
    /// </summary>
    private void OnDisable()
    {
        Player.GetComponent<PlayerBehaviour>().TemariOn = true; 
    }

    /// <summary>
    /// Returns 999 when nothing is hit, so an open side always passes the 0.5 check.
    /// </summary>
    public float LeftDistance()
    {
        RaycastHit Rhit;
        Vector3 RayCastBoxPoint = col.bounds.center;

        if(Physics.Raycast(RayCastBoxPoint, Vector3.left, out Rhit))
        {            
            Debug.DrawLine(RayCastBoxPoint, Rhit.point, Color.red);
            return Vector3.Distance(RayCastBoxPoint, Rhit.point);
        }
        return 999;
        

    }
    public float RightDistance()
    {
        RaycastHit Rhit;
        Vector3 RayCastBoxPoint = col.bounds.center;

        if (Physics.Raycast(RayCastBoxPoint, Vector3.right, out Rhit))
        {
            Debug.DrawLine(RayCastBoxPoint, Rhit.point, Color.green);
            return Vector3.Distance(RayCastBoxPoint, Rhit.point);
        }
        return 999;


    }
    /// <summary>
    /// Casts down from two points, 0.15 to each side of centre. Both rays must hit, but only the
    /// second ray's distance is returned, and -1 if either misses.
    /// </summary>
    public float GroundDistance()
    {
        RaycastHit Rhit;
        Vector3 RayCastBoxPoint = col.bounds.center;
        RayCastBoxPoint.y -= col.radius / 2;
        RayCastBoxPoint.x += 0.15f;

        if (Physics.Raycast(RayCastBoxPoint, Vector3.down, out Rhit))
        {
            Debug.DrawLine(RayCastBoxPoint, Rhit.point, Color.red);
            RayCastBoxPoint.x -= 0.3f;

            if (Physics.Raycast(RayCastBoxPoint, Vector3.down, out Rhit))
            {
                Debug.DrawLine(RayCastBoxPoint, Rhit.point, Color.red);
                return Vector3.Distance(RayCastBoxPoint, Rhit.point);
            }

            return -1;
        }
        return -1;


    }
    /// <summary>
    /// Uses the same two rays, pointed up. A miss returns 999, so open space above always passes
    /// both ceiling checks, even with ground at -1.
    /// </summary>
    public float CeilingDistance()
    {
        RaycastHit Rhit;
        Vector3 RayCastBoxPoint = col.bounds.center;
        RayCastBoxPoint.y += col.radius / 2;
        RayCastBoxPoint.x += 0.15f;

        if (Physics.Raycast(RayCastBoxPoint, Vector3.up, out Rhit))
        {
            Debug.DrawLine(RayCastBoxPoint, Rhit.point, Color.green);
            
            RayCastBoxPoint.x -= 0.3f;

            if (Physics.Raycast(RayCastBoxPoint, Vector3.up, out Rhit))
            {
                Debug.DrawLine(RayCastBoxPoint, Rhit.point, Color.green);
                return Vector3.Distance(RayCastBoxPoint, Rhit.point);

            }

            return 999;
        }
        return 999;


    }

}
