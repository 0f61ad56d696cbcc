/*
 * Concrete bool asset whose BoolValue reads and writes the serialized MyValue field.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "AdvanceScriptableLogic/Types/BasicTypes/Bool")]
public class ScriptableBoolean : Booleans
{
    public override bool BoolValue
    {
        get
        {
            return MyValue;
        }
        set
        {
            MyValue = value;
        }
    }

    public bool MyValue;
}
