/*
 * Concrete int asset whose IntValue reads and writes the serialized MyValue field.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "AdvanceScriptableLogic/Types/BasicTypes/Integer")]
public class ScriptableInteger : Integers
{
    public override int IntValue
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

    public int MyValue;
}
