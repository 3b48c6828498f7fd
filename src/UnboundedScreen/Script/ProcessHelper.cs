/*
 * Launches adb or scrcpy with no window. It either returns at once with the Process handed back in
 * RunResult, or waits and collects everything the program printed.
 */
using System.Diagnostics;

namespace UnboundedScreen.Script
{
    /// <summary>
    /// Starts the outside programs (adb, scrcpy) with no console window.
    /// </summary>
    internal static class ProcessHelper
    {
        public class RunResult
        {
            public Process ThisProcess;
        }

        static ProcessStartInfo StartInfo(string exePath, string args)
        {
            // UseShellExecute must be false for CreateNoWindow to take effect and for the output
            // streams to be redirected.
            return new ProcessStartInfo(exePath, args)
            {
                UseShellExecute = false,
                CreateNoWindow = true
            };
        }

        //启动后立即返回，不等待结束
        public static RunResult RunNoWait(string exePath, string args)
        {
            return new RunResult { ThisProcess = Process.Start(StartInfo(exePath, args)) };
        }

        //等待程序结束并返回它的输出
        public static string Run(string exePath, string args)
        {
            ProcessStartInfo info = StartInfo(exePath, args);
            info.RedirectStandardOutput = true;
            info.RedirectStandardError = true;
            using (Process process = Process.Start(info))
            {
                // stderr drains in the background while stdout is read, so a child that fills
                // either pipe cannot block waiting for the other one to be read.
                var error = process.StandardError.ReadToEndAsync();
                string output = process.StandardOutput.ReadToEnd();
                process.WaitForExit();
                return output + error.Result;
            }
        }
    }
}
