/*
 * Boolean asset whose method writes its argument straight into the static
 * InputManager.DeactivateEffects flag, leaving its own MyValue unchanged.
 */
using UnityEngine;


[CreateAssetMenu (fileName = "DisableEffects", menuName = "AdvanceScriptableLogic/Types/DerivedScripts/DisableEffects")]
public class DisableEffects : ScriptableBoolean
{
    public void DisablePlayerEffects(bool enable)
    {
        InputManager.DeactivateEffects = enable;
    }
}
