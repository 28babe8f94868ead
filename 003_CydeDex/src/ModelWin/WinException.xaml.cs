/*
 * Always-on-top dialog that shows the message passed to its constructor and reports the user's
 * choice. The confirm button returns true and the close button returns false, so the caller can
 * act on ShowDialog's result.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Microsoft.Win32;
using CydeDex;
using CydeDex.ViewModels;
namespace CydeDex.ModelWin
{
    /// <summary>
    /// WinException.xaml 的交互逻辑
    /// </summary>
    public partial class WinException : Window
    {
        private string message = string.Empty;//存储显示内容
        public WinException(string message)
        {
            InitializeComponent();
            this.message = message;
            this.Topmost = true;
        }
        #region 窗口事件
        /*
         * 窗口事件
         */
        //窗口载入效果增强
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            tex_message.Text = message;
        }
        //窗口确认退出时
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            // Setting DialogResult closes a window opened with ShowDialog and becomes that call's
            // return value.
            this.DialogResult = true;
        }
        //窗口关闭时
        private void BT_close_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
        }
        //窗口移动
        private void Window_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            this.DragMove();
        }
        #endregion
    }
}
