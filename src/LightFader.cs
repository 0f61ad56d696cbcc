/*
 * Crossfades lights by the player's horizontal position inside a zone. Start stores each light's
 * intensity and sets the opening state from firstLight. While the player stays in the trigger, the
 * left and single lights fade toward zero and the right light rises as the player nears the zone's
 * right edge.
 */
using UnityEngine;

public class LightFader : MonoBehaviour {

	public Direction firstLight;
	public Light targetSingleLight;
	public Light lightLeft;
	public Light lightRight;
	public BoxCollider zone;

	private float lightLeftIntensity;
	private float lightRightIntensity;
	private float targetSingleLightIntensity;
	private Vector3 zoneCenter;
	private Vector3 zoneSize;

	void Start () {
		if(lightLeft != null) {
			lightLeftIntensity = lightLeft.intensity;
		}
		if(lightRight != null) {
			lightRightIntensity = lightRight.intensity;
		}
		if (targetSingleLight != null) {
			targetSingleLightIntensity = targetSingleLight.intensity;
		}

		// Start condition
		if(firstLight == Direction.Left) {
			if(lightRight != null) { 
				lightRight.intensity = 0;
			}
			if(targetSingleLight != null) {
				targetSingleLight.intensity = targetSingleLightIntensity;
			}
		}
		else 
		{
			if(lightLeft != null) {
				lightLeft.intensity = 0;
			}
			if (targetSingleLight != null) {
				targetSingleLight.intensity = 0;
			}
		}

	}

	private void OnTriggerStay(Collider other) {
		if(other.tag == "Player") {
			zoneCenter = this.transform.position;
			zoneSize = zone.size;

			float leftPosition = zoneCenter.x - (zoneSize.x * .5f);
			// Despite its name this holds the zone width. With center x 10 and width 4 the left
			// edge is 8; a player at x 9 gives yourPosition 1 and currentPosition 25, so the left
			// and single lights run at 75% and the right at 25%.
			float rightPosition = (zoneCenter.x + (zoneSize.x * .5f)) - leftPosition;
			float yourPosition = other.transform.position.x - leftPosition;

			float currentPosition = (yourPosition * 100f) / rightPosition;
			// Capped at 100, so a player past the right edge gets full right light.
			if(currentPosition > 100f) { 
				currentPosition = 100f;
			}
			float leftToGo = 100f - currentPosition;

			if(lightLeft != null) {
				lightLeft.intensity = (lightLeftIntensity * leftToGo) / 100f;
			}

			if(lightRight != null) {
				lightRight.intensity = (lightRightIntensity * currentPosition) / 100f;
			}

			if(targetSingleLight != null) {
				targetSingleLight.intensity = (targetSingleLightIntensity * leftToGo) / 100f;
			}
		}
	}
}
