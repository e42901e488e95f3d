/*
 * Declares Win32 entry points in kernel32 and User32 to allocate, free and color a console, get
 * its window and bring a window to the foreground. SetLastError lets callers read the Win32 error
 * code after a failed call.
 */
using System.Runtime.InteropServices;

internal static class NativeMethods
{
    // see http://msdn.microsoft.com/en-us/library/ms681944(VS.85).aspx
    [DllImport("kernel32.dll", SetLastError = true)]
    internal static extern int AllocConsole();

    [DllImport("kernel32.dll", SetLastError = true)]
    internal static extern int FreeConsole();

    [DllImport("kernel32.dll", SetLastError = true)]
    internal static extern System.IntPtr GetStdHandle(System.IntPtr handle);

    /// <summary>
    /// The color argument takes attribute bits such as those defined in ConsoleColor.
    /// </summary>
    [DllImport("kernel32.dll", SetLastError = true)]
    internal static extern int SetConsoleTextAttribute(System.IntPtr handle, ushort color);

    [DllImport("kernel32.dll", SetLastError = true)]
    internal static extern System.IntPtr GetConsoleWindow();

    [DllImport("kernel32.dll", SetLastError = true)]
    internal static extern System.IntPtr GetActiveWindow();

    [DllImport("User32.dll")]
    internal static extern System.IntPtr SetForegroundWindow(System.IntPtr hWnd);
}
