/*
 * Modal dialog for editing a server IPv4 address, prefilled with the current IP and an optional
 * error text. Edit_Click checks the input and closes with a true DialogResult only when
 * ValidateInput returns "success". Otherwise the failure text is shown and the dialog stays open.
 * After a true result the caller reads the entered value through GetInput("ip").
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
namespace CydeDex.ModelWin
{
    /// <summary>
    /// WinServerIP.xaml 的交互逻辑
    /// </summary>
    public partial class WinServerIP : System.Windows.Window
    {
        public WinServerIP(string nowIP, string message="")
        {
            InitializeComponent();
            this.TextServerIP.Text = nowIP;
            this.TextError.Text = message;
        }
        //获取用户输入
        public string GetInput(string type)
        {
            if(type=="ip")//返回IP
            {
                return this.TextServerIP.Text.ToString();
            }
            return "";
        }
        //执行修改
        private void Edit_Click(object sender, RoutedEventArgs e)
        {
            string[] inputs = new string[] { this.TextServerIP.Text };
            var result = ValidateInput(inputs);
            if (result["result"] == "success")
            {
                this.DialogResult = true;
            }
            else
            {
                TextError.Text = result["info"];
            }
        }

        //检查用户输入
        private Dictionary<string,string> ValidateInput(string[] inputs)
        {
            // Returns a dictionary whose "result" is "success" or "fail"; "info" is set only on
            // failure and holds the message to show.
            Dictionary<string, string> result = new Dictionary<string, string>();
            result["result"] = "success";
            foreach(string text in inputs)
            {
                if (string.IsNullOrWhiteSpace(text))
                {
                    result["result"] = "fail";
                    result["info"] = "请将信息填写完整";
                    break;
                }
            }
            if (result["result"] == "fail")
            {
                return result;
            }
            //检查IP格式
            string[] IPs = inputs[0].Split('.');
            if (IPs.Length != 4)
            {
                result["result"] = "fail";
                result["info"] = "请输入正确格式IP";
            }
            else
            {
                foreach (string ip in IPs)
                {
                    int intIp = 0;
                    // int.TryParse allows surrounding whitespace and a leading sign, so parts like
                    // " 1" or "+1" pass. "-1" parses but is rejected by the range test below.
                    if (!int.TryParse(ip, out intIp))
                    {
                        result["result"] = "fail";
                        result["info"] = "请输入正确格式IP";
                        break;
                    }
                    if (intIp<0||intIp > 255)
                    {
                        result["result"] = "fail";
                        result["info"] = "请输入正确格式IP";
                        break;
                    }
                }
            }
            return result;
        }
        //窗口移动
        private void Window_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Any exception thrown by DragMove is swallowed.
            try
            {
                this.DragMove();
            }
            catch { }
        }
        //执行窗口退出事件
        private void BT_close_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
        }
    }
}
