/*
 * Lists the outcome of a batch operation on servers in three groups (succeeded, failed and needing
 * details), read from a dictionary with the keys success, fail and need_info whose rows are string
 * arrays. Page_Loaded turns the rows into item objects held in observable collections bound to
 * three lists, and shows only the groups that received rows. For failed and incomplete rows, a
 * typed password is written back into the row. A button then sends the row's id, IP, user and
 * password through the MVVM Light messenger.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;

using GalaSoft.MvvmLight.Messaging;
namespace Sellaro.Cloud.WinView.PageBatchesResult
{
    /// <summary>
    /// PageShowList.xaml 的交互逻辑
    /// </summary>
    public partial class PageShowList : Page
    {
        /// <summary>
        /// The constructor replaces this with the caller's dictionary.
        /// </summary>
        Dictionary<string, List<string[]>> allList = new Dictionary<string, List<string[]>>();
        ObservableCollection<SuccessItem> _SuccessList = new ObservableCollection<SuccessItem>();
        ObservableCollection<FailItem> _FailList = new ObservableCollection<FailItem>();
        ObservableCollection<NeedInfoItem> _NeedInfoList = new ObservableCollection<NeedInfoItem>();
        public PageShowList(Dictionary<string, List<string[]>> list)
        {
            InitializeComponent();
            this.allList = list;
            // The collections are bound before they hold any rows, so adding rows in Page_Loaded
            // fills the lists directly.
            this.list_success.ItemsSource = _SuccessList;
            this.list_fail.ItemsSource = _FailList;
            this.list_need_info.ItemsSource = _NeedInfoList;
        }

        private void Page_Loaded(object sender, RoutedEventArgs e)
        {
            // All groups start hidden and are shown below only if their collection ends up
            // non-empty. Each run appends to the collections without clearing them.
            this.grid_success.Visibility = Visibility.Hidden;
            this.grid_fail.Visibility = Visibility.Hidden;
            this.grid_need_info.Visibility = Visibility.Hidden;

            foreach (string[] arrItem in this.allList["success"])
            {
                // Rows with fewer than the required columns are skipped silently. Success rows
                // need 3 (id, alias, IP), fail rows need 6 with the reason last, and need_info
                // rows need 5.
                if (arrItem.Length >= 3)
                {
                    SuccessItem item = new SuccessItem();
                    item.serverID = arrItem[0];
                    item.alias = arrItem[1];
                    item.ip = arrItem[2];
                    this._SuccessList.Add(item);
                }
            }
            foreach (string[] arrItem in this.allList["fail"])
            {
                if (arrItem.Length >= 6)
                {
                    FailItem item = new FailItem();
                    item.serverID = arrItem[0];
                    item.alias = arrItem[1];
                    item.ip = arrItem[2];
                    item.user = arrItem[3];
                    item.pwd = arrItem[4];
                    item.reason = arrItem[5];
                    this._FailList.Add(item);
                }
            }
            foreach (string[] arrItem in this.allList["need_info"])
            {
                if (arrItem.Length >= 5)
                {
                    NeedInfoItem item = new NeedInfoItem();
                    item.serverID = arrItem[0];
                    item.alias = arrItem[1];
                    item.ip = arrItem[2];
                    item.user = arrItem[3];
                    item.pwd = arrItem[4];

                    this._NeedInfoList.Add(item);
                }
            }

            if (this._SuccessList.Count > 0)
            {
                this.grid_success.Visibility = Visibility.Visible;
            }
            if (this._FailList.Count > 0)
            {
                this.grid_fail.Visibility = Visibility.Visible;
            }
            if (this._NeedInfoList.Count > 0)
            {
                this.grid_need_info.Visibility = Visibility.Visible;
            }
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            // The clicked button's Tag carries its row item. The id, IP, user and password array
            // goes out under the CloudServersViewModel_SaveLocalInfo token, so only recipients
            // registered for that token get it.
            FailItem item = (e.OriginalSource as Button).Tag as FailItem;
            Messenger.Default.Send<string[]>(new string[] { item.serverID, item.ip, item.user, item.pwd }, "CloudServersViewModel_SaveLocalInfo");
        }

        private void Button_Click_1(object sender, RoutedEventArgs e)
        {
            NeedInfoItem item = (e.OriginalSource as Button).Tag as NeedInfoItem;
            Messenger.Default.Send<string[]>(new string[] { item.serverID, item.ip, item.user, item.pwd }, "CloudServersViewModel_SaveLocalInfo");
        }

        private void pbPassword_PasswordChanged(object sender, RoutedEventArgs e)
        {
            PasswordBox pb = (PasswordBox)sender;
            // 密码写回所在行，“保存”才能发送新密码
            if (pb.DataContext is FailItem)
            {
                ((FailItem)pb.DataContext).pwd = pb.Password;
            }
            else if (pb.DataContext is NeedInfoItem)
            {
                ((NeedInfoItem)pb.DataContext).pwd = pb.Password;
            }
            // After the write-back, the selection is reset through the helper below, with both
            // arguments one past the password length.
            SetPasswordBoxSelection(pb, pb.Password.Length + 1, pb.Password.Length + 1);
        }

        static void SetPasswordBoxSelection(PasswordBox passwordBox, int start, int length)
        {
            // PasswordBox has no public selection method, so its non-public instance method
            // Select(start, length) is found by reflection.
            System.Reflection.MethodInfo select = passwordBox.GetType().GetMethod("Select", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic);
            select.Invoke(passwordBox, new object[] { start, length });
        }
    }
    class SuccessItem
    {
        public string serverID { get; set; }
        public string alias { get; set; }
        public string ip { get; set; }
    }
    /// <summary>
    /// FailItem and NeedInfoItem have settable pwd values because the password box writes into the
    /// row that is sent on save.
    /// </summary>
    class FailItem
    {
        public string serverID { get; set; }
        public string alias { get; set; }
        public string ip { get; set; }
        public string reason { get; set; }
        public string user { get; set; }
        public string pwd { get; set; }
    }
    class NeedInfoItem
    {
        public string serverID { get; set; }
        public string alias { get; set; }
        public string ip { get; set; }
        public string user { get; set; }
        public string pwd { get; set; }
    }
}
