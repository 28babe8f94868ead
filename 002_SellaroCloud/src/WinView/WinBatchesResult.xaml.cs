/*
 * Dialog window that shows the batch result page in a frame once the window has loaded, and can be
 * dragged with the left mouse button. It closes with DialogResult false from its close button, or
 * with true when any button inside the frame whose Tag is "true" is clicked.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Collections.Generic;


namespace Sellaro.Cloud.WinView
{
    public partial class WinBatchesResult : Window
    {
        Dictionary<string, List<string[]>> allList = new Dictionary<string, List<string[]>>();
        public WinBatchesResult(Dictionary<string, List<string[]>> list)
        {
            InitializeComponent();
            this.allList = list;
            // Handling the routed Click event on the frame catches buttons on the hosted page,
            // whose clicks bubble up through the frame.
            this.Frame_BatchesResultPage.AddHandler(Button.ClickEvent, new RoutedEventHandler(GlobalButtonClick));
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            this.Frame_BatchesResultPage.Navigate(new PageBatchesResult.PageShowList(this.allList));
        }
        /// <summary>
        /// 鼠标左键拖动窗体移动
        /// </summary>
        private void Window_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                this.DragMove();
            }
            catch (Exception)
            {
                //当窗体最大化时拖动窗体会导致错误
            }
        }
        private void CloseEx_Click(object sender, RoutedEventArgs e)
        {
            // Setting DialogResult closes the window, which requires it to have been opened with
            // ShowDialog.
            this.DialogResult = false;
        }

        private void GlobalButtonClick(object sender, RoutedEventArgs e)
        {
            Button button = e.OriginalSource as Button;
            if (button == null || button.Tag == null)
            {
                return;
            }
            string tagName = button.Tag.ToString();
            if (tagName == "true")
            {
                this.DialogResult = true;
            }
        }
    }
}
