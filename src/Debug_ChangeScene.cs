/*
 * A keyboard debug light tool that removes itself in Start unless use is set. Holding Ctrl, Alt
 * and D turns debug mode on for the rest of the component's life. After that, Ctrl+L spawns a
 * directional light, Ctrl+C+L destroys it, and keypad plus or minus changes its intensity by 0.5
 * per press.
 */
using UnityEngine;

public class Debug_ChangeScene : MonoBehaviour
{
	public bool use;
	bool debugActive;
	Light debugDirectLight;

	// Use this for initialization
	void Start ()
	{
		if (use == false)
		{
			// Destroys only this component, not its GameObject.
			Destroy (this);
		}
	}

	// Update is called once per frame
	void Update ()
	{
		if (Input.GetKey (KeyCode.LeftControl) && Input.GetKey (KeyCode.D) && Input.GetKey (KeyCode.LeftAlt) && debugActive == false)
		{
			Debug.Log ("Activate debug");
			debugActive = true;
		}

		if (debugActive == true)
		{
			if (debugDirectLight == null && Input.GetKey (KeyCode.LeftControl) && Input.GetKey(KeyCode.L))
			{
				CreateDebugLight ();
			}

			if (debugDirectLight != null && Input.GetKey (KeyCode.LeftControl) && Input.GetKey (KeyCode.C) && Input.GetKey (KeyCode.L))
			{
				Destroy (debugDirectLight.gameObject);
			}

			if (debugDirectLight != null && Input.GetKeyDown (KeyCode.KeypadPlus))
			{
				debugDirectLight.intensity += 0.5f;
			}
			if (debugDirectLight != null && Input.GetKeyDown (KeyCode.KeypadMinus))
			{
				debugDirectLight.intensity -= 0.5f;
			}
		}
	}

	void CreateDebugLight()
	{
		// The light is created on a new, unparented GameObject at intensity 1.
		debugDirectLight = new GameObject ("DebugDirectLight").AddComponent<Light> ();
		debugDirectLight.type = LightType.Directional;
		debugDirectLight.intensity = 1f;
	}
}
