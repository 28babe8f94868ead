/*
 * Hosts the feedback flow in a frame, starting on PageChoseStyle. A single Click handler attached
 * to the frame routes each button pressed inside the hosted pages by its Name. Cancel closes the
 * dialog and return goes back to the style page. Submit is left to PageSubmit, and any other
 * button is taken as a feedback category.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using CydeDex.ModelWin.PageFeedback;

namespace CydeDex.ModelWin
{
    public partial class WinFeedback : System.Windows.Window
    {
        public WinFeedback()
        {
            InitializeComponent();
            Topmost = true;
            // Button.ClickEvent bubbles, so this one handler catches clicks from pages loaded into
            // the frame later, without wiring each page.
            Frame_FeedbackPage.AddHandler(Button.ClickEvent, new RoutedEventHandler(GlobalButtonClick));
        }
        //窗口加载
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            //使窗口出现在屏幕中间
            this.Top = MainWindow.GetShowTop(this.Height);
            this.Left = MainWindow.GetShowLeft(this.Width);
            this.Frame_FeedbackPage.Navigate(new PageChoseStyle());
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

        private void GlobalButtonClick(object sender, RoutedEventArgs e)
        {

            string name = (e.OriginalSource as Button).Name;
            if (name.Equals("btn_cancel"))
            {
                this.DialogResult = false;
            }
            else if (name.Equals("btn_return"))
            {
                this.Frame_FeedbackPage.Navigate(new PageChoseStyle());
            }
            else if (!name.Equals("btn_submit"))
            {
                // The button's caption becomes the category; for example, a button whose Content
                // is "Bug" opens PageSubmit with feedbackType "Bug".
                string feedbackType = (e.OriginalSource as Button).Content.ToString();
                this.Frame_FeedbackPage.Navigate(new PageSubmit(feedbackType));
            }
        }

    }
}
