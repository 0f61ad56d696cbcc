/*
 * Serializable record pairing a Decision with a next State and exit actions for each outcome.
 */
using System;
using UnityEngine;

[Serializable]
public class Transition
{
    public Decision MyDecision;

    [Space]
    public AIAction[] OnTrueStateExitActions;

    public State TrueState;

    [Space]
    public AIAction[] OnFalseStateExitActions;

    public State FalseState;
}
