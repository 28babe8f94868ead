/*
 * Main window that hosts the current view model, answers requests sent over the MvvmLight
 * Messenger, and owns the tray icon, skin choice and updater launch. View switches and shutdown
 * share one path: SetView stores a request string in stb_winClose_mes and starts the close
 * storyboard, and the storyboard's Completed handler from InitStoryboard then acts on that string,
 * so the animation plays before anything changes. The window's last position and size are kept in
 * static fields so other windows can be centred over it through GetShowTop and GetShowLeft. The
 * chosen skin is applied to application resources and saved to an XML file that is read back when
 * the window loads.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Shapes;
using System.Threading;

using System.Windows.Forms;

using System.Windows.Threading;
using System.Xml;
using GalaSoft.MvvmLight.Messaging;
using CydeDex.ViewModels;
using System.Diagnostics;
using CydeDex.ModelWin;
using Sellaro.WebAPI;
using Sellaro.Static;
using Application = System.Windows.Application;
using ContextMenu = System.Windows.Forms.ContextMenu;
using MenuItem = System.Windows.Forms.MenuItem;
using MouseEventArgs = System.Windows.Input.MouseEventArgs;

namespace CydeDex
{
    /// <summary>
    /// MainWindow.xaml 的交互逻辑
    /// </summary>
    public partial class MainWindow : Window
    {
        /// <summary>
        /// Loading animation started and stopped by LockGrid_IsVisibleChanged; it is null if the
        /// resource is not found.
        /// </summary>
        private System.Windows.Media.Animation.Storyboard _loadingStoryboard;
        /// <summary>
        /// Close animation whose Completed handler runs whichever action stb_winClose_mes names.
        /// </summary>
        private System.Windows.Media.Animation.Storyboard stb_winClose;
        /// <summary>
        /// Request string read by the Completed handler; SetView assigns it just before starting
        /// the storyboard.
        /// </summary>
        private String stb_winClose_mes;

        /// <summary>
        /// Static snapshot shared by every instance and read by GetShowTop and GetShowLeft; all
        /// four stay zero until SetWinPiont first runs.
        /// </summary>
        private static double CURR_WIN_HEIGHT;
        private static double CURR_WIN_WIDTH;
        private static double CURR_WIN_TOP;
        private static double CURR_WIN_LEFT;

        /// <summary>
        /// Tray icon; CloseDiskIco disposes it and sets it to null.
        /// </summary>
        NotifyIcon notifyIcon;//定义控件

        public MainWindow()
        {
            // Resources declared in the window's XAML can only be found after InitializeComponent,
            // so the storyboard lookups come after it.
            InitializeComponent();

            InitStoryboard();
            //处理mainwindow弹出子窗口的方法
            Messenger.Default.Register<GalaSoft.MvvmLight.Messaging.NotificationMessageAction<string>>(
                this, m => { m.Execute(RequestExecute(m.Notification)); });


            // The tokens tie each handler to its own channel, so strings or dictionaries sent
            // under other tokens never reach these methods.
            Messenger.Default.Register<String>(this, "MainWindowsMes", MainWindowsMes);
            Messenger.Default.Register<Dictionary<string, string>>(this, "MainWindows_Update", MainWindows_Update);

            // The handler is registered on the window, so left-button presses bubbling up from
            // descendants reach it; TextBlockClick_Routed_Event then keeps only elements whose
            // name contains "skin".
            this.AddHandler(
                   TextBlock.MouseLeftButtonDownEvent,
                   new RoutedEventHandler(this.TextBlockClick_Routed_Event));

            _loadingStoryboard = TryFindResource("StoryboardLoading") as Storyboard;

            // The tray icon is created once, in the constructor.
            CreateDiskIco();
        }

        private void InitStoryboard()
        {
            stb_winClose = GetStoryboardByName("CloseLogin");
            stb_winClose.Completed += delegate
            {
                // Example: SetView("SetCloudView") clears the label and starts the animation, and
                // only when it completes does this handler set a CloudViewModel and the
                // "CloudView" flag.
                if (this.stb_winClose_mes == "SetRemoteView")
                {
                    // 从登录界面直接连接时没有服务器列表可返回
                    ViewModelLocator._main.SetCurrentView(new RemoteViewModel { BackVisibility = ViewModelLocator.currentViewFlag == "LoginView" ? "Collapsed" : "Visible" });
                    // The flag is updated only after the view model is built, because
                    // BackVisibility reads the previous flag.
                    ViewModelLocator.SetCurrentViewFlag("RemoteView");

                    // SetView cleared the label before the animation; it is refilled only when the
                    // agent info holds a "serverip" entry.
                    Dictionary<string, string> info = ViewModelLocator.GetAppAgentInfo();
                    if (info.ContainsKey("serverip"))
                    {
                        this.serverIP.Text = String.Format("已连接：{0}", info["serverip"]);
                    }
                }
                else if (this.stb_winClose_mes == "SetCloudView")
                {
                    ViewModelLocator._main.SetCurrentView(new CloudViewModel());
                    ViewModelLocator.SetCurrentViewFlag("CloudView");
                }
                else if (this.stb_winClose_mes == "BackCloudView")
                {
                    // This branch changes no view itself; the remote view model handles the
                    // request it receives under this token.
                    Messenger.Default.Send<string>("返回登录", "RemoteViewModel_BackServersView");
                }
                else if (this.stb_winClose_mes == "SetLoginView")
                {
                    // The main view model performs the return to login; this handler only records
                    // the new flag.
                    Messenger.Default.Send<string>("", "ZModelMainView_BackLoginView");
                    ViewModelLocator.SetCurrentViewFlag("LoginView");
                }
                else if (this.stb_winClose_mes == "CloseWindow")
                {
                    // The window closes only here, after the animation has finished.
                    DoCloseWindow();
                }
            };
        }

        /// <summary>
        /// 处理各个窗体发出的涉及主窗体的消息
        /// </summary>
        /// <param name="mes"></param>
        void MainWindowsMes(string mes)
        {
            // Matching is exact and case-sensitive, so "lockWindows" and "UnlockWindows" must be
            // sent with this casing.
            if (mes == "lockWindows")
            {
                ViewModelLocator._main.LockView();
            }
            else if (mes == "UnlockWindows")
            {
                ViewModelLocator._main.UnlockView();
            }
            else if (mes == "CloseWindows")
            {
                // This may only show the exit dialog; the window closes only if the login view is
                // current.
                CloseThisWindow();//一是处理退出按钮的请求，是双并排按钮的退出
            }
            else if (mes == "SetRemoteView" || mes == "SetCloudView" || mes == "BackCloudView")
            {
                // Only these three requests pass through here; "SetLoginView" and "CloseWindow"
                // are started from inside this class.
                SetView(mes);
            }
        }

        /// <summary>
        /// 提示用户进行升级
        /// </summary>
        void MainWindows_Update(Dictionary<string, string> args)
        {
            // The worker thread returns straight to the UI dispatcher with Invoke, which blocks it
            // until the update dialog is closed.
            Thread mainThread = new Thread(new ParameterizedThreadStart(MainWindows_Update));//开启新线程检查更新 
            mainThread.Start(args);
        }

        /// <summary>
        /// The object parameter lets this overload serve as the ParameterizedThreadStart target.
        /// </summary>
        void MainWindows_Update(object oArgs)
        {
            this.Dispatcher.Invoke(DispatcherPriority.Normal, new ThreadStart(delegate
            {
                // The as-cast yields null if the message carried anything but a string dictionary.
                Dictionary<string, string> mAppInfo = oArgs as Dictionary<string, string>;
                WinUpdate win = new WinUpdate(1, mAppInfo);
                win.ShowDialog();
                // DialogResult is true only when the dialog was confirmed; any other close leaves
                // it false or null and no update starts.
                if (win.DialogResult == true)
                {
                    DoUpdate(mAppInfo);
                }
            }));
        }

        /// <summary>
        /// 主动进行升级检查
        /// </summary>
        void Check_Update()
        {
            // Manual check from the about window or the update link, using the agent info stored
            // in the locator.
            Dictionary<string, string> mAppInfo = ViewModelLocator.GetAppAgentInfo();
            WinUpdate win = new WinUpdate(2, mAppInfo);
            win.ShowDialog();
            if (win.DialogResult == true)
            {
                DoUpdate(mAppInfo);
            }
        }

        void SetView(string mes)
        {
            // Invoke lets callers on any thread use this; the label and the storyboard belong to
            // the UI thread.
            this.Dispatcher.Invoke(DispatcherPriority.Normal, new ThreadStart(delegate
            {
                this.serverIP.Text = string.Empty;
                // The request must be stored before Begin so the Completed handler finds it.
                stb_winClose_mes = mes;
                stb_winClose.Begin();
            }));//租用线程，更改Storyboard资源问题
        }

        private Storyboard GetStoryboardByName(string name)
        {
            // The as-cast returns null when the resource is missing or not a storyboard.
            Storyboard sb_winOpen = TryFindResource(name) as Storyboard;
            return sb_winOpen;
        }

        private string RequestExecute(string mes)
        {
            // Only "RemoteOut" opens a dialog; its optionReturn goes back to the sender through
            // the message callback.
            if (mes == "RemoteOut")
            {
                WinOutMessage remoteUserWin = new WinOutMessage(mes);
                remoteUserWin.ShowDialog();
                return remoteUserWin.optionReturn;
            }
            return "";
        }

        private void ShowUserView(string obj)
        {

        }

        private void Window_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // DragMove blocks until the button is released, so SetWinPiont records the final
                // position; it throws if the left button is not down, and the catch ignores that.
                this.DragMove();
                SetWinPiont();
                
            }
            catch
            {
            }

        }

        private void SetWinPiont()
        {
            CURR_WIN_TOP = this.Top;
            CURR_WIN_LEFT = this.Left;
            CURR_WIN_HEIGHT = this.Height;
            CURR_WIN_WIDTH = this.Width;
        }

        public static double GetShowTop(double winHeight)
        {
            // Example: top 100, height 600 and a 200 high child give 100 + (600 - 200) / 2 = 300.
            return CURR_WIN_TOP + (CURR_WIN_HEIGHT - winHeight) / 2;
        }

        public static double GetShowLeft(double winWidth)
        {
            // A child wider than the main window gets a left edge left of the main window's.
            return CURR_WIN_LEFT + (CURR_WIN_WIDTH - winWidth) / 2;
        }

        private void MiniEx_Click(object sender, RoutedEventArgs e)
        {
            this.WindowState = WindowState.Minimized;
            
        }

        private void CloseEx_Click(object sender, RoutedEventArgs e)
        {
            CloseThisWindow();
        }

        private void Window_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // Each resize re-centres on the primary screen; example: screen width 1920 and new
            // width 1000 give Left = 460.
            this.Left = (SystemParameters.PrimaryScreenWidth - e.NewSize.Width) / 2;
            this.Top = (SystemParameters.PrimaryScreenHeight - e.NewSize.Height) / 2;//WindowStartupLocation无效，必须加以下代码
            // The snapshot is taken after re-centring so child windows centre on the new position.
            SetWinPiont();

            // The entry animation depends on the current view; remote and cloud share one
            // storyboard, and any other flag plays none.
            if (ViewModelLocator.currentViewFlag == "RemoteView")
            {
                Storyboard show = GetStoryboardByName("ShowRemoteOrCloud");
                show.Begin();
                return;
            }
            if (ViewModelLocator.currentViewFlag == "CloudView")
            {
                Storyboard show = GetStoryboardByName("ShowRemoteOrCloud");
                show.Begin();
                return;
            }
            if (ViewModelLocator.currentViewFlag == "LoginView")
            {
                this.serverIP.Text = string.Empty;
                Storyboard show = GetStoryboardByName("ShowLogin");
                show.Begin();
            }
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            SetWinPiont();
            // The skin is loaded once the window is up, after the position snapshot.
            LoadSkinUI();
        }

        private void FeedBackEx_Click(object sender, RoutedEventArgs e)
        {
            WinFeedback _win = new WinFeedback();
            _win.ShowDialog();
        }

        private void SkinEx_Click(object sender, RoutedEventArgs e)
        {
            skinuiPopup.IsOpen = true;
        }

        private void MenuEx_Click(object sender, RoutedEventArgs e)
        {
            pop_menu.IsOpen = true;
        }

        private void updateCheck_MouseEnter(object sender, MouseEventArgs e)
        {
            TextBlock btn = sender as TextBlock;
            btn.Foreground = Brushes.LightGray;
        }

        private void updateCheck_MouseLeave(object sender, MouseEventArgs e)
        {
            TextBlock btn = sender as TextBlock;
            btn.Foreground = Brushes.White;
        }

        private void StackPanel_MouseEnter(object sender, MouseEventArgs e)
        {
            StackPanel btn = sender as StackPanel;
            // Alpha 100 out of 255 gives a translucent light grey hover colour.
            btn.Background = new SolidColorBrush(Color.FromArgb(100, 225, 225, 225));
        }

        private void StackPanel_MouseLeave(object sender, MouseEventArgs e)
        {
            StackPanel btn = sender as StackPanel;
            btn.Background = Brushes.White;
        }

        private void StackPanel_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            WinAbout win = new WinAbout();
            win.ShowDialog();
            // checkUpdate is read after the about dialog closes; when set, the same manual check
            // as the update link runs.
            if (win.checkUpdate)
            {
                Check_Update();
            }
        }

        private void StackPanel_MouseLeftButtonDown_1(object sender, MouseButtonEventArgs e)
        {
            // Process.Start with a URL hands it to the shell, which normally opens the default
            // browser.
            Process.Start("http://help.product-vendor.example/?p=160");
        }

        private void StackPanel_MouseLeftButtonDown_3(object sender, MouseButtonEventArgs e)
        {
            Process.Start("http://www.product-home.example/");
        }

        private void StackPanel_MouseLeftButtonDown_code(object sender, MouseButtonEventArgs e)
        {
            WinCode win = new WinCode();
            win.ShowDialog();
        }

        #region 设置皮肤
        private void TextBlockClick_Routed_Event(object sender, RoutedEventArgs e)
        {
            try
            {
                // An unnamed element has an empty Name, so IndexOf returns -1; a source that is
                // not a FrameworkElement throws, and the catch ignores it.
                string skinName = (e.OriginalSource as FrameworkElement).Name;
                if (skinName.IndexOf("skin") >= 0)
                {
                    InitSetSkinUI(skinName);
                }
                // Every click that reaches this line is marked handled, skin or not.
                e.Handled = true;
            }
            catch
            {

            }

        }

        private void InitSetSkinUI(string bt_name)
        {
            // The element's name is also the key of a brush resource; a missing key throws, and a
            // resource of another type gives null.
            System.Windows.Media.SolidColorBrush backColorBrush = System.Windows.Application.Current.FindResource(bt_name) as System.Windows.Media.SolidColorBrush;
            // All four keys get the same brush, so anything bound to them with DynamicResource
            // takes the new colour.
            System.Windows.Application.Current.Resources["MOBoderThickness"] = backColorBrush;
            System.Windows.Application.Current.Resources["MOClickedBackGround"] = backColorBrush;
            System.Windows.Application.Current.Resources["MOButtonBackGround"] = backColorBrush;
            System.Windows.Application.Current.Resources["skindefault"] = backColorBrush;
            // The choice is written to the skin file so LoadSkinUI restores it next time.
            GetOrSetBackgroundBrush(false, bt_name);
        }

        /// <summary>
        /// Reads or writes the name attribute of the skin element under the bd root; on a read the
        /// skinName argument is ignored and replaced by the stored value.
        /// </summary>
        private string GetOrSetBackgroundBrush(bool isGet, string skinName)
        {
            XmlDocument xdoc = new XmlDocument();
            // With no resolver, the loader fetches no external DTDs or entities.
            xdoc.XmlResolver = null;
            string localPatch = Sellaro.Static.Path.path_config_skin_skin;
            xdoc.Load(localPatch);
            XmlNode xmlnode = xdoc.SelectSingleNode("bd");
            XmlElement xmlelem = (XmlElement)xmlnode["skin"];
            if (!isGet)
            {
                xmlelem.SetAttribute("name", skinName);
                // Save rewrites the whole file, not only the changed attribute.
                xdoc.Save(localPatch);
            }
            else
            {
                skinName = xmlelem.GetAttribute("name");
            }
            // Example: a read of an empty name attribute returns "skindefault"; a write of an
            // empty name also returns it, though "" is what gets saved.
            if (skinName == "") skinName = "skindefault";
            return skinName;
        }

        private void LoadSkinUI()
        {
            try
            {
                // 首次运行时从安装目录复制皮肤配置
                if (!System.IO.File.Exists(Sellaro.Static.Path.path_config_skin_skin))
                {
                    // CreateDirectory does nothing when the folder already exists.
                    System.IO.Directory.CreateDirectory(Sellaro.Static.Path.path_config_skin);
                    // The installed copy is used only when no user file exists; an existing file
                    // is never overwritten.
                    System.IO.File.Copy(System.IO.Path.Combine(Sellaro.Static.Path.app_root, @"config\Skin\skin.xml"), Sellaro.Static.Path.path_config_skin_skin);
                }
                // Any failure here leaves the skin resources as declared, since the catch ignores
                // it.
                InitSetSkinUI(GetOrSetBackgroundBrush(true, ""));
            }
            catch
            {
            }
        }
        #endregion

        #region LockView
        private void LockGrid_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if ((bool)e.NewValue)
            {
                // The animation runs only while the lock grid is visible and stops when it hides.
                _loadingStoryboard.Begin();
            }
            else
            {
                _loadingStoryboard.Stop();
            }
        }
        #endregion

        #region 托盘图标相关
        private void CreateDiskIco()
        {
            try
            {

                this.notifyIcon = new NotifyIcon();//实例化控件

                this.notifyIcon.BalloonTipText = string.Format("服务器卫士");//提示气泡的内容
                this.notifyIcon.Text = string.Format("服务器卫士");//悬浮文字
                // The relative file name is resolved against the process's current directory.
                this.notifyIcon.Icon = new System.Drawing.Icon("logoIcon.ico");//要显示的图标
                this.notifyIcon.Visible = true;//是否可见
                // The balloon is asked for 2000 milliseconds.
                this.notifyIcon.ShowBalloonTip(2000);//显示气泡提示框
                //提示窗口的菜单（默认右击显示）
                MenuItem show = new MenuItem("显示程序");
                show.Click += new System.EventHandler(NotifyIconShow);
                MenuItem exit = new MenuItem("退出");
                exit.Click += new System.EventHandler(NotifyIconClose);
                MenuItem[] childen = new MenuItem[] { show, exit };
                // A WinForms ContextMenu opens on right-click by itself, so only left-click is
                // handled below.
                this.notifyIcon.ContextMenu = new ContextMenu(childen);
                //Left-单击显示，Right-单击显示菜单
                this.notifyIcon.MouseClick += (o,e) =>
                {
                    if (e.Button == MouseButtons.Left)
                    {
                        NotifyIconShow(o, e);
                    }
                };

            }
            catch (Exception)
            {
                // If any step fails, the half-built icon is disposed and the window runs with no
                // tray icon.
                CloseDiskIco();
            }
        }

        /// <summary>
        /// 设置托盘悬浮文字
        /// </summary>
        /// <param name="tips"></param>
        private void SetNotifyIconShow(string tips)
        {
            // The icon is null after CloseDiskIco or if creation failed.
            if (this.notifyIcon != null)
            {
                this.notifyIcon.Text = tips;
            }
        }

        /// <summary>
        /// 托盘-显示窗口
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void NotifyIconShow(object sender, EventArgs e)
        {
            // Undoes the "toDisk" branch of CloseThisWindow, which hid the window from the
            // taskbar.
            this.ShowInTaskbar = true;
            this.WindowState = WindowState.Normal;
            this.Activate();
        }

        /// <summary>
        /// 托盘-退出
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void NotifyIconClose(object sender, EventArgs e)
        {
            CloseThisWindow();
        }

        public void CloseDiskIco()
        {
            // The null check lets Window_Closed and DoCloseWindow both call this without a second
            // Dispose.
            if (this.notifyIcon != null)
            {
                this.notifyIcon.Dispose();
                this.notifyIcon = null;
            }
        }
        #endregion

        private void CloseThisWindow() {
            // At the login view the window closes without asking; elsewhere the exit dialog picks
            // what happens.
            if (ViewModelLocator.currentViewFlag != "LoginView")
            {
                WinOutMessage remoteUserWin = new WinOutMessage("");
                remoteUserWin.ShowDialog();
                //处理常规用户的退出、返回、隐藏等
                if (remoteUserWin.optionReturn == "toLogin")
                {
                    // Stored agent info is cleared and the cloud login closed before the animation
                    // returns to the login view.
                    ViewModelLocator.SetAppAgentInfo(null,true);
                    ViewModelLocator.CloudLoginActiveClose();
                    SetView("SetLoginView");
                }
                else if (remoteUserWin.optionReturn == "toDisk")
                {
                    // Hides to the tray; the tray's show item or a left-click restores it.
                    this.ShowInTaskbar = false;
                    this.WindowState = WindowState.Minimized;
                }
                else
                {
                    // Any other dialog result cancels, and the window stays as it was.
                    return;
                }
            }
            else
            {
                // Unregistering first stops messenger requests from arriving while the close
                // animation plays.
                Messenger.Default.Unregister(this);
                SetView("CloseWindow");
            }
        }

        private void DoCloseWindow()
        {
            foreach (Window win in Application.Current.Windows)
            {
                // Other open windows are closed first, so dialogs do not outlive the main window.
                if (win != this) win.Close();
            }
            CloseDiskIco();
            this.Close();
        }
        private void Window_Closed(object sender, EventArgs e)
        {
            CloseDiskIco();
        }

        

        private void update_check_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            Check_Update();
        }

        private void DoUpdate(Dictionary<string, string> appInfo)
        {
            // The animation only starts here and completes later on the UI thread, so the updater
            // below is launched before the window closes.
            this.SetView("CloseWindow");//升级流程开始后，先退出App
            string sServerIP = "";
            string sUpdatePort = "";
            string sLoginName = "";
            string sLPassWord = "";
            string sVersion = "";
            string sAgentVersion = "";
            string agentOSn = "";
            string libraryVersion = "";
            string sSession = "";

            // TryGetValue sets the out value to null when a key is missing, which the argument
            // builder below turns into the text "null".
            appInfo.TryGetValue("serverip", out sServerIP);
            appInfo.TryGetValue("userName", out sLoginName);
            appInfo.TryGetValue("passWord", out sLPassWord);
            appInfo.TryGetValue("session", out sSession);

            appInfo.TryGetValue("updatePort", out sUpdatePort);
            appInfo.TryGetValue("ClientVersion", out sVersion);
            appInfo.TryGetValue("AgentVersion", out sAgentVersion);
            appInfo.TryGetValue("agentOS", out agentOSn);
            appInfo.TryGetValue("LibraryVersion", out libraryVersion);
            try
            {
                string main_dir = Sellaro.Static.Path.app_root;
                // Eleven space-separated Base64 UTF-8 tokens in fixed order: "check", the
                // executable name, server IP, update port, user name, password, client version,
                // agent version, library version, agent OS and session; Base64 has no spaces, so
                // each token stays whole.
                Process userProc = new Process
                {
                    StartInfo =
                    {
                        FileName = System.IO.Path.Combine(main_dir,"Update.exe"),
                        Arguments = Convert.ToBase64String(Encoding.UTF8.GetBytes("check")) + " "
                        + Convert.ToBase64String(Encoding.UTF8.GetBytes("CydeDex.exe")) + " "
                        + Convert.ToBase64String(Encoding.UTF8.GetBytes((sServerIP == null) ? "null" : sServerIP)) + " "
                        + Convert.ToBase64String(Encoding.UTF8.GetBytes((sUpdatePort == null) ? "null" : sUpdatePort)) + " "

                        + Convert.ToBase64String(Encoding.UTF8.GetBytes((sLoginName == null) ? "null" : sLoginName)) + " "
                        + Convert.ToBase64String(Encoding.UTF8.GetBytes((sLPassWord == null) ? "null" : sLPassWord)) + " "
                        + Convert.ToBase64String(Encoding.UTF8.GetBytes((sVersion == null) ? "null" : sVersion)) + " "
                        + Convert.ToBase64String(Encoding.UTF8.GetBytes((sAgentVersion == null) ? "null" : sAgentVersion)) + " "

                        + Convert.ToBase64String(Encoding.UTF8.GetBytes((libraryVersion == null) ? "null" : libraryVersion)) + " "
                        + Convert.ToBase64String(Encoding.UTF8.GetBytes((agentOSn == null) ? "null" : agentOSn)) + " "

                        + Convert.ToBase64String(Encoding.UTF8.GetBytes((sSession == null) ? "null" : sSession))
                    }
                };

                // A failed start is ignored, and the close already requested still goes ahead.
                userProc.Start();
            }
            catch (Exception)
            {
            }
        }


        private void serverip_setting_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // The main view model, not this window, handles the edit request it receives under
            // this token.
            Messenger.Default.Send<string>("edit", "MainViewModel_EditServerIP");
        }

    }

}
