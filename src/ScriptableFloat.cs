/*
 * Concrete float asset whose FloatValue reads and writes the serialized MyValue field.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "AdvanceScriptableLogic/Types/BasicTypes/Float")]
public class ScriptableFloat : Floats
{

    public override float FloatValue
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

    public float MyValue;

}
