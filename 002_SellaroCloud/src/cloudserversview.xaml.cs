/*
 * Code-behind for the server list that talks to its view model only through MVVM Light Messenger
 * tokens. On load it registers handlers for remote-link, edit, check-all and sync-result messages,
 * then asks the view model to load the servers. On unload it drops every registration. Button
 * clicks send a button's Tag or a command string to the view model. Requests coming back start a
 * worker thread that marshals onto the UI thread to show a modal dialog, and a confirmed dialog's
 * values are sent back as a string array whose positions must match what the view model expects.
 */
using System.Collections.Generic;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using GalaSoft.MvvmLight.Messaging;
using Sellaro.Cloud.WinView;
using System.Windows.Threading;

namespace Sellaro.Cloud
{
    /// <summary>
    /// CloudServersView.xaml 的交互逻辑
    /// </summary>
    public partial class CloudServersView : UserControl
    {
        public CloudServersView()
        {
            InitializeComponent();
        }


        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // 获取各组件名称，从ViewModel中获取相当的Command，并进行连接
            Messenger.Default.Register<string[]>(this, "CloudServersView_RemoteLink", Execute_RemoteLink);
            Messenger.Default.Register<string[]>(this, "CloudServersView_EditServerInfo", Execute_EditServerInfo);

            // 多地IP信息初始同步
            Messenger.Default.Send<int>(1, "CloudServersViewModel_ViewLoad_ServersList");

            // 从ViewModel获取CheckBox的图片修改方法
            Messenger.Default.Register<bool>(this, "CloudServersView_SetCheckAll", Execute_SetCheckAll);

            // 从ViewModel获取图片修改方法
            Messenger.Default.Register<Dictionary<string, List<string[]>>>(this, "CloudServersView_ShowSynIpResult", Execute_ShowSynIpResult);
        }

        private void UserControl_Unloaded(object sender, RoutedEventArgs e)
        {
            // 解除View与ViewModel的消息绑定
            // 解绑之后，打其Window才不会卡
            GalaSoft.MvvmLight.Messaging.Messenger.Default.Unregister(this);
        }

        // 执行远程操作
        private void Execute_RemoteLink(string[] args)
        {
            // Thread.Start returns at once, so the message handler does not wait for the dialog.
            Thread newthread = new Thread(new ParameterizedThreadStart(ThExecute_RemoteLink));
            newthread.Start(args);
        }
        // 修改服务器备注
        private void Execute_EditServerInfo(string[] args)
        {
            Thread newthread = new Thread(new ParameterizedThreadStart(ThExecute_EditServerInfo));
            newthread.Start(args);
        }

        private void ThExecute_RemoteLink(object oArgs)
        {
            // Invoke blocks the worker until the delegate, including the modal dialog, has
            // finished on the UI thread.
            this.Dispatcher.Invoke(DispatcherPriority.Normal, new ThreadStart(delegate
            {
                // 在不开启新线程,创建对话框之前判断输入是否合规
                string[] arg = oArgs as string[];

                // Expects at least six items: arg[1] error text, arg[3] IP, arg[4] user, arg[5]
                // password, with arg[0] and arg[2] carried into the reply. A shorter array shows
                // nothing.
                if (arg.Length < 6)
                {
                    return;
                }
                // 重置新窗口信息
                WinView.WinRemoteLogin dispatchWin = new WinView.WinRemoteLogin(arg[1],arg[3],arg[4],arg[5])
                {
                    Owner = Application.Current.MainWindow
                };
                // 新窗口阻塞获取当前编辑窗IP信息
                dispatchWin.ShowDialog();
                if (dispatchWin.DialogResult == true)
                {
                    // Reply layout is five items: arg[0], arg[2], IP, user, password. The
                    // add-server button sends the same shape.
                    arg = new string[] { arg[0], arg[2], dispatchWin.GetInput("linkIP"), dispatchWin.GetInput("user"), dispatchWin.GetInput("pwd") };
                    // 生成调度参数打给对应执行方法，执行完成后,   
                    Messenger.Default.Send<string[]>(arg, "CloudServersViewModel_RemoteLink");
                }
            }));
        }

        // 修改服务器备注
        private void ThExecute_EditServerInfo(object oArgs)
        {
            this.Dispatcher.Invoke(DispatcherPriority.Normal, new ThreadStart(delegate
            {
                // 在不开启新线程,创建对话框之前判断输入是否合规
                string[] arg = oArgs as string[];

                // Needs seven items: arg[0] error text and arg[3] to arg[6] alias, IP, user name
                // and password, with arg[1] and arg[2] carried into the reply.
                if (arg.Length < 7)
                {
                    return;
                }

                // 参数从前台页面传入

                // 重置新窗口信息
                WinView.WinRemoteEdit dispatchWin = new WinView.WinRemoteEdit(arg[0], arg[3], arg[4], arg[5], arg[6])
                {
                    Owner = Application.Current.MainWindow
                };
                // 新窗口阻塞获取当前编辑窗IP信息
                dispatchWin.ShowDialog();
                if (dispatchWin.DialogResult == true)
                {
                    // Reply layout is arg[1], arg[2], alias, IP, user name, password. The IP may
                    // be blank, because the edit dialog allows that.
                    arg = new string[] { arg[1], arg[2], dispatchWin.GetInput("alias"), dispatchWin.GetInput("ip"), dispatchWin.GetInput("username"), dispatchWin.GetInput("pwd") };
                    // 生成调度参数打给对应执行方法，执行完成后,   
                    Messenger.Default.Send<string[]>(arg, "CloudServersViewModel_EditServerInfo");
                }
            }));
        }

        


        // 远程远程管理
        private void Button_Click_RemoteLink(object sender, RoutedEventArgs e)
        {
            // The clicked element is cast to Button and its Tag is forwarded unchanged; the view
            // model's reply arrives through the registered handlers.
            Messenger.Default.Send<object>((e.OriginalSource as Button).Tag, "CloudServersViewModel_Click_RemoteLink");
        }

        // 添加服务器
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            // 重置新窗口信息
            
            WinView.WinRemoteAdd dispatchWin = new WinView.WinRemoteAdd("")
                    {
                        Owner = Application.Current.MainWindow
                    };
            // 新窗口阻塞获取当前编辑窗IP信息
            dispatchWin.ShowDialog();
            if (dispatchWin.DialogResult == true)
            {
                // Runs directly on the UI thread, unlike the link and edit paths. "link" and an
                // empty string fill the first two slots of the five-item reconnect layout.
                string[] args = new string[] { "link", "", dispatchWin.GetInput("ip"), dispatchWin.GetInput("user"), dispatchWin.GetInput("pwd") };
                // 生成调度参数打给对应执行方法，执行完成后,   
                Messenger.Default.Send<string[]>(args, "CloudServersViewModel_RemoteLink");
            }
        }

        // 修改服务器备注 
        private void Button_Click_EditServerInfo(object sender, RoutedEventArgs e)
        {
            // Forwards the clicked button's Tag so the view model can identify which server to
            // edit.
            Messenger.Default.Send<object>((e.OriginalSource as Button).Tag, "CloudServersViewModel_Click_EditServerInfo");
        }


        // 远程登出管理
        private void Button_Click_Logout(object sender, RoutedEventArgs e)
        {
            // Forwards the clicked button's Tag for logout; no dialog is shown on this path.
            Messenger.Default.Send<object>((e.OriginalSource as Button).Tag, "CloudServersViewModel_Click_Logout");
        }
        // 多选IP同步
        private void btn_syn_ip_Click(object sender, RoutedEventArgs e)
        {   
            // 生成调度参数打给对应执行方法，执行完成后,   
            Messenger.Default.Send<string>("syn_ip", "CloudServersViewModel_Click_DoSomeThing");
        }

        // 修改全选CheckBox图片适应
        private void check_all_Click(object sender, RoutedEventArgs e)
        {
            // IsChecked is a nullable bool, and comparing it with true turns an indeterminate
            // (null) state into false.
            bool flag = (e.OriginalSource as CheckBox).IsChecked == true;
            Messenger.Default.Send<bool>(flag, "CloudServersViewModel_Click_CheckAll");
        }
        // 单选图片适应
        private void check_single_Click(object sender, RoutedEventArgs e)
        {
            bool flag = (e.OriginalSource as CheckBox).IsChecked == true;
            Messenger.Default.Send<bool>(flag, "CloudServersViewModel_Click_CheckSignle");
        }

        private void Execute_SetCheckAll(bool isChecked)
        {
            // Setting IsChecked in code does not raise Click, so this does not send a CheckAll
            // message back.
            check_all.IsChecked = isChecked;
        }

        //展示IP同步结果窗口
        private void Execute_ShowSynIpResult(Dictionary<string, List<string[]>> resultList)
        { 
            // Runs the result check off the UI thread and returns at once; only the dialog step is
            // marshalled back.
            Thread newthread = new Thread(new ParameterizedThreadStart(ThExecute_ShowSynIpResult));
            newthread.Start(resultList);
        }
        // 展示结果窗口线程
        private void ThExecute_ShowSynIpResult(object obj)
        {
            Dictionary<string, List<string[]>> resultList = obj as Dictionary<string, List<string[]>>;
            // 查看resultList[*][*]（新IP,设备编号, 旧IP）新旧IP是否一样

            bool hasSyn = false;
            // Any non-empty list counts as a reported change. If every list is empty, or there are
            // none, no window appears and no message is sent.
            foreach (var item in resultList.Values)
            {
                if (item.Count > 0)
                {
                    hasSyn = true;
                    break;
                }
            }

            // 如果有同步，则显示弹框结果
            if (hasSyn)
            {
                // Confirming re-sends "syn_ip", the same command as the sync button. Closing any
                // other way, with a false or null result, sends "init_page" instead.
                this.Dispatcher.Invoke(DispatcherPriority.Normal, new ThreadStart(delegate
                {
                    // 重置新窗口信息
                    WinView.WinBatchesResult dispatchWin = new WinView.WinBatchesResult(resultList)
                    {
                        Owner = Application.Current.MainWindow
                    };
                    // 新窗口阻塞获取当前编辑窗IP信息
                    dispatchWin.ShowDialog();

                    // 展示后生成调度参数打给对应执行方法，执行完成后,  
                    if (dispatchWin.DialogResult == true)
                    {
                        // 点击确定，开始页面还原
                        Messenger.Default.Send<string>("syn_ip", "CloudServersViewModel_Click_DoSomeThing");
                    }
                    else
                    { 
                        // 点击消息框右上角，页面初始化刷新（不发送请求）
                        Messenger.Default.Send<string>("init_page", "CloudServersViewModel_Click_DoSomeThing");
                    }
                })); 
            }
        }        
    }
}
