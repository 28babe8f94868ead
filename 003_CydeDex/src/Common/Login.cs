using System.Collections.Generic;
using System.Windows;
using System.Security.Cryptography;
using System.Windows.Controls;
using Sellaro.Cloud.M;


namespace CydeDex.Common
{
    class Login
    {
        /// <summary>
        /// 登陆远程设备
        /// </summary>
        /// <param name="ip"></param>
        /// <param name="user"></param>
        /// <param name="pwd"></param>
        /// <returns>Token, 动态密钥, AgentVersion,ClientVersion, CloudIp, CloudPort</returns>
        ///<param name="port"></param>
        public static Dictionary<string, string> RemoteLink(string ip, string user, string pwd, int port = 6361)
        {
            // Returns LoginValid.Check's dictionary as is; nothing is validated or cached here.
            ClientServerManager.LoginValid LV = new ClientServerManager.LoginValid();
            var ret = LV.Check(user, pwd, ip, port);
            return ret;
        }

        /// <summary>
        /// 登陆远程设备
        /// </summary>
        /// <param name="type">Localip/Remoteip</param>
        /// <param name="linkIP">wwwip or Localip</param>
        /// <param name="user"></param>
        /// <param name="pwd"></param>
        /// <returns></returns>
        ///<param name="port"></param>
        public static Dictionary<string, string> RemoteCloudLink(string type, string linkIP, string user, string pwd, int port = 6361)
        {
            ClientServerManager.LoginValid LV = new ClientServerManager.LoginValid();
            // The cloud account from ViewModelLocator goes first, then the device credentials. The
            // argument order must follow RemoteUser's parameter list.
            var ret = LV.RemoteUser(type,
                ViewModels.ViewModelLocator.CLOUD_USER_NAME,
                ViewModels.ViewModelLocator.CLOUD_USER_PWD,
                ViewModels.ViewModelLocator.CLOUD_SERVER_IP,
                user,
                pwd,
                linkIP,
                port);
            return ret;
        }
    }
}
