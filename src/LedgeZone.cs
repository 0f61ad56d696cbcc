/*
 * Climbs the player onto the platform this trigger belongs to, moving the character directly in
 * Update. Entry caches the player's components and picks a facing from the side the player came
 * from. On each stay, OnTriggerStay checks grab and space, fires the Ledge animation, computes the
 * top-of-platform FinalPosition from the box colliders, and sets Climb. Update holds the facing,
 * waits for the LedgeUP to MovingLocomotion transition, lerps the character across it, then
 * restores control and re-enables falling 0.3 seconds later.
 */
using UnityEngine;

public class LedgeZone : MonoBehaviour {
	public bool DisableAviableSpaceCalculation;
    private Vector3 FinalPosition;
    private Vector3 StartPosition;
    private Vector3 StartRotation;
    private Animator anim;
    private RaycastController raycastController;
    private LedgeClimb ledgeClimb;
    private Controller2D controller2D; 
    private GameObject character;
    private PlayerBehaviour playerBehaviour;
    private Transform model;
    [HideInInspector]
	public bool Climb;
	/// <summary>
	/// Set when the transition begins, so StartPosition is captured once per climb.
	/// </summary>
	private bool startmoving;
    // Use this for initialization
    void Start () {
        Climb = false;
        character = GameObject.Find("Player");
		controller2D = character.GetComponent<Controller2D>();
		playerBehaviour = character.GetComponent<PlayerBehaviour>();
		model = character.transform.GetChild(0);
		anim = model.GetComponent<Animator>();
		raycastController = character.GetComponent<RaycastController>();
		ledgeClimb = model.GetComponent<LedgeClimb>();
    }
    void OnTriggerEnter (Collider other) 
	{
		if (other.name == "Player")
		{
            character = other.gameObject;
            controller2D = character.GetComponent<Controller2D>();
            playerBehaviour = character.GetComponent<PlayerBehaviour>();
            model = character.transform.GetChild(0);
            anim = model.GetComponent<Animator>();
            raycastController = character.GetComponent<RaycastController>();
            ledgeClimb = model.GetComponent<LedgeClimb>();
			// Model x below this zone's, say 4 against 6, faces 90; otherwise it faces 270.
			if(model.position.x < transform.position.x) {
				StartRotation = new Vector3(0, 90, 0);
			}
			else {
				StartRotation = new Vector3(0, 270, 0);
			}
		}
	}
    void OnTriggerStay (Collider other) 
	{
		if(other.name == "Player") {
			// Climb blocks restarts while a climb is under way.
			if(ledgeClimb.LeftHandIK == true && Climb == false)
			{
                if (DisableAviableSpaceCalculation == false)
                {
                    if (raycastController.CeilingDistance() < 1.5f)
                    {
                        return;
                    }
                    // Requires 1 unit of free space ahead and 1.5 units to the ceiling.
                    if (CalculateAviableSpace() < 1f)
                    {
                        return;
                    }
                }
                // When grounded, the climb waits for LedgeUp input; when airborne, it starts at
                // once with the same steps.
                if (controller2D.collisions.below == true)
                {
                    if (InputManager.LedgeUp)
                    {
                        anim.SetBool("isJumping", false);
                        anim.SetTrigger("Ledge");
                        ledgeClimb.UseIK = true;
                        // GetComponentInParent checks this object before its parents, so this is
                        // its own Transform, and the BoxCollider is its own if it has one.
                        FinalPosition = this.gameObject.GetComponentInParent<Transform>().position;
                        // With platform width 4 and player width 0.5, the shift is 2 − 0.5 − 0.2 =
                        // 1.3, subtracted from x when the model faces 90 and added otherwise.
                        FinalPosition.x -= ((model.localEulerAngles.y != 90) ? -1 : 1) * 
                            (this.gameObject.GetComponentInParent<BoxCollider>().bounds.size.x / 2 - character.GetComponent<BoxCollider>().bounds.size.x - 0.2f);
						// Platform height 2 and player height 1.8 put the target 1 + 0.2 + 0.9 =
						// 2.1 above the centre.
						FinalPosition.y += this.gameObject.GetComponentInParent<BoxCollider>().bounds.size.y / 2+ 0.2f + character.GetComponent<BoxCollider>().bounds.size.y / 2;//player to platfomr position
						FinalPosition.z = character.transform.position.z;
						controller2D.DisableMovements = true;
						playerBehaviour.DisableMovements = true;
						playerBehaviour.AbleToFall = false;
						anim.SetFloat("isMoving", 0f);
						Climb = true;
					}

				}
				else
				{
                    anim.SetBool("isJumping", false);
                    anim.SetTrigger("Ledge");
                    ledgeClimb.UseIK = true;
                    FinalPosition = this.gameObject.GetComponentInParent<Transform>().position;
                    FinalPosition.x -= ((model.localEulerAngles.y != 90) ? -1 : 1) *
                        (this.gameObject.GetComponentInParent<BoxCollider>().bounds.size.x / 2 - character.GetComponent<BoxCollider>().bounds.size.x - 0.2f);
					FinalPosition.y += this.gameObject.GetComponentInParent<BoxCollider>().bounds.size.y / 2+ 0.2f + character.GetComponent<BoxCollider>().bounds.size.y / 2; //player to platfomr position
					FinalPosition.z = character.transform.position.z;
					controller2D.DisableMovements = true;
					playerBehaviour.DisableMovements = true;
					playerBehaviour.AbleToFall = false;
					anim.SetFloat("isMoving", 0f);
					Climb = true;
				}
			}

		}
	}
	// Update is called once per frame
	void Update () {
		if(Climb == true)
		{
			// The facing is reapplied each frame for the whole climb.
			model.eulerAngles = StartRotation;
			if(startmoving == false) {
                // The state and transition names must match the animator controller.
                if (anim.GetAnimatorTransitionInfo(0).IsName("LedgeUP -> MovingLocomotion"))
                {
					StartPosition = character.transform.position;
					startmoving = true;
                }
			}
            if (startmoving == true) {
                // The lerp uses the transition's normalized time, and 1 once the transition ends,
                // which lands exactly on FinalPosition so the check below passes.
                character.transform.position = Vector3.Lerp(StartPosition, FinalPosition, (anim.GetAnimatorTransitionInfo(0).IsName("LedgeUP -> MovingLocomotion")) ? anim.GetAnimatorTransitionInfo(0).normalizedTime : 1);
				if(character.transform.position == FinalPosition)
				{
					anim.SetFloat("isMoving", 0f);
					anim.SetBool("isJumping", false);
                    ledgeClimb.UseIK = false;
					controller2D.DisableMovements = false;
					playerBehaviour.DisableMovements = false;
					Climb = false;
					startmoving = false;
                    // Falling returns 0.3 seconds after control does.
                    Invoke("SetFallingState", 0.3f);
                }
			}
		}
	}
    public void SetFallingState() {
        playerBehaviour.AbleToFall = true;
    }
    private float CalculateAviableSpace()
    {
        RaycastHit m_Hit;
        // Raised by the box collider's local size rather than its scaled bounds, then cast up to 8
        // units along the model's facing on the default raycast layers; no hit gives 9, which
        // passes the check.
        var forward = character.transform.position;
        forward.y += character.GetComponent<BoxCollider>().size.y;
        if (Physics.Raycast(forward, model.forward, out m_Hit, 8) == true)
        {
            Debug.DrawLine(forward, m_Hit.point, Color.green);
            return Vector3.Distance(forward, m_Hit.point);
        }
        return 9;
    }
}
