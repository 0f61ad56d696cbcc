/*
 * Copies Target's bone array and root bone onto Source, in edit mode too. It runs once each time
 * the execute box is ticked, and hasExecuted re-arms only after the box is cleared.
 */
using UnityEngine;

[ExecuteInEditMode]
public class RetargetSkinnedMeshBoneEditor : MonoBehaviour
{
    [Header("Execute")]
    public bool execute = false;
    [Space]
    bool hasExecuted = false;
    public SkinnedMeshRenderer Source;
    public SkinnedMeshRenderer Target;
    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        if (execute && !hasExecuted)
        {
            Execute();
            hasExecuted = true;
        }

        if (!execute && hasExecuted)
        {
            hasExecuted = false;
        }
    }

    public void Execute()
    {
        Source.bones = Target.bones;
        Source.rootBone = Target.rootBone;
    }
}
