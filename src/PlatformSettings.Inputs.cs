/*
 * Asset type that holds per-platform input mappings: named keys paired with KeyCodes, and named
 * axes paired with integer axis codes.
 */
using UnityEngine;

[System.Serializable]
public class PlatformButton
{
    public string BtmName;
    public KeyCode BtmCode;
}

[System.Serializable]
public class PlatformAxis
{
    public string AxisName;

    public int AxisCode;
}

[CreateAssetMenu(fileName = "Platform", menuName = "PlatformSettings", order = 1)]
public partial class PlatformSettings : ScriptableObject
{

    public PlatformAxis[] Axes;

    public PlatformButton[] Buttons;

}
