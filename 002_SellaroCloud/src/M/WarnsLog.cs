using System.Collections.ObjectModel;
using Sellaro.WebAPI;

namespace Sellaro.Cloud.M
{
    /// <summary>
    /// 预警日志
    /// </summary>
    public class WarnsLog
    {
        /// <summary>
        /// 服务器别名
        /// </summary>
        public string alias { get; set; }

        public string text { get; set; }

        public string time { get; set; }

        public static ObservableCollection<WarnsLog> GetAllWarnlogList(string page, string size)
        {
            return ApiHelper.RequestList<WarnsLog>("a/warnlog/list", page, size);
        }

        public static ObservableCollection<WarnsLog> GetTodayWarnlogList(string page, string size)
        {
            return ApiHelper.RequestList<WarnsLog>("a/warnlog/today", page, size);
        }
    }
}
