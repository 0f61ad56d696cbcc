/*
 * Declares a component whose Start and Update methods are empty.
 */
using UnityEngine;

public class ResetKobito : MonoBehaviour
{
    void Start()
    {
        
    }

    void Update()
    {
        
    }
}
