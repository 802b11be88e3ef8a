/*
 * Takes over the desktop for the Unity player window. On wake it clears saved preferences, sets
 * the Windows taskbar to auto-hide and hides the cursor. On start it logs the display layout and
 * moves the window to the rectangle held in EnvironmentSetting. Update gives the exits: Esc
 * restores the taskbar and cursor and quits, F11 minimizes the window and restores them, and F12
 * toggles the cursor. Regaining focus sets auto-hide again, and quitting restores the taskbar and
 * cursor.
 */
using System;
using UnityEngine;
using System.Text;
using WindowManager;

public class BigWindowObject : MonoBehaviour
{
    /**
    * Singleton
    * Call via BigWindowObject.Instance
    */ 
    private static BigWindowObject _instance = null;
    /// <summary>
    /// Falls back to looking up a GameObject named WindowManager when Awake has not yet set the
    /// field; returns null if neither that object nor the component exists.
    /// </summary>
    public static BigWindowObject Instance
    {
        get
        {
            if (_instance == null)
            {
                GameObject wmobj = GameObject.Find("WindowManager");
                if (wmobj != null)
                {
                    _instance = wmobj.GetComponent<BigWindowObject>();
                }
            }
            return _instance;
        }
    }

    void Awake()
    {
        // Kept alive across scene loads, so the taskbar and cursor handling keeps working after
        // the scene changes.
        DontDestroyOnLoad(this.gameObject);
        if (_instance == null)
        {
            _instance = gameObject.GetComponent<BigWindowObject>();
        }

        PlayerPrefs.DeleteAll();
        WindowsAPI.SetTaskbarState(WindowsAPI.AppBarStates.AutoHide);
        WindowsAPI.ShowCursor(false);
    }

    void Start()
    {
        GetDisplayInfo();
        MoveWindow();
    }

    public void MoveWindow()
    {
        // Reads the static window rectangle, which only holds values after EnvironmentSetting.Init
        // has loaded them; before that all four are zero.
        WindowManager.WindowsAPI.MoveWindow(EnvironmentSetting.WindowLeft, EnvironmentSetting.WindowTop, EnvironmentSetting.WindowWidth, EnvironmentSetting.WindowHeight);
    }
    public string GetDisplayInfo()
    {
        StringBuilder displayinfo = new StringBuilder();
        displayinfo.AppendFormat("UnityEngine.Screen: {0} x {1}\r\n", Screen.width, Screen.height);

        WindowManager.WindowsAPI.DisplayInfoCollection displays = WindowManager.WindowsAPI.GetDisplays();


        displayinfo.AppendFormat("{0} Displays\r\n", displays.Count);
        // Writes one line per display: device name, flags, the top-left corner of its monitor area
        // and its width and height.
        for (int i = 0; i < displays.Count; ++i)
        {
            displayinfo.AppendFormat("Display[{0}] {1} {2}", i, displays[i].DeviceName, displays[i].Flags);

            displayinfo.AppendFormat(" ({0}, {1}) {2} x {3}\r\n",
                                        displays[i].MonitorArea.left,
                                        displays[i].MonitorArea.top,
                                        displays[i].ScreenWidth,
                                        displays[i].ScreenHeight
                                        );
        }

        Debug.Log(displayinfo.ToString());

        return displayinfo.ToString();
    }

    void Update()
    {
        //如果按下 Esc 出現原本的Task Bar 圖示
        if (Input.GetKeyUp(KeyCode.Escape))
        {
            Debug.Log("Escape");
            // Show Task Bar icon
            WindowManager.WindowsAPI.SetTaskbarState(WindowManager.WindowsAPI.AppBarStates.AlwaysOnTop); 
            WindowManager.WindowsAPI.ShowCursor(true);
            Application.Quit();
        }

        if (Input.GetKeyUp(KeyCode.F12))
        {
            WindowsAPI.ToggleCursorVisible();
        }

        if (Input.GetKeyUp(KeyCode.F11)) {
            WindowManager.WindowsAPI.MinimizeUnityMainWindow();
            // Leaves the taskbar on top while minimized; OnApplicationFocus switches it back to
            // auto-hide when the window regains focus.
            WindowManager.WindowsAPI.SetTaskbarState(WindowManager.WindowsAPI.AppBarStates.AlwaysOnTop);
            WindowManager.WindowsAPI.ShowCursor(true);            
        }
    }

    void OnApplicationFocus(bool focusStatus)
    {
        if (focusStatus)
        {
            WindowManager.WindowsAPI.SetTaskbarState(WindowManager.WindowsAPI.AppBarStates.AutoHide);
        }
    }

    void OnApplicationPause(bool pauseStatus)
    {
    }

    public void OnApplicationQuit()
    {
        WindowManager.WindowsAPI.SetTaskbarState(WindowManager.WindowsAPI.AppBarStates.AlwaysOnTop);
        WindowManager.WindowsAPI.ShowCursor(true);
        PlayerPrefs.DeleteAll();
    }
}
