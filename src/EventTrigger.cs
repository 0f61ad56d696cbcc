/*
 * Runs a list of MallTrigger commands when Unity lifecycle messages, trigger or collision
 * contacts, or the interact input occur. Each handler passes its EventCondition, and for input the
 * pressed key or button, to ExecuteEventCommands. That method asks each command's ShallExecute
 * whether it applies, then uses MonoBehaviour.Invoke to call its triggerMethod by name on
 * triggerScript after its delay. currentTriggerObj remembers the last object that entered a
 * trigger or collision so that input events can be checked against it. ExecuteOnCall lets other
 * code fire the OnCall commands directly.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// This script manages trigger, collision or input triggered events.
/// </summary>
public class EventTrigger : MonoBehaviour
{
    #pragma warning disable 0649
    public List<MallTrigger> eventCommands = new List<MallTrigger>();
    #pragma warning restore 0649
    /// <summary>
    /// Holds one object only. A second entrant replaces the first, and the exit of any object
    /// clears it, even while another is still inside. ResetCurrentTriggerObject clears it from
    /// outside.
    /// </summary>
    protected GameObject currentTriggerObj;


    // Use this for initialization
    void Awake ()
    {
        // Unity calls Awake even on a disabled component, so this check keeps a disabled trigger
        // from running its Awake commands.
        if (this.enabled)
        {
            ExecuteEventCommands(EventCondition.Awake, null);
        }
	}
	
	void Start ()
    {
        if (this.enabled)
        {
            ExecuteEventCommands(EventCondition.Start, null);
        }
	}

    void OnEnable()
    {
        if (this.enabled)
        {
            ExecuteEventCommands(EventCondition.OnEnable, null);
        }
    }

    void Update()
    {
        // A time scale of 0 skips all input handling, so interact presses made while time is
        // stopped fire nothing.
        if(Time.timeScale == 0f)
        {
            return;
        }
        if(this.enabled)
        {
            if(InputManager.Interact)
            {
                // Controller types other than PS4 and XBOX360 send no controller input event.
                switch(InputManager.CurrentControllerType)
                {
                    case InputManager.ControllerTypes.PS4:
                        ExecuteEventCommands(EventCondition.PlayerInput, currentTriggerObj, PS4PlayerInput.Triangle);
                        break;
                    case InputManager.ControllerTypes.XBOX360:
                        ExecuteEventCommands(EventCondition.PlayerInput, currentTriggerObj, XboxPlayerInput.Y);
                        break;
                }
            }

            // Checked apart from the controller branch, so a controller press and E in the same
            // frame can both run commands.
            if(Input.GetKeyDown(KeyCode.E))
            {
                ExecuteEventCommands(EventCondition.PlayerInput, currentTriggerObj, KeyCode.E);
            }
        }
    }

    private void OnTriggerEnter(Collider other)
    {
        // Unity also sends trigger and collision messages to disabled scripts, so each of these
        // handlers repeats the enabled check.
        if (this.enabled)
        {
            currentTriggerObj = other.gameObject;
            ExecuteEventCommands(EventCondition.OnTriggerEnter, other.gameObject);
        }
    }

    private void OnTriggerExit(Collider other)
    {
        if (this.enabled)
        {
            currentTriggerObj = null;
            ExecuteEventCommands(EventCondition.OnTriggerExit, other.gameObject);
        }
    }

    private void OnCollisionEnter(Collision collision)
    {
        if (this.enabled)
        {
            currentTriggerObj = collision.gameObject;
            ExecuteEventCommands(EventCondition.OnCollisionEnter, collision.gameObject);
        }
    }

    private void OnCollisionExit(Collision collision)
    {
        if (this.enabled)
        {
            currentTriggerObj = null;
            ExecuteEventCommands(EventCondition.OnCollisionExit, collision.gameObject);
        }
    }

    /// <summary>
    /// Skips ShallExecute and the trigger object, so every command whose startCondition is OnCall
    /// is invoked.
    /// </summary>
    public void ExecuteOnCall()
    {
        for (int i = 0; i < eventCommands.Count; i++)
        {
            if (eventCommands[i].startCondition == EventCondition.OnCall)
            {
                eventCommands[i].triggerScript.Invoke(eventCommands[i].triggerMethod, eventCommands[i].delay);
            }
        }
    }

    /// <summary>
    /// The three overloads below repeat this loop and differ only in which ShallExecute overload
    /// receives the input.
    /// </summary>
    private void ExecuteEventCommands(EventCondition condition, GameObject eventTrigger)
    {
        for (int i = 0; i < eventCommands.Count; i++)
        {
            if (eventCommands[i].ShallExecute(condition, eventTrigger))
            {
                if (eventCommands[i].triggerScript != null)
                {
                    eventCommands[i].triggerScript.Invoke(eventCommands[i].triggerMethod, eventCommands[i].delay);
                }
            }
        }
    }

    private void ExecuteEventCommands(EventCondition condition, GameObject eventTrigger, KeyCode playerInput)
    {
        for (int i = 0; i < eventCommands.Count; i++)
        {
            if (eventCommands[i].ShallExecute(condition, eventTrigger, playerInput))
            {
                if (eventCommands[i].triggerScript != null)
                {
                    eventCommands[i].triggerScript.Invoke(eventCommands[i].triggerMethod, eventCommands[i].delay);
                }
            }
        }
    }

    private void ExecuteEventCommands(EventCondition condition, GameObject eventTrigger, XboxPlayerInput playerInput)
    {
        for (int i = 0; i < eventCommands.Count; i++)
        {
            if (eventCommands[i].ShallExecute(condition, eventTrigger, playerInput))
            {
                if (eventCommands[i].triggerScript != null)
                {
                    eventCommands[i].triggerScript.Invoke(eventCommands[i].triggerMethod, eventCommands[i].delay);
                }
            }
        }
    }

    private void ExecuteEventCommands(EventCondition condition, GameObject eventTrigger, PS4PlayerInput playerInput)
    {
        for (int i = 0; i < eventCommands.Count; i++)
        {
            if (eventCommands[i].ShallExecute(condition, eventTrigger, playerInput))
            {
                if (eventCommands[i].triggerScript != null)
                {
                    eventCommands[i].triggerScript.Invoke(eventCommands[i].triggerMethod, eventCommands[i].delay);
                }
            }
        }
    }

    public void ResetCurrentTriggerObject()
    {
        currentTriggerObj = null;
    }
}
