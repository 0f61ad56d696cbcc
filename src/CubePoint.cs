using UnityEngine;

/// <summary>
/// Marks a scene point that carries a cubemap and a name the animator uses to refer to it.
/// </summary>
public class CubePoint : MonoBehaviour {
	public Cubemap cubemaps; // current cube map for this specific point
	public string cubePointName = "Name"; // specify the name of the cube map, to reference it in the animator

    public void OnDrawGizmos()
    {
        // Draws an editor-only icon at this point.
        Gizmos.DrawIcon(transform.position, "../cubeGen/Gizmos/cGizmo.png");
    }

}
