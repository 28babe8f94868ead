using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using Sellaro.WebAPI;

namespace Sellaro.Cloud.M
{
    /// <summary>
    /// 报表
    /// </summary>
    public class Report
    {
        /// <summary>
        /// 服务器统计：counts 总数，outlines 离线数，unsafes 不安全数；失败时返回服务器的错误应答
        /// </summary>
        public static Dictionary<string, object> GetServerCount()
        {
            Dictionary<string, object> res = ApiHelper.RequestPost("a/report/server_count", "");
            if (res["q_result"].ToString() != "1")
            {
                return res;
            }
            return ((JObject)res["data"]).ToObject<Dictionary<string, object>>();
        }
    }
}
