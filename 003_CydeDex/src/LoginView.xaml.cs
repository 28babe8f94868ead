using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using System.Threading;
using GalaSoft.MvvmLight.Messaging;
using CydeDex.Models;

namespace CydeDex
{
    /// <summary>
    /// LoginView.xaml 的交互逻辑
    /// </summary>
    public partial class LoginView : UserControl
    {
        public LoginView()
        {
            InitializeComponent();
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // 远程登录默认用户名
            remoteUser.Text = LoginUser.GetLocalRemoteUser().userName;

            // 从ViewModel获取登录失败信息
            Messenger.Default.Register<string[]>(this, "LoginView_ErrorMsg", Execute_ShowErrorMsg);
        }

        private void UserControl_Unloaded(object sender, RoutedEventArgs e)
        {
            // 解除View与ViewModel的消息绑定
            Messenger.Default.Unregister(this);
        }

        // 选择登录记录，填写其余信息：{用户名, 密码, 记住密码, 自动登录}
        private void cloudUser_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (cloudUser.SelectedItem == null)
            {
                return;
            }
            string[] info = ((KeyValuePair<string, string[]>)cloudUser.SelectedItem).Value;
            cloudPwd.Password = info[1];
            cloudRemember.IsChecked = info[2] == "1";
        }

        // 选择登录记录，填写其余信息：{IP, 用户名, 密码, 记住密码}
        private void remoteIP_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (remoteIP.SelectedItem == null)
            {
                return;
            }
            string[] info = ((KeyValuePair<string, string[]>)remoteIP.SelectedItem).Value;
            remoteUser.Text = info[1];
            remotePwd.Password = info[2];
            remoteRemember.IsChecked = info[3] == "1";
        }

        // 云登录
        private void btn_cloud_login_Click(object sender, RoutedEventArgs e)
        {
            LoginUser user = LoginUser.GetLocalCloudUser();
            user.userName = cloudUser.Text;
            user.userPwd = cloudPwd.Password;
            user.remmberPwd = cloudRemember.IsChecked == true;
            if (!user.ValidCloudInput())
            {
                cloudError.Text = "请将信息填写完整";
                return;
            }
            cloudError.Text = string.Empty;
            string[] args = new string[] { user.userName, user.userPwd, user.remmberPwd ? "1" : "0", user.AutoLogin ? "1" : "0" };
            Messenger.Default.Send<object>(args, "MainViewModel_LoginCloud");
        }

        // 远程登录
        private void btn_remote_login_Click(object sender, RoutedEventArgs e)
        {
            LoginUser user = LoginUser.GetLocalRemoteUser();
            user.remoteIP = remoteIP.Text;
            user.userName = remoteUser.Text;
            user.userPwd = remotePwd.Password;
            user.remmberPwd = remoteRemember.IsChecked == true;
            if (!user.ValidRemoteInput())
            {
                remoteError.Text = "请将信息填写完整";
                return;
            }
            remoteError.Text = string.Empty;
            string[] args = new string[] { user.remoteIP, user.userName, user.userPwd, user.remmberPwd ? "1" : "0" };
            Messenger.Default.Send<object>(args, "MainViewModel_LoginRemote");
        }

        // 清除登录记录
        private void btn_cloud_clear_Click(object sender, RoutedEventArgs e)
        {
            Messenger.Default.Send<string>("cloudUser", "MainViewModel_Clear");
            cloudUser.ItemsSource = null;
        }

        private void btn_remote_clear_Click(object sender, RoutedEventArgs e)
        {
            Messenger.Default.Send<string>("remoteUser", "MainViewModel_Clear");
            remoteIP.ItemsSource = null;
        }

        // 显示登录失败信息：{"cloudView"|"remoteView", 信息}
        private void Execute_ShowErrorMsg(string[] msg)
        {
            this.Dispatcher.Invoke(DispatcherPriority.Normal, new ThreadStart(delegate
            {
                if (msg[0] == "cloudView")
                {
                    cloudError.Text = msg[1];
                }
                else if (msg[0] == "remoteView")
                {
                    remoteError.Text = msg[1];
                }
            }));
        }
    }
}
