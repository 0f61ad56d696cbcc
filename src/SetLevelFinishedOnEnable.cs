/*
 * Each time this object is enabled, marks Level complete through the game manager, passing along
 * Save.
 */
using UnityEngine;

public class SetLevelFinishedOnEnable : MonoBehaviour
{

    bool Save;

    public DreamUnlockables.DreamLevel Level;

    void Start()
    {

    }

    void Update()
    {

    }


    private void OnEnable()
    {
        GameManagerScript.Instant.SetLevelComplete(Level, Save);
    }
}
