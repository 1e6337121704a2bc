/*
 * P/Invoke declarations for user32 functions that post window messages and add custom items to a
 * window's system menu.
 */
using System;
using System.Runtime.InteropServices;
using System.Security.Principal;

public static class Win32API
{
    #region import external

    [DllImport("user32.dll")]
    public static extern Boolean PostMessage(IntPtr hWnd, UInt32 Msg, Int32 wParam, Int32 lParam);

    /// <summary>
    /// Passing false for bRevert returns the window's current system menu for editing.
    /// </summary>
    [DllImport("user32.dll")]
    public static extern IntPtr GetSystemMenu(IntPtr hWnd, bool bRevert);

    [DllImport("user32.dll")]
    public static extern IntPtr InsertMenu(IntPtr hMenu, Int32 wPosition, UInt32 wFlags, UInt32 wIDNewMenu, String lpNewItem);

    [DllImport("user32.dll")]
    public static extern bool ModifyMenu(IntPtr hMenu, UInt32 wPosition, UInt32 wFlags, UInt32 wIDNewMenu, String lpNewItem);

    #endregion
}
