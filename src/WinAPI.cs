using System;
using System.Runtime.InteropServices;

/// <summary>
/// Windows calls used to read the screen's real DPI. Under Mono stubs/winapi.c answers them.
/// </summary>
public static class WinAPI
{
    [DllImport("user32.dll")]
    public static extern bool SetProcessDPIAware();

    [DllImport("user32.dll")]
    public static extern IntPtr GetDC(IntPtr hWnd);

    [DllImport("user32.dll")]
    public static extern int ReleaseDC(IntPtr hWnd, IntPtr hDC);

    [DllImport("gdi32.dll")]
    public static extern int GetDeviceCaps(IntPtr hdc, int nIndex);
}

public enum DeviceCap
{
    /// <summary>
    /// Logical pixels per inch along the screen width.
    /// </summary>
    LOGPIXELSX = 88
}
