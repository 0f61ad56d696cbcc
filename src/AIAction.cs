using UnityEngine;

/// <summary>
/// actions will be preformed by the controll at each frame, following the state manacin 
/// A pluggable behaviour asset. One instance is shared by every controller that uses it.
/// </summary>
public abstract class AIAction : ScriptableObject
{
	/// <summary>
	/// Called once per frame by the controller while its current state runs this action.
	/// </summary>
	public abstract void Act(StateController m_Controller);
}
