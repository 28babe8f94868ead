/*
 * Dialog that collects a server IP, user name and password for adding a server. The caller passes
 * an error text to show, and after ShowDialog returns true it reads the fields through GetInput.
 * Login_Click closes the dialog with a true result only when every field is non-blank and the IP
 * passes the shared validator. Otherwise it shows the first failure's message and stays open.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Sellaro.Cloud.Tool;

namespace Sellaro.Cloud.WinView
{
    /// <summary>
    /// WinRemoteAdd.xaml 的交互逻辑
    /// </summary>
    public partial class WinRemoteAdd : Window
    {
        public WinRemoteAdd(string megError)
        {
            this.InitializeComponent();

            // 初始化重绘后的失败提示
            TextError.Text = megError;

            // 初始化服务IP为焦点
            TextBoxServerIP.Focus();
        }


        /// <summary>
        /// 获取类型对应的输入信息
        /// </summary>
        /// <param name="type">类型type,如user,id</param>
        /// <returns>相应输入信息</returns>
        public string GetInput(string type)
        {
            // Accepted keys are "user", "ip" and "pwd"; any other key yields an empty string.
            if (type == "user")
            {
                return TextServerUser.Text.ToString();
            }
            if (type == "ip")
            {
                return  TextBoxServerIP.Text.ToString();
            }
            if (type == "pwd")
            {
                return PasswordBoxServer.Password.ToString();
            }
            return "";
        }

        private void Login_Click(object sender, RoutedEventArgs e)
        {
            // Order matters, because ValidateInput checks the IP at index 1.
            string[] inputs = {TextServerUser.Text,TextBoxServerIP.Text,PasswordBoxServer.Password};
            Dictionary<string, string> result = ValidateInput(inputs);
            if (result["result"] == "success")
            { 
                //DialogResult设为true后，弹框关闭
                this.DialogResult = true;
                return;
            }
            this.TextError.Text = result["info"];
        }

        private Dictionary<string, string> ValidateInput(string[] inputs)
        {
            Dictionary<string, string> result = new Dictionary<string, string>();

            result["result"] = "success";
            // The blank check runs first, so an empty IP reports the fill-in message rather than
            // the format message.
            foreach (string input in inputs)
            {
                if (string.IsNullOrWhiteSpace(input))
                { 
                    result["result"] = "fail";
                    result["info"] = "请将信息填写完整";
                    return result;
                }
            }
            // inputs[1] is passed by ref, so the validator may rewrite that array slot; the text
            // box keeps what the user typed.
            if (!Tool.InputValidation.IPAddressValidation(ref inputs[1]))
            {
                result["result"] = "fail";
                result["info"] = "请输入正确格式IP";
                return result;
            }
            return result;

        }

        private void CloseEx_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
        }

        private void Window_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // DragMove moves the window with the mouse; any exception it throws is swallowed.
                DragMove();
            }
            catch { }
        }
    }
}
