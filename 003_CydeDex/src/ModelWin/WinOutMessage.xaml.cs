/*
 * Topmost, draggable message dialog that shows the given text and records the button that closed
 * it in optionReturn as "toLogin", "toDisk" or "null". Every button sets DialogResult to false, so
 * a caller has to read optionReturn to tell the buttons apart.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace CydeDex.ModelWin
{
    /// <summary>
    /// WinOutMessage.xaml 的交互逻辑
    /// </summary>
    public partial class WinOutMessage : Window
    {
        /// <summary>
        /// Keeps "null" if the window is closed without any button.
        /// </summary>
        public string optionReturn = "null";
        public WinOutMessage(string warningText)
        {
            InitializeComponent();
            WarningText.Text = warningText;

            //把窗体设成顶层窗体
            this.Topmost = true;
        }

        private void window_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            this.DragMove();
        }

        private void ButtonOK_Click(object sender, RoutedEventArgs e)
        {
            optionReturn = "toLogin";
            this.DialogResult = false;
        }

        private void BT_close_Click(object sender, RoutedEventArgs e)
        {
            optionReturn = "null";
            this.DialogResult = false;
        }

        private void Button_Click_1(object sender, RoutedEventArgs e)
        {
            optionReturn = "toDisk";
            this.DialogResult = false;
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // The position comes from MainWindow helpers that are given this window's size; this
            // runs at load time.
            this.Top = MainWindow.GetShowTop(this.Height);
            this.Left = MainWindow.GetShowLeft(this.Width);
        }
    }
}
