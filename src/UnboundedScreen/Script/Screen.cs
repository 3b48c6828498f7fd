/*
 * Reads a window's screen rectangle through the native user32 GetWindowRect call, and finds a
 * process by searching every running process's main window title for a given text.
 */
using System;
using System.Diagnostics;
using System.Linq;
using System.Runtime.InteropServices;

namespace UnboundedScreen.Script
{
    /// <summary>
    /// Finds the mirror's window and reads where it is on the screen.
    /// </summary>
    internal static class Screen
    {
        /// <summary>
        /// Sequential layout keeps the four ints in the order GetWindowRect fills them, so the
        /// struct can be passed by out to native code.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public struct RECT
        {
            public int Left;
            public int Top;
            public int Right;
            public int Bottom;
        }

        [DllImport("user32.dll")]
        static extern bool GetWindowRect(IntPtr hWnd, out RECT lpRect);

        //窗口已关闭时为 0,0
        public static RECT GetWindowsRect(IntPtr hwnd)
        {
            RECT rect;
            GetWindowRect(hwnd, out rect);
            return rect;
        }

        //主窗口标题含有 title 的进程，没有则抛出异常
        public static Process GetWindowsProcess(string title)
        {
            // Contains is case-sensitive, so a title differing only in letter case finds no
            // process.
            return Process.GetProcesses().First(p => p.MainWindowTitle.Contains(title));
        }
    }
}
