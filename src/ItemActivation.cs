/*
 * Makes MyCollider's active state follow this component's enabled state.
 */
using UnityEngine;

public class ItemActivation : MonoBehaviour
{
	public GameObject MyCollider;

	void OnEnable()
	{
		MyCollider.SetActive(true);
	}

	void OnDisable()
	{
		MyCollider.SetActive(false);
	}
}
