/*
 * Dialog for connecting to a remote server, pre-filled with an IP, user name, password and error
 * text. Login_Click requires all three fields to be non-blank and the IP to pass the shared
 * validator, then closes with a true result. Otherwise it shows the first failure's message and
 * stays open. Callers read the values through GetInput with the keys "user", "pwd" and "linkIP".
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Sellaro.Cloud.WinView
{
    /// <summary>
    /// WinRemoteLogin.xaml 的交互逻辑
    /// </summary>
    public partial class WinRemoteLogin : Window
    {
        public WinRemoteLogin(string megError, string serverIP, string username,string pwd)
        {
            this.InitializeComponent();

            // Set in code after InitializeComponent, so it overrides any title given in markup.
            Title = "远程连接服务器";
            // 初始化服务器IP
            TextServerIP.Text = serverIP;

            // 初始化证书用户名
            TextServerUser.Text = username;

            // 初始化弹框输入密码
            PasswordBoxServer.Password = pwd;

            // 初始化重绘后的失败提示
            TextError.Text = megError;
        }


        /// <summary>
        /// 获取类型对应的输入信息
        /// </summary>
        /// <param name="type">类型type,如user,id</param>
        /// <returns>相应输入信息</returns>
        public string GetInput(string type)
        {
            if (type == "user")
            {
                return TextServerUser.Text.ToString();
            }
            if (type == "pwd")
            {
                return  PasswordBoxServer.Password.ToString();
            }
            if (type == "linkIP")
            {
                return TextServerIP.Text.ToString();
            }
            // Unrecognised keys, including "ip", return an empty string.
            return "";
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

        private void CloseEx_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
        }

        private void Login_Click(object sender, RoutedEventArgs e)
        {

            // 将取出的连接信息，传递给ValidateInput方法
            string[] inputs = { TextServerUser.Text, PasswordBoxServer.Password, TextServerIP.Text };
            Dictionary<string, string> result = ValidateInput(inputs);
            if (result["result"] =="success")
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
            // Fields are checked in the order user, password, IP, and the first blank one stops
            // validation.
            foreach (string input in inputs) 
            {
                if (string.IsNullOrWhiteSpace(input))
                { 
                    result["result"] = "fail";
                    result["info"] = "请将信息填写完整";
                    return result;
                }
            }
            // The ref argument lets the validator change the array slot; the text box keeps what
            // the user typed.
            if (!Tool.InputValidation.IPAddressValidation(ref inputs[2]))
            {
                result["result"] = "fail";
                result["info"] = "请输入正确格式IP";
                return result;
            }
            return result;
            
        }
    }
}
