/*
 * Runs the main window as a state machine driven by a 1.5 s timer. It moves from the startup
 * checks to a QR code that the phone uses to reach the local server. It then connects ADB over the
 * network on port 6544, falling back to a USB scan, and finally offers panels that start and stop
 * scrcpy, open settings and show the about page. Click handlers and background tasks only set the
 * shared boolean flags, and updateUI reads them on the UI thread, making at most one transition
 * per tick. Panels swap through the Down/Up and FadeOut/FadeIn storyboards.
 */
using System;
using System.Windows;
using System.Net.Sockets;
using System.Diagnostics;
using System.Threading;
using System.Timers;
using System.Windows.Media.Animation;
using System.Windows.Threading;
using UnboundedScreen.Script;
using System.Threading.Tasks;
using MaterialDesignThemes.Wpf;
using Microsoft.AppCenter;
using Microsoft.AppCenter.Analytics;
using Microsoft.AppCenter.Crashes;
using UnboundedScreen.View;

namespace UnboundedScreen
{
    public partial class MainWindow : Window
    {
        NetWork Net;
        AdbManager ADB;
        /// <summary>
        /// Tool paths are built from GetProjectRootPath, not from the executable's own folder.
        /// </summary>
        public static string AdbExePath
        {
            get
            {
                //工具
                return System.IO.Path.Combine(MainWindow.GetProjectRootPath(), @"Tool\adb.exe");
            }
        }

        public static string ScrcpyExePath
        {
            get
            {
                //工具
                return System.IO.Path.Combine(MainWindow.GetProjectRootPath(), @"Tool\scrcpy.exe");
            }
        }

        public static string ExePath
        {
            get
            {
                //工具
                return System.IO.Path.Combine(MainWindow.GetProjectRootPath(), @"cmd.exe");
            }
        }

        /// <summary>
        /// Strips the text after the last backslash three times. If the base directory ends in a
        /// backslash, "C:\A\B\bin\Debug\" gives "C:\A\B\bin\Debug", then "C:\A\B\bin", then
        /// "C:\A\B", which is two levels up. The path needs at least three backslashes, or
        /// Substring throws.
        /// </summary>
        public static string GetProjectRootPath()
        {
            string str = AppDomain.CurrentDomain.BaseDirectory;
            string result = str.Substring(0, str.LastIndexOf(@"\"));
            result = result.Substring(0, result.LastIndexOf(@"\"));
            result = result.Substring(0, result.LastIndexOf(@"\"));
            return result;
        }

        ScrcpyManager Scrcpy;
        /// <summary>
        /// Holds the network ADB id in the form "ClientIP:6544". ADBNetConnect and ADBUSBConnect
        /// set it, and the timer uses it to check that ADB is still connected.
        /// </summary>
        public static string IpAdbId;
        public string PhoneModel;
        Storyboard Up;
        Storyboard Down;
        Storyboard FadeIn;
        Storyboard FadeOut;

        private System.Timers.Timer aTimer;
        int LoadingTime = 0;
        bool IsLoading;//是否处在启动检测项目中
        bool IsWaitConnect;//是否处在等待客户端连接过程当中
        bool IsUsbScan;//是否开始扫描Usb
        bool IsNetADBScan;//是否开始扫描ADB
        bool IsUSBWaitRemove = false;
        /// <summary>
        /// When true, the removal panel is still open. AdbUsbScan copies this value into
        /// IsUSBWaitRemove to decide whether to keep polling.
        /// </summary>
        bool IsUSBFind = false;//移除面板是否仍在等待拔出
        bool IsListenScrcpyExited = false;//监听窗口循环
        bool IsListenPhoneConnect = false;//监听是否连接
        bool IsListenAdbConnect = false;//监听adb是否连接
        Properties.Settings Set;
        /// <summary>
        /// Set only after scrcpy starts successfully, and nulled again by StopScrcpy.
        /// </summary>
        System.Diagnostics.Process ScrcpyProcess = null;
        public static string PhoneAdbSId = string.Empty; //手机的序列号
        public MainWindow()
        {
            InitializeComponent();
            // ScrcpyManager is loaded before anything else in the window uses it.
            ScrcpyManager.Instance.ScrcpyManagerLoad();

            ADB = new AdbManager();
            Net = new NetWork();

            UILoading.NameVersion.Text = Application.Current.FindResource("LoadingProducer").ToString() + " V" + Application.ResourceAssembly.GetName().Version.ToString();
            Up = this.Resources["Up"] as Storyboard;
            Down = this.Resources["Down"] as Storyboard;
            FadeIn = this.Resources["FadeIn"] as Storyboard;
            FadeOut = this.Resources["FadeOut"] as Storyboard;
            UILoading.Visibility = Visibility.Visible;
            // The loading panel slides up while the startup checks run on the timer ticks.
            Up.Begin();
            IsLoading = true;
            this.UIQRCode.OK.Click += OnClickBtSendNet;
            this.UIUSBRemove.OK.Click += OnClickBtUsbRemove;
            this.UIUsbConnect.OK.Click += OnClickBtUsbConnect;
            this.UIHomeButton.Start.Click += OnClickBtUBSStart;
            this.UIHomeButton.Setting.Click += OnClickBtUBSSetting;
            this.UIHomeButton.About.Click += OnClickBtUBSAbout;
            this.UISaveCloseButton.Save.Click += OnClickBtSaveClose;
            this.UICloseButton.Close.Click += OnClickBtClose;
            this.UIStopButton.Stop.Click += OnClickBtUBSStop;

            //进程定时器 监听客户端有没有连接
            this.aTimer = new System.Timers.Timer(1500);
            this.aTimer.Elapsed += new ElapsedEventHandler(OnTimedEvent);
            this.aTimer.Interval = 1500;
            this.aTimer.Enabled = true;
        }
        #region Anim
        /// <summary>
        /// Each field holds the current one-shot handler, so that the handler can unsubscribe
        /// itself when it fires.
        /// </summary>
        EventHandler FadeOutHandler = (o, e) => { };
        EventHandler DownHandler = (o, e) => { };
        //两个动画执行
        public void AnimDownUp(UIElement DownUI, UIElement UpUI)
        {
            // Once Down completes, the handler removes itself, hides the old panel, shows the new
            // one and plays Up, so the same storyboard can be reused for the next swap.
            DownHandler = (o, s) => {
                Down.Completed -= DownHandler;
                DownUI.Visibility = Visibility.Hidden;
                UpUI.Visibility = Visibility.Visible;
                Up.Begin();
            };
            Down.Completed += DownHandler;
            Down.Begin();
        }

        public void AnimFade(UIElement FadeOutUI, UIElement FadeInUI)
        {
            FadeOutHandler = (o, s) =>
            {
                FadeOut.Completed -= FadeOutHandler;
                FadeOutUI.Visibility = Visibility.Hidden;
                FadeInUI.Visibility = Visibility.Visible;
                FadeIn.Begin();
            };
            FadeOut.Completed += FadeOutHandler;
            FadeOut.Begin();
        }

        /// <summary>
        /// Both storyboards run at once. The main grid resets to the phone's waiting state and the
        /// bottom grid shows the QR code, returning the window to its state before connecting.
        /// </summary>
        public void AllStopWaitScan()
        {

            FadeOutHandler = (o, s) =>
            {
                FadeOut.Completed -= FadeOutHandler;
                foreach (UIElement item in NormalGrid.Children)
                {
                    item.Visibility = Visibility.Hidden;
                }
                UIPhone.Wait.Visibility = Visibility.Visible;
                UIPhone.Connected.Visibility = Visibility.Hidden;
            };
            FadeOut.Completed += FadeOutHandler;
            FadeOut.Begin();

            DownHandler = (o, s) => {
                Down.Completed -= DownHandler;
                foreach (UIElement item in BottomGrid.Children)
                {
                    item.Visibility = Visibility.Hidden;
                }
                this.UIQRCode.Visibility = Visibility.Visible;
                Up.Begin();
            };
            Down.Completed += DownHandler;
            Down.Begin();
        }


        //提示操作
        public async void MessageTips()
        {
            // The string names the DialogHost declared in the XAML, and it must match that
            // identifier.
            await DialogHost.Show(new SampleDialog(), "LoadDialog");
        }

        public async void SendNetMessageDialog(string message)
        {
            SendNetDialog DS = new SendNetDialog();
            DS.Message.Text = message;
            await DialogHost.Show(DS, "SendNetDialog");
        }
        public async void ExitMessageTips(string message)
        {
            ExitDialog EXD = new ExitDialog();
            EXD.Message.Text = message;
            await DialogHost.Show(EXD, "ExitDialog");
        }
        #endregion
        #region events
        #region 定时事件
        /// <summary>
        /// 处理定时器逻辑 更新动画 添加个计数器
        /// </summary>
        private delegate void TimerDispatcherDelegate(); //定义一个代理（用来传送委托）
        private void OnTimedEvent(object sender, EventArgs e)
        {
            // 重点：将动画方法作为委托传递进去
            //调用Dispatcher.Invoke(）方法访问此控件，并声明优先级，委托被添加到队列准备执行。
            this.Dispatcher.Invoke(DispatcherPriority.Normal, new TimerDispatcherDelegate(updateUI));
        }
        /// <summary>
        /// The checks run in priority order, and each branch that acts returns, so each tick
        /// handles a single transition and the next one waits 1.5 s.
        /// </summary>
        private void updateUI()
        {
            //等待界面动画过度
            if (IsLoading)
            {
                // Tick 0 only counts. Tick 1 loads saved settings and only then hooks the change
                // handlers, so filling the controls does not fire OnSettingChanged and save. From
                // tick 2 the startup checks run; the tips show on tick 2 only, while CheckExe is
                // tried again every tick.
                if (LoadingTime < 2)
                {
                    //页面添加一个初始化的东西，需要Setting已有配置
                    if (LoadingTime > 0)
                    {
                        this.UISetting.ScreenSize.SelectedIndex = Properties.Settings.Default.ScreenSize;
                        this.UISetting.BitRate.SelectedIndex = Properties.Settings.Default.BitRate;
                        this.UISetting.IsRecord.IsChecked = Properties.Settings.Default.IsRecord;
                        this.UISetting.IsPhoneNoScreen.IsChecked = Properties.Settings.Default.IsPhoneNoScreen;
                        this.UISetting.ScreenSize.SelectionChanged += OnSettingChanged;
                        this.UISetting.BitRate.SelectionChanged += OnSettingChanged;
                        this.UISetting.IsRecord.Click += OnSettingChanged;
                        this.UISetting.IsPhoneNoScreen.Click += OnSettingChanged;

                    }
                    LoadingTime++;
                }
                else
                {
                    if (LoadingTime == 2 && Script.Loading.CheckPathCh())
                    {
                        ExitMessageTips(Application.Current.FindResource("ExitDialogChsText").ToString());
                    }
                    //检查更新预留
                    if (LoadingTime == 2 && Script.Loading.CheckUpdate())
                    {
                        MessageTips();
                    }
                    LoadingTime++;
                    //检查需用应用程序是否存在
                    if (Script.Loading.CheckExe())
                    {
                        // The QR code encodes Net.StrQRCode only after StartServer, so the phone
                        // scans a server that is already listening.
                        IsLoading = false;
                        NetWork.GetLocalAddress();
                        Net.StartServer();
                        this.UIQRCode.QRCodeImg.Source = QRcode.createQRCode(Net.StrQRCode, 250, 250);
                        IsWaitConnect = true;
                        AnimDownUp(UILoading, UIQRCode);
                        return;
                    }
                }

            }

            //二维码扫描连接结束 切换到显示手机界面
            if (IsWaitConnect && Net.IsConnect)
            {
                // After a 1 s delay, ADBNetConnect runs on a pool thread, which is why it touches
                // the UI only through Dispatcher.Invoke. IsListenPhoneConnect makes the window go
                // back to the QR code if the phone drops before ADB connects.
                IsWaitConnect = false;
                AnimDownUp(UIQRCode, UIPhone);
                AnimFade(UIQRCode, UIPhone);
                IsListenPhoneConnect = true;
                Task.Delay(1000).ContinueWith(t => ADBNetConnect(false));
                return;
            }

            //用户当前悬空中后退操作
            if (IsListenPhoneConnect && !Net.IsConnect)
            {
                // The QR code is regenerated from the current StrQRCode, and waiting starts again.
                IsListenPhoneConnect = false;
                this.UIQRCode.QRCodeImg.Source = QRcode.createQRCode(Net.StrQRCode, 250, 250);
                IsWaitConnect = true;
                AllStopWaitScan();
                return;
            }

            //启动的Usb扫描--ADB连接
            if (IsUsbScan)
            {
                // The flag is cleared before the task starts so that later ticks don't launch a
                // second scan. ADBUSBConnect sets it again whenever it wants another try.
                IsUsbScan = false;
                Task t = new Task(() =>
                {
                    ADBUSBConnect();
                });
                t.Start();
                return;
            }

            //ADB判断是否已经输入
            if (IsUSBWaitRemove)
            {
                // Same pattern: after 2 s AdbUsbScan sets the flag again while the device is still
                // listed and the removal panel still waits.
                IsUSBWaitRemove = false;
                Task.Delay(2000).ContinueWith(t => { AdbUsbScan(); });
                return;
            }

            //监听ADB是否断开连接
            if (IsListenAdbConnect && !AdbManager.GetNetAdbConnected(IpAdbId))
            {
                // ADB was lost while the app was connected, so the window returns to the QR code
                // and scrcpy stops without its own animation, because AllStopWaitScan already
                // swaps the panels.
                IsListenAdbConnect = false;
                this.UIQRCode.QRCodeImg.Source = QRcode.createQRCode(Net.StrQRCode, 250, 250);
                IsWaitConnect = true;
                AllStopWaitScan();
                this.StopScrcpy(false);
                return;
            }

            //监听窗口循环是否退出
            if (IsListenScrcpyExited && ScrcpyProcess.HasExited)
            {
                // The scrcpy window has closed, so the home buttons return with an animation.
                this.StopScrcpy();
            }
        }
        #endregion

        public void OnClickBtSendNet(object sender, EventArgs e)
        {
            SendNetMessageDialog(Application.Current.FindResource("QRCodeDialogText").ToString() + "：" + NetWork.SendNetMessage);
        }
        public void OnClickBtUsbRemove(object sender, EventArgs e)
        {
            // Clearing IsUSBFind stops a pending AdbUsbScan from arming the removal wait again.
            IsUSBWaitRemove = false;
            IsUSBFind = false;
            this.AnimDownUp(this.UIUSBRemove, this.UIHomeButton);
        }
        public void OnClickBtUsbConnect(object sender, EventArgs e)
        {
            Analytics.TrackEvent("ButtonClickTeachMe");
            // Builds a web search from the phone model and a localized phrase, and opens it with
            // the system's default handler. Any failure to open it is ignored.
            string str = string.Format("https://www.bing.com/search?q={0}+{1}", Net.PhoneModel, Application.Current.FindResource("UsbConnectUrlText").ToString());
            try
            {
                System.Diagnostics.Process.Start(str);
            }
            catch
            {
            }
        }
        /// <summary>
        /// Does nothing unless a scrcpy process is recorded. Pass false when another animation
        /// already handles the panels.
        /// </summary>
        public void StopScrcpy(bool IsAnimPlay = true)
        {
            if (ScrcpyProcess != null)
            {
                this.IsListenScrcpyExited = false;
                ScrcpyProcess = null;
                if (IsAnimPlay)
                {
                    this.AnimDownUp(this.UIStopButton, this.UIHomeButton);
                }
                ScrcpyManager.Instance.ScrcpyStop();
            }
        }
        public void OnClickBtUBSStart(object sender, EventArgs e)
        {
            // Down hides the home buttons at once. Up plays on either outcome, bringing back the
            // stop button on success or the home buttons on failure.
            Down.Begin();
            // ScrcpyStart runs off the UI thread, so the panel changes go through the Dispatcher.
            Task StartScrcpy = new Task(() =>
              {
                  if (ScrcpyManager.Instance.ScrcpyStart(IpAdbId, Net.PhoneModel))
                  {
                      this.ScrcpyProcess = ScrcpyManager.Instance.ScrcpyProcess;
                      this.IsListenScrcpyExited = true;
                      NormalGrid.Dispatcher.Invoke(() =>
                      {
                          this.UIHomeButton.Visibility = Visibility.Hidden;
                          this.UIStopButton.Visibility = Visibility.Visible;
                          Up.Begin();
                      });
                  }
                  else
                  {
                      NormalGrid.Dispatcher.Invoke(() =>
                      {
                          Up.Begin();
                      });
                  }
              });
            StartScrcpy.Start();
        }
        public void OnClickBtUBSSetting(object sender, EventArgs e)
        {
            Analytics.TrackEvent("ButtonClickToSetting");
            // The button panel and the main view swap at the same time.
            this.AnimDownUp(this.UIHomeButton, this.UISaveCloseButton);
            this.AnimFade(UIPhone, UISetting);
        }
        public void OnClickBtUBSAbout(object sender, EventArgs e)
        {
            Analytics.TrackEvent("ButtonClickToAbout");
            this.AnimDownUp(this.UIHomeButton, this.UICloseButton);
            this.AnimFade(UIPhone, UIAbout);
        }
        public void OnClickBtUBSStop(object sender, EventArgs e)
        {
            StopScrcpy();
        }
        public void OnClickBtSaveClose(object sender, EventArgs e)
        {
            this.AnimDownUp(this.UISaveCloseButton, this.UIHomeButton);
            this.AnimFade(UISetting, UIPhone);
        }
        /// <summary>
        /// All four controls are written and saved on every change, so Save in SaveCloseButton only
        /// closes the panel. The bool casts assume that neither check box is in the null state.
        /// </summary>
        public void OnSettingChanged(object sender, EventArgs e)
        {
            Properties.Settings.Default.ScreenSize = this.UISetting.ScreenSize.SelectedIndex;
            Properties.Settings.Default.BitRate = this.UISetting.BitRate.SelectedIndex;
            Properties.Settings.Default.IsRecord = (bool)this.UISetting.IsRecord.IsChecked;
            Properties.Settings.Default.IsPhoneNoScreen = (bool)this.UISetting.IsPhoneNoScreen.IsChecked;
            Properties.Settings.Default.Save();
        }
        public void OnClickBtClose(object sender, EventArgs e)
        {
            this.AnimDownUp(this.UICloseButton, this.UIHomeButton);
            this.AnimFade(UIAbout, UIPhone);
        }
        #endregion
        #region ADB扫描连接
        //发送二维码后开始进入判断或者扫描流程 实线adb是否连接和
        /// <summary>
        /// 通过局域网ADB 连接网络手机
        /// </summary>
        /// <param name="isusb">是否是使用usb遍利过来的</param>
        /// <returns>如果Adb没有连接则会返回false</returns>
        public bool ADBNetConnect(bool isusb)
        {
            Trace.WriteLine("ADBNetConnect执行了");
            // The phone's IP comes from the network client, and the port is fixed at 6544.
            if (AdbManager.AdbNetConnect(Net.ClientIP, 6544))
            {
                // Tells the phone that ADB is connected, then records the id and the serial number
                // used later on.
                Net.ClientSendMsg("AdbConnected");
                IpAdbId = Net.ClientIP + ":6544";
                //获取序列号
                PhoneAdbSId = AdbManager.GetDeviceSerialId(IpAdbId);
                NormalGrid.Dispatcher.Invoke(() =>
                {
                    // On the network path the home buttons appear. On the USB path the removal
                    // panel opens and the removal check is armed instead.
                    if (!isusb)
                    {
                        this.UIHomeButton.Visibility = Visibility.Visible;
                        Up.Begin();
                    }
                    else
                    {
                        this.IsUSBWaitRemove = true;
                        this.IsUSBFind = true;
                        this.AnimDownUp(this.UIUsbConnect, this.UIUSBRemove);
                    }
                    this.UIPhone.TextPhoneModel.Text = Net.PhoneModel;
                    AnimFade(this.UIPhone.Wait, this.UIPhone.Connected);
                    // Monitoring moves from the phone socket to the ADB connection.
                    IsListenPhoneConnect = false;
                    IsListenAdbConnect = true;
                });
                return true;
            }
            // Shows the USB connect prompt only when it isn't already on screen, so retries don't
            // replay Up.
            if (!this.UIUsbConnect.IsVisible)
            {
                UIUsbConnect.Dispatcher.Invoke(() =>
                {
                    this.UIUsbConnect.TextPhoneModel.Text = string.Format("嗷！让我们激活手机{0}。", this.Net.PhoneModel);
                    this.UIUsbConnect.Visibility = Visibility.Visible;
                    Up.Begin();
                });
            }
            // Only the first try starts the USB scan; ADBUSBConnect decides on its own retries.
            if (!isusb)
                this.IsUsbScan = true;
            return false;
        }
        /// <summary>
        /// Each device line is split on '|', and the first field is taken as its id. The first
        /// matching device is chosen: the only device, the device whose model matches when
        /// Net.ADBID is the text "null", or the device whose id contains ADBID. For example, given
        /// ["X|device", "Y|device"] and ADBID "Y", Y is chosen. If no device matches or the USB
        /// step fails, IsUsbScan is set so that the next tick tries again.
        /// </summary>
        public void ADBUSBConnect()
        {            //扫描已连接的ADB设备
            Trace.WriteLine("ADBUSBConnect执行了");
            string[] adbDevices = AdbManager.GetDevices();
            foreach (string item in adbDevices)
            {
                bool IsTargetDevice = false;
                string ItemId = item.Split('|')[0];
                if (adbDevices.Length == 1)
                {
                    IsTargetDevice = true;
                }
                else if (Net.ADBID == "null" && AdbManager.GetDeviceModel(ItemId) == Net.PhoneModel)
                {
                    IsTargetDevice = true;
                }
                else if (ItemId.Contains(Net.ADBID))
                {
                    IsTargetDevice = true;
                }

                if (IsTargetDevice)
                {
                    //通过id设备连接
                    if (AdbManager.AdbUsbConnect(ItemId))
                    {
                        // Two network attempts follow the USB step; IsUsbScan is set again only after
                        // both fail, so no second scan starts while this one still runs.
                        IpAdbId = Net.ClientIP + ":6544";
                        if (!ADBNetConnect(true))
                        {
                            if (!ADBNetConnect(true))
                                IsUsbScan = true;
                        }
                        return;
                    }
                    else
                    {
                        IsUsbScan = true;
                        return;
                    }
                }
            }
            IsUsbScan = true;
            return;
        }

        //判断USB状态 设备仍在列表中则继续等待拔出
        public void AdbUsbScan()
        {
            string[] adbDevices = AdbManager.GetDevices();
            foreach (string item in adbDevices)
            {
                string ItemId = item.Split('|')[0];
                if (Net.ADBID == "null")
                {
                    return;
                }
                else if (ItemId.Contains(Net.ADBID))
                {
                    // Checked on the UI thread, so a click on OK in the meantime is not undone.
                    NormalGrid.Dispatcher.Invoke(() => IsUSBWaitRemove = IsUSBFind);
                    return;
                }
            }
            NormalGrid.Dispatcher.Invoke(() =>
            {
                if (IsUSBFind)
                    this.AnimDownUp(this.UIUSBRemove, this.UIHomeButton);
            });

            return;
        }
        #endregion

    }

}
