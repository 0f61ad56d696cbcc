/*
 * Swaps a group of target objects for a prepared explosion, optionally spawning a ragdoll at the
 * player mesh so it is thrown too. One inactive Explosion instance is kept ready under
 * InstantiatedObjectsParent. Explode hides the targets, makes sure a fresh instance exists, feeds
 * it the ragdoll's affected objects, then activates and fires it. ResetGroup shows the targets
 * again, destroys the spawned ragdoll and explosion, and prepares a new one.
 */
using System.Collections.Generic;
using UnityEngine;

public class ExplosionGroup : MonoBehaviour
{
    public DocksLightHouseManager docksManager;
    public GameObject explosionPrefab;
    public GameObject ragdollPref;
    public GameObject MafurakoRagdoll;
    public List<GameObject> exploTargets;
    public bool useChilds;
    public Mafurakontroller MafurakoController;

    private Explosion lastExplosion;
    private Explosion lastRagdoll;
    public Transform InstantiatedObjectsParent;

    private void Start()
    {
        // ResetGroup runs on the inspector list; with useChilds, that list is then replaced by the
        // direct children.
        ResetGroup();

        if (useChilds)
        {
            exploTargets = new List<GameObject>();

            int childCount = transform.childCount;
            for (int i = 0; i < childCount; i++)
            {
                exploTargets.Add(transform.GetChild(i).gameObject);
            }
        }
    }

    public void SetCurrentGroup()
    {
        docksManager.AddActiveExplosionGroup(this);
    }

    public void RemoveGroup()
    {
        docksManager.RemoveActiveExplosionGroup(this);
    }

    public void Explode(bool useRagdoll)
    {
        DeactivateChilds();

        // Replaces the current instance with a fresh inactive one, so an explosion fired earlier
        // is not reused.
        if (lastExplosion != null) PrepareExplosion();
        if (useRagdoll)
        {
            // Uses the Mafurako ragdoll when the controller reports MafuraIsOn, otherwise the
            // default ragdoll, placed at the player mesh's pose.
            lastRagdoll = Instantiate(MafurakoController.MafuraIsOn ? MafurakoRagdoll : ragdollPref, docksManager.playerMeshObj.transform.position, docksManager.playerMeshObj.transform.rotation).GetComponent<Explosion>();



            for (int i = 0; i < lastRagdoll.affectedObjects.Count; i++)
            {
                lastExplosion.AddExplosionTarget(lastRagdoll.affectedObjects[i]);
            }

            docksManager.SetCurrentRagdoll(lastRagdoll.transform);
        }
        lastExplosion.gameObject.SetActive(true);
        lastExplosion.Explode();
    }

    public void ResetGroup()
    {
        ActivateChilds();
        if (lastRagdoll != null) Destroy(lastRagdoll.gameObject);
        if (lastExplosion != null) Destroy(lastExplosion.gameObject);

        PrepareExplosion();
    }

    public Explosion PrepareExplosion()
    {
        if (lastExplosion != null) Destroy(lastExplosion.gameObject);

        // Spawned at the group's position, reparented and kept inactive until Explode switches it
        // on.
        lastExplosion = Instantiate(explosionPrefab, transform.position, Quaternion.identity).GetComponent<Explosion>();
        lastExplosion.transform.parent = InstantiatedObjectsParent;
        lastExplosion.gameObject.SetActive(false);

        return lastExplosion;
    }

    public void ActivateChilds()
    {
        for (int i = 0; i < exploTargets.Count; i++)
        {
            exploTargets[i].SetActive(true);
        }
    }

    public void DeactivateChilds()
    {
        for (int i = 0; i < exploTargets.Count; i++)
        {
            exploTargets[i].SetActive(false);
        }
    }
}
