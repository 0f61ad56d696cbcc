/*
 * Recolours groups of sprite prompts between two shared colours, depending on whether the view is
 * normal or inversed. Each PromptSetup caches the SpriteRenderers under its handler during a
 * delayed Initialize. UpdatePromptColors then gives each prompt ColorA or ColorB according to that
 * prompt's NormalView or InversedView setting.
 */
using System.Collections.Generic;
using UnityEngine;


[System.Serializable]
public class PromptSetup
{
	public ShowAndHide PromptHandler;
	public PromptColor NormalView;
	public PromptColor InversedView;

	/// <summary>
	/// Set by Init; SetPromptColor relies on it being filled first.
	/// </summary>
	private SpriteRenderer[] PromptRenderer;

	public void Init (SpriteRenderer[] promptRenderer)
	{
		PromptRenderer = promptRenderer;
	}

	public void SetPromptColor (Color newPromptColor)
	{
		for (int index = 0, count = PromptRenderer.Length; index < count; index++)
		{
			PromptRenderer[index].color = newPromptColor;
		}
	}
}


public class BlockWorldPromptColorHandler : MonoBehaviour
{


	public List<PromptSetup> Prompts;

	public Color ColorA;

	public Color ColorB;

	
	// Use this for initialization
	void Start ()
	{
		// Initialization is deferred by half a second, so colour updates requested before then
		// find the renderer arrays still unset.
		Invoke("Initialize", 0.5f);
	}


	private void Initialize ()
	{
		for (int index = 0, count = Prompts.Count; index < count; index++)
		{
			Prompts[index].Init(Prompts[index].PromptHandler.transform.GetComponentsInChildren<SpriteRenderer>());
		}
	}


	public void UpdatePromptColors (bool inversedView)
	{
		if (!inversedView)
		{
			UpdatePromptColorsNormal();
		}
		else
		{
			UpdatePromptColorsInversed();
		}
	}


	public void UpdatePromptColorsInversed ()
	{
		for (int index = 0, count = Prompts.Count; index < count; index++)
		{
			// Any InversedView value other than ColorB falls back to ColorA.
			Prompts[index].SetPromptColor(Prompts[index].InversedView == PromptColor.ColorB ? ColorB : ColorA);
		}
	}


	public void UpdatePromptColorsNormal ()
	{
		for (int index = 0, count = Prompts.Count; index < count; index++)
		{
			// Any NormalView value other than ColorA falls back to ColorB.
			Prompts[index].SetPromptColor(Prompts[index].NormalView == PromptColor.ColorA ? ColorA : ColorB);
		}
	}


}
