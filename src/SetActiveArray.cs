/*
 * Sets every GameObject in MyArray active or inactive, according to ToSet, when SetAll is called.
 */
using UnityEngine;
using UnityEngine.Events;

public class SetActiveArray : MonoBehaviour {

    public GameObject[] MyArray;
    public bool ToSet = true;
	public void SetAll()
    {
        for (int i = 0; i < MyArray.Length; i++)
        {
            MyArray[i].SetActive(ToSet);
        }
    }
}
