/*
 * Switches this object's layer and back, invoking OnLayerChange or OnLayerReset after each switch.
 */
using UnityEngine;
using UnityEngine.Events;
using TriggerSystem;
public class SetObjectLayer : MonoBehaviour
{
    public int TargetLayer;
    private int OriginalLayer;

    public UnityEvent OnLayerChange;
    public UnityEvent OnLayerReset;

	void Awake ()
    {
        // This is captured once in Awake, so ResetLayer returns here no matter how many SetLayer
        // calls came in between.
        OriginalLayer = gameObject.layer;
    }
	
    public void SetLayer()
    {
        gameObject.layer = TargetLayer;
        OnLayerChange.Invoke();
    }

    /// <summary>
    /// This one is for trigger events
    /// </summary>
    public void SetLayer(int targetLayer)
    {
        gameObject.layer = targetLayer;
        OnLayerChange.Invoke();
    }

    public void ResetLayer()
    {
        gameObject.layer = OriginalLayer;
        OnLayerReset.Invoke();
    }
}
