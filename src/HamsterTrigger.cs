/*
 * Fires once when a collider tagged Triggers enters: it optionally unlocks the Hamsa dream event,
 * then runs each RevealEvent after its own delay.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class HamsterTrigger : MonoBehaviour
{
    private bool revealed = false;

    public bool unlockHamsaEvent;
    public DreamUnlockableEntry hamsaEvent;
    public List<RevealEvent> onRevealEvents;

    private void OnTriggerEnter(Collider other)
    {
        if (other.tag == "Triggers" && !this.revealed)
        {
            this.revealed = true;

            if (this.unlockHamsaEvent)
            {
                GameManagerScript.Instant.UnlockEvent(this.hamsaEvent.GetEvent(), true);
            }

            for (int i = 0; i < this.onRevealEvents.Count; ++i)
            {
                // Each event gets its own coroutine, so delays run in parallel from the moment of
                // entry rather than adding up.
                StartCoroutine(this.Reveal(this.onRevealEvents[i], this.onRevealEvents[i].delay));
            }
        }
    }

    IEnumerator Reveal(RevealEvent ev, float delay)
    {
        yield return new WaitForSeconds(delay);
        ev.Reveal();
    }
}

/// <summary>
/// Pairs an inspector-set UnityEvent with the seconds to wait before invoking it.
/// </summary>
[System.Serializable]
public class RevealEvent
{
    public UnityEngine.Events.UnityEvent onRevealEvents;
    public float delay;

    public void Reveal()
    {
        onRevealEvents.Invoke();
    }
}
