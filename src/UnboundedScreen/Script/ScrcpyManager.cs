/*
 * Starts scrcpy for one phone and keeps a small WPF toolbar glued under its mirror window.
 * ScrcpyStart builds the command line from saved settings, launches scrcpy, then polls for a
 * window matching the phone model. When the window is found, it starts two self-rescheduling
 * loops. One moves the toolbar after every fresh read of the window rectangle. The other sends a
 * wake-up key every 10 seconds. Both loops stop once ScrcpyRect reads zero on both sides, and
 * ScrcpyManagerLoad must run first because the position loop uses the toolbar it creates.
 */
using Microsoft.AppCenter.Analytics;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Threading.Tasks;
using System.Windows;


namespace UnboundedScreen.Script
{
    internal class ScrcpyManager
    {
        static ScrcpyManager _instance;
        /// <summary>
        /// Created on first read and reused afterwards, so every caller shares the same process,
        /// handle and rectangle fields.
        /// </summary>
        public static ScrcpyManager Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new ScrcpyManager();
                }
                return _instance;
            }
        }
        //scrcpy，开源谷歌手机投屏项目
        public Process ScrcpyProcess;
        /// <summary>
        /// Last rectangle read for the mirror window; Left and Right both zero is treated by both
        /// loops as "no window", which ends them.
        /// </summary>
        public Screen.RECT ScrcpyRect;
        public IntPtr ScrcpyIntPtr;
        public static string ScrcpyExePath
        {
            // Resolved again on every read from the project root returned by MainWindow.
            get { return Path.Combine(MainWindow.GetProjectRootPath(), @"Tool\scrcpy.exe"); }
        }
        //scrcpy投屏界面控件
        public View.ScrcpyControl ScrcpyControlWindow;
        /// <summary>
        /// The toolbar is built through the dispatcher so the WPF window is created on the UI
        /// thread.
        /// </summary>
        public void ScrcpyManagerLoad()
        {
            Application.Current.Dispatcher.Invoke(() =>
            {
                //初始化ScrcpyControl控件
                ScrcpyControlWindow = new View.ScrcpyControl();
                //给返回 首页 任务键添加事件
                ScrcpyControlWindow.BtBack.Click += OnClickBtBack;
                ScrcpyControlWindow.BtHome.Click += OnClickBtHome;
                ScrcpyControlWindow.BtTask.Click += OnClickBtTask;
            });
        }

        //可使用的参数代码，与设置界面的名字对应
        public string[] ScreenSize = { "", " -m 1280", " -m 1040", " -m 720" };
        /// <summary>
        /// Indexed by the BitRate setting the same way; for example, setting 1 adds " -b 8m".
        /// </summary>
        public string[] BitRate = { " -b 10m", " -b 8m", " -b 6m", " -b 4m" };

        public static class ScreenSizec
        {
            public static string High = " -m 1280";
            public static string Med = " -m 1040";
            public static string Low = " -m 720";
        }
        public static class BitRatec
        {
            public static string High = " -b 16m";
            public static string Med = " -b 8m";
            public static string Low = " -b 4m";
        }
        public string StrRecord = "";
        public string StrPhoneScreen = "";
        public bool ScrcpyStart(string AdbIpId, string PhoneModel)
        {
            int GetScreenSizeSettingInt = Properties.Settings.Default.ScreenSize;//获取当前,要投屏的尺寸
            int GetBitRateSettingInt = Properties.Settings.Default.BitRate;//获取当前,要投屏的质量
            if (Properties.Settings.Default.IsRecord)
            {
                // The file name is the start time down to ten-thousandths of a second, so each
                // recorded start gets its own file.
                StrRecord = " -r " + DateTime.Now.ToString("yyyyMMddHHmmssffff") + ".mp4"; //是否录制
            }
            else
            {
                StrRecord = "";
            }
            if (Properties.Settings.Default.IsPhoneNoScreen)
            {
                StrPhoneScreen = " -S ";//是否关闭，手机屏幕
            }
            else
            {
                StrPhoneScreen = "";
            }
            string ScrcpyWindowsTitle = @" --window-title '无界协同-正在协同：" + PhoneModel + "'";//指定scrcpy投屏窗口的名字
                // Example: settings ScreenSize 1, BitRate 2, screen-off on, recording off give "
                // -s <id> -m 1280 -b 6m -S ".
                string ScrcpyCmd = " -s " + AdbIpId + ScreenSize[GetScreenSizeSettingInt] + BitRate[GetBitRateSettingInt] + StrPhoneScreen + StrRecord;
            ProcessHelper.RunResult ThisProcess = ProcessHelper.RunNoWait(ScrcpyExePath, ScrcpyCmd);
            ScrcpyProcess = ThisProcess.ThisProcess;

            string ProcessName = string.Empty;
            // Polls 29 times, 500 ms apart, so failure is declared after about 14.5 seconds.
            for (int index = 1; index < 30; index++)
            {
                System.Threading.Thread.Sleep(500);
                //根据标题找进程，若未连接出现缓慢会报错，不能做任何依赖，出错跳转到下一步。
                try
                {
                    // The lookup can throw while the window is not up yet, so errors are swallowed
                    // and the loop simply tries again.
                    ScrcpyProcess = Screen.GetWindowsProcess(PhoneModel);
                    ProcessName = ScrcpyProcess.ProcessName;
                }
                catch { }

                if (ProcessName == "scrcpy")
                {
                    System.Threading.Thread.Sleep(500);
                    // The process is looked up again after a further 500 ms, and its
                    // MainWindowHandle becomes the handle the position loop follows.
                    ScrcpyProcess = Screen.GetWindowsProcess(PhoneModel);
                    ScrcpyIntPtr = ScrcpyProcess.MainWindowHandle;
                    ScrcpyRect = Screen.GetWindowsRect(ScrcpyIntPtr);
                    // Both loops are started only here, after a handle and rectangle exist.
                    UpdateWindowsRectPos();
                    UpdateScreenOn();
                    //大致判断是否投屏成功，都是用AdbId控制使用
                    //打印日志
                    try
                    {
                        // Analytics errors are swallowed so a logging failure cannot turn a
                        // successful start into false.
                        Analytics.TrackEvent("UnboundStartSuccess", new Dictionary<string, string>{
                        { "Scrcpy标题",ScrcpyProcess.MainWindowTitle},
                                    {"Scrcpy进程",ScrcpyProcess.ToString()},
                                    {"Scrcpy左侧坐标",ScrcpyRect.Left.ToString()},
                                    {"AdbIp连接",AdbIpId},
                                    {"手机型号",PhoneModel},
                                    {"手机ADBID信息",MainWindow.PhoneAdbSId },
    });
                    }
                    catch { }
                    return true;
                }
            }
            try
            {
                // MainWindowTitle throws on a process that has exited, which is why this report is
                // wrapped too.
                Analytics.TrackEvent("UnboundStartFail",
                    new Dictionary<string, string>{
                        { "Scrcpy标题",ScrcpyProcess.MainWindowTitle},
                                    {"Scrcpy进程",ScrcpyProcess.ToString()},
                                    {"Scrcpy左侧坐标",ScrcpyRect.Left.ToString()},
                                    {"AdbIp连接",AdbIpId},
                                    {"手机型号",PhoneModel},
                                    {"手机ADBID信息",MainWindow.PhoneAdbSId },
        });
            }
            catch { }
            // The mirror never showed: the scrcpy started above is stopped, as nothing else holds
            // it and a lookup may have replaced ScrcpyProcess.
            ScrcpyProcess = ThisProcess.ThisProcess;
            ScrcpyStop();
            return false;
        }
        //投屏界面主窗口(ScrcpyControlWindow)位置跟scrcpy投屏窗口的位置参数对应更新。
        public void UpdateWindowsRectPos()
        {
            // Each pass waits 10 ms, rereads the rectangle and reschedules itself only while the
            // window exists. A rectangle of Left 100, Right 460, Bottom 800 gives a 360-wide,
            // 50-high toolbar at (100, 800). A zero rectangle hides the toolbar and ends the loop.
            Task.Delay(10).ContinueWith((t) =>
            {
                ScrcpyRect = Screen.GetWindowsRect(ScrcpyIntPtr);
                //投屏控件的主窗口的宽度跟投屏窗口的宽度一样
                double ScrcpyWid = ScrcpyRect.Right - ScrcpyRect.Left;
                Application.Current.Dispatcher.Invoke(() =>
                {
                    if (ScrcpyRect.Left == 0 && ScrcpyRect.Right == 0)
                    {
                        ScrcpyControlWindow.Hide();
                        //当投屏窗口坐标消失时，隐藏投屏界面主窗口
                    }
                    else
                    {
                        // Brings the toolbar back after an earlier hide when the mirror window
                        // reappears.
                        if (!ScrcpyControlWindow.IsActive)
                        {
                            ScrcpyControlWindow.Show();
                            //当投屏窗口坐标出现时，展示投屏界面主窗口
                        }
                        ScrcpyControlWindow.Width = ScrcpyWid;
                        ScrcpyControlWindow.Height = 50;
                        ScrcpyControlWindow.Left = ScrcpyRect.Left;
                        ScrcpyControlWindow.Top = ScrcpyRect.Bottom;

                        // 来刷新投屏的位置
                        UpdateWindowsRectPos();
                    }
                });
            });
        }
        //点击返回等，投屏界面的三个按钮。
        public void OnClickBtBack(object sender, EventArgs e)
        {
            // Each button sends one Android key name through AdbManager.
            AdbManager.KeyEvent("KEYCODE_BACK");
        }
        public void OnClickBtHome(object sender, EventArgs e)
        {
            AdbManager.KeyEvent("KEYCODE_HOME");
        }
        public void OnClickBtTask(object sender, EventArgs e)
        {
            AdbManager.KeyEvent("KEYCODE_APP_SWITCH");
        }

        bool IsScrcpyOnTop;
        //在投屏的时候10秒检索一次手机屏幕是否被锁
        public void UpdateScreenOn()
        {
            // Every 10 seconds it sends a wake key. It relies on ScrcpyRect kept fresh by the
            // position loop, so once that loop has seen a zero rectangle, this loop also ends on
            // its next pass.
            Task.Delay(10000).ContinueWith((t) =>
            {
                Trace.WriteLine("为了避免锁屏的刷新");
                if (ScrcpyRect.Left == 0 && ScrcpyRect.Right == 0)
                {
                    return; //没有投屏;
                }
                AdbManager.KeyEvent("KEYCODE_WAKEUP");//避免锁屏
                UpdateScreenOn();//下一次做更新
            });
        }
        public void ScrcpyStop()
        {
            try
            {
                // Failures, such as a process that has already exited, are only traced, so
                // stopping never throws to the caller.
                ScrcpyProcess.Kill();
            }
            catch(Exception ex) { Trace.WriteLine("ScrcpyProcess进程结束失败" + ex); }

        }
    }
}
