/*
 * About dialog that shows the agent version when one is reported, opens its hyperlinks externally,
 * and closes on request. Clicking the update label sets the public checkUpdate flag before
 * closing, so the caller can tell that exit apart from a plain close.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using Microsoft.Win32;
namespace CydeDex.ModelWin
{
    public partial class WinAbout : System.Windows.Window
    {
        /// <summary>
        /// Read by the caller after the dialog closes. Both exits set DialogResult to false, so
        /// this flag is the only thing that separates them.
        /// </summary>
        public bool checkUpdate = false;//如果该值变true，退出窗口检查有无更新
        #region 构造函数
        /// <summary>
        /// 关于
        /// </summary>
        public WinAbout()
        {
            InitializeComponent();
            this.tex_agent_version.Text = "未连接";//默认代理端版本为“未连接”
            Topmost = true;//窗口显示在最上层
        }
        #endregion
        #region 窗口事件
        //窗口移动
        private void Window_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            this.DragMove();
        }
        //执行窗口退出事件
        private void BT_close_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
        }
        //窗口载入效果增强
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            Dictionary<string, string> result = ViewModels.ViewModelLocator.GetAppAgentInfo();
            if (result != null&& result["AgentVersion"]!= "9.9.9.9")
            {
                this.tex_agent_version.Text = result["AgentVersion"];
            }
            //使窗口出现在屏幕中间
            this.Top = MainWindow.GetShowTop(this.Height);
            this.Left = MainWindow.GetShowLeft(this.Width);
        }
        //超链接点击事件
        private void link_home_Click(object sender, RoutedEventArgs e)
        {
            // Any exception from reading the link's URI or starting the process is swallowed,
            // which leaves the window unchanged.
            try
            {
                Hyperlink hyperLink = (Hyperlink)sender;
                Uri uri = new Uri(hyperLink.NavigateUri.ToString());
                System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo(uri.AbsoluteUri));
                e.Handled = true;
            }
            catch { }
        }
        //点击更新检查>Label
        private void TextBox_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            //设置为检查更新，并且直接退出窗口
            this.checkUpdate = true;
            this.DialogResult = false;
        }
        #endregion
    }
}
