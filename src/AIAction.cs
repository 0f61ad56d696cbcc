using UnityEngine;

/// <summary>
/// A pluggable behaviour asset. One instance is shared by every controller that uses it.
/// </summary>
public abstract class AIAction : ScriptableObject
{
	public abstract void Act(StateController m_Controller);
}
