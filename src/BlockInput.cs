/*
 * Blocks input or movement by holding a static InputManager flag on every frame of a coroutine.
 * The block lasts a set time or until RevertBlock is called. The Block overloads start that
 * coroutine. RevertBlock stops all of this component's coroutines and clears the flag that matches
 * blockType.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class BlockInput : MonoBehaviour
{


	public BlockType blockType = BlockType.Invalid;
	[Tooltip("If set to 0, it won't revert automatically.")]
	public float overTime;

	public UnityEvent OnBlock;

	private bool block;


	public void Block ()
	{
		Debug.Log("Block");

		block = true;
		// Each call starts another coroutine without stopping earlier ones; RevertBlock ends them
		// all at once.
		StartCoroutine(BlockInp(overTime));
	}


	public void Block (float forSeconds)
	{
		Debug.Log("Block");

		block = true;

		StartCoroutine(BlockInp(forSeconds));
	}


	public void RevertBlock ()
	{
		Debug.Log("Revert block");

		block = false;

		// Coroutines stop before the flag is cleared, so a running BlockInp cannot set it again on
		// its next frame.
		StopAllCoroutines();

		if (blockType == BlockType.Inputs)
		{
			InputManager.DeactiveInputs = false;
		}
		else if (blockType == BlockType.Movement)
		{
			InputManager.DisableMovements = false;
		}
	}


	private IEnumerator BlockInp (float forSeconds)
	{
		if (forSeconds > 0)
		{

			float timer = 0;
			while (timer < forSeconds)
			{
				// The flag is re-set each frame, so if other code clears it during the block it
				// returns on the next frame.
				if (blockType == BlockType.Inputs && !InputManager.DeactiveInputs)
				{
					InputManager.DeactiveInputs = true;
				}
				else if (blockType == BlockType.Movement && !InputManager.DisableMovements)
				{
					InputManager.DisableMovements = true;
				}

				timer += Time.deltaTime;

				yield return null;
			}

			RevertBlock();

		}
		else
		{

			// With a zero or negative duration the block holds until RevertBlock clears block or
			// stops this coroutine.
			while (block)
			{
				if (blockType == BlockType.Inputs && !InputManager.DeactiveInputs)
				{
					InputManager.DeactiveInputs = true;
				}
				else if (blockType == BlockType.Movement && !InputManager.DisableMovements)
				{
					InputManager.DisableMovements = true;
				}

				yield return null;
			}
		}
	}
}
