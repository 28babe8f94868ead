using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Net;
using System.Text;
using System.Xml.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Sellaro.Static;

namespace Sellaro.WebAPI
{
    /// <summary>
    /// 管理服务器Web API：https://{ServerIP}:{httpsDefaultPort}/{path}，表单POST，返回JSON对象
    /// {"q_result":"1","data":…} 或 {"q_result":"0","e_code":"…","e_msg":"…"}
    /// </summary>
    public class ApiHelper
    {
        /// <summary>
        /// 服务器IP，首次使用时从update.xml的Root/ServerIP读取
        /// </summary>
        private static string serverIP = null;

        /// <summary>
        /// 登录后的会话，随每个请求发送
        /// </summary>
        private static string session = "";

        static ApiHelper()
        {
            // 服务器以IP地址访问，使用自签名证书
            ServicePointManager.ServerCertificateValidationCallback = (sender, certificate, chain, errors) => true;
        }

        /// <summary>
        /// type为"ip"时返回服务器IP，否则返回URL头 https://{ip}:{port}/
        /// </summary>
        public static string GetUrlHeader(string type)
        {
            if (serverIP == null)
            {
                try
                {
                    serverIP = XDocument.Load(Path.path_config_update).Element("Root").Element("ServerIP").Value;
                }
                catch
                {
                    serverIP = "";
                }
            }
            if (type == "ip")
            {
                return serverIP;
            }
            return string.Format("https://{0}:{1}/", serverIP, HttpParameter.httpsDefaultPort);
        }

        public static void SetUrlHeader(string ip)
        {
            serverIP = ip;
        }

        /// <summary>
        /// 登录
        /// </summary>
        /// <returns>{"success", API版本} 或 {"fail", 提示信息}</returns>
        public static string[] UserLogin(string user, string pwd)
        {
            Dictionary<string, object> res = RequestPost("a/user/login", string.Format("user={0}&pwd={1}", Uri.EscapeDataString(user), Uri.EscapeDataString(pwd)));
            if (res["q_result"].ToString() != "1")
            {
                return new string[] { "fail", res.ContainsKey("e_msg") ? res["e_msg"].ToString() : "登录失败" };
            }
            JObject data = (JObject)res["data"];
            session = (string)data["session"];
            return new string[] { "success", (string)data["api_version"] };
        }

        /// <summary>
        /// 向管理服务器发送请求，表单后附加session
        /// </summary>
        public static Dictionary<string, object> RequestPost(string path, string form)
        {
            string body = string.IsNullOrEmpty(form) ? "" : form + "&";
            body += "session=" + Uri.EscapeDataString(session);
            return Post(GetUrlHeader("ip"), HttpParameter.httpsDefaultPort, path, body);
        }

        /// <summary>
        /// 分页列表请求，失败时返回null
        /// </summary>
        public static ObservableCollection<T> RequestList<T>(string path, string page, string size)
        {
            Dictionary<string, object> res = RequestPost(path, string.Format("page={0}&size={1}", Uri.EscapeDataString(page), Uri.EscapeDataString(size)));
            if (res["q_result"].ToString() != "1")
            {
                return null;
            }
            return ((JArray)res["data"]).ToObject<ObservableCollection<T>>();
        }

        /// <summary>
        /// 管理服务器与服务器代理端共用的请求方法。请求失败时返回q_result "0"与e_msg，不抛出异常
        /// </summary>
        public static Dictionary<string, object> Post(string ip, string port, string path, string form)
        {
            try
            {
                using (WebClient client = new WebClient())
                {
                    client.Encoding = Encoding.UTF8;
                    client.Headers[HttpRequestHeader.ContentType] = "application/x-www-form-urlencoded";
                    string reply = client.UploadString(string.Format("https://{0}:{1}/{2}", ip, port, path), form);
                    return JsonConvert.DeserializeObject<Dictionary<string, object>>(reply);
                }
            }
            catch (Exception ex)
            {
                Dictionary<string, object> res = new Dictionary<string, object>();
                res["q_result"] = "0";
                res["e_msg"] = string.Format("无法连接服务器：{0}", ex.Message);
                return res;
            }
        }
    }
}
