/*
 * A map piece that hands itself to its linked MapLoop to become the current, recentred piece.
 */
using UnityEngine;

public class MapLoopPart : MonoBehaviour {
    [Tooltip("Has to be set only for the initial visible map")]
    public MapLoop MapLoop;
    public GameObject MapChangeTriggers;

    public void SetMapAsCurrent()
    {
        this.MapLoop.SetCurrentMap(this);
    }
}
