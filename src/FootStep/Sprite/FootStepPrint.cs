/*
 * Leaves fading sprite footprints under a walking character, driven by two animator float curves.
 * Update watches FootStepLeft for a rise through zero and FootStepRight for a fall through zero.
 * On each crossing, ShowFootStep places a pooled print at the matching foot. Prints move between
 * an inactive list and an active list: CreateFootStep fills the inactive one, ShowFootStep moves a
 * print to active and unparents it, and Update ages, fades and returns it to the inactive list.
 * Start prebuilds five prints.
 */
using System.Collections.Generic;
using UnityEngine;

namespace FootStep.Sprite
{
	public class FootStepPrint : MonoBehaviour
	{
		public bool CreateFootSteps = true;
		public bool Use3D;
		public UnityEngine.Sprite FootStepSprite;
		public float FootStepLiveTime = 1;
		public float FootStepFadeSpeed = 1;

		public Color FootStepColor = Color.white;

		[Header("Normal Madotsuki")]
		public Transform LeftFootPosition;
		public Transform RightFootPosition;
		[Header("Mafurako Madotsuki")]
		public Transform MafurakoLeftFootPosition;
		public Transform MafurakoRightFootPosition;
		/// <summary>
		/// When set, curves and yaw are read from the PlayerBehaviour singleton's animator instead
		/// of PlayerAnimator.
		/// </summary>
		public bool UsePlayerBehaviourAnimator;
		public Animator PlayerAnimator;
		public int SpriteRenderLayer;


		public LayerMask GroundColliderLayer;
		[Header("Offset setup")]
		public Vector3 PositionOffsetLeftFoot = new Vector3(0, 0, 0);
		public Vector3 PositionOffsetRightFoot = new Vector3(0, 0, 0);
		public Vector3 FixedRotation = new Vector3(0, 0, 0);

		public Vector3 RotationOffsetLeftFoot;
		public Vector3 RotationOffsetRightFoot;

		[SerializeField]
		[Range(0, 1)]
		private float WalkToRun = 0.5f;
		
		public bool FixRotationX;
		public bool FixRotationY;
		public bool FixRotationZ;

		/// <summary>
		/// A FootStep sits in one of these lists at a time: active prints are unparented in the
		/// world, inactive ones are disabled under this object or InactiveFootStepContainer.
		/// </summary>
		private List <FootStep> ActiveFootStepObjects = new List <FootStep>();
		private List <FootStep> InactiveFootStepObjects = new List <FootStep>();

		private float currentFrameFootstepLeft;
		private float currentFrameFootstepRight;
		private float lastFrameFootstepLeft;
		private float lastFrameFootstepRight;

		private int FootStepLeftLayerID;
		private int FootStepRightLayerID;

		private Transform InactiveFootStepContainer;

		public List <FootStep> FootSteps
		{
			get
			{
				return ActiveFootStepObjects;
			}
		}

		public void MakeFootSteps()
		{
			CreateFootSteps = true;
		}

		public void StopFootSteps()
		{
			CreateFootSteps = false;
		}

		/// <summary>
		/// Reuses the first pooled print, or builds one when the pool is empty, then places it in
		/// one of two modes: Use3D copies the foot transform, otherwise a ground raycast under this
		/// object places it.
		/// </summary>
		public void ShowFootStep(Transform footStepTransform, bool left)
		{
			FootStep footStep = null;

			if (InactiveFootStepObjects.Count> 0)
			{
				footStep = InactiveFootStepObjects[0];
			}
			else
			{
				footStep= CreateFootStep();
			}

			Transform footStepTr = footStep.FootStepRenderer.transform;

			if (Use3D)
			{
				footStep.FootStepRenderer.transform.position = footStepTransform.position + (left ? PositionOffsetLeftFoot : PositionOffsetRightFoot);
			}
		
			InactiveFootStepObjects.Remove(footStep);
			ActiveFootStepObjects.Add(footStep);
			footStep.FootStepRenderer.enabled = true;
			// Unparenting leaves the print fixed in the world as the character walks on.
			footStep.FootStepRenderer.transform.SetParent(null);

			if (Use3D)
			{
				// Faces the print toward a point one unit along the foot's up axis, then keeps
				// only that yaw and lays the sprite flat with x at 90.
				footStepTr.LookAt(footStepTransform.position + footStepTransform.up);
				footStepTr.localEulerAngles = new Vector3(90, footStepTr.localEulerAngles.y, 0);
			}

			if (!Use3D)
			{
				// Casts 3 units straight down from this object, not from the foot, and uses only
				// the first hit; with no hit, the print keeps whatever position and rotation it
				// already had.
				RaycastHit[] hits = Physics.RaycastAll(transform.position, Vector3.down, 3, GroundColliderLayer);

				if (hits.Length > 0)
				{
					footStepTr.position = hits[0].point + (left ? PositionOffsetLeftFoot : PositionOffsetRightFoot);
					// The sprite faces along the surface normal shifted by the per-foot rotation
					// offset, and its roll is then set to the PlayerBehaviour animator's yaw plus
					// 90.
					footStepTr.rotation = Quaternion.LookRotation(hits[0].normal + (left ? RotationOffsetLeftFoot : RotationOffsetRightFoot));
					footStepTr.localEulerAngles = new Vector3(footStepTr.localEulerAngles.x, footStepTr.localEulerAngles.y, PlayerBehaviour.PlayerBehaviourInstance.Anim.transform.localEulerAngles.y + 90);
					// If the yaw comes out as 180 or within 0.01 of 0 and the roll is 0, the
					// rotation is rebuilt with yaw 0 and roll equal to the selected animator's
					// yaw.
					if (footStepTr.localEulerAngles.y == 180 || (footStepTr.localEulerAngles.y > -0.01f && footStepTr.localEulerAngles.y < 0.01f))
					{
						if (footStepTr.localEulerAngles.z == 0)
						{
							Debug.Log("Flip step");
							footStepTr.localEulerAngles = new Vector3(footStepTr.localEulerAngles.x, 0, UsePlayerBehaviourAnimator ? PlayerBehaviour.PlayerBehaviourInstance.Anim.transform.localEulerAngles.y : PlayerAnimator.transform.localEulerAngles.y);
						}
					}
					Debug.DrawRay(footStepTr.position, hits[0].normal, Color.red, 10);
				}
			}

			// Each fixed axis takes its FixedRotation value, and unfixed axes are copied from the
			// foot transform's local angles; both replace what the modes above set.
			if (FixRotationX || FixRotationY || FixRotationZ)
			{
				footStepTr.localEulerAngles = new Vector3(FixRotationX ? FixedRotation.x : footStepTransform.localEulerAngles.x,
					FixRotationY ? FixedRotation.y : footStepTransform.localEulerAngles.y,
					FixRotationZ ? FixedRotation.z : footStepTransform.localEulerAngles.z);
			}
			

			// Left prints are mirrored by a negative x scale; Abs keeps the sign right no matter
			// which foot last used this pooled print.
			if (left)
			{
				footStepTr.localScale = new Vector3(-Mathf.Abs(footStepTr.localScale.x), footStepTr.localScale.y, footStepTr.localScale.z);
			}
			else
			{
				footStepTr.localScale = new Vector3(Mathf.Abs(footStepTr.localScale.x), footStepTr.localScale.y, footStepTr.localScale.z);
			}
		}

		private void Start()
		{
			FootStepLeftLayerID = Animator.StringToHash("FootStepLeft");
			FootStepRightLayerID = Animator.StringToHash("FootStepRight");

			GameObject footStepObjContainer = new GameObject("Inactive Footsteps");
			footStepObjContainer.transform.position = new Vector3(0, 0, 0);
			footStepObjContainer.transform.SetParent(transform);
			InactiveFootStepContainer = footStepObjContainer.transform;

			for (int i = 0; i < 5; i++)
			{
				FootStep fs = CreateFootStep();
			}
		}

		private void Update()
		{
			currentFrameFootstepLeft = UsePlayerBehaviourAnimator ? PlayerBehaviour.PlayerBehaviourInstance.Anim.GetFloat("FootStepLeft") : PlayerAnimator.GetFloat("FootStepLeft");

			// A left step fires only on the frame the curve goes from below zero to above it; a
			// value of exactly 0 on either frame does not count.
			if (currentFrameFootstepLeft > 0 && lastFrameFootstepLeft < 0 && CreateFootSteps)
			{
				ShowFootStep(LeftFootPosition.gameObject.activeInHierarchy ? LeftFootPosition : MafurakoLeftFootPosition, true);
			}

			lastFrameFootstepLeft = UsePlayerBehaviourAnimator ? PlayerBehaviour.PlayerBehaviourInstance.Anim.GetFloat("FootStepLeft") : PlayerAnimator.GetFloat("FootStepLeft");

			currentFrameFootstepRight = UsePlayerBehaviourAnimator ? PlayerBehaviour.PlayerBehaviourInstance.Anim.GetFloat("FootStepRight") : PlayerAnimator.GetFloat("FootStepRight");

			// The right foot uses the opposite crossing, from above zero to below it.
			if (currentFrameFootstepRight < 0 && lastFrameFootstepRight > 0 && CreateFootSteps)
			{
				ShowFootStep(RightFootPosition.gameObject.activeInHierarchy ? RightFootPosition : MafurakoRightFootPosition, false);
			}

			lastFrameFootstepRight = UsePlayerBehaviourAnimator ? PlayerBehaviour.PlayerBehaviourInstance.Anim.GetFloat("FootStepRight") : PlayerAnimator.GetFloat("FootStepRight");

			// Removing a print shrinks the list, so loopCount is lowered with it to keep the index
			// in range.
			int loopCount = ActiveFootStepObjects.Count;

			for (int i = 0; i < loopCount; i++)
			{
				ActiveFootStepObjects[i].UpdateLiveTime();

				if (ActiveFootStepObjects[i].LiveTimeCounter >= FootStepLiveTime)
				{
					Color tempColor = ActiveFootStepObjects[i].FootStepRenderer.color;

					if (tempColor.a > 0)
					{
						// Alpha drops by deltaTime each frame, so a print at full alpha fades out
						// in about one second once FootStepLiveTime has passed.
						tempColor.a -= Time.deltaTime;
						ActiveFootStepObjects[i].FootStepRenderer.color = tempColor;
					}
					else
					{
						FootStep newInactiveObject = ActiveFootStepObjects[i];
						newInactiveObject.LiveTimeCounter = 0;
						// Alpha and LiveTimeCounter are reset before pooling, so the next reuse
						// starts opaque and with a fresh age.
						tempColor.a = 1;
						newInactiveObject.FootStepRenderer.color = tempColor;
						newInactiveObject.FootStepRenderer.enabled = false;

						ActiveFootStepObjects.Remove(newInactiveObject);
						InactiveFootStepObjects.Add(newInactiveObject);
						newInactiveObject.FootStepRenderer.transform.SetParent(InactiveFootStepContainer);
						--loopCount;
					}
				}
			}
		}

		/// <summary>
		/// Builds a disabled SpriteRenderer print at 0.035 scale on SpriteRenderLayer and adds it
		/// straight to the inactive list, where ShowFootStep's Remove expects to find it.
		/// </summary>
		private FootStep CreateFootStep()
		{
			GameObject footStepObj = new GameObject("FootStepObj");
			footStepObj.transform.localScale = new Vector3(0.035f, 0.035f, 1);
			footStepObj.transform.SetParent(transform);
			footStepObj.layer = SpriteRenderLayer;

			SpriteRenderer renderer = footStepObj.AddComponent <SpriteRenderer>();

			renderer.sprite = FootStepSprite;
			renderer.color = FootStepColor;
		
			FootStep retFootStep = new FootStep();
			retFootStep.FootStepRenderer = renderer;
			renderer.enabled = false;
			InactiveFootStepObjects.Add(retFootStep);

			return retFootStep;
		}
	}

	/// <summary>
	/// Pairs a print's renderer with its age in seconds, which UpdateLiveTime advances each frame
	/// the print is active.
	/// </summary>
	public class FootStep
	{
		public float LiveTimeCounter;
		public SpriteRenderer FootStepRenderer;

		public FootStep()
		{

		}

		public void StartLiveTime()
		{
			LiveTimeCounter = 0;
		}

		public void UpdateLiveTime()
		{
			LiveTimeCounter += Time.deltaTime;
		}
	}
}
