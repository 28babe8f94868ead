/*
 * Collects feedback text and a contact way, then submits them off the UI thread in two ways: it
 * sends an email and posts a Base64-encoded form to a web API. btn_submit_Click validates the
 * input and starts DoSubmit on a new thread. DoSubmit disables the controls through Control and
 * reports "success", "wrong" or "fail" through ShowMessage. ShowMessage shows a coloured status
 * line for three seconds on its own thread. The watermark strings also serve as sentinels: text
 * equal to them counts as not entered.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using System.Threading;
using CydeDex.ViewModels.Tool;

using CydeDex.ModelWin.PageFeedback.Control;

namespace CydeDex.ModelWin.PageFeedback
{
    /// <summary>
    /// PageSubmit.xaml 的交互逻辑
    /// </summary>
    public partial class PageSubmit : Page
    {
        /// <summary>
        /// Category chosen on the previous page. It stays empty when the parameterless constructor
        /// is used, and it is passed to Email and Base64-encoded into the type field.
        /// </summary>
        private string feedbackType = string.Empty;
        private string feedbackBody = "您可以在此提出您在使用过程中发现的问题，你对我们的建议，或者是您想要的功能，我们会积极处理您的反馈，感谢您对我们的支持。";
        private string feedbackWay = "QQ/E-mail/手机号码等";
        public PageSubmit()
        {
            InitializeComponent();
        }
        public PageSubmit(string feedbackType)
        {
            InitializeComponent();
            this.feedbackType = feedbackType;
        }
        //页面加载
        private void Page_Loaded(object sender, RoutedEventArgs e)
        {
            this.feedbackContent.Watermark = feedbackBody;
            this.contactWay.Watermark = feedbackWay;
        }
        //通过信息点来刷新提交结果
        private void ShowMessage(string result)
        {
            // A separate thread keeps the three-second Thread.Sleep in _ShowMessage off the UI
            // thread, which is why every UI change there goes through the Dispatcher.
            Thread thread = new Thread(_ShowMessage);
            thread.Start(result);
        }
        private void _ShowMessage(object obj)
        {
            string result = obj as string;
            string message = string.Empty;
            Brush color = Brushes.Black;
            if (result.Equals("success"))
            {
                // After a success the boxes are refilled with the watermark strings, so
                // resubmitting without changes is rejected as "wrong" by the check in
                // btn_submit_Click.
                this.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Send, new ThreadStart(() =>
                {
                    this.feedbackContent.Text = feedbackBody;
                    this.contactWay.Text = feedbackWay;
                }));
                message = "感谢您的反馈，我们会在核实后尽快处理";
                color = Brushes.Green;
            }
            else if (result.Equals("wrong"))
            {
                message = "请完整填写您的反馈内容";
                color = Brushes.Orange;
            }
            else if (result.Equals("fail"))
            {
                message = "非常抱歉，反馈失败了，建议检查您的网络连接";
                color = Brushes.Red;
            }
            this.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new ThreadStart(() =>
            {
                this.tex_message.Text = message;
                this.tex_message.Foreground = color;
            }));
            // An unrecognised code leaves message empty, so the label is blanked at once and no
            // timed clear follows. Otherwise the label is cleared after three seconds even if a
            // newer message was shown meanwhile.
            if (message != string.Empty)
            {
                Thread.Sleep(3000);
                this.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Send, new ThreadStart(() =>
                {
                    this.tex_message.Text = string.Empty;
                }));
            }
        }
        //点击发送
        private void btn_submit_Click(object sender, RoutedEventArgs e)
        {
            string feedbackContent = this.feedbackContent.Text;
            // Empty text, whitespace-only text, or text equal to the watermark prompt all count as
            // no feedback.
            if (string.IsNullOrWhiteSpace(feedbackContent)||feedbackContent.Equals(this.feedbackBody))
            {
                ShowMessage("wrong");
                return;
            }
            string feedbackConnectWay = this.contactWay.Text;
            // The contact way is optional: the watermark value is replaced with a fixed "not
            // filled in" marker before sending.
            if (feedbackConnectWay.Equals(this.feedbackWay))
            {
                feedbackConnectWay = "未填写";
            }
            string[] data = new string[] {this.feedbackContent.Text,feedbackConnectWay};
            // Both strings go in one array because ParameterizedThreadStart takes a single object.
            // DoSubmit reads index 0 as the content and index 1 as the contact way.
            Thread thread = new Thread(DoSubmit);
            thread.Start(data);
        }
        private void DoSubmit(object obj)
        {
            // Runs on the worker thread, so Control marshals to the UI. It also shows the
            // in-progress text, which ShowMessage later overwrites.
            Control(false);
            string[] data=obj as string[];
            //发送邮件
            Email email = new Email(feedbackType, data[0], data[1]);
            string sendResult=email.Send();
            //发送公有云数据
            string base_osversion = Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(Environment.OSVersion.ToString()));
            string base_netversion = Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(Environment.Version.ToString()));
            string base_type = Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(feedbackType));
            string base_detail = Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(data[0]));
            string base_contactway = Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(data[1]));
            Dictionary<string, object> resultDict = new Dictionary<string, object>();
            resultDict=Sellaro.WebAPI.ApiHelper.RequestPost("a/transfer/feedback",
                string.Format("type={0}&detail={1}&contact_way={2}&os={3}&framework={4}",
                                Uri.EscapeDataString(base_type), Uri.EscapeDataString(base_detail), Uri.EscapeDataString(base_contactway),
                                Uri.EscapeDataString(base_osversion), Uri.EscapeDataString(base_netversion)));
            string dataCloudTransferResult = resultDict["q_result"].ToString();
            //根据状态码判断
            string result = "fail";
            //只要邮件发送了就算发送成功
            if (sendResult=="success" || dataCloudTransferResult == "1")
            {
                result = "success";
            }
            ShowMessage(result);
            // Re-enabling does not touch the status text, so its order relative to the ShowMessage
            // thread does not change what is displayed.
            Control(true);
        }
        //控制按钮禁用和恢复
        private void Control(bool isEnable)
        {
            this.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new ThreadStart(() =>
            {
                this.btn_submit.IsEnabled = isEnable;
                this.btn_return.IsEnabled = isEnable;
                this.feedbackContent.IsEnabled = isEnable;
                this.contactWay.IsEnabled = isEnable;
                //告诉用户你正在进行发送请求
                if (!isEnable)
                {
                    tex_message.Foreground = Brushes.Black;
                    tex_message.Text = "提交中，请稍等...";
                }
            }));
        }
    }
}
