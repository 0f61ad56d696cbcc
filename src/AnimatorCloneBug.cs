/*
 * Holds editor-mode settings for a search by tag, name or type, plus a selected index.
 */
using UnityEngine;

[ExecuteInEditMode]
public class AnimatorCloneBug : MonoBehaviour
{
	public enum ResearchType
	{
		Tag,
		Name,
		Type
	}

	public ResearchType Research;

	public string Name;

	public string Tag;

	public int Selected;

	public bool DestroySelected;

	private GameObject[] avatars;

	private GameObject[] Copies;
}
