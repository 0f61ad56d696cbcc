using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Reparent objects to a GameObject that collides with the object that use this script.
/// </summary>
public class ChildOnContact : MonoBehaviour
{
    /// <summary>
    /// If NULL, the game object where this component is attached to will be the parent.
    /// </summary>
    [Tooltip("If NULL, the game object where this component is attached to will be the parent.")]
    public Transform targetParent;//If NULL, the game object where this component is attached to will be the parent.
    private Dictionary<Transform, Transform> currentChilds = new Dictionary<Transform, Transform>(); //Childs and their old parents

    private void OnTriggerEnter(Collider other) {
        // A collider that enters again before leaving keeps its first recorded parent and is not
        // reparented twice.
        if(!currentChilds.ContainsKey(other.transform)) //Avoid duplicates.
        {
            // The old parent is stored before reparenting so OnTriggerExit can put it back.
            currentChilds.Add(other.transform, other.transform.parent);
            other.transform.SetParent(targetParent != null ? targetParent : transform);
        }
    }

    private void OnTriggerExit(Collider other) {
        if(currentChilds.ContainsKey(other.transform))
        {
            Transform OldParent = currentChilds[other.transform];
            // Removed before reparenting so the entry is gone even if the exit reparenting changes
            // the hierarchy.
            currentChilds.Remove(other.transform);
            other.transform.SetParent(OldParent); //Reparent to the old parent, which may be null.
        }
    }
}
