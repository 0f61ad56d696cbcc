/*
 * Sets GameManagerScript.Instant.ShowTitleOnRoom to true once, when this component starts.
 */
using UnityEngine;

public class StreetIntroHelper : MonoBehaviour
{
    private void Start()
    {
        GameManagerScript.Instant.ShowTitleOnRoom = true;
    }
}
