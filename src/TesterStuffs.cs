/*
 * Toggles DebugObj's active state when D is pressed while an Alt key and a Control key, on either
 * side, are both held.
 */
using UnityEngine;

public class TesterStuffs : MonoBehaviour
{
    public GameObject DebugObj;

    private void Update()
    {
        if (Input.GetKeyDown(KeyCode.D))
        {
            if ((Input.GetKey(KeyCode.LeftAlt) || Input.GetKey(KeyCode.RightAlt)) && (Input.GetKey(KeyCode.LeftControl) || Input.GetKey(KeyCode.RightControl)))
            {
                DebugObj.SetActive(!DebugObj.activeSelf);
            }
        }
    }
}
