/*
 * Wraps adb command lines. Each call runs adb to completion, and its result comes from searching
 * or splitting the combined output text, so success means the expected phrase appeared, not that
 * adb returned a zero exit code.
 */
using System;
using System.Collections.Generic;

namespace UnboundedScreen.Script
{
    /// <summary>
    /// Runs adb at MainWindow.AdbExePath and reads its output.
    /// </summary>
    internal class AdbManager
    {
        static string Adb(string args)
        {
            return ProcessHelper.Run(MainWindow.AdbExePath, args);
        }

        //每个设备一项 "序列号|状态"
        public static string[] GetDevices()
        {
            List<string> devices = new List<string>();
            // adb devices prints a header line with no tab, then one "serial<TAB>state" line per
            // device. Trim drops the \r of Windows line ends, so only device lines split into two
            // parts; for example, "a1b2c3\tdevice" becomes "a1b2c3|device".
            foreach (string line in Adb("devices").Split('\n'))
            {
                string[] parts = line.Trim().Split('\t');
                if (parts.Length == 2)
                {
                    devices.Add(parts[0] + "|" + parts[1]);
                }
            }
            return devices.ToArray();
        }

        public static string GetDeviceModel(string id)
        {
            return Adb("-s " + id + " shell getprop ro.product.model").Trim();
        }

        //让USB连接的手机在6544端口打开网络adb
        public static bool AdbUsbConnect(string id)
        {
            return Adb("-s " + id + " tcpip 6544").Contains("restarting in TCP mode");
        }

        //"connected to" 也包括 "already connected to"
        public static bool AdbNetConnect(string ip, int port)
        {
            return Adb("connect " + ip + ":" + port).Contains("connected to");
        }

        public static string GetDeviceSerialId(string id)
        {
            return Adb("-s " + id + " shell getprop ro.serialno").Trim();
        }

        public static bool GetNetAdbConnected(string id)
        {
            // Needs the exact state "device", so an offline or unauthorized entry counts as not
            // connected.
            return Array.IndexOf(GetDevices(), id + "|device") >= 0;
        }

        public static void KeyEvent(string code)
        {
            Adb("-s " + MainWindow.IpAdbId + " shell input keyevent " + code);
        }

        public static void DisConnect()
        {
            Adb("disconnect");
        }
    }
}
