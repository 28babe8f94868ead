/*
 * Shows an update-check dialog that compares the running versions of the management client, agent
 * and library with the newest versions listed in an XML file fetched over HTTP. The constructor
 * records the current versions and prepares a worker thread. Window_Loaded then either starts that
 * thread at once (type 2) or shows a button that starts it (type 1). CheckUpdate runs on the
 * worker, pauses in two stages, calls GetNewVersion, compares the versions and passes the outcome
 * to CheckUpdateResult, which makes every UI change through the Dispatcher. The isOutChecking
 * flag, set by CloseCheck, lets the worker stop between pauses, and DialogResult tells the caller
 * whether to update.
 */
using System;
using System.Net;
using System.Linq;
using System.Xml.Linq;
using System.IO;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Animation;
using CydeDex.Properties;
using System.Threading;
using System.Windows.Threading;

namespace CydeDex.ModelWin
{
    public partial class WinUpdate : Window
    {
        /// <summary>
        /// 旋转动画
        /// </summary>
        private Storyboard _Storyboard;

        // 检查更新线程
        private Thread updateCheckThread;
        private string clientVersion = "";//初始化的数据
        private string agentVersion = "";
        private string libraryVersion = "";
        private string configName = "update_server.xml";
        /// <summary>
        /// Set by CloseCheck on the UI thread and polled by CheckUpdate every 200 ms, so a close
        /// request ends the worker at the next poll.
        /// </summary>
        private bool isOutChecking;
        /// <summary>
        /// 1 waits for the user to press the check button, 2 starts checking as soon as the window
        /// loads, and any other value does neither.
        /// </summary>
        private int type = 1;

        /// <summary>
        /// 检查参数
        /// </summary>
        /// <param name="type">检查类型:1:检查并显示;2:自动检查并显示</param>
        /// <param name="appInfo">版本信息</param>
        public WinUpdate(int type, Dictionary<string,string> appInfo)
        {
            InitializeComponent();
            this.type = type;
            // ClientVersion must be present: the indexer throws KeyNotFoundException otherwise,
            // unlike the optional entries read below with TryGetValue.
            this.clientVersion = appInfo["ClientVersion"];
            this.mVersion.Text = string.Format("当前管理端：{0}", appInfo["ClientVersion"]);

            // TryGetValue leaves agentVersion null when the key is absent, and the next test
            // treats that like an empty value.
            appInfo.TryGetValue("AgentVersion",out this.agentVersion);
            if (string.IsNullOrEmpty(this.agentVersion) || this.agentVersion == "9.9.9.9")
            {
                this.agentVersion = "9.9.9.9";
                this.aVersion.Visibility = Visibility.Collapsed;
            }
            else
            {
                this.aVersion.Text = string.Format("当前代理端：{0}", appInfo["AgentVersion"]);
            }

            // Same handling as the agent version, applied to the library version and its label.
            appInfo.TryGetValue("LibraryVersion", out this.libraryVersion);
            if (string.IsNullOrEmpty(this.libraryVersion) || this.libraryVersion == "9.9.9.9")
            {
                this.libraryVersion = "9.9.9.9";
                this.lVersion.Visibility = Visibility.Collapsed;
            }
            else
            {
                this.lVersion.Text = string.Format("库文件版本：{0}", appInfo["LibraryVersion"]);
            }

            // The thread is created once here and started later, from Window_Loaded or
            // Button_Click.
            this.updateCheckThread = new Thread(CheckUpdate);
            _Storyboard = TryFindResource("aniChecking") as Storyboard;
            Topmost = true;
        }
        // 开始检查更新
        private void StartCheckUpdate()
        {
            this.updateCheckThread.Start();
        }
        // 需要显示按钮
        private void ShowNeedCheckUpdate()
        {
            // 自动检查
            this.AutoCheckUpdate.Visibility = Visibility.Hidden;
            // 显示需要检查
            this.NeedCheckUpdate.Visibility = Visibility.Visible;
        }
        // 软件更新检查
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            // Starts the same worker thread that type 2 starts on load.
            StartCheckUpdate();
        }
        //获取新版本信息;
        int GetNewVersion(ref List<Version> newVersion)
        {
            // 获取更新文件
            string updatePath = Sellaro.Static.Path.path_update;
            // Return codes: -1 when UpdatePath is blank; 1 when the local config cannot be read or
            // the download fails; 2 when the downloaded XML lacks an expected element or holds a
            // string Version cannot parse; 0 once newVersion has received three entries.
            try
            {
                // 从配置中读取更新配置文件地址
                XDocument updateCfgConfigXml = XDocument.Load(Sellaro.Static.Path.path_config_update);
                XElement root = updateCfgConfigXml.Element("Root");
                // A missing Root or UpdatePath element makes this line throw, which is caught
                // below and returns 1 rather than -1.
                string updateUrl = root.Element("UpdatePath").Value;
                // 地址不存在返回 -1
                if (string.IsNullOrWhiteSpace(updateUrl))
                    return -1;

                // 更新配置文件地址
                string fileUrl = string.Format("http://{0}/{1}", updateUrl, configName);
                // 1下载配置文件
                using (WebClient client = new WebClient())
                {
                    if (!Directory.Exists(updatePath))
                    {
                        Directory.CreateDirectory(updatePath);
                    }
                    // DownloadFile overwrites any copy left by an earlier check, so the parse
                    // below reads the fresh file.
                    client.DownloadFile(fileUrl, Path.Combine(updatePath, configName));
                }
            }
            catch (Exception)
            {
                return 1;
            }
            try
            {
                XDocument configXml = XDocument.Load(Path.Combine(updatePath, configName));
                XElement root = configXml.Element("Root");

                XElement mClientXElement = root.Element("ClientUpdateInfo");
                // An absent or empty NewVersion yields null instead of a Version; a missing
                // ClientUpdateInfo element throws and leads to return code 2.
                Version newMClientVer = (mClientXElement.Element("NewVersion") == null || string.IsNullOrEmpty(mClientXElement.Element("NewVersion").Value)) ? null : new Version(mClientXElement.Element("NewVersion").Value);

                XElement aClientXElement = root.Element("AgentUpdateInfo");
                Version newAClientVer = (aClientXElement.Element("NewVersion") == null || string.IsNullOrEmpty(aClientXElement.Element("NewVersion").Value)) ? null : new Version(aClientXElement.Element("NewVersion").Value);

                XElement libraryXElement = root.Element("LibraryUpdateInfo");
                Version newLibraryVer = (libraryXElement.Element("NewVersion") == null || string.IsNullOrEmpty(libraryXElement.Element("NewVersion").Value)) ? null : new Version(libraryXElement.Element("NewVersion").Value);

                // Entries are added in the order client, agent, library, and CheckUpdate reads
                // them at positions 0, 1 and 2, so both must keep this order.
                newVersion.Add(newMClientVer);
                newVersion.Add(newAClientVer);
                newVersion.Add(newLibraryVer);
            }
            catch (Exception)
            {
                return 2;
            }
            return 0;
        }

        // 检查更新
        private void CheckUpdate()
        {
            // 动画开始
            this.Dispatcher.Invoke(DispatcherPriority.Normal, new ThreadStart(() =>
            {
                // Swaps the start button for the progress view and hides the results of any
                // earlier check; this runs through the Dispatcher because the worker thread cannot
                // touch controls.
                this.NeedCheckUpdate.Visibility = Visibility.Collapsed;
                this.AutoCheckUpdate.Visibility = Visibility.Visible;
                this.checkState.Text = "获取新版本...";
                this.resultCheck.Visibility = Visibility.Collapsed;
                this.cancel.Visibility = Visibility.Visible;
                this.updateNow.Visibility = Visibility.Collapsed;
                // 动画开始
                this._Storyboard.Begin();
            }));
            // 2秒获取新版本数据
            int i = 10;
            // Ten polls of 200 ms give a two-second pause while a close request can still end the
            // thread within about 200 ms.
            while (i-- > 0)
            {
                if (this.isOutChecking)
                {
                    // Leaves the method early, so no result is shown.
                    return;
                }
                Thread.Sleep(200);
            }
            // 显示版本对比
            this.Dispatcher.Invoke(DispatcherPriority.Normal, new ThreadStart(() =>
            {
                this.checkState.Text = "版本对比...";
            }));
            // 2秒对比
            i = 10;
            while (i-- > 0)
            {
                if (this.isOutChecking)
                {
                    return;
                }
                Thread.Sleep(200);
            }
            // GetNewVersion fills this list only when it returns 0, which is the only case where
            // it is read.
            List<Version> newVer = new List<Version>();
            int a = GetNewVersion(ref newVer);
            if (a == 0)
            {
                try
                {
                    // A current version string that is not a valid dotted version throws here and
                    // is reported as a check error.
                    Version currMVer = new Version(this.clientVersion);
                    Version currAVer = new Version(this.agentVersion);
                    Version currLVer = new Version(this.libraryVersion);
                    string mRes = "";
                    string aRes = "";
                    string lRes = "";
                    int count = 0;
                    if (newVer.ElementAt(0) > currMVer)
                    {
                        mRes = newVer.ElementAt(0).ToString();
                        count++;
                    }
                    if (newVer.ElementAt(1) > currAVer)
                    {
                        aRes = newVer.ElementAt(1).ToString();
                        count++;
                    }
                    if (newVer.ElementAt(2) > currLVer)
                    {
                        lRes = newVer.ElementAt(2).ToString();
                        count++;
                    }
                    // One newer part is enough to report an update, and empty strings mark the
                    // parts that stay unchanged.
                    if (count != 0)
                        this.CheckUpdateResult(0, mRes, aRes, lRes); // 有新版本
                    else
                        this.CheckUpdateResult(1, ""); // 没有新版本
                }
                catch (Exception)
                {
                    this.CheckUpdateResult(-1, "更新检查异常"); // 对比失败
                }
            }
            else if (a == -1)
            {
                // -1 from GetNewVersion means no update server address is configured, so the
                // message sends the user back to the login screen.
                CheckUpdateResult(-1, "服务器IP未设置，请返回登录界面设置");
            }
            else
                this.CheckUpdateResult(-1, "更新检查失败");
                //检查失败
        }
        // 检查更新回调
        private void CheckUpdateResult(int resType, string mVer, string aVer="", string lVer="")
        {
            // 回调检查
            this.Dispatcher.Invoke(DispatcherPriority.Normal, new ThreadStart(() =>
            {
                // 发现新版本
                if (resType == 0)
                {
                    // resType 0 lists the newer versions and replaces Cancel with Update Now; an
                    // empty string leaves that part's line blank.
                    this.checkState.Text = "发现更新";
                    this.resultCheck.Visibility = Visibility.Visible;
                    this.resultCheckM.Text = (mVer=="") ? "" : "最新管理端：" + mVer;
                    this.resultCheckA.Text = (aVer == "") ? "" : "最新代理端：" + aVer;
                    this.resultCheckL.Text = (lVer=="") ? "" : "最新库文件：" + lVer;
                    this.updateNow.Visibility = Visibility.Visible;
                    this.cancel.Visibility = Visibility.Collapsed;
                }
                // 没有检查的新版本
                else if (resType == 1)
                {
                    this.checkState.Text = "已经是最新版本";
                }
                // 检查失败
                else
                {
                    // For failures, the second argument carries the message text instead of a
                    // version.
                    this.checkState.Text = mVer;
                }
                // 结束动画
                this._Storyboard.Stop();
            }));
        }

        // 关闭
        private void BT_close_Click(object sender, RoutedEventArgs e)
        {
            // Stops the worker before DialogResult closes the modal window.
            CloseCheck();
            DialogResult = false;
        }
        // 关闭检查线程
        private void CloseCheck()
        {
            if (this.updateCheckThread != null)
            {
                // The flag is set before Abort so a worker between polls also sees the request,
                // and nulling the field makes any later call do nothing.
                this.isOutChecking = true;
                this.updateCheckThread.Abort();
                this.updateCheckThread = null;
            }
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // Places the window using MainWindow.GetShowTop and GetShowLeft with this window's own
            // height and width.
            Top = MainWindow.GetShowTop(Height);
            Left = MainWindow.GetShowLeft(Width);
            // 开始检查更新
            if (this.type == 2)
            {
                this.updateCheckThread.Start();
            }
            else if (this.type == 1)
            {
                ShowNeedCheckUpdate();
            }
        }
        // 窗口事件
        private void Window_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // DragMove throws when the left button is no longer pressed; any exception is
                // ignored, so a stray click does nothing.
                DragMove();
            }
            catch { }
        }
        // 立即更新
        private void updateNow_Click(object sender, RoutedEventArgs e)
        {
            // True tells the code that opened this dialog to go ahead with the update; this window
            // starts no download itself.
            DialogResult = true;
        }
    }
}
