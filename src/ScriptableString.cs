/*
 * Concrete string asset whose StringValue reads and writes the serialized MyValue field.
 */
using UnityEngine;

[CreateAssetMenu(menuName ="AdvanceScriptableLogic/Types/BasicTypes/String")]
public class ScriptableString : Strings
{
    public override string StringValue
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

	public string MyValue;
}
