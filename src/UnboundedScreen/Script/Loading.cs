using System;
using System.IO;
using System.Text.RegularExpressions;

namespace UnboundedScreen.Script
{
    /// <summary>
    /// The checks that run while the loading panel is shown.
    /// </summary>
    internal static class Loading
    {
        //adb与scrcpy不能使用含中文的路径
        public static bool CheckPathCh()
        {
            return Regex.IsMatch(AppDomain.CurrentDomain.BaseDirectory, @"[\u4e00-\u9fa5]");
        }

        //更新检查预留，没有更新来源
        public static bool CheckUpdate()
        {
            return false;
        }

        public static bool CheckExe()
        {
            return File.Exists(MainWindow.AdbExePath) && File.Exists(MainWindow.ScrcpyExePath);
        }
    }
}
