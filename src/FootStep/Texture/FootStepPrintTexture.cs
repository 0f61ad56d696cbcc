/*
 * Pools footprints the same way as the sprite version, but each print is an instance of
 * FootStepPrefab. Fading lowers the first material's _Transparency float, and prints are hidden by
 * deactivating their GameObject. Update reads both curves from PlayerAnimator only and fires on
 * the same zero crossings. It passes the foot's world position and rotation to ShowFootStep.
 * Active prints age, fade after FootStepLiveTime and return to the inactive list under a
 * container.
 */
using System.Collections.Generic;
using UnityEngine;

namespace FootStep.Texture
{
	public class FootStepPrintTexture : MonoBehaviour
	{
		public GameObject FootStepPrefab;
		public Material FootStepMaterial;
		public Transform LeftFootPosition;
		public Transform RightFootPosition;
		public float FootStepLiveTime = 1;
		public float FootStepFadeSpeed = 1;

		public Animator PlayerAnimator;

		[Header("Offset setup")]
		public Vector3 PositionOffset = new Vector3(0, 0, 0);
		public Vector3 FixedRotation = new Vector3(0, 0, 0);
		[SerializeField]
		[Range(0, 1)]
		private float WalkToRun = 0.5f;

		public bool FixRotationX;
		public bool FixRotationY;
		public bool FixRotationZ;

		private List <FootStep> ActiveFootStepObjects = new List <FootStep>();
		private List <FootStep> InactiveFootStepObjects = new List <FootStep>();

		private float currentFrameFootstepLeft;
		private float currentFrameFootstepRight;
		private float lastFrameFootstepLeft;
		private float lastFrameFootstepRight;

		private int FootStepLeftLayerID;
		private int FootStepRightLayerID;

		private Transform InactiveFootStepContainer;

		/// <summary>
		/// Places the first pooled print, or a new one, at the given pose plus PositionOffset;
		/// there is no raycast or mirroring here.
		/// </summary>
		public void ShowFootStep(Vector3 footStepPosition, Quaternion footStepRotation)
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

			footStepTr.position = footStepPosition + PositionOffset;
			footStepTr.rotation = footStepRotation;
			// Unfixed axes keep the angles just copied from footStepRotation, so only the chosen
			// axes are overridden.
			if (FixRotationX || FixRotationY || FixRotationZ)
			{
				footStep.FootStepRenderer.transform.localEulerAngles = new Vector3(FixRotationX ? FixedRotation.x : footStepTr.localEulerAngles.x,
					FixRotationY ? FixedRotation.y : footStepTr.localEulerAngles.y,
					FixRotationZ ? FixedRotation.z : footStepTr.localEulerAngles.z);
			}
			InactiveFootStepObjects.Remove(footStep);
			ActiveFootStepObjects.Add(footStep);
			footStep.FootStepRenderer.gameObject.SetActive(true);
			// Detached from this object so the print stays where it was placed.
			footStep.FootStepRenderer.transform.SetParent(null);
			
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

			Debug.Log("FootStepLeftLayerID: " + FootStepLeftLayerID);
			Debug.Log("FootStepRightLayerID: " + FootStepRightLayerID);
		}

		private void Update()
		{
			///// LEFT FOOT /////

			currentFrameFootstepLeft = PlayerAnimator.GetFloat("FootStepLeft");

			if (currentFrameFootstepLeft > 0 && lastFrameFootstepLeft < 0)
			{
				ShowFootStep(LeftFootPosition.position, LeftFootPosition.rotation);
			}

			lastFrameFootstepLeft = PlayerAnimator.GetFloat("FootStepLeft");

			///// RIGHT FOOT /////

			currentFrameFootstepRight = PlayerAnimator.GetFloat("FootStepRight");

			if (currentFrameFootstepRight < 0 && lastFrameFootstepRight > 0)
			{
				ShowFootStep(RightFootPosition.position, RightFootPosition.rotation);
			}

			lastFrameFootstepRight = PlayerAnimator.GetFloat("FootStepRight");

			int loopCount = ActiveFootStepObjects.Count;

			for (int i = 0; i < loopCount; i++)
			{
				ActiveFootStepObjects[i].UpdateLiveTime();

				if (ActiveFootStepObjects[i].LiveTimeCounter >= FootStepLiveTime)
				{
					// Reading renderer.materials gives this print its own material instance, so
					// its _Transparency fade, which drops by deltaTime per frame until 0, affects
					// only this print.
					float transparencyTimer = ActiveFootStepObjects[i].FootStepRenderer.materials[0].GetFloat("_Transparency");

					if (transparencyTimer > 0)
					{
						transparencyTimer -= Time.deltaTime;
						ActiveFootStepObjects[i].FootStepRenderer.materials[0].SetFloat("_Transparency", transparencyTimer);
					}
					else
					{
						FootStep newInactiveObject = ActiveFootStepObjects[i];
						newInactiveObject.LiveTimeCounter = 0;
						// Reset to 1 before pooling so a reused print starts its next fade from 1.
						transparencyTimer = 1;
						newInactiveObject.FootStepRenderer.materials[0].SetFloat("_Transparency", transparencyTimer);
						newInactiveObject.FootStepRenderer.gameObject.SetActive(false);

						ActiveFootStepObjects.Remove(newInactiveObject);
						InactiveFootStepObjects.Add(newInactiveObject);
						newInactiveObject.FootStepRenderer.transform.SetParent(InactiveFootStepContainer);
						--loopCount;
					}
				}
			}
		}

		private FootStep CreateFootStep()
		{
			// Instantiates the prefab as a child of this object, optionally puts FootStepMaterial
			// in its first slot, and stores it deactivated in the inactive list.
			GameObject fs = Instantiate(FootStepPrefab);
			fs.transform.SetParent(transform);
			Renderer renderer = fs.GetComponent <Renderer>();

			if (FootStepMaterial != null)
			{
				// renderer.materials returns a copy of the array, so the edited array must be
				// assigned back for the swap to take effect.
				Material[] materials = renderer.materials;
				materials[0] = FootStepMaterial;
				renderer.materials = materials;
			}
		
			FootStep retFootStep = new FootStep();
			retFootStep.FootStepRenderer = renderer;
			fs.SetActive(false);
			InactiveFootStepObjects.Add(retFootStep);

			return retFootStep;
		}
	}

	public class FootStep
	{
		public float LiveTimeCounter;
		public Renderer FootStepRenderer;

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
