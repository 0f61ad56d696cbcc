/*
 * Declares the StepsTypes surface kinds; Start and Update are empty.
 */
using UnityEngine;

public class StepsTrigger : MonoBehaviour {

    public enum StepsTypes
    {
        Tile, Water, Soil, WetTile, Wood
    }

	void Start () {
		
	}
	
	void Update () {
		
	}
}
