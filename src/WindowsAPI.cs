/*
 * Wraps Windows calls made through P/Invoke so the program can set the taskbar to auto-hide or
 * always-on-top, hide or show the cursor, move or minimise the active window and list the
 * monitors. Each public method makes its native call at once and ignores the returned status. The
 * only state kept is cursorVisible, written by ShowCursor and read by ToggleCursorVisible, so
 * toggling follows the last request made here, not what the system reports.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace WindowManager;

public static class WindowsAPI
{
    public enum AppBarStates
    {
        AutoHide = 1,
        AlwaysOnTop = 2
    }

    public struct RECT
    {
        public int left, top, right, bottom;
    }

    /// <summary>
    /// Field order and types follow the shell's APPBARDATA layout, because it is marshalled by
    /// reference as a sequential struct; SetTaskbarState fills only cbSize, hWnd and lParam.
    /// </summary>
    struct APPBARDATA
    {
        public int cbSize;
        public IntPtr hWnd;
        public uint uCallbackMessage, uEdge;
        public RECT rc;
        public IntPtr lParam;
    }

    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
    struct MONITORINFOEX
    {
        public int cbSize;
        public RECT rcMonitor, rcWork;
        public int dwFlags;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
        public string szDevice;
    }

    public class DisplayInfo
    {
        public string DeviceName;
        public int Flags;
        public RECT MonitorArea;
        public int ScreenWidth, ScreenHeight;
    }

    public class DisplayInfoCollection : List<DisplayInfo>
    {
    }

    delegate bool MonitorEnumDelegate(IntPtr monitor, IntPtr hdc, ref RECT area, IntPtr data);

    const uint ABM_SETSTATE = 0x0A;
    const int SW_MINIMIZE = 6;
    /// <summary>
    /// Last visibility asked for through ShowCursor, starting as shown; it is never read back from
    /// the system.
    /// </summary>
    static bool cursorVisible = true;

    [DllImport("shell32.dll")]
    static extern IntPtr SHAppBarMessage(uint message, ref APPBARDATA data);

    [DllImport("user32.dll", CharSet = CharSet.Auto)]
    static extern IntPtr FindWindow(string className, string windowName);

    [DllImport("user32.dll", EntryPoint = "ShowCursor")]
    static extern int ShowCursorCount(bool show);

    [DllImport("user32.dll")]
    static extern IntPtr GetActiveWindow();

    [DllImport("user32.dll")]
    static extern bool MoveWindow(IntPtr window, int x, int y, int width, int height, bool repaint);

    [DllImport("user32.dll")]
    static extern bool ShowWindow(IntPtr window, int command);

    [DllImport("user32.dll")]
    static extern bool EnumDisplayMonitors(IntPtr hdc, IntPtr clip, MonitorEnumDelegate callback, IntPtr data);

    [DllImport("user32.dll", CharSet = CharSet.Auto)]
    static extern bool GetMonitorInfo(IntPtr monitor, ref MONITORINFOEX info);

    public static void SetTaskbarState(AppBarStates option)
    {
        APPBARDATA msgData = new APPBARDATA();
        msgData.cbSize = Marshal.SizeOf(msgData);
        msgData.hWnd = FindWindow("Shell_TrayWnd", null);
        msgData.lParam = (IntPtr)option;
        SHAppBarMessage(ABM_SETSTATE, ref msgData);
    }

    public static void ShowCursor(bool visible)
    {
        cursorVisible = visible;
        // The system's ShowCursor moves a display counter by one and returns it, and the cursor
        // shows while the counter is at least 0, so the call repeats until the sign matches:
        // hiding from a count of 1 returns 0, still shown, then -1, and the loop stops.
        while (ShowCursorCount(visible) >= 0 != visible)
        {
        }
    }

    public static void ToggleCursorVisible()
    {
        ShowCursor(!cursorVisible);
    }

    public static void MoveWindow(int x, int y, int width, int height)
    {
        // GetActiveWindow gives the active window of the calling thread, so this acts on that
        // window.
        MoveWindow(GetActiveWindow(), x, y, width, height, true);
    }

    public static void MinimizeUnityMainWindow()
    {
        ShowWindow(GetActiveWindow(), SW_MINIMIZE);
    }

    public static DisplayInfoCollection GetDisplays()
    {
        DisplayInfoCollection displays = new DisplayInfoCollection();
        // The callback runs once per monitor inside EnumDisplayMonitors and returns true to go on,
        // so the list is complete when the call returns; a monitor from left -1920 to right 0 gets
        // a ScreenWidth of 1920.
        EnumDisplayMonitors(IntPtr.Zero, IntPtr.Zero, delegate (IntPtr monitor, IntPtr hdc, ref RECT area, IntPtr data)
        {
            MONITORINFOEX mi = new MONITORINFOEX();
            mi.cbSize = Marshal.SizeOf(mi);
            GetMonitorInfo(monitor, ref mi);
            displays.Add(new DisplayInfo
            {
                DeviceName = mi.szDevice,
                Flags = mi.dwFlags,
                MonitorArea = mi.rcMonitor,
                ScreenWidth = mi.rcMonitor.right - mi.rcMonitor.left,
                ScreenHeight = mi.rcMonitor.bottom - mi.rcMonitor.top
            });
            return true;
        }, IntPtr.Zero);
        return displays;
    }
}
