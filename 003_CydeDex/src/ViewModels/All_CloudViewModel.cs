/*
 * Pages, checks and logs into cloud-managed servers, shows security-event logs with a per-category
 * chart, and builds a dashboard summary of server counts and today's events. Each view model loads
 * its first data on a background thread started from its constructor, and the server view model
 * takes most of its input as string or string-array messages from its view, often answering with
 * another message. Server logins read saved credentials through FileHelper, run on worker threads,
 * and write the credentials back on success. A batch sync reuses the single-login routine and
 * gathers its outcomes in three shared lists that are reported back to the view in one message.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections.ObjectModel;


using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;

using System.Threading;
using Sellaro.Cloud.M;
using System.Windows.Controls;
using CydeDex.Common;
using System.Windows;

namespace CydeDex.ViewModels
{
    /// <summary>
    /// Serves the server list page: paging, check boxes, single login or logout, alias editing and
    /// batch sync, all driven by Messenger tokens registered in the constructor.
    /// </summary>
    class CloudServersViewModel : ViewModelBase
    {
        /// <summary>
        /// Holds the page currently shown; paging replaces the whole collection instead of changing
        /// its items.
        /// </summary>
        ObservableCollection<Servers> _allServerInfoList;
        public ObservableCollection<Servers> AllServerInfoList
        {
            get { return _allServerInfoList; }
            set
            {
                if (_allServerInfoList != value)
                {
                    _allServerInfoList = value;
                    RaisePropertyChanged("AllServerInfoList");
                }
            }
        }
        /// <summary>
        /// Page state for the view, using the same 0, 1 and 2 meanings as PrologPageShowStyle; a
        /// full page leaves the value as it was.
        /// </summary>
        int _serverinfoPageShowStyle = 0;
        public int ServerinfoPageShowStyle
        {
            get { return _serverinfoPageShowStyle; }
            set
            {
                if (_serverinfoPageShowStyle != value)
                {
                    _serverinfoPageShowStyle = value;
                    RaisePropertyChanged("ServerinfoPageShowStyle");
                }
            }
        }

        /// <summary>
        /// Assigned on the background thread in InitServersViewModel, so it is null until that
        /// thread has run.
        /// </summary>
        public RelayCommand<int> PageNumSelectionCommand
        {
            get;
            private set;
        }
        public RelayCommand<int> PageNextCommand
        {
            get;
            private set;
        }

        /// <summary>
        /// Rows asked for per page; a reply with fewer rows than this counts as the last page.
        /// </summary>
        int PageNum = 10;
        /// <summary>
        /// Set by PageNextCommand and used up by the next page selection, which then asks for one
        /// page further on.
        /// </summary>
        bool IsNextPage = false;
        /// <summary>
        /// Action word that marks a login as part of a batch sync; ThExecute_RemoteLink files its
        /// result into successList or failList instead of messaging the view.
        /// </summary>
        string linkType = "synip";
        /// <summary>
        /// The handlers are registered before the loading thread starts, so messages sent while the
        /// first page loads still arrive.
        /// </summary>
        public CloudServersViewModel()
        {
            Messenger.Default.Register<string>(this, "CloudServersViewModel_Click_DoSomeThing", Execute_ButtonClick_DoSomeThing);
            Messenger.Default.Register<string[]>(this, "CloudServersViewModel_SaveLocalInfo", Execute_SaveLocalInfo);
            Messenger.Default.Register<bool>(this, "CloudServersViewModel_Click_CheckAll", Execute_ButtonClick_CheckAll);
            Messenger.Default.Register<bool>(this, "CloudServersViewModel_Click_CheckSignle", Execute_ButtonClick_CheckSignle);
            Messenger.Default.Register<object>(this, "CloudServersViewModel_Click_RemoteLink", Execute_ButtonClick_RemoteLink);
            Messenger.Default.Register<object>(this, "CloudServersViewModel_Click_EditServerInfo", Execute_ButtonClick_EditServerInfo);
            Messenger.Default.Register<object>(this, "CloudServersViewModel_Click_Logout", Execute_ButtonClick_Logout);
            Messenger.Default.Register<object>(this, "CloudServersViewModel_CloudView", Execute_ButtonClick_CloudView);
            Messenger.Default.Register<string[]>(this, "CloudServersViewModel_RemoteLink", Execute_RemoteLink);
            Messenger.Default.Register<string[]>(this, "CloudServersViewModel_EditServerInfo", Execute_EditServerInfo);

            // Loading runs on its own thread so the constructor returns before the server list
            // request finishes.
            Thread th = new Thread(new ThreadStart(InitServersViewModel));
            th.Start();
        }
        /// <summary>
        /// Drops every Messenger registration made for this instance, so a discarded view model
        /// stops getting view messages.
        /// </summary>
        public override void Cleanup()
        {
            Messenger.Default.Unregister(this);
            base.Cleanup();
        }

        /// <summary>
        /// Builds both paging commands and loads page 1; it also runs again after a successful
        /// alias edit and on the init_page message, which replaces the commands each time.
        /// </summary>
        private void InitServersViewModel()
        {
            PageNumSelectionCommand = new RelayCommand<int>((x) => Execute_SelectionChangedCommand(x));
            PageNextCommand = new RelayCommand<int>((x) => Execute_PageNextCommand(x));
            AllServerInfoList = Servers.GetServersList("1", PageNum.ToString());
        }

        /// <summary>
        /// Turns the selector's zero-based index into a page number: index 0 asks for page 1, or
        /// page 2 if Next was pressed first.
        /// </summary>
        private void Execute_SelectionChangedCommand(int selIndex)
        {
            if (selIndex < 0)
            {
                return;
            }
            if (IsNextPage)
            {
                selIndex += 2;
                IsNextPage = false;
            }
            else
            {
                selIndex += 1;
            }
            // The page number and size go to the service as strings.
            var selServers = Servers.GetServersList(selIndex.ToString(), PageNum.ToString());
            // A null reply or an empty page keeps the old rows and sets style 1; a short page
            // shows its rows and sets style 2. For example, 4 rows when PageNum is 10 gives style
            // 2.
            if (selServers == null)
            {
                ServerinfoPageShowStyle = 1;
                return;
            }

            if (selServers.Count < PageNum)
            {
                if (selServers.Count != 0)
                {
                    AllServerInfoList = selServers;
                    ServerinfoPageShowStyle = 2;
                }
                else
                {
                    ServerinfoPageShowStyle = 1;
                }
            }
            else
            {
                AllServerInfoList = selServers;
            }
        }
        /// <summary>
        /// Only raises the flag; the selector change that follows does the load.
        /// </summary>
        private void Execute_PageNextCommand(int selIndex)
        {
            IsNextPage = true;
        }

        /// <summary>
        /// Logs into one server: with complete saved credentials it logs in at once, otherwise it
        /// asks the view for input.
        /// </summary>
        private void Execute_ButtonClick_RemoteLink(object args)
        {
            Servers server = args as Servers;
            string[] userInfo = FileHelper.ReadUserServerInfo(server.serverID, ViewModelLocator.CLOUD_USER_NAME, server.ip, server.wwwip);
            {
                bool isNeedShowInput = true;
                // Saved info counts as complete only with at least four entries, none of them
                // blank or whitespace.
                if (userInfo != null && userInfo.Length >= 4)
                {
                    isNeedShowInput = false;
                    foreach(string info in userInfo)
                    {
                        if (String.IsNullOrWhiteSpace(info))
                        {
                            isNeedShowInput = true;
                        }
                    }
                }

                if (isNeedShowInput)
                {
                    // Asks the view for credentials with the action word first; the view's reply
                    // with the CloudServersViewModel_RemoteLink token comes back through
                    // Execute_RemoteLink.
                    userInfo = new string[]{"link", "", server.serverID, server.wwwip, "root", ""};
                    Messenger.Default.Send<string[]>(userInfo, "CloudServersView_RemoteLink");
                    return;
                }
                else
                {
                    // Putting the action word at index 0 moves the saved entries to indexes 1 to
                    // 4, the layout that ThExecute_RemoteLink reads.
                    List<string> userInfoList = userInfo.ToList();
                    userInfoList.Insert(0, "link");
                    userInfo = userInfoList.ToArray();
                    Execute_RemoteLink(userInfo);
                }
            }
        }
        /// <summary>
        /// Opens the edit dialog with the server's saved details filled in where they exist.
        /// </summary>
        private void Execute_ButtonClick_EditServerInfo(object obj)
        {
            Servers server = obj as Servers;
            string[] userInfo = FileHelper.ReadUserServerInfo(server.serverID, ViewModelLocator.CLOUD_USER_NAME, server.ip, server.wwwip);
            string passwd = string.Empty;
            string userName = string.Empty;
            string loginPortStr = string.Empty;
            // A saved file that cannot be read gives null, and the dialog opens as for no saved info.
            if (userInfo != null && userInfo.Length >= 4)
            {
                passwd = userInfo[1];
                userName = userInfo[2];
                loginPortStr = userInfo[3];
            }

            // With no saved value in that slot, the dialog is given the server's wwwip in its
            // place.
            if (String.IsNullOrWhiteSpace(passwd))
            {
                passwd = server.wwwip;
            }

            // Index 0 starts empty; the dialog's reply with the
            // CloudServersViewModel_EditServerInfo token reaches Execute_EditServerInfo.
            userInfo = new string[] { "", server.userid, server.serverID, server.alias, passwd, userName, loginPortStr };
            Messenger.Default.Send<string[]>(userInfo, "CloudServersView_EditServerInfo");
        }
        /// <summary>
        /// Like the login path, but with the action word logout; it asks for input only when fewer
        /// than four saved entries exist and, unlike the login path, does not check for blank
        /// entries.
        /// </summary>
        private void Execute_ButtonClick_Logout(object obj)
        {
            Servers server = obj as Servers;
            string[] userInfo = FileHelper.ReadUserServerInfo(server.serverID, ViewModelLocator.CLOUD_USER_NAME, server.ip, server.wwwip);
            if (userInfo != null && userInfo.Length >= 4)
            {
                List<string> userInfoList = userInfo.ToList();
                userInfoList.Insert(0, "logout");
                userInfo = userInfoList.ToArray();
                Execute_RemoteLink(userInfo);
            }
            else
            {
                string[] userInfoArray = new string[] { "logout", "", server.serverID, server.wwwip, "root", ""};
                Messenger.Default.Send<string[]>(userInfoArray, "CloudServersView_RemoteLink");
            }
        }

        /// <summary>
        /// Moves the login to a new thread so the message handler returns at once.
        /// </summary>
        private void Execute_RemoteLink(string[] args)
        {
            Thread th = new Thread(new ParameterizedThreadStart(ThExecute_RemoteLink));
            th.Start(args);
        }
        /// <summary>
        /// Runs one login or logout: args[0] is the action word, args[1] to args[4] the credential
        /// entries, and args[5] an optional alias.
        /// </summary>
        private void ThExecute_RemoteLink(object a)
        {
            string[] args = a as string[];
            // Fewer than five entries returns before the view is locked, so no unlock is needed.
            if (args.Length < 5)
            {
                return;
            }

            string serverAlias = args[2];
            // With exactly four saved entries, _DoSynIp's appended alias lands at index 5 and
            // names the server in the sync report; otherwise args[2] is used.
            if (args.Length >= 6)
            {
                serverAlias = args[5];
            }
            // Every path below reaches the UnlockView at the end, so the view is unlocked even
            // when the failure branch already unlocked it once. The login call does not throw, and
            // its reply always holds the validres, update and serverID keys read here.
            ViewModelLocator._main.LockView();

            // The reply is read through its validres, update and serverID keys.
            Dictionary<string, string> resDic = CydeDex.Common.Login.RemoteCloudLink(args[0], args[2], args[3], args[4], 6361);
            if (resDic["validres"] == "ok")
            {
                // Batch sync collects the outcome here instead of switching views or showing a
                // dialog.
                if (args[0] == linkType)
                {
                    string[] successNode = new string[] {args[1], serverAlias, args[2]};
                    successList.Add(successNode);
                }

                ViewModelLocator.SetAppAgentInfo(resDic, false);
                // The credentials are written twice, once under the serverID from the reply and
                // once under args[1], so a later read finds them under either id.
                FileHelper.WriteUserServerInfo(resDic["serverID"], ViewModelLocator.CLOUD_USER_NAME, args[2], args[3], args[4]);
                FileHelper.WriteUserServerInfo(args[1], ViewModelLocator.CLOUD_USER_NAME, args[2], args[3], args[4]);

                // Only a plain link switches the main window to the remote view; a logout or a
                // sync does not.
                if (args[0] == "link")
                {
                    Messenger.Default.Send<string>("SetRemoteView", "MainWindowsMes");
                }
            }
            else
            {
                // A failed sync entry keeps all four credential entries plus the reply's validres
                // text, so the report can show the failure reason.
                if (args[0] == linkType)
                {
                    string[] failNode = new string[] { args[1], serverAlias, args[2], args[3], args[4], resDic["validres"] };
                    failList.Add(failNode);
                }
                else
                {
                    // An update flag of 1 hands the whole reply to the main window's update
                    // message.
                    if (resDic["update"] == "1")
                    {
                        Messenger.Default.Send<Dictionary<string, string>>(resDic, "MainWindows_Update");
                    }
                    else
                    {
                        // The view is unlocked before the failure message is sent, so the dialog
                        // it opens is usable; the unlock at the end runs as well.
                        ViewModelLocator._main.UnlockView();
                        // The reply to the view has the action word first, then the failure text,
                        // then the four credential entries.
                        String[] resNode = { args[0], resDic["validres"], args[1], args[2], args[3], args[4] };
                        Messenger.Default.Send<String[]>(resNode, "CloudServersView_RemoteLink");
                    }
                }
            }
            ViewModelLocator._main.UnlockView();
        }


        /// <summary>
        /// Runs the alias edit on a new thread so the message handler returns at once.
        /// </summary>
        private void Execute_EditServerInfo(string[] args)
        {
            Thread th = new Thread(new ParameterizedThreadStart(ThExecute_EditServerInfo));
            th.Start(args);
        }
        private void ThExecute_EditServerInfo(object obj)
        {
            string[] args = obj as string[];
            // Needs six entries: 0 to 2 go to the alias service, 1 and 3 to 5 are saved locally.
            if (args.Length < 6)
            {
                return;
            }
            Dictionary<string, object> res = Servers.EditServersAlias(args[0], args[1], args[2]);
            string[] resNode = null;
            // A q_result of 1 counts as success: the credentials are saved under args[1] and page
            // 1 is reloaded on this worker thread.
            if (res["q_result"].ToString() == "1")
            {
                FileHelper.WriteUserServerInfo(args[1], ViewModelLocator.CLOUD_USER_NAME, args[3], args[4], args[5]);
                InitServersViewModel();
            }
            else
            {
                // The default message is used when e_code is missing or not one of the listed
                // codes.
                String tipStr = "内部错误";
                if (res.ContainsKey("e_code"))
                {
                    switch (res["e_code"].ToString())
                    {
                        case "1001":
                            tipStr = "别名不能为空";
                            break;

                        case "1002":
                            tipStr = "别名过长，请勿超过16个字";
                            break;

                        case "1003":
                            tipStr = "该别名已存在";
                            break;

                        // 2001 shows the same message as 1001.
                        case "2001":
                            tipStr = "别名不能为空";
                            break;

                        default:
                            break;
                    }
                }

                // Puts the message text in front of six of the request entries and sends them back
                // so the dialog can show the error with its fields as the user left them.
                resNode = new String[] { tipStr, args[0], args[1], args[2], args[3], args[4], args[5] };
                Messenger.Default.Send<String[]>(resNode, "CloudServersView_EditServerInfo");
            }
        }

        /// <summary>
        /// Sets the flag on every row of the current page only, since AllServerInfoList holds one
        /// page.
        /// </summary>
        private void Execute_ButtonClick_CheckAll(bool isChecked)
        {
            for (var i = 0; i < AllServerInfoList.Count; i++)
            {
                AllServerInfoList.ElementAt(i).isChecked = isChecked;
            }
        }

        /// <summary>
        /// Keeps the select-all box in step with the row boxes.
        /// </summary>
        private void Execute_ButtonClick_CheckSignle(bool isChecked)
        {
            // Checking a row sends true only when no row on the page is still unchecked;
            // unchecking a row always sends false.
            if (isChecked)
            {
                for (var i = 0; i < AllServerInfoList.Count; i++)
                {
                    if (AllServerInfoList.ElementAt(i).isChecked == false)
                    {
                        return;
                    }
                }
            }
            Messenger.Default.Send<bool>(isChecked, "CloudServersView_SetCheckAll");
        }

        /// <summary>
        /// 自定义操作
        /// </summary>
        /// <param name="type">类型 init_page：初始化云监控资产信息；syn_ip：一键同步IP</param>
        private void Execute_ButtonClick_DoSomeThing(string type)
        {
            // Exceptions are swallowed; only init_page runs on this thread, since syn_ip starts
            // its own, so only init_page failures end here.
            try
            {
                switch (type)
                {
                    case "init_page":
                        InitServersViewModel();
                        break;

                    case "syn_ip":
                        DoSynIp();
                        break;

                    default:
                        break;
                }
            }
            catch (Exception)
            {
            }
        }
        /// <summary>
        /// Runs the batch sync on a new thread; the try in Execute_ButtonClick_DoSomeThing does not
        /// cover it.
        /// </summary>
        void DoSynIp()
        {
            Thread th = new Thread(new ThreadStart(_DoSynIp));
            th.Start();
        }
        /// <summary>
        /// The three sync lists are fields because ThExecute_RemoteLink adds to successList and
        /// failList while _DoSynIp loops.
        /// </summary>
        List<string[]> needInfoList = new List<string[]>();
        List<string[]> successList = new List<string[]>();
        List<string[]> failList = new List<string[]>();
        /// <summary>
        /// Logs into every checked server one after another and reports the results in one message.
        /// </summary>
        void _DoSynIp()
        {
            // The lists are emptied first so results from an earlier run are not reported again.
            if (needInfoList != null && needInfoList.Count > 0)
            {
                needInfoList.Clear();
            }
            if (successList != null && successList.Count > 0)
            {
                successList.Clear();
            }
            if (failList != null && failList.Count > 0)
            {
                failList.Clear();
            }

            // Only checked rows on the page currently shown take part.
            foreach (Servers servers in AllServerInfoList)
            {
                if (servers.isChecked)
                {
                    string[] userInfo = FileHelper.ReadUserServerInfo(servers.serverID, ViewModelLocator.CLOUD_USER_NAME, servers.ip, servers.wwwip);
                    // A server needs at least four saved entries to be synced; unlike a single
                    // login, blank entries are not checked here.
                    if (userInfo != null && userInfo.Length >= 4)
                    {
                        List<string> userInfoList = userInfo.ToList();
                        // linkType as the action word makes ThExecute_RemoteLink record the result
                        // instead of messaging the view.
                        userInfoList.Insert(0, linkType);
                        userInfoList.Add(servers.alias);
                        userInfo = userInfoList.ToArray();
                        // Called directly, not through Execute_RemoteLink, so each login finishes
                        // before the next begins and the lists are complete when the report is
                        // sent.
                        ThExecute_RemoteLink(userInfo);
                    }
                    else
                    {
                        // Servers with no usable saved info are listed with the id, alias, wwwip
                        // and default entries the view needs to ask for input.
                        needInfoList.Add(new String[] {servers.serverID, servers.alias, servers.wwwip, "root", ""});
                    }
                }
            }

            // The dictionary holds the field lists themselves, not copies, so a later sync run
            // clears what this report refers to.
            Dictionary<string, List<string[]>> resultInfoList = new Dictionary<string, List<string[]>>();
            resultInfoList.Add("success", successList);
            resultInfoList.Add("fail", failList);
            resultInfoList.Add("need_info", needInfoList);

            Messenger.Default.Send<Dictionary<string, List<string[]>>>(resultInfoList, "CloudServersView_ShowSynIpResult");
        }

        /// <summary>
        /// Saves four entries from the view, keyed by args[0]; shorter arrays are ignored.
        /// </summary>
        private void Execute_SaveLocalInfo(string[] args)
        {
            if (args.Length < 4)
            {
                return;
            }
            FileHelper.WriteUserServerInfo(args[0], ViewModelLocator.CLOUD_USER_NAME, args[1], args[2], args[3]);
        }

        private void Execute_ButtonClick_CloudView(object args)
        {
        }
    }
    /// <summary>
    /// Shows security-event log rows a page at a time, with a per-category total of the page's
    /// times counts for the chart.
    /// </summary>
    class CloudAnalysisCenterViewModel : ViewModelBase
    {
        ObservableCollection<Prolog> _allProLogList;
        public ObservableCollection<Prolog> AllProLogList
        {
            get { return _allProLogList; }
            set
            {
                if (_allProLogList != value)
                {
                    _allProLogList = value;
                    RaisePropertyChanged("AllProLogList");
                }
            }
        }

        /// <summary>
        /// Maps each of the five category keys to the summed times of the rows shown.
        /// </summary>
        Dictionary<string, int> _chartsPrologItems;
        public Dictionary<string, int> ChartsPrologItems
        {
            get { return _chartsPrologItems; }
            set
            {
                if (_chartsPrologItems != value)
                {
                    _chartsPrologItems = value;
                    RaisePropertyChanged("ChartsPrologItems");
                }
            }
        }

        int _prologPageShowStyle = 0;
        public int PrologPageShowStyle   //0:正常展示   1：没有数据，需要隐藏不需要的数据  2：没有更多数据，隐藏下一页按钮
        {
            get { return _prologPageShowStyle; }
            set
            {
                if (_prologPageShowStyle != value)
                {
                    _prologPageShowStyle = value;
                    RaisePropertyChanged("PrologPageShowStyle");
                }
            }
        }

        /// <summary>
        /// Created on the loading thread in InitProLogList, so null until that thread has run.
        /// </summary>
        public RelayCommand<int> PageNumSelectionCommand
        {
            get;
            private set;
        }
        public RelayCommand<int> PageNextCommand
        {
            get;
            private set;
        }

        /// <summary>
        /// Rows per page; fewer rows returned marks the last page.
        /// </summary>
        int PageNum = 10;
        /// <summary>
        /// Set by PageNextCommand and used up by the next page selection.
        /// </summary>
        bool IsNextPage = false;
        public CloudAnalysisCenterViewModel()
        {
            Thread th = new Thread(new ThreadStart(InitProLogList));
            th.Start();
        }

        /// <summary>
        /// Builds the paging commands and loads page 1 on the constructor's background thread.
        /// </summary>
        private void InitProLogList()
        {
            PageNumSelectionCommand = new RelayCommand<int>((x) => Execute_SelectionChangedCommand(x));
            PageNextCommand = new RelayCommand<int>((x) => Execute_PageNextCommand(x));
            // The first page has PageNum rows, as the later pages do.
            UpdateListShow(Prolog.GetAllPrologList("1", PageNum.ToString()));
        }
        /// <summary>
        /// Swallows exceptions; the list is assigned before the chart is built, so a failed chart
        /// build leaves the new rows with the old chart.
        /// </summary>
        private void UpdateListShow(ObservableCollection<Prolog> listBuf)
        {
            try
            {
                AllProLogList = listBuf;
                int count = 0;
                // The total from ChangeToProChartItems is not used on this page.
                ChartsPrologItems = ChangeToProChartItems(listBuf, ref count);
            }
            catch
            {
            }
        }
        /// <summary>
        /// Puts each row into one of five fixed keys by substring and adds its times to that key
        /// and to count.
        /// </summary>
        private Dictionary<string, int> ChangeToProChartItems(ObservableCollection<Prolog> list, ref int count)
        {
            // All five keys start at 0, so the chart has all five categories even when no row
            // matches one.
            Dictionary<string, int> chartsItems = new Dictionary<string, int>();
            chartsItems.Add("ddos", 0);
            chartsItems.Add("cc", 0);
            chartsItems.Add("sql", 0);
            chartsItems.Add("xss", 0);
            chartsItems.Add("webshell", 0);
            for (int i = 0; i < list.Count; i++)
            {
                int objData = 0;
                string type = list.ElementAt(i).type;
                // Checks run in this order and only the all-upper or all-lower spelling matches;
                // xss-cc goes to cc, Cc goes to webshell, and anything unmatched goes to webshell.
                if (type.IndexOf("DDOS") >= 0 || type.IndexOf("ddos") >= 0)
                {
                    type = "ddos";
                }
                else if (type.IndexOf("CC") >= 0 || type.IndexOf("cc") >= 0)
                {
                    type = "cc";
                }
                else if (type.IndexOf("SQL") >= 0 || type.IndexOf("sql") >= 0)
                {
                    type = "sql";
                }
                else if (type.IndexOf("XSS") >= 0 || type.IndexOf("xss") >= 0)
                {
                    type = "xss";
                }
                else
                {
                    type = "webshell";
                }
                // times must parse as an int or int.Parse throws, ending the whole build. Rows
                // DDOS 3, SQL 2 and other 1 give ddos 3, sql 2, webshell 1 and count 6.
                int dangerCount = int.Parse(list.ElementAt(i).times);
                if (chartsItems.TryGetValue(type, out objData))
                {
                    objData += dangerCount;
                    chartsItems[type] = objData;
                }
                else
                {
                    chartsItems[type] = dangerCount;
                }
                count += dangerCount;
            }
            return chartsItems;
        }

        /// <summary>
        /// Maps the selector's index to a page number as in CloudServersViewModel: index 0 is page
        /// 1, or page 2 after Next.
        /// </summary>
        private void Execute_SelectionChangedCommand(int selIndex)
        {
            if (selIndex < 0)
            {
                return;
            }
            if (IsNextPage)
            {
                selIndex += 2;
                IsNextPage = false;
            }
            else
            {
                selIndex += 1;
            }

            var prolofList = Prolog.GetAllPrologList(selIndex.ToString(), PageNum.ToString());
            // A null reply or an empty page keeps the old rows and sets style 1; a short page
            // shows them and sets style 2; a full page only replaces the rows.
            if (prolofList == null || prolofList.Count < PageNum)
            {
                if (prolofList != null && prolofList.Count != 0)
                {
                    UpdateListShow(prolofList);
                    PrologPageShowStyle = 2;
                }
                else
                {
                    PrologPageShowStyle = 1;
                }
            }
            else
            {
                UpdateListShow(prolofList);
            }
        }
        /// <summary>
        /// Only raises the flag for the next selection change.
        /// </summary>
        private void Execute_PageNextCommand(int selIndex)
        {
            IsNextPage = true;
        }
    }
    /// <summary>
    /// Builds the dashboard: server counts, today's event and warning logs, and the event chart.
    /// </summary>
    class CloudViewModel : ViewModelBase
    {
        /// <summary>
        /// Keys outline, online, unsafe, warnlog and prolog, filled in InitReportDataContext.
        /// </summary>
        Dictionary<string, int> _titleScoreItems;
        public Dictionary<string, int> TitleScoreItems
        {
            get { return _titleScoreItems; }
            set
            {
                if (_titleScoreItems != value)
                {
                    _titleScoreItems = value;
                    RaisePropertyChanged("TitleScoreItems");
                }
            }
        }

        Dictionary<string, int> _prologChartItems;
        public Dictionary<string, int> PrologChartItems
        {
            get { return _prologChartItems; }
            set
            {
                if (_prologChartItems != value)
                {
                    _prologChartItems = value;
                    RaisePropertyChanged("PrologChartItems");
                }
            }
        }

        ObservableCollection<WarnsLog> _serverWarnLogList;
        public ObservableCollection<WarnsLog> ServerWarnLogList
        {
            get { return _serverWarnLogList; }
            set
            {
                if (_serverWarnLogList != value)
                {
                    _serverWarnLogList = value;
                    RaisePropertyChanged("ServerWarnLogList");
                }
            }
        }

        ObservableCollection<Prolog> _serverProLogList;
        public ObservableCollection<Prolog> ServerProLogList
        {
            get { return _serverProLogList; }
            set
            {
                if (_serverProLogList != value)
                {
                    _serverProLogList = value;
                    RaisePropertyChanged("ServerProLogList");
                }
            }
        }


        /// <summary>
        /// Fills every dashboard property from the report, prolog and warning services in one pass.
        /// </summary>
        public void InitReportDataContext()
        {
            Dictionary<string, int> titleScoreItems = new Dictionary<string, int>();
            try
            {
                Dictionary<string, Object> reportInfo = Report.GetServerCount();
                // The counts come back as objects and are turned to text before parsing.
                titleScoreItems.Add("outline", int.Parse(reportInfo["outlines"].ToString()));
                // Online is the total minus the offline count: counts 12 and outlines 3 give 9.
                titleScoreItems.Add("online", int.Parse(reportInfo["counts"].ToString()) - int.Parse(reportInfo["outlines"].ToString()));
                titleScoreItems.Add("unsafe", int.Parse(reportInfo["unsafes"].ToString()));

                // Only page 1 with page size 10 of today's events and warnings is loaded.
                ServerProLogList = Prolog.GetTodayPrologList("1", "10");
                ServerWarnLogList = WarnsLog.GetTodayWarnlogList("1", "10");
                // The warning tile counts only the rows returned for that first page.
                titleScoreItems.Add("warnlog", ServerWarnLogList != null ? ServerWarnLogList.Count : 0);

                int count = 0;
                // A null prolog list makes list.Count throw; the catch absorbs it and
                // TitleScoreItems stays as it was.
                PrologChartItems = ChangeToProChartItems(ServerProLogList, ref count);
                titleScoreItems.Add("prolog", count);
                // Assigned last, so the score tiles change only when every step above has worked.
                TitleScoreItems = titleScoreItems;
            }
            catch
            {
            }
        }
        /// <summary>
        /// Same bucketing as CloudAnalysisCenterViewModel.ChangeToProChartItems; count receives the
        /// summed times for the prolog tile.
        /// </summary>
        private Dictionary<string, int> ChangeToProChartItems(ObservableCollection<Prolog> list, ref int count)
        {
            Dictionary<string, int> chartsItems = new Dictionary<string, int>();
            chartsItems.Add("ddos", 0);
            chartsItems.Add("cc", 0);
            chartsItems.Add("sql", 0);
            chartsItems.Add("xss", 0);
            chartsItems.Add("webshell", 0);
            for (int i = 0; i < list.Count; i++)
            {
                int objData = 0;
                string type = list.ElementAt(i).type;
                if (type.IndexOf("DDOS") >= 0 || type.IndexOf("ddos") >= 0)
                {
                    type = "ddos";
                }
                else if (type.IndexOf("CC") >= 0 || type.IndexOf("cc") >= 0)
                {
                    type = "cc";
                }
                else if (type.IndexOf("SQL") >= 0 || type.IndexOf("sql") >= 0)
                {
                    type = "sql";
                }
                else if (type.IndexOf("XSS") >= 0 || type.IndexOf("xss") >= 0)
                {
                    type = "xss";
                }
                else
                {
                    type = "webshell";
                }
                int dangerCount = int.Parse(list.ElementAt(i).times);
                if (chartsItems.TryGetValue(type, out objData))
                {
                    objData += dangerCount;
                    chartsItems[type] = objData;
                }
                else
                {
                    chartsItems[type] = dangerCount;
                }
                count += dangerCount;
            }
            return chartsItems;
        }

        public RelayCommand SeversManageCommand
        {
            get;
            private set;
        }
        /// <summary>
        /// The command is ready at construction, while the dashboard data loads on a background
        /// thread.
        /// </summary>
        public CloudViewModel()
        {
            SeversManageCommand = new RelayCommand((() => ExecuteSeversManageCommand()));
            Thread th = new Thread(new ThreadStart(LoadCloudViewModel));
            th.Start();
        }
        private void LoadCloudViewModel()
        {
            InitReportDataContext();
        }
        /// <summary>
        /// Each use sets a new CloudManagerViewModel as the main window's view, so no state is kept
        /// between visits.
        /// </summary>
        private void ExecuteSeversManageCommand()
        {
            ViewModelLocator._main.SetCurrentView(new CloudManagerViewModel());
        }
    }
}
