/*
 * Manages display settings. It picks a resolution from a fixed list of eight roughly 16:9 sizes,
 * reapplies it when the screen or focus changes, and stores the VSync choice through
 * ObscuredPrefs. It also toggles fullscreen on Alt+Enter and hides a mouse cursor that stays
 * still. Awake keeps the first instance and destroys any later one. Start fills resolutionList,
 * and SetOptimizedResolution and SetResolutionByIndex index into that list, so it must be filled
 * before they run.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using System;
using CodeStage.AntiCheat.ObscuredTypes;

public class ResolutionManager : MonoBehaviour
{

    public static ResolutionManager Instance = null;

    public Text MyText;

    string m_LastResolution;

    public List<Resolution> resolutionList = new List<Resolution>();

    public List<Resolution> availableResolutions = new List<Resolution>();

    public int CurrentResolutionIndex;

    public bool UseAutoResolution = true;

    [SerializeField]
    private float CursorTimeToHide = 4f;
    private float cursorTimeWithoutMovement;

    private Vector3 PreviousMousePos;

    void Awake()
    {
        if (Instance != null)
        {
            Destroy(gameObject);
        }
        else
        {
            Instance = this;
        }
    }

    private void Start()
    {
        AddSupportedResolutions();
        if (UseAutoResolution)
        {
            SetOptimizedResolution();
        }
        if (ObscuredPrefs.HasKey("VSync"))
        {
            int vSync = ObscuredPrefs.GetInt("VSync");
            // A stored value outside 0..4 is treated as 0, which turns VSync off.
            if (vSync > 4 || vSync < 0)
            {
                vSync = 0;
            }
            SetVSync(vSync);
        }
    }

    public void SetVSync(int value)
    {
        // Values outside 0..4, the range QualitySettings.vSyncCount accepts, are ignored and not
        // saved. A value of 1 syncs to every vertical blank and 2 to every second one.
        if (value < 0 || value > 4)
        {
            return;
        }
        QualitySettings.vSyncCount = value;
        ObscuredPrefs.SetInt("VSync", value);
        ObscuredPrefs.Save();
    }

    void Update()
    {
        // Comparing the string form catches any change in size or refresh rate. It also fires on
        // the first frame, since m_LastResolution starts null.
        if (Screen.currentResolution.ToString() != m_LastResolution)
        {
            if (MyText != null)
            {
                MyText.text = Screen.currentResolution.ToString() + SystemInfo.graphicsDeviceVendor;
            }
            if (UseAutoResolution)
            {
                SetOptimizedResolution();
            }
            m_LastResolution = Screen.currentResolution.ToString();
        }

        if (Input.GetKeyDown(KeyCode.Return) && Input.GetKey(KeyCode.LeftAlt))
        {
            // GameManagerScript.Instant must exist whenever this key combination is pressed.
            GameManagerScript.Instant.SetFullscreen(!Screen.fullScreen);
        }

        if (Input.mousePosition != PreviousMousePos)
        {
            PreviousMousePos = Input.mousePosition;
            Cursor.visible = true;
            cursorTimeWithoutMovement = 0;
        }
        else
        {
            if (Cursor.visible)
            {
                // Time builds up in unscaled seconds only until it passes CursorTimeToHide. With
                // the default of 4, the cursor hides after about 4 s without movement, even while
                // the game is paused, and the count restarts when the mouse moves.
                if (cursorTimeWithoutMovement < CursorTimeToHide)
                {
                    cursorTimeWithoutMovement += Time.unscaledDeltaTime;
                    if (cursorTimeWithoutMovement > CursorTimeToHide)
                    {
                        Cursor.visible = false;
                    }
                }
            }
        }
    }

    public void AddValidResolution(Resolution res)
    {
        availableResolutions.Add(res);
    }

    public Resolution GetValidResolution(int index)
    {
        // index must be below availableResolutions.Count, since it is not checked.
        return availableResolutions[index];
    }

    void AddSupportedResolutions()
    {
        AddResolution(1024, 576);
        AddResolution(1280, 720);
        AddResolution(1360, 768);
        AddResolution(1366, 768);
        AddResolution(1440, 810);
        AddResolution(1600, 900);
        AddResolution(1680, 945);
        AddResolution(1920, 1080);
    }

    public void SetOptimizedResolution()
    {
        Resolution Res = new Resolution();
        Res = Screen.currentResolution;
        Resolution[] Reslist = Screen.resolutions;
        if (Res.height < 100 || Res.width < 100)
        {
            CurrentResolutionIndex = 0;
            Res = resolutionList[0];
            Screen.SetResolution(Res.width, Res.height, true);
        }

        // A card with at least 1024 MB of memory from a vendor whose name does not contain Intel
        // gets the last and largest entry, 1920x1080. Any other card gets the first entry,
        // 1024x576. Both cases switch to fullscreen.
        if (SystemInfo.graphicsMemorySize >= 1024 && !SystemInfo.graphicsDeviceVendor.Contains("Intel"))
        {
            Res = resolutionList[resolutionList.Count - 1];
            CurrentResolutionIndex = resolutionList.Count - 1;
            Screen.SetResolution(Res.width, Res.height, true);
        }
        else
        {
            CurrentResolutionIndex = 0;
            Res = resolutionList[0];
            Screen.SetResolution(Res.width, Res.height, true);
        }
        if (MyText != null)
        {
            MyText.text = Screen.currentResolution.ToString() + SystemInfo.graphicsDeviceVendor;
        }

    }

    public void SetResolutionByIndex(int i)
    {
        // An index at or past the end of the list is ignored. A valid one keeps the current
        // fullscreen state.
        if (i >= resolutionList.Count)
        {
            return;
        }
        CurrentResolutionIndex = i;
        Screen.SetResolution(resolutionList[i].width, resolutionList[i].height, Screen.fullScreen);
    }

    private void AddResolution(int width, int height)
    {
        Resolution res = new Resolution();
        res.height = height;
        res.width = width;
        resolutionList.Add(res);
    }


    void OnApplicationFocus(bool hasFocus)
    {
        // On regaining focus, reapplies the chosen entry if the screen now reports a different
        // width or height.
        if (hasFocus && CurrentResolutionIndex < resolutionList.Count)
        {
            if (resolutionList.Count > 0)
            {
                if (Screen.currentResolution.width != resolutionList[CurrentResolutionIndex].width || Screen.currentResolution.height != resolutionList[CurrentResolutionIndex].height)
                {
                    SetResolutionByIndex(CurrentResolutionIndex);
                }
            }
        }
    }
}
