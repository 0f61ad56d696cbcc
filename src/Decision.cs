/*
 * Condition asset; State calls Decide to choose a transition's branch.
 */
using UnityEngine;

public abstract class Decision : ScriptableObject
{
    public abstract bool Decide(StateController m_Controller);
} //end class
