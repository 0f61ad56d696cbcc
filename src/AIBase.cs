/*
 * Each AI registers itself in a shared static list on Start and leaves it in OnDestroy, so that
 * ResetAllAI can call every subclass's ResetAI. The reset loop walks a copy of the list, which
 * lets it drop destroyed entries as it goes, and it logs an exception from one AI without stopping
 * the rest.
 */
using System.Collections.Generic;
using UnityEngine;

public abstract class AIBase : MonoBehaviour
{
    protected static List<AIBase> AIs;

    protected abstract void ResetAI();

    protected virtual void Start()
    {
        if(AIs == null)
        {
            AIs = new List<AIBase>();
        }

        AIs.Add(this);
    }

    protected void OnDestroy()
    {
        AIs.Remove(this);
    }

    public static void ResetAllAI()
    {
        if (AIs == null)
            return;

        foreach (AIBase ai in new List<AIBase>(AIs))
        {
            try
            {
                if (ai == null)
                {
                    Debug.Log("Removing null StateController " + ai);
                    AIs.Remove(ai);
                    continue;
                }

                ai.ResetAI();
            }
            catch(System.Exception e)
            {
                Debug.LogError("Error, got this exception: " + e);
            }
        }
    }
}
