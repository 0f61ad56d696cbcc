using UnityEngine;

/// <summary>
/// Start copies Target's bone array and root bone onto Source, so Source deforms with Target's
/// skeleton.
/// </summary>
public class RetargetSkinnedMeshBone : MonoBehaviour
{
    public SkinnedMeshRenderer Source;
    public SkinnedMeshRenderer Target;
	// Use this for initialization
	void Start ()
    {
        Source.bones = Target.bones;
        Source.rootBone = Target.rootBone;
	}
	
	// Update is called once per frame
	void Update ()
    {
		
	}
}
