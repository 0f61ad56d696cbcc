/*
 * Empty asset whose name alone acts as a marker, compared as a string by GameEventTrigger.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "AdvanceScriptableLogic/Types/Enums/CallbackType")]
public class CallbackType : ScriptableObject
{
}
