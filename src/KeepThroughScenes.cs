/*
 * Keeps its GameObject alive across scene loads by calling DontDestroyOnLoad in Awake.
 */
using UnityEngine;

public class KeepThroughScenes : MonoBehaviour
{
	private void Awake()
	{
		Object.DontDestroyOnLoad(base.gameObject);
	}
}
