using UnityEngine;

/// <summary>
/// Marks a field to be shown greyed out in the inspector; it changes nothing at run time.
/// </summary>
public class ReadOnlyAttribute : PropertyAttribute
{
}
