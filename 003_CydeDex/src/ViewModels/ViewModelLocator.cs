/*
 * Static state shared by the view models: cloud credentials, agent info from a remote login, the
 * current view flag, and the ZModelMainView created when the locator is constructed. It also runs
 * a keep-alive thread that posts to the server about once a minute while threadFlag is true.
 * CloudLoginActive starts that thread and CloudLoginActiveClose stops it.
 */
using System.Collections.Generic;
using Sellaro.Cloud.M;
using CydeDex.Common;

using System.Threading;
using GalaSoft.MvvmLight.Messaging;
using Sellaro.Static;
using Sellaro.WebAPI;
using System.Windows;

namespace CydeDex.ViewModels
{
    public class ViewModelLocator
    {
        /// 存储Cloud登录后的用户名和密码和Server
        public static string CLOUD_USER_NAME;
        public static string CLOUD_USER_PWD;
        public static string CLOUD_SERVER_IP;

        //客户端
        private static Dictionary<string, string> APP_AGENT_INFO = null;

        private static Thread webApiActiveTimer = null;

        /// 获取客户端版本号
        public static string GetAppClientVersion()
        {
            Dictionary<string, string> res = CydeDex.Common.XmlHelper.GetLocalVersion();
            return res["ClientVersion"];
        }

        //获取客户端SDK版本信息
        public static Dictionary<string, string> GetAppAgentInfo()
        {
            // When no agent info is set, this returns the local version dictionary with fixed
            // placeholder agent and library versions added.
            if (APP_AGENT_INFO == null)
            {
                Dictionary<string, string> resBase = CydeDex.Common.XmlHelper.GetLocalVersion();
                resBase["AgentVersion"] = "9.9.9.9";
                resBase["LibraryVersion"] = "9.9.9.9";
                return resBase;
            }
            return APP_AGENT_INFO;
        }

        public static void SetAppAgentInfo(Dictionary<string, string> newInfo, bool isClear=false)
        {
            // When isClear is true, newInfo is ignored; the old dictionary is emptied and the
            // field is set to null.
            if (isClear)
            {
                if (APP_AGENT_INFO != null)
                    APP_AGENT_INFO.Clear();
                APP_AGENT_INFO = null;
                return;
            }
            APP_AGENT_INFO = newInfo;
        }

        //Web API 活性保持线程
        public static void CloudLoginActive()
        {
            // Every call starts a new thread, and the field keeps only the most recent one.
            webApiActiveTimer = new Thread(new ThreadStart(dTimer_Tick));
            threadFlag = true;
            webApiActiveTimer.Start();
        }

        /// <summary>
        /// 每秒检查threadFlag，约每分钟请求一次服务器保持会话
        /// </summary>
        private static void dTimer_Tick()
        {
            int seconds = 0;
            do
            {
                Thread.Sleep(1000);
                // The counter advances only while the flag is set, so requests go out at 60, 120,
                // ... seconds, with the first one about a minute after the start.
                if (threadFlag && ++seconds % 60 == 0)
                {
                    ApiHelper.RequestPost("a/user/active", "");
                }
            } while (threadFlag);
        }
        private static bool threadFlag = false;
        public static void CloudLoginActiveClose()
        {
            // The flag is cleared first, so the loop would also stop on its own within a second.
            threadFlag = false;
            if (webApiActiveTimer != null)
            {
                webApiActiveTimer.Abort();
                webApiActiveTimer = null;
            }
        }

        public static string currentViewFlag = "LoginView";

        /// <summary>
        /// Every new locator replaces the static _main.
        /// </summary>
        public ViewModelLocator() { _main = new ZModelMainView(); }

        public ZModelMainView Main { get { return _main; } }
        
        public static ZModelMainView _main;
        public static void SetCurrentViewFlag(string flag)
        {
            ViewModelLocator.currentViewFlag = flag;
        }

    }
}
