using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using GalaSoft.MvvmLight;
using Sellaro.WebAPI;

namespace Sellaro.Cloud.M
{
    /// <summary>
    /// 云监控的服务器
    /// </summary>
    public class Servers : ObservableObject
    {
        public string serverID { get; set; }

        /// <summary>
        /// 内网IP
        /// </summary>
        public string ip { get; set; }

        /// <summary>
        /// 公网IP
        /// </summary>
        public string wwwip { get; set; }

        public string alias { get; set; }

        public string userid { get; set; }

        /// <summary>
        /// 在线 / 离线
        /// </summary>
        public string Status { get; set; }

        /// <summary>
        /// centos, redhat, ubuntu, 其他
        /// </summary>
        public string SysType { get; set; }

        private bool _isChecked;
        public bool isChecked
        {
            get { return _isChecked; }
            set
            {
                if (_isChecked == value) return;
                _isChecked = value;
                RaisePropertyChanged("isChecked");
            }
        }

        /// <summary>
        /// 获取服务器列表，失败时返回null
        /// </summary>
        public static ObservableCollection<Servers> GetServersList(string page, string size)
        {
            return ApiHelper.RequestList<Servers>("a/servers/list", page, size);
        }

        /// <summary>
        /// 修改服务器别名，失败时e_code：1001 别名为空，1002 超过16个字，1003 别名已存在
        /// </summary>
        public static Dictionary<string, object> EditServersAlias(string userid, string serverID, string alias)
        {
            return ApiHelper.RequestPost("a/servers/edit_alias", string.Format("userid={0}&server_id={1}&alias={2}",
                Uri.EscapeDataString(userid), Uri.EscapeDataString(serverID), Uri.EscapeDataString(alias)));
        }
    }
}
