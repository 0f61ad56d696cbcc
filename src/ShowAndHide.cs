/*
 * Shows or hides a target object. The target is this object when targetObj is empty, a new
 * instance of targetObj when instantiate is on, or else targetObj itself. Start resolves the
 * target and then applies showState; Invalid leaves it as it is. With overTime, Show and Hide
 * start a coroutine that reverses the change after time seconds, turning them into a temporary
 * appearance or disappearance; Hide with destroy removes the target instead.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public enum ShowState
{
    Invalid,
    HideFromStart,
    ShowFromStart,
    /// <summary>
    /// Same value as ShowFromStart, so Start treats it as showing.
    /// </summary>
    Yes = ShowFromStart
}

public class ShowAndHide : MonoBehaviour
{
    public ShowState showState = ShowState.Invalid;
    public GameObject targetObj;
    public bool instantiate;
    public bool destroy;
    public bool overTime;
    public float time;
    public Transform instantiatePos;
    public Transform targetParent;
    public Vector3 instantiateRot;
    public bool setAsChild = true;
    public Vector3 instantiateSize = new Vector3(1, 1, 1);
    public bool scaleOnInstantiate;

    private GameObject target;
    private bool isShowing;
    private bool isHiding;
    public GameObject Target { get => target; }

    void Awake()
    {
          
    }

    private void Start()
    {
        // With no targetObj this object is the target and instantiate is ignored.
        if(targetObj == null)
        {
            targetObj = gameObject;
            target = targetObj;
        }
        else if(instantiate && target == null)
        { 
            // Needs instantiatePos. A given targetParent takes priority over setAsChild.
            target = Instantiate(targetObj, instantiatePos.position, Quaternion.Euler(instantiateRot));

            if(scaleOnInstantiate)
            {
                target.transform.localScale = instantiateSize;
            }
            if(targetParent != null)
            {
                target.transform.SetParent(targetParent);
            }
            else if(setAsChild)
            {
                target.transform.SetParent(this.gameObject.transform);
            }
        }
        else
        {
            target = targetObj;
        }

        switch (showState)
        {
            case ShowState.HideFromStart:
                Hide();
                break;

            case ShowState.ShowFromStart:
                Show();
                break;
        }
    }

    public void Show()
    {       
        if(target != null)
        {
            target.SetActive(true);
            isShowing = true;
            isHiding = false;
        }

        // Coroutines cannot start on an inactive object; if the target is this object itself, Hide
        // deactivates it first, so HideOverTime never runs in that case.
        if(overTime && gameObject.activeSelf)
        {
            StartCoroutine(ShowOverTime());
        }
    }
    public void Hide()
    {

        isShowing = false;
        isHiding = true;

        if (destroy)
        {
            // With destroy set, overTime has no effect and the target is not brought back.
            try
            {
                Destroy(target);
            }
            catch(System.Exception e)
            {
                Debug.Log("Hide error: " + e.Message);
            }

        }
        else if(target != null)
        {
            target.SetActive(false);
            if(overTime && gameObject.activeSelf)
            {
                StartCoroutine(HideOverTime());
            }
        }
    }

    IEnumerator ShowOverTime()
    {
        // Waits time seconds, counted per frame, then hides the target again.
        float timer = time;

        while(timer > 0)
        {
            timer -= Time.deltaTime;
            yield return null;
        }

        target.SetActive(false);
        isShowing = false;
        isHiding = true;
    }

    IEnumerator HideOverTime()
    {
        // Waits time seconds, then shows the target again.
        float timer = time;

        while (timer > 0)
        {
            timer -= Time.deltaTime;
            yield return null;
        }

        target.SetActive(true);
        isShowing = true;
        isHiding = false;
    }
}
