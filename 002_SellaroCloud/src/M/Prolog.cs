using System.Collections.ObjectModel;
using Sellaro.WebAPI;

namespace Sellaro.Cloud.M
{
    /// <summary>
    /// 攻击拦截日志
    /// </summary>
    public class Prolog
    {
        /// <summary>
        /// 服务器别名
        /// </summary>
        public string alias { get; set; }

        /// <summary>
        /// 攻击类型：DDOS, CC, SQL, XSS ...
        /// </summary>
        public string type { get; set; }

        /// <summary>
        /// 拦截次数
        /// </summary>
        public string times { get; set; }

        public string time { get; set; }

        public static ObservableCollection<Prolog> GetAllPrologList(string page, string size)
        {
            return ApiHelper.RequestList<Prolog>("a/prolog/list", page, size);
        }

        public static ObservableCollection<Prolog> GetTodayPrologList(string page, string size)
        {
            return ApiHelper.RequestList<Prolog>("a/prolog/today", page, size);
        }
    }
}
