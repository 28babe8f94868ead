/*
 * Holds login form data and update-process state. LoginUser carries the credentials, mode and
 * remote host entered for a login, with factories for blank forms and checks that required fields
 * are filled. UpdateInfo keeps a child Process together with its endpoint, credentials, versions
 * and session, and CloseWin ends that process.
 */
using CydeDex.Common;
using Sellaro.Cloud.M;
using System.Windows;
using Sellaro.Static;
using System.Diagnostics;
using Sellaro.WebAPI;

namespace CydeDex.Models
{
    /// <summary>
    /// 登陆状态
    /// </summary>
   
    class LoginUser
    {
        /// <summary>
        /// 用户名
        /// </summary>
        public string userName { get; set; }

        /// <summary>
        /// 用户Pwd
        /// </summary>
        public string userPwd { get; set; }

        /// <summary>
        /// remote,cloud
        /// </summary>
        public string loginWay { get; set; }

        /// <summary>
        /// remote时，被登陆的远程主机
        /// </summary>
        public string remoteIP { get; set; }

        /// <summary>
        /// 是否记住密码
        /// </summary>
        public bool remmberPwd { get; set; }
        /// <summary>
        /// 自动登陆
        /// </summary>
        public bool AutoLogin { get; set; }

       public static LoginUser GetLocalRemoteUser()
       {
           // The remote form starts with user "root" and an empty password. remoteIP stays null,
           // so ValidRemoteInput fails until both are filled.
           LoginUser ret = new LoginUser(){remmberPwd = false,
           AutoLogin = false,
           userName = "root",
           userPwd = ""
           };
     
          
           return ret;
       }

       public static LoginUser GetLocalCloudUser()
       {
           LoginUser ret = new LoginUser(){remmberPwd = false,
           AutoLogin = false,
           userName = "",
           userPwd = ""
           };


           return ret;
       }
        /// <summary>
        /// 验证远程登录的输入是否有效
        /// </summary>
        /// <returns></returns>
       public bool ValidRemoteInput()
       {
           // Only null and empty strings are rejected, so whitespace-only values pass.
           if (string.IsNullOrEmpty(userName) || string.IsNullOrEmpty(userPwd) || string.IsNullOrEmpty(remoteIP))
               return false;
           return true;
          
       }
        /// <summary>
        /// 验证云登录的输入是否有效
        /// </summary>
        /// <returns></returns>
       public bool ValidCloudInput()
       {
           // Cloud login needs no remoteIP, only user name and password.
           if (string.IsNullOrEmpty(userName) || string.IsNullOrEmpty(userPwd))
               return false;
           return true;
       }
    }

    /// <summary>
    /// 云升级
    /// </summary>
    class UpdateInfo
    {
        /// <summary>
        /// 子进程
        /// </summary>
        public Process winProcess{get;set;}

        /// <summary>
        /// 
        /// init 初始状态
        ///  login 登陆成功
        // synchronize     同步中
        // synchronized    同步完成
        // upload  退出时上传云
        /// </summary>
        public string status { get; set; }

        public string IP { get; set; }

        public string Port { get; set; }

        public string userName { get; set; }

        public string passWord { get; set; }

        public string clientVersion { get; set; }

        public string agentVersion { get; set; }
        /// <summary>
        /// Session 
        /// </summary>
        public string session { get; set; }

        public void CloseWin()
        {
            if (winProcess != null)
            {
                // HasExited or Kill throws if no process was started or it exits between the check
                // and the call. Either way the handle is still closed and the reference cleared,
                // so later calls do nothing.
                try
                {
                    if (winProcess.HasExited == false)
                    {
                        winProcess.Kill();
                    }
                }
                catch { }
                winProcess.Close();
                winProcess = null;
            }
        }
    }

}
