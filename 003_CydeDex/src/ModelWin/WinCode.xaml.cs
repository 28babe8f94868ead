/*
 * Always-on-top dialog with no data of its own. It can be dragged with the left mouse button,
 * closes with a false DialogResult, and centres itself on load using MainWindow's GetShowTop and
 * GetShowLeft.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using CydeDex;
using CydeDex.ViewModels;
using System.Windows.Interop;
using System.Windows.Media.Media3D;
using System.Windows.Threading;
using System.Windows.Controls.Primitives;
namespace CydeDex.ModelWin
{
    /// <summary>
    /// WinCode.xaml 的交互逻辑
    /// </summary>
    public partial class WinCode : Window
    {
        public WinCode()
        {
            InitializeComponent();
            Topmost = true;
        }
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
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            //使窗口出现在屏幕中间
            this.Top = MainWindow.GetShowTop(this.Height);
            this.Left = MainWindow.GetShowLeft(this.Width);
        }
    }
}
