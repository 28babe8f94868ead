/*
 * Dialog that edits a server's alias, IP, user name and password, pre-filled from constructor
 * arguments together with an error text. Edit_Click closes it with a true result only when the
 * alias is non-blank and the IP is either blank or accepted by the shared validator. User name and
 * password are not checked. The caller then reads the edited values through GetInput.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Sellaro.Cloud.WinView
{
    /// <summary>
    /// WinRemoteEdit.xaml 的交互逻辑
    /// </summary>
    public partial class WinRemoteEdit : Window
    {
        public WinRemoteEdit(string errorMes, string alias, string ip, string username, string pwd)
        {
            this.InitializeComponent();
            TextError.Text = errorMes;
            TextServerAlias.Text = alias;
            TextServerIP.Text = ip;
            TextServerUser.Text = username;
            TextServerPwd.Password = pwd;
        }

        /// <summary>
        /// 获取类型对应的输入信息
        /// </summary>
        /// <param name="type">类型type,如user,id</param>
        /// <returns>相应输入信息</returns>
        public string GetInput(string type)
        {
            // Accepted keys are "alias", "ip", "username" and "pwd". The user name key is
            // "username" here, not the add dialog's "user". Unknown keys give an empty string.
            string res = string.Empty;
            switch (type)
            {
                case "alias":
                    res = TextServerAlias.Text;
                    break;
                case "ip":
                    res = TextServerIP.Text;
                    break;
                case "username":
                    res = TextServerUser.Text;
                    break;
                case "pwd":
                    res = TextServerPwd.Password;
                    break;
                default:
                    break;
            }
            return res;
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

        private void Edit_Click(object sender, RoutedEventArgs e)
        {
            // Only alias and IP are passed in; the other two fields are returned exactly as typed.
            Dictionary<string, string> result = ValidateInput(TextServerAlias.Text,TextServerIP.Text);
            if (result["result"] == "success")
            { 
                //DialogResult设为true后，弹框关闭
                this.DialogResult = true;
                return;
            }
            // On failure the dialog stays open and shows the message.
            this.TextError.Text = result["info"];
        }


        private Dictionary<string, string> ValidateInput(string alias, string ip)
        {
            Dictionary<string, string> result = new Dictionary<string, string>();

            result["result"] = "success";
            if (string.IsNullOrWhiteSpace(alias))
            { 
                result["result"] = "fail";
                result["info"] = "别名不能为空";
                return result;
            }
            // A blank IP skips format checking. For example, alias "web" with IP "" succeeds.
            if (!string.IsNullOrWhiteSpace(ip))
            {
                // ip is a local copy, so any rewrite the validator makes through ref reaches
                // neither the text box nor GetInput.
                bool isOk = Tool.InputValidation.IPAddressValidation(ref ip);
                if (!isOk)
                {
                    result["result"] = "fail";
                    result["info"] = "请输入正确格式IP";
                }
            }
            // A failed IP check sets "fail" and "info" above and then returns here.
            return result;

        }
    }
}
