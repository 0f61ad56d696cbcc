/*
 * A state asset for the pluggable AI: UpdateState runs every action and then checks the
 * transitions in order. Each transition's decision picks its true or false branch. That branch's
 * exit actions run, and the controller is asked to move to the branch's state. The first branch
 * whose state is not RemainState ends the check. AddTransition and RemoveTransition grow and
 * shrink the Transitions array.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "PluggableAI/State")]
public class State : ScriptableObject
{
	public AIAction[] Actions;
	public Transition[] Transitions;

	public Color SceneGizmoColor = Color.grey;

	[TextArea(10, 20)]
	public string Comments;

	public void UpdateState(StateController m_Controller)
	{
		DoAction(m_Controller);
		CheckTransitions(m_Controller);
	}

	private void DoAction(StateController m_Controller)
	{
		for (int i = 0; i < Actions.Length; i++)
			Actions[i].Act(m_Controller);
	}

	private void CheckTransitions(StateController m_Controller)
	{
		for (int i = 0; i < Transitions.Length; i++)
		{
			bool decisionSucceeded = Transitions[i].MyDecision.Decide(m_Controller);

            if (decisionSucceeded)
            {
                // A null exit action array is skipped; an empty one simply runs nothing.
                if(Transitions[i].OnTrueStateExitActions != null)
                {
                    for (int j = 0; j < Transitions[i].OnTrueStateExitActions.Length; j++)
                        Transitions[i].OnTrueStateExitActions[j].Act(m_Controller);
                }

                m_Controller.TransitionToState(Transitions[i].TrueState);
                // RemainState means stay, so checking goes on. With transitions A (false branch to
                // RemainState) and B (true branch to Chase), A's false exit actions run first,
                // then B moves to Chase and the loop returns.
                if (Transitions[i].TrueState != m_Controller.RemainState)
                    return;
            }
            else
            {
                if (Transitions[i].OnFalseStateExitActions != null)
                {
                    for (int j = 0; j < Transitions[i].OnFalseStateExitActions.Length; j++)
                        Transitions[i].OnFalseStateExitActions[j].Act(m_Controller);
                }

                m_Controller.TransitionToState(Transitions[i].FalseState);
                if (Transitions[i].FalseState != m_Controller.RemainState)
                    return;
            }

		}


	}

    /// <summary>
    /// A null array becomes a one-slot array; otherwise the array grows by one. The new transition
    /// goes in the last slot and is returned.
    /// </summary>
    public Transition AddTransition()
    {
        Transition m_NewTransition = new Transition();

        if(Transitions == null)
        {
            Transitions = new Transition[1];
        }
        else
        {
            System.Array.Resize(ref Transitions, Transitions.Length + 1);
        }

        return Transitions[Transitions.Length - 1] = m_NewTransition;
    }

    public void RemoveTransition(Transition transition)
    {
        // If the transition is not in the array, nothing changes.
        if (!System.Array.Exists(Transitions, a => a == transition))
            return;

        // Copies every other entry, in order, into an array one slot shorter; the j bound stops
        // writes past its end.
        var list = new Transition[Transitions.Length - 1];

        int j = 0;
        for(int i = 0; i < Transitions.Length; i++)
        {
            if (Transitions[i] != transition && j < list.Length)
            {
                list[j] = Transitions[i];
                j++;
            }
        }

        Transitions = list;
    }
}
