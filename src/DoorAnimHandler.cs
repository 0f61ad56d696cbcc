/*
 * Toggles a door between open and closed through an Animator and tracks which of the two it is in.
 * Interact is the entry point. It can start PlayAnim, which plays a sound and a named clip and
 * then flips the tracked state. It can also write the configured Animator parameters, choosing the
 * close list or the open list from the state captured before the coroutine ran. Animation events
 * can set the state directly through the two callbacks. Awake seeds the state from startState.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class DoorAnimHandler : MonoBehaviour {
	public Animator doorAnimator;
	public bool playInstant;
	public bool butWaitForOtherAnimToFinish;
	/// <summary>
	/// If this stays Invalid, the parameter path applies neither list and never flips the state.
	/// The clip path treats Invalid like Close: it plays the open clip and moves to Open.
	/// </summary>
	public DoorState startState = DoorState.Invalid;
	DoorState currentState = DoorState.Invalid;

	public string openClipName;
	public string closeClipName;

	public bool setParameterState;
	public List<AnimatorParameter> openParameter = new List<AnimatorParameter>();
	public List<AnimatorParameter> closeParameter = new List<AnimatorParameter>();

	public AudioTriggerSystem DoorOpenSound;
	public AudioTriggerSystem DoorCloseSound;

	//For external scripts to use
	public DoorState CurrentState { get { return currentState; } }
	private void Awake()
	{
		currentState = startState;
	}

	public void Interact()
	{
		// Captured first because, without the wait option, PlayAnim has no yield and finishes
		// inside StartCoroutine, flipping currentState. The parameter path must still pick its
		// list from the pre-flip value.
		DoorState stateBefore = currentState;
		if (playInstant)
			StartCoroutine(PlayAnim());

		if (setParameterState)
		{
			if (stateBefore == DoorState.Open)
			{
				for (int i = 0; i < closeParameter.Count; i++)
				{
					switch (closeParameter[i].parameterType)
					{
						case ParameterType.Bool:
							doorAnimator.SetBool(closeParameter[i].parameterName, closeParameter[i].parameterBoolState);
							break;

						case ParameterType.Int:
							doorAnimator.SetInteger(closeParameter[i].parameterName, closeParameter[i].parameterIntValue);
							break;

						case ParameterType.Float:
							doorAnimator.SetFloat(closeParameter[i].parameterName, closeParameter[i].parameterFloatValue);
							break;

						case ParameterType.Trigger:
							doorAnimator.SetTrigger(closeParameter[i].parameterName);
							break;
					}
				}
			}
			else
			{
				if (stateBefore == DoorState.Close)
				{
					for (int i = 0; i < openParameter.Count; i++)
					{
						switch (openParameter[i].parameterType)
						{
							case ParameterType.Bool:
								doorAnimator.SetBool(openParameter[i].parameterName, openParameter[i].parameterBoolState);
								break;

							case ParameterType.Int:
								doorAnimator.SetInteger(openParameter[i].parameterName, openParameter[i].parameterIntValue);
								break;

							case ParameterType.Float:
								doorAnimator.SetFloat(openParameter[i].parameterName, openParameter[i].parameterFloatValue);
								break;

							case ParameterType.Trigger:
								doorAnimator.SetTrigger(openParameter[i].parameterName);
								break;
						}
					}
				}
			}

			// The flip happens here only when the clip path is off, because PlayAnim flips the
			// state itself. Invalid is left as is.
			if (!playInstant && currentState != DoorState.Invalid)
				currentState = currentState == DoorState.Open ? DoorState.Close : DoorState.Open;
		}
	}

	IEnumerator PlayAnim()
	{
		if (butWaitForOtherAnimToFinish)
		{
			// normalizedTime on layer 0 reaches 1 after one full pass of the current state, so
			// this waits for that pass to finish.
			while (doorAnimator.GetCurrentAnimatorStateInfo(0).normalizedTime < 1)
				yield return null;

			// The state is read after the wait, so an animation callback fired meanwhile decides
			// which sound and clip are used.
			if (currentState == DoorState.Open)
				DoorCloseSound.Play();
			else
				DoorOpenSound.Play();

			doorAnimator.Play(currentState == DoorState.Open ? closeClipName : openClipName);

			// State flips only after the wait; when the parameter path also runs in the same
			// Interact it leaves the flip to this coroutine.
			currentState = currentState == DoorState.Open ? DoorState.Close : DoorState.Open;
		}
		else
		{
			// Same steps as above with no yield, so they run during the StartCoroutine call
			// itself.
			if (currentState == DoorState.Open)
				DoorCloseSound.Play();
			else
				DoorOpenSound.Play();

			doorAnimator.Play(currentState == DoorState.Open ? closeClipName : openClipName);

			currentState = currentState == DoorState.Open ? DoorState.Close : DoorState.Open;
		}

	}

	//For animation
	public void AnimationCallback_DoorOpen()
	{
		currentState = DoorState.Open;
	}

	public void AnimationCallback_DoorClose()
	{
		currentState = DoorState.Close;
	}
}

/// <summary>
/// One Animator parameter write. Only the value field that matches parameterType is used, and a
/// Trigger uses the name alone.
/// </summary>
[System.Serializable]
public class AnimatorParameter
{
	public string parameterName;
	public ParameterType parameterType;
	public bool parameterBoolState;
	public float parameterFloatValue;
	public int parameterIntValue;
}
