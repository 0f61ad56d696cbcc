/*
 * Spawns a copy of a chosen object after an optional delay, at a given transform or at this
 * object, then activates it. It can also hand the copy to a LevelManager. Both InstantiateObj
 * overloads run the same coroutine.
 */
using System.Collections;
using UnityEngine;

public class InstantiateObject : MonoBehaviour
{
    public GameObject goToInstantiate;
    public Transform position;
    public Vector3 rotation;
    [Header("Docks setup")]
    public bool setReference;
    public LevelManager levelManager;

    public void InstantiateObj()
    {
        InstantiateObj(0f);
    }

    public void InstantiateObj(float delay)
    {
        StartCoroutine(Instantiate(delay));
    }

    IEnumerator Instantiate(float delay)
    {
        yield return new WaitForSeconds(delay);

        Debug.Log("Instantiate " + goToInstantiate.name);
        // The three-argument call resolves to Object.Instantiate, not to the one-argument
        // coroutine of the same name. The clone is activated even if the source is inactive.
        GameObject newObj = Instantiate(goToInstantiate, position != null ? position.position : transform.position, Quaternion.Euler(rotation));
        newObj.SetActive(true);

        if (setReference)
        {
            // levelManager must be set whenever setReference is on.
            levelManager.SetObjReference(newObj);
        }
    }
}
