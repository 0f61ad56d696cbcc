/*
 * After a scene loads, finds the transition entry whose LastSceneName matches the first element of
 * GameManagerScript.Instant.LastScenes. It moves and turns that entry's objects to the given
 * marker transforms, then invokes the entry's events.
 */
using System.Collections.Generic;
using System;
using UnityEngine;
using UnityEngine.Events;

[Serializable]
public class ObjectSetUp
{
    public Transform MyObject;
    public bool SetPosition;
    public Transform PositionToSet;
    public bool SetRotation;
    public Transform RotationToSet;

    public void SetUpObject()
    {
        if (SetPosition)
        {
            MyObject.position = PositionToSet.position;
        }
        if (SetRotation)
        {
            // The player object is turned through its first child, and the root's own rotation is
            // left as it was.
            if (MyObject.name == "Player" && MyObject.GetComponent<PlayerBehaviour>() != null)
            {
                MyObject.GetChild(0).rotation = RotationToSet.rotation;
            }
            else
            {
                MyObject.rotation = RotationToSet.rotation;
            }
        }
    }
}

[Serializable]
public class SceneTransitionEvents
{
    public string LastSceneName;
    public ObjectSetUp[] ObjectToSetUp;
    public UnityEvent Events;
}

public class LevelSetUpManager : MonoBehaviour
{
    public List<SceneTransitionEvents> ScenesTransitionEvents;
    public void Awake()
    {
        if (GameManagerScript.Instant != null && GameManagerScript.Instant.LastScenes != null)
        {
            // The scan runs from the end and stops at the first match, so when scene names repeat,
            // the last entry in the list wins and the others are skipped.
            for (int i = ScenesTransitionEvents.Count - 1; i >= 0; --i)
            {
                if (ScenesTransitionEvents[i].LastSceneName == GameManagerScript.Instant.LastScenes.First.Value)
                {
                    for (int j = 0; j < ScenesTransitionEvents[i].ObjectToSetUp.Length; ++j)
                    {
                        ScenesTransitionEvents[i].ObjectToSetUp[j].SetUpObject();
                    }
                    ScenesTransitionEvents[i].Events.Invoke();
                    return;
                }
            }
        }
    }
}
