/*
 * Calls the native "executeAPI" entry point of the "plugin" library once at startup, passing
 * either the serialized debug ID or a fixed ID, and quits if the call throws.
 */
using System;
using System.Runtime.InteropServices;
using UnityEngine;

public class DMM_Manager : MonoBehaviour
{
    [DllImport("plugin", SetLastError = true, CallingConvention = CallingConvention.Cdecl, EntryPoint = "executeAPI")]
    static extern void DMM_ExecuteAPI(string a);

    [SerializeField] String DebugID = String.Empty;
    [SerializeField] bool UseDebugID;

    void Start()
    {
        try
        {
            // When UseDebugID is false, DebugID is never sent.
            if (UseDebugID == true)
            {
                DMM_ExecuteAPI(DebugID);
            }
            else {
                DMM_ExecuteAPI("YOUR_APP_ID");
            }
            Debug.Log("DMM Startup Successful");
        }
        catch (Exception e)
        {
            // A missing library or entry point throws here, so the application quits.
            Debug.LogError("DMM initialization failed.");
            Debug.LogError(e);
            Application.Quit();
        }
    }

    // Update is called once per frame
    void Update()
    {

    }
}
