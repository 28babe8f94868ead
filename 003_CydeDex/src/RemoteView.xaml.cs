using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using GalaSoft.MvvmLight.Messaging;
using CydeDex.ViewModels;

namespace CydeDex
{
    /// <summary>
    /// RemoteView.xaml 的交互逻辑
    /// </summary>
    public partial class RemoteView : UserControl
    {
        public RemoteView()
        {
            InitializeComponent();
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            string ip;
            if (ViewModelLocator.GetAppAgentInfo().TryGetValue("serverip", out ip))
            {
                serverIP.Text = ip;
            }
        }

        // 返回服务器列表
        private void btn_back_Click(object sender, RoutedEventArgs e)
        {
            Messenger.Default.Send<string>("BackCloudView", "MainWindowsMes");
        }
    }
}
