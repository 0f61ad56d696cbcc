/*
 * Serializable name and float pair, editable in the Inspector.
 */
using UnityEngine;

[System.Serializable]
public class OptioanlFloatingNumberClass {

   	public string ValueName;
    public float FloatingValue;

}
