using System;
using System.Collections.Generic;
using CydeDex.Common;
using Sellaro.WebAPI;

namespace ClientServerManager
{
    /// <summary>
    /// 服务器代理端登录：https://{ip}:{port}/check 与 /remote，请求方法与管理服务器共用
    /// </summary>
    public class LoginValid
    {
        /// <summary>
        /// 直接登录服务器代理端
        /// </summary>
        public Dictionary<string, string> Check(string user, string pwd, string ip, int port)
        {
            string form = string.Format("user={0}&pwd={1}", Uri.EscapeDataString(user), Uri.EscapeDataString(pwd));
            return Request(ip, port, "check", form, user, pwd);
        }

        /// <summary>
        /// 经云账号操作服务器代理端
        /// </summary>
        /// <param name="type">link, logout, synip</param>
        public Dictionary<string, string> RemoteUser(string type, string cloudUser, string cloudPwd, string cloudServerIP, string user, string pwd, string linkIP, int port)
        {
            string form = string.Format("type={0}&cloud_user={1}&cloud_pwd={2}&cloud_ip={3}&user={4}&pwd={5}",
                Uri.EscapeDataString(type), Uri.EscapeDataString(cloudUser), Uri.EscapeDataString(cloudPwd),
                Uri.EscapeDataString(cloudServerIP), Uri.EscapeDataString(user), Uri.EscapeDataString(pwd));
            return Request(linkIP, port, "remote", form, user, pwd);
        }

        /// <summary>
        /// 返回代理端的应答(validres, update, serverID, serverip, AgentVersion, LibraryVersion, agentOS, session, updatePort)，
        /// 另加本客户端版本及登录用户，供升级使用。连接失败时validres为原因；应答缺少update时为"0"，缺少serverID时为空
        /// </summary>
        private Dictionary<string, string> Request(string ip, int port, string path, string form, string user, string pwd)
        {
            string clientVersion = XmlHelper.GetLocalVersion()["ClientVersion"];
            Dictionary<string, object> reply = ApiHelper.Post(ip, port.ToString(), path, form + "&client_version=" + Uri.EscapeDataString(clientVersion));
            Dictionary<string, string> res = new Dictionary<string, string>();
            foreach (KeyValuePair<string, object> item in reply)
            {
                res[item.Key] = item.Value == null ? "" : item.Value.ToString();
            }
            if (!res.ContainsKey("validres"))
            {
                res["validres"] = res.ContainsKey("e_msg") ? res["e_msg"] : "连接服务器失败";
            }
            // 调用方直接读取update与serverID
            if (!res.ContainsKey("update"))
            {
                res["update"] = "0";
            }
            if (!res.ContainsKey("serverID"))
            {
                res["serverID"] = "";
            }
            res["ClientVersion"] = clientVersion;
            res["userName"] = user;
            res["passWord"] = pwd;
            return res;
        }
    }
}
