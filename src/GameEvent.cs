/*
 * Event asset that keeps two listener lists and, on Raise, notifies every component listener first
 * and then every AI decision.
 */
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

[CreateAssetMenu(menuName = "AdvanceScriptableLogic/GameEvent")]
public class GameEvent : ScriptableObject
{
    public List<GameEventListener> Listeners = new List<GameEventListener>();
    public List<Decision> AiListeners = new List<Decision>();

    public void Raise()
    {
        // Walking backward keeps the indices still to be visited stable if a response unregisters
        // its listener during the loop.
        for (var i = Listeners.Count - 1; i >= 0; i--)
        {
            Listeners[i].OnEventRaised();
        }

        for (var i = AiListeners.Count - 1; i >= 0; i--)
        {
            System.Type ai = AiListeners[i].GetType();
            // Decisions are called through reflection: a public instance method named
            // OnEventRaised is looked up on the runtime type and invoked with no arguments, and
            // types without one are skipped.
            if (ai.GetMethod("OnEventRaised", BindingFlags.Public | BindingFlags.Instance) != null)
            {
                ai.GetMethod("OnEventRaised", BindingFlags.Public | BindingFlags.Instance).Invoke(AiListeners[i], null);
            }
        }
    }

    public void ResgisterListener(GameEventListener gameEventListener)
    {
        // There is no duplicate check here, so a listener registered twice responds twice per
        // Raise.
        Listeners.Add(gameEventListener); 
    }
    public void UnresgisterListener(GameEventListener gameEventListener)
    {
        Listeners.Remove(gameEventListener);
    }

    public void ResgisterAiListener(Decision decision)
    {
        // Unlike component listeners, a decision is added only once.
        if (!AiListeners.Exists(x => x == decision))
        {
            AiListeners.Add(decision);
        }
    }
    public void UnresgisterAiListener(Decision decision)
    {
        AiListeners.Remove(decision);
    }
}
