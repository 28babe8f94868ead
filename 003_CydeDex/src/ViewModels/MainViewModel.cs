/*
 * Login-screen view model. It loads the saved cloud and remote login histories and listens for
 * messenger requests to log in, clear history or edit the server IP. Each login runs on a new
 * thread: it locks the main view, calls the login API, updates the saved history on success and
 * sends a message that switches the main window's view. Failures are sent to the login view as an
 * error message, and the view is unlocked afterwards. The server IP is kept in an XML config file
 * and is also passed to ApiHelper whenever it is saved.
 */
using Sellaro.Cloud.M;
using System;
using System.Collections.Generic;
using System.Threading;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using Sellaro.Static;
using CydeDex.ModelWin;
using System.Xml.Linq;
using GalaSoft.MvvmLight.Messaging;
using Sellaro.WebAPI;
using System.IO;
using System.Windows.Controls;
using System.Windows;
using System.Windows.Media.Animation;
using System.Windows.Shapes;
using CydeDex.Common;

namespace CydeDex.ViewModels
{
    class MainViewModel : ViewModelBase
    {
        #region  绑定数据
        /// <summary>
        /// Cloud login history, loaded once and handed to FileHelper on each successful cloud
        /// login.
        /// </summary>
        private Dictionary<string, string[]> _userCloudLoginInfo;
        public Dictionary<string, string[]> UserCloudLoginInfo
        {
            get { return _userCloudLoginInfo; }
            set
            {
                _userCloudLoginInfo = value;
                this.RaisePropertyChanged("UserCloudLoginInfo");
            }
        }
        private Dictionary<string, string[]> _userRemoteLoginInfo;
        public Dictionary<string, string[]> UserRemoteLoginInfo
        {
            get { return _userRemoteLoginInfo; }
            set
            {
                _userRemoteLoginInfo = value;
                this.RaisePropertyChanged("UserRemoteLoginInfo");
            }
        }

        #endregion

        /// <summary>
        /// Config file whose ServerIP element is read by EditServerIP and rewritten by
        /// SaveLocalConfig.
        /// </summary>
        private string xmlPath = Sellaro.Static.Path.path_config_update;

        /// 注册系统中所有自定义的消息处理线程
        public MainViewModel()
        {
            //登录事件
            Messenger.Default.Register<object>(this, "MainViewModel_LoginCloud", ThExecuteLoginCloudCommand);
            //远程登录事件
            Messenger.Default.Register<object>(this, "MainViewModel_LoginRemote", ThExecuteRemoteCloudCommand);
            //清除登录历史记录
            Messenger.Default.Register<string>(this, "MainViewModel_Clear", Execute_Clear);
            //设置服务器
            Messenger.Default.Register<string>(this, "MainViewModel_EditServerIP", EditServerIP);

            // The fields are assigned directly, so no change notification is raised during
            // construction.
            _userCloudLoginInfo = FileHelper.GetLocalCloudLogin();
            _userRemoteLoginInfo = FileHelper.GetLocalRemoteLogin();
        }

        //清除登录历史
        private void Execute_Clear(string type)
        {
            // Any other type value is ignored. The stored history and the matching dictionary are
            // both cleared, so the next login does not write the cleared entries back.
            if (type == "cloudUser")
            {
                FileHelper.ClearCloudLogin();
                _userCloudLoginInfo.Clear();
            }
            else if (type == "remoteUser")
            {
                FileHelper.ClearRmoteLogin();
                _userRemoteLoginInfo.Clear();
            }
        }

        private void ThExecuteRemoteCloudCommand(object obj)
        {
            // Runs the login off the dispatcher thread, so the lock overlay can appear while the
            // API call is in progress.
            Thread thread = new Thread(new ParameterizedThreadStart(ExecuteRemoteCloudCommand));
            thread.Start(obj);
        }

        private void ExecuteRemoteCloudCommand(object obj)
        {
            // Expected layout is {server IP, user name, password, remember flag}; an array with
            // fewer than four entries returns before the view is locked.
            string[] parms = obj as string[];
            if (parms.Length < 4)
                return;
            //界面状态
            ViewModelLocator._main.LockView();

            //传参数
            string userName = parms[1];
            string userPwd = parms[2];
            string serverIP = parms[0];
            // The remote port is fixed; it does not come from the message.
            int port = 6361;

            //开始操作
            Dictionary<string, string> resApi = Login.RemoteLink(serverIP, userName, userPwd, port);
            // The "update" key is read only when validres is not "ok".
            if (resApi["validres"] == "ok")
            {
                ViewModelLocator.SetAppAgentInfo(resApi);
                // Unless the remember flag is "1", the password is blanked in parms before saving,
                // so it is not stored in the history; userPwd still holds it for the call already
                // made.
                if (parms[3] != "1")
                {
                    parms[2] = "";
                }
                FileHelper.UpdateLocalRemoteLogin(parms, _userRemoteLoginInfo);

                ////执行
                Messenger.Default.Send<string>("SetRemoteView", "MainWindowsMes");
            }
            else if (resApi["update"] == "1")
            {
                Messenger.Default.Send<Dictionary<string, string>>(resApi, "MainWindows_Update");
            }
            else
            {
                // The first element tells the login view which panel shows the error.
                string[] errorMsg = new string[]{"remoteView",resApi["validres"]};
                Messenger.Default.Send<string[]>(errorMsg, "LoginView_ErrorMsg");
            }

            // Every branch after LockView reaches this unlock.
            ViewModelLocator._main.UnlockView();
        }

        private void ThExecuteLoginCloudCommand(object obj)
        {
            // When no server IP is configured, the server IP dialog opens on the calling thread
            // first, and the login thread starts only if an IP was saved; cancelling the dialog
            // drops the login.
            string _ip = ApiHelper.GetUrlHeader("ip");
            if (string.IsNullOrWhiteSpace(_ip))
            {
                if(AlertWinServerIP(_ip, "请设置服务器IP"))
                {
                    Thread thread = new Thread(new ParameterizedThreadStart(ExecuteLoginCloudCommand));
                    thread.Start(obj);
                }
            }
            else
            {
                Thread thread = new Thread(new ParameterizedThreadStart(ExecuteLoginCloudCommand));
                thread.Start(obj);
            }
        }

        private void ExecuteLoginCloudCommand(object obj)
        {
            // Expected layout is {user name, password, remember flag, ...}; fewer than four
            // entries are ignored.
            string[] parms = obj as string[];
            if (parms.Length < 4)
                return;
            //界面状态
            ViewModelLocator._main.LockView();

            //传参数
            string userName = parms[0];
            string userPwd = parms[1];

            //开始操作
            string[] resApi = ApiHelper.UserLogin(userName,userPwd);

            #region API返回状态
            // On failure resApi[1] is the message shown to the user; on success it is the server's
            // API version, which is checked next.
            string msg = resApi[1];
            if (resApi[0] == "success")
            {
                // Example: client "1.0" against API "1.1" gives 0, so no login happens and the
                // "client version too low" message is shown instead.
                int validRes = ValidApiVersion(ViewModelLocator.GetAppClientVersion(), resApi[1]);
                if (validRes == 1)
                {
                    // As in the remote login, the password is removed from the saved history
                    // unless the remember flag is "1".
                    if (parms[2] != "1")
                    {
                        parms[1] = "";
                    }

                    //Write User Local Login Info
                    FileHelper.CreateUserDataDir(userName);
                    FileHelper.UpdateLocalCloudLogin(parms, _userCloudLoginInfo);
                    // Starts the keep-alive thread in ViewModelLocator, which calls the server
                    // about once a minute.
                    ViewModelLocator.CloudLoginActive();

                    //更新ViewModel状态
                    ViewModelLocator.CLOUD_USER_NAME = userName;
                    // The full password is kept here even when it was blanked in the history.
                    ViewModelLocator.CLOUD_USER_PWD = userPwd;
                    ViewModelLocator.CLOUD_SERVER_IP = ApiHelper.GetUrlHeader("ip");

                    //执行云登录
                    Messenger.Default.Send<string>("SetCloudView", "MainWindowsMes");
                    // Unlocks and returns so the error message below is not sent.
                    ViewModelLocator._main.UnlockView();
                    return;
                }
                else
                {
                    msg = "客户端版本过低，请更新客户端";
                }
            }
            #endregion
            string[] errorMsg = new string[] { "cloudView", msg };
            Messenger.Default.Send<string[]>(errorMsg, "LoginView_ErrorMsg");

            ViewModelLocator._main.UnlockView();
        }

        public override void Cleanup()
        {
            base.Cleanup();
        }

        //析构函数
        ~MainViewModel()
        {
            // Cleanup does not unregister this view model; it is unregistered only here, when the
            // object is finalized.
            Messenger.Default.Unregister(this);
        }

        #region 附加功能
        /// <summary>
        /// Returns 1 when the client is the same as or newer than the API, and 0 for an older client
        /// or an unparseable string. Example: client "1.2.0" against API "1.2" gives 1, because the
        /// missing build number counts as lower than 0. "1.2.0" against "1.2.0" gives 1 too.
        /// </summary>
        private int ValidApiVersion(string clientVersion, string apiVersion)
        {
            try
            {
                Version client = new Version(clientVersion);
                Version api = new Version(apiVersion);
                if (client >= api)
                {
                    return 1;
                }
                else
                {
                    return 0;
                }
            }
            catch
            {
                return 0;
            }
        }

        /// <summary>
        /// Acts only on "edit"; it reads the current ServerIP from the config and opens the dialog
        /// filled with that value.
        /// </summary>
        private void EditServerIP(string type)
        {
            if (type != "edit")
                return;

            XDocument xDoc = XDocument.Load(xmlPath);
            XElement element = xDoc.Element("Root");
            string ip = element.Element("ServerIP").Value;
            AlertWinServerIP(ip);
        }

        /// <summary>
        /// Returns true once an IP has been saved. If saving fails, the dialog opens again with a
        /// retry message, and this repeats until a save works or the user cancels.
        /// </summary>
        private bool AlertWinServerIP(string nowIP, string message = "")
        {
            WinServerIP winServerIP = new WinServerIP(nowIP, message);
            winServerIP.Owner = Application.Current.MainWindow;  //弹出窗口跟随指定父窗体显示
            winServerIP.ShowDialog();

            if (winServerIP.DialogResult == true)
            {
                string _ip = winServerIP.GetInput("ip");
                // The || short-circuits, so the dialog reopens only when SaveLocalConfig returns
                // false.
                return (SaveLocalConfig(_ip) || AlertWinServerIP(_ip, "设置失败，请重试"));
            }
            return false;
        }

        /// <summary>
        /// Any exception while loading or saving the file gives false; ApiHelper is updated only
        /// after the file has been written.
        /// </summary>
        private bool SaveLocalConfig(string ip)
        {
            try
            {
                XDocument xDoc = XDocument.Load(xmlPath);
                XElement element = xDoc.Element("Root");
                element.SetElementValue("ServerIP", ip);
                xDoc.Save(xmlPath);

                ApiHelper.SetUrlHeader(ip);
                return true;
            }
            catch
            {
                return false;
            }
        }
        #endregion
    }
}
