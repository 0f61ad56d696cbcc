/*
 * Changes one parameter on the player's Animator while the player is inside this trigger, and
 * remembers the previous value so it can be put back. OnTriggerEnter saves and overwrites the
 * parameter. OnTriggerExit restores it when resetOnExit is set, and Reset restores it at any time
 * through the player instance's Animator. The playerEntered flag keeps repeated enters from
 * overwriting the saved value before a restore.
 */
using UnityEngine;

public class AnimatorParameterManipulator : MonoBehaviour
{

	public string parameterName = string.Empty;
	public ParameterType parameterType = ParameterType.Invalid;

	public float targetParameterFloat;
	public int targetParameterInt;
	public bool targetParameterBool;

	public bool resetOnExit;

	/// <summary>
	/// Values saved on enter; only the one matching parameterType is meaningful.
	/// </summary>
	private float previousParameterFloat;
	private int previousParameterInt;
	private bool previousParameterBool;

	private Animator playerAnimator;

	private bool playerEntered;


	void OnTriggerEnter (Collider other)
	{

		// The flag stops a second enter from saving the already-changed value as the previous one,
		// which would make the later restore write the target value back.
		if (other.tag == "Player" && !playerEntered)
		{

			playerEntered = true;

			// Expects the Animator on the first child of the tagged player object; Reset reaches
			// it through PlayerBehaviour instead.
			playerAnimator = other.transform.GetChild(0).GetComponent<Animator>();

			switch (parameterType)
			{
				case ParameterType.Float :

					previousParameterFloat = playerAnimator.GetFloat(parameterName);
					playerAnimator.SetFloat(parameterName, targetParameterFloat);
					break;

				case ParameterType.Int :

					previousParameterInt = playerAnimator.GetInteger(parameterName);
					playerAnimator.SetInteger(parameterName, targetParameterInt);
					break;

				case ParameterType.Bool :

					previousParameterBool = playerAnimator.GetBool(parameterName);
					playerAnimator.SetBool(parameterName, targetParameterBool);
					break;

				// A trigger has no prior value to save; exit and Reset clear it with ResetTrigger.
				case ParameterType.Trigger :

					playerAnimator.SetTrigger(parameterName);
					break;

			}

		}
	}


	void OnTriggerExit (Collider other)
	{

		// Without resetOnExit the flag stays set, so the parameter changes only on the first entry
		// until Reset is called.
		if (resetOnExit && other.tag == "Player")
		{

			playerEntered = false;

			switch (parameterType)
			{
				case ParameterType.Float :

					playerAnimator.SetFloat(parameterName, previousParameterFloat);
					break;

				case ParameterType.Int :

					playerAnimator.SetInteger(parameterName, previousParameterInt);
					break;

				case ParameterType.Bool :

					playerAnimator.SetBool(parameterName, previousParameterBool);
					break;

				case ParameterType.Trigger :

					playerAnimator.ResetTrigger(parameterName);
					break;

			}

		}
	}


	public void Reset ()
	{
		// Writes back whatever the last enter saved. If no enter happened yet, the saved fields
		// still hold their defaults of 0, 0 or false.
		playerAnimator = PlayerBehaviour.PlayerBehaviourInstance.Anim;

		playerEntered = false;

		switch (parameterType)
		{
			case ParameterType.Float :

				playerAnimator.SetFloat(parameterName, previousParameterFloat);
				break;

			case ParameterType.Int :

				playerAnimator.SetInteger(parameterName, previousParameterInt);
				break;

			case ParameterType.Bool :

				playerAnimator.SetBool(parameterName, previousParameterBool);
				break;

			case ParameterType.Trigger :

				playerAnimator.ResetTrigger(parameterName);
				break;

		}
	}

}
