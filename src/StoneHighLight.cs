/*
 * Brightens a stone's emissive colour as the player nears it along the x axis. Each frame it
 * writes the colour to the renderer's material and refreshes its global illumination.
 */
using UnityEngine;

public class StoneHighLight : MonoBehaviour {

	public Renderer stR;
	public Transform player;
	private Transform stoneTr;
	public Color emissiveColor;
	public float maxEmission = 1.5f;
	public float minEmission = 1f;
	public float interactDistance = 5f;

	// Use this for initialization
	void Start () {
		if(stR == null) {
			stR = GetComponent<Renderer>();
		}
		stoneTr = transform;
	}
	
	// Update is called once per frame
	void Update () {

		// Copying the stone's y and z makes the distance measure only the gap along x.
		Vector3 playerPos = new Vector3 (player.position.x, stoneTr.position.y, stoneTr.position.z);

		float distance = Vector3.Distance (playerPos, stoneTr.position);

		Debug.Log ("Distance: " + distance + " Stone: " + stoneTr.position + " v: " + playerPos);

		// With max 1.5 and interactDistance 5, a distance of 1 gives 1.3. Anything past 2.5 is
		// floored to minEmission.
		float emissionValue = maxEmission - (distance / interactDistance);
		emissionValue = emissionValue < minEmission ? minEmission : emissionValue;

		Debug.Log ("Emission value: " + emissionValue);
		Color finalColor = emissiveColor * emissionValue;

		stR.material.SetColor ("_EmissionColor", finalColor);
		stR.UpdateGIMaterials ();
	}

	void UpdateEmission(float emissionValue) {
		Debug.Log ("Set emission to " + emissionValue);
		DynamicGI.SetEmissive (stR, emissiveColor * emissionValue * 10);
	}
}
