/*
 * Links pairs of mall doors so that an object walking through one is moved to the other after a
 * delay. A door opens when something enters its trigger and opens its partner remotely. Update
 * watches the entered object until it crosses the port line for the door's side. PortObject then
 * closes the door and fires the before methods, and PortObjectRoutine moves the object a second
 * later and fires the after methods. MallTrigger holds one method to call by name, plus the
 * conditions under which it may run.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class MallTrigger
{
    /// <summary>
    /// Target and method name for MonoBehaviour.Invoke, with delay as the wait in seconds.
    /// </summary>
    public MonoBehaviour triggerScript;
    public string triggerMethod;
    public GameObject eventTrigger;
    /// <summary>
    /// Invalid marks an input-driven trigger; the input overloads of ShallExecute match only in
    /// that case.
    /// </summary>
    public EventCondition startCondition = EventCondition.Invalid;
    public KeyCode playerInputCondition;
    public XboxPlayerInput playerXboxInputCondition = XboxPlayerInput.Invalid;
    public PS4PlayerInput playerPs4InputCondition = PS4PlayerInput.Invalid;
    /// <summary>
    /// A negative value means unlimited. With 2, ShallExecute can return true while executions is 0
    /// or 1, and returns false once Executed has been called twice.
    /// </summary>
    public int executionsAllowed = -1;
    public float delay;
    int executions;
    private bool executed = true;

    /// <summary>
    /// Event overload: matches when startCondition is set and equals the given condition. A null
    /// eventTrigger accepts any object; otherwise only that exact object matches. The run is not
    /// counted here, so callers must call Executed.
    /// </summary>
    public bool ShallExecute(EventCondition conditionTrigger, GameObject triggerObj)
    {
        if ((executed && (executions < executionsAllowed || executionsAllowed < 0)) || executed == false)
        {
            if (startCondition != EventCondition.Invalid && startCondition == conditionTrigger)
            {
                return eventTrigger != null ? eventTrigger == triggerObj : true;
            }
        }
        return false;
    }

    /// <summary>
    /// Key overload: requires no start condition and a matching key. The Xbox and PS4 overloads
    /// below follow the same rule.
    /// </summary>
    public bool ShallExecute(EventCondition conditionTrigger, GameObject triggerObj, KeyCode playerInput)
    {
        if ((executed && (executions < executionsAllowed || executionsAllowed < 0)) || executed == false)
        {
            if (startCondition == EventCondition.Invalid && playerInputCondition == playerInput)
            {
                return eventTrigger != null ? eventTrigger == triggerObj : true;
            }
        }
        return false;
    }

    public bool ShallExecute(EventCondition conditionTrigger, GameObject triggerObj, XboxPlayerInput playerInput)
    {
        if ((executed && (executions < executionsAllowed || executionsAllowed < 0)) || executed == false)
        {
            if (startCondition == EventCondition.Invalid && playerXboxInputCondition == playerInput)
            {
                return eventTrigger != null ? eventTrigger == triggerObj : true;
            }
        }
        return false;
    }

    public bool ShallExecute(EventCondition conditionTrigger, GameObject triggerObj, PS4PlayerInput playerInput)
    {
        if ((executed && (executions < executionsAllowed || executionsAllowed < 0)) || executed == false)
        {
            if (startCondition == EventCondition.Invalid && playerPs4InputCondition == playerInput)
            {
                return eventTrigger != null ? eventTrigger == triggerObj : true;
            }
        }
        return false;
    }

    /// <summary>
    /// Counts one run toward executionsAllowed.
    /// </summary>
    public void Executed()
    {
        executions++;
        executed = true;
    }
}


public class MallDoor : MonoBehaviour
{
    /// <summary>
    /// Called by name only when triggerMethodOnPort is on: the before list runs as the port starts,
    /// and the after list runs once the object has moved.
    /// </summary>
    public List<MallTrigger> triggerScriptTargetBefore = new List<MallTrigger>();
    public List<MallTrigger> triggerScriptTargetAfter = new List<MallTrigger>();
    public Animator doorAnim;
    public MallDoor connectedDoor;
    public Vector3 spawnOffset;
    public Vector3 rotation;
    public bool applyRotation;
    public Transform portTrigger;
    public Side mallSide;
    public AudioTriggerSystem OpenSound;
    public AudioTriggerSystem CloseSound;
    public bool IsOpen;
    public bool triggerMethodOnPort;
    /// <summary>
    /// Set when the partner door opened this one. While it is set, Update keeps the door open even
    /// with nothing inside.
    /// </summary>
    [HideInInspector] public bool remoteOpen;

    private bool portRoutineRunning = false;
    /// <summary>
    /// Only one object is tracked: a later entry replaces it, and any exit clears it.
    /// </summary>
    private GameObject enteredObj;

    /// <summary>
    /// Keeps the object's height, and moves it to the connected door's x plus this door's
    /// spawnOffset.x and to the connected door's z.
    /// </summary>
    public void TokutoEnteredDoor(GameObject tokuto)
    {
        tokuto.transform.position = new Vector3(connectedDoor.transform.position.x + spawnOffset.x, tokuto.transform.position.y,
            connectedDoor.transform.position.z);
    }

    public void PlayOpenSound()
    {
        OpenSound.Play();
    }

    public void PlayCloseSound()
    {
        CloseSound.Play();
    }

    // Update is called once per frame
    void Update()
    {
        // The port line is portTrigger's position. Left doors port once x drops below it, right
        // doors once x exceeds it, and back doors once z exceeds it. Any other Side value never
        // ports.
        if (enteredObj != null && portTrigger != null)
        {
            switch (mallSide)
            {
                case Side.left:
                    {
                        if (enteredObj.transform.position.x < portTrigger.position.x)
                        {
                            PortObject();
                        }
                        break;
                    }
                case Side.right:
                    {
                        if (enteredObj.transform.position.x > portTrigger.position.x)
                        {
                            PortObject();
                        }
                        break;
                    }
                case Side.back:
                    {
                        if (enteredObj.transform.position.z > portTrigger.position.z)
                        {
                            PortObject();
                        }
                        break;
                    }
            }
        }

        // Runs every frame, so a door with nothing inside closes unless its partner opened it.
        if (enteredObj == null && !remoteOpen)
        {
            CloseDoor();
        }
    }

    void PortObject()
    {
        // portRoutineRunning stops Update from starting a second port while the object is still
        // past the line during the one second wait.
        if (portRoutineRunning == false)
        {
            portRoutineRunning = true;
            CloseDoor();
            if (triggerMethodOnPort)
            {
                for (int i = 0; i < triggerScriptTargetBefore.Count; i++)
                {
                    triggerScriptTargetBefore[i].triggerScript.Invoke(triggerScriptTargetBefore[i].triggerMethod,
                        triggerScriptTargetBefore[i].delay);
                }
            }

            StartCoroutine(PortObjectRoutine());
        }
    }

    System.Collections.IEnumerator PortObjectRoutine()
    {
        // Captured before the wait, because OnTriggerExit can clear enteredObj in the meantime.
        GameObject portObj = enteredObj;
        yield return new WaitForSeconds(1f);

        // Takes x and z from the connected door's position plus its spawnOffset, and adds
        // spawnOffset.y to the object's own height. For example, a connected door at x 10, z 5
        // with offset (1, 0, -2) places the object at x 11, z 3, at the same height.
        portObj.transform.position = new Vector3(connectedDoor.transform.position.x + connectedDoor.spawnOffset.x, portObj.transform.position.y + connectedDoor.spawnOffset.y,
               connectedDoor.transform.position.z + connectedDoor.spawnOffset.z);

        Debug.Log("Ported object to position: " + portObj.transform.position);

        if (connectedDoor.applyRotation)
        {
            portObj.transform.localEulerAngles = connectedDoor.rotation;
        }
        // Clearing this lets the door close on the next Update.
        enteredObj = null;

        if (triggerMethodOnPort)
        {
            for (int i = 0; i < triggerScriptTargetAfter.Count; i++)
            {
                triggerScriptTargetAfter[i].triggerScript.Invoke(triggerScriptTargetAfter[i].triggerMethod,
                    triggerScriptTargetAfter[i].delay);
            }
        }
        portRoutineRunning = false;
    }

    void OpenDoor(bool remote)
    {
        // remote marks an opening caused by the partner. Only a local opening is passed on, so the
        // two doors do not keep opening each other.
        remoteOpen = remote;
        if (doorAnim != null)
        {
            // IsOpen is set only when an animator is present.
            IsOpen = true;
            doorAnim.SetBool("Open", true);
        }
        if (!remote)
        {
            if (connectedDoor != null)
            {
                connectedDoor.OpenDoor(true);
            }
        }
    }

    void CloseDoor()
    {
        if (IsOpen)
        {
            IsOpen = false;
        }
        if (doorAnim != null)
        {
            doorAnim.SetBool("Open", false);
        }
    }

    void OnTriggerEnter(Collider other)
    {
        enteredObj = other.gameObject;
        OpenDoor(false);
    }

    void OnTriggerExit(Collider other)
    {
        enteredObj = null;
        CloseDoor();
        // Leaving a door that was opened locally clears the partner's remote flag, so the partner
        // closes on its next Update if nothing is inside it.
        if (!remoteOpen)
        {
            if (connectedDoor != null)
            {
                connectedDoor.remoteOpen = false;
            }
        }
    }
}
