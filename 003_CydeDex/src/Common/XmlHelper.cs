/*
 * Reads and updates the application's XML configuration files: language tables, skin choice, login
 * history, lockout state, safety-check items and the installed version. Each method loads its file
 * fresh and saves the whole document back when it changes something, so no state is kept between
 * calls. XmlDocument loads set no resolver. Lockout is a pair of calls on the loginException
 * element: SetLoginErrorLock stamps a lock time in seconds, and IsLoginErrorException reports the
 * lock until sixty seconds have passed, then clears it. Apart from GetLocalVersion, load and
 * lookup failures reach the caller.
 */
using System;
using System.Collections.Generic;
using System.Xml.Linq;
using System.Text.RegularExpressions;
using System.Xml;
using System.Collections.ObjectModel;
using System.Xml.XPath;

namespace CydeDex.Common
{
    class XmlHelper
    {
        /// <summary>
        /// 获取XML文档
        /// </summary>
        /// <param name="path"></param>
        /// <returns></returns>
        public static XmlDocument GetXMLdoc(string path)
        {
            // The path is taken relative to the application root. A null XmlResolver stops the
            // loader from fetching external resources the file refers to.
            string xmlPath = System.IO.Path.Combine(Sellaro.Static.Path.root, path);
            XmlDocument xmlDoc = new XmlDocument();
            xmlDoc.XmlResolver = null;
            xmlDoc.Load(xmlPath);
            return xmlDoc;
        }

        /// <summary>
        /// 获取制定的节点列表
        /// </summary>
        /// <returns></returns>
        public static XmlNodeList GetNodeList(string path, string node)
        {
            string xmlPath = System.IO.Path.Combine(Sellaro.Static.Path.root, path);
            XmlDocument xmlDoc = new XmlDocument();
            xmlDoc.XmlResolver = null;
            xmlDoc.Load(xmlPath);
            // Matches elements with this tag name at any depth, in document order.
            XmlNodeList nodeList = xmlDoc.GetElementsByTagName(node);
            return nodeList;
        }

        /// <summary>
        /// 从ZHN语言文本XML中获取进程类字符串
        /// </summary>
        /// <returns></returns>
        public static string ProcessInfoTranslate(string xmlNode, string strKey)
        {
            //加载登陆返回信息语言xml文件
            string strUrl = Sellaro.Static.Path.path_config_lang_zhn;
            XmlDocument xmlDoc = new XmlDocument();
            xmlDoc.XmlResolver = null;
            xmlDoc.Load(strUrl);
            string strNode = string.Empty;
            // Only the first element with the tag name is used. The key is normalized by
            // FormatXMLStr before the attribute lookup, and a missing element or attribute yields
            // "". For example, key "svc-host.exe" reads attribute "svc_host_exe".
            XmlNodeList nodeList = xmlDoc.GetElementsByTagName(xmlNode);
            foreach (XmlNode xn in nodeList)
            {
                XmlElement xe = (XmlElement)xn;
                if (xe.Name == xmlNode)
                {
                    strKey = FormatXMLStr(strKey);
                    strNode = xe.GetAttribute(strKey);
                    break;
                }
            }
            return strNode;
        }

        /// <summary>
        /// 从ZHN语言文本XML中获取进程类字符串
        /// </summary>
        /// <returns></returns>
        public static string ProcessDescriptTranslate(string xmlNode, string strKey)
        {
            //加载登陆返回信息语言xml文件
            string strUrl = Sellaro.Static.Path.path_config_lang_zhnprocess;
            XmlDocument xmlDoc = new XmlDocument();
            xmlDoc.XmlResolver = null;
            xmlDoc.Load(strUrl);
            string strNode = string.Empty;
            // Same lookup as ProcessInfoTranslate, against the process description language file.
            XmlNodeList nodeList = xmlDoc.GetElementsByTagName(xmlNode);
            foreach (XmlNode xn in nodeList)
            {
                XmlElement xe = (XmlElement)xn;
                if (xe.Name == xmlNode)
                {
                    strKey = FormatXMLStr(strKey);
                    strNode = xe.GetAttribute(strKey);
                    break;
                }
            }
            return strNode;
        }

        /// <summary>
        /// 预转义一些字符
        /// 把：-|/:| 等转换成【_】
        /// </summary>
        /// <param name="strGet"></param>
        /// <returns></returns>
        private static string FormatXMLStr(string strGet)
        {
            // The character class matches '-', '|', ':', space, '/' and '.', and each is replaced
            // by '_'. So "a/b:c d" becomes "a_b_c_d".
            Regex re = new Regex("[-|:| |/|.]", RegexOptions.IgnoreCase);
            strGet = re.Replace(strGet, "_");
            return strGet;
        }

        /// <summary>
        /// 获取或设置当前皮肤名称
        /// </summary>
        /// <param name="isGet"></param>
        /// <param name="skinName"></param>
        /// <returns></returns>
        public static string GetOrSetBackgroundBrush(bool isGet, string skinName)
        {
            XmlDocument xdc = new XmlDocument();
            xdc.XmlResolver = null;
            string path = Sellaro.Static.Path.path_config_skin_skin;
            xdc.Load(path);
            // SelectSingleNode("bd") is relative to the document, so "bd" must be the root element
            // with a "skin" child. If either is missing, a NullReferenceException is thrown.
            XmlNode xn = xdc.SelectSingleNode("bd");
            XmlElement xel = xn["skin"];
            if (!isGet)
            {
                xel.SetAttribute("name", skinName);
                xdc.Save(path);
            }
            else
            {
                skinName = xel.GetAttribute("name");
            }
            // An empty name, read or written, is reported as "skindefault". In set mode with an
            // empty skinName, the file still stores the empty value.
            if (skinName == "") skinName = "skindefault";
            return skinName;
        }

        /// <summary>
        /// 获取已登陆的IP列表
        /// </summary>
        /// <param name="_ipList"></param>
        public static void GetIpList(ObservableCollection<string> _ipList)
        {
            string ipAddress = string.Empty;
            // The path is relative to the application root. Entries are appended without clearing
            // the collection, so repeated calls add duplicates, and a login element without
            // ipAddress adds "".
            XmlNodeList nodeList = GetNodeList(@"config\logIn\UserBehavior.xml", "login");
            foreach (XmlNode xn in nodeList)
            {
                XmlElement xe = (XmlElement)xn;
                _ipList.Add(xe.GetAttribute("ipAddress"));
            }
        }

        /// <summary>
        /// 删除用户记录信息
        /// </summary>
        /// <param name="delIp"></param>
        public static void DelUserLog(string delIp)
        {
            string path = Sellaro.Static.Path.path_config_login_userbehavior;
            XmlDocument xdc = new XmlDocument();
            xdc.XmlResolver = null;
            xdc.Load(path);
            XmlElement xe = xdc.DocumentElement;
            // Only the first matching login is removed. If none matches, xLogin is null and
            // RemoveChild throws, so the file is not saved.
            XmlElement xLogin = SelectByIpAddress(xe, "/langRoot/login", delIp);
            xLogin.ParentNode.RemoveChild(xLogin);

            // lastLogin is blanked rather than removed, and only when it holds the deleted
            // address.
            XmlElement xlastLogin = SelectByIpAddress(xe, "/langRoot/lastLogin", delIp);
            if (xlastLogin != null)
            {
                xlastLogin.SetAttribute("ipAddress", "");
                xlastLogin.SetAttribute("password", "");
                xlastLogin.SetAttribute("remPwd", "");
                xlastLogin.SetAttribute("userName", "");
            }

            xdc.Save(path);
        }

        /// <summary>
        /// 按ipAddress属性查找第一个匹配的节点
        /// </summary>
        private static XmlElement SelectByIpAddress(XmlElement root, string xpath, string ip)
        {
            // A null ip is compared as "", so it matches an element whose ipAddress attribute is
            // present but empty. Elements without the attribute never match.
            string value = ip ?? "";
            foreach (XmlNode node in root.SelectNodes(xpath))
            {
                XmlElement element = node as XmlElement;
                if (element != null && element.HasAttribute("ipAddress") && element.GetAttribute("ipAddress") == value)
                    return element;
            }
            return null;
        }


        /// <summary>
        /// 引爆登陆异常(这次登陆出现了红色5秒的异常)
        /// </summary>
        public static void DetonateLoginException()
        {
            string path = Sellaro.Static.Path.path_config_login_userbehavior;
            XmlDocument xdc = new XmlDocument();
            xdc.XmlResolver = null;
            xdc.Load(path);
            XmlElement xe = xdc.DocumentElement;
            string strXpath = string.Format("/langRoot/loginException");
            XmlElement xLogin = (XmlElement)xe.SelectSingleNode(strXpath);

            if (xLogin != null)
            {
                // DateTime.Now.ToString() uses the current culture's format. The document is saved
                // even when no loginException element exists.
                xLogin.SetAttribute("ExpTime", DateTime.Now.ToString());
            }
            xdc.Save(path);
        }

        public static bool IsInLoginExceptionTime()
        {
            string path = Sellaro.Static.Path.path_config_login_userbehavior;
            XmlDocument xdc = new XmlDocument();
            xdc.XmlResolver = null;
            xdc.Load(path);
            XmlElement xe = xdc.DocumentElement;
            string strXpath = string.Format("/langRoot/loginException");
            XmlElement xLogin = (XmlElement)xe.SelectSingleNode(strXpath);
            return false;
        }

        /// <summary>
        /// 获得安全检查节点
        /// </summary>
        public static List<CheckItems> GetSafeCheckItems()
        {
            List<CheckItems> checklist = new List<CheckItems>();
            string path = Sellaro.Static.Path.path_config_safecheck_checkitem;
            XmlDocument xdc = new XmlDocument();
            xdc.XmlResolver = null;
            xdc.Load(path);
            string strGet = string.Empty;
            string nodeStr = "checkItem";
            XmlNodeList nodeList = xdc.GetElementsByTagName(nodeStr);
            foreach (XmlNode xn in nodeList)
            {
                XmlElement xe = (XmlElement)xn;
                // Missing attributes come back as empty strings, so every checkItem element yields
                // an entry.
                CheckItems items = new CheckItems();
                items.target = xe.GetAttribute("target");
                items.Detail = xe.GetAttribute("detail");
                items.TYPE = xe.GetAttribute("TYPE");
                checklist.Add(items);
            }
            return checklist;
        }
        /// <summary>
        /// 检查是否登陆异常
        /// </summary>
        /// <returns></returns>
        public static bool IsLoginErrorException()
        {
            string path = Sellaro.Static.Path.path_config_login_userbehavior;
            XmlDocument xdc = new XmlDocument();
            xdc.XmlResolver = null;
            xdc.Load(path);
            string strGet = string.Empty;
            string nodeStr = "loginException";
            XmlNodeList nodeList = xdc.GetElementsByTagName(nodeStr);
            foreach (XmlNode xn in nodeList)
            {
                XmlElement xe = (XmlElement)xn;
                string isloginLock = xe.GetAttribute("isLock");
                string lockTime = xe.GetAttribute("lockTime");
                // Only the first loginException with isLock "loginlock" decides the result.
                // lockTime must parse as a long, or FormatException reaches the caller.
                if (isloginLock == "loginlock")
                {
                    //登录失败锁定
                    long longisloginLock = long.Parse(lockTime);
                    DateTime dtStart = new DateTime(1970, 1, 1);
                    // Ticks are 100 ns units, so dividing by 10,000,000 gives whole seconds since
                    // 1970 in UTC, the same value SetLoginErrorLock writes. With lockTime 1000 and
                    // now 1059, the difference is 59 and the lock holds; at 1060 it is cleared and
                    // saved.
                    long dates = (DateTime.UtcNow.Ticks - dtStart.Ticks) / 10000000; //精确到秒
                    if ((dates - longisloginLock) >= 60)
                    {
                        xe.SetAttribute("isLock", "");
                        xe.SetAttribute("lockTime", "");
                        xdc.Save(path);
                        return false;
                    }
                    else
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// 设置登陆错误锁定信息
        /// </summary>
        public static void SetLoginErrorLock()
        {
            string path = Sellaro.Static.Path.path_config_login_userbehavior;
            XmlDocument xdc = new XmlDocument();
            xdc.XmlResolver = null;
            xdc.Load(path);
            string strGet = string.Empty;
            string nodeStr = "loginException";
            XmlNodeList nodeList = xdc.GetElementsByTagName(nodeStr);
            foreach (XmlNode xn in nodeList)
            {
                XmlElement xe = (XmlElement)xn;
                DateTime dtStart = new DateTime(1970, 1, 1);
                long dates = (DateTime.UtcNow.Ticks - dtStart.Ticks) / 10000000; //精确到秒
                // Every loginException element is stamped. The file is saved even if there are
                // none, in which case IsLoginErrorException never reports a lock.
                xe.SetAttribute("isLock", "loginlock");
                xe.SetAttribute("lockTime", string.Format("{0}", dates));
            }
            xdc.Save(path);
        }

        /// <summary>
        /// 获取本地客户端版本
        /// </summary>
        /// <returns></returns>
        public static Dictionary<string, string> GetLocalVersion()
        { 
            Dictionary<string,string> t = new Dictionary<string,string>();
            t["ClientVersion"] = "0.0.0";
            t["AgentVersion"] = "0.0.0";
            try
            {
                string xmlPath = Sellaro.Static.Path.path_config_update;
                XDocument xdc = XDocument.Load(xmlPath);
                // A missing Root, ClientUpdateInfo or child element throws into the empty catch.
                // ClientVersion is assigned first, so it may hold the file's value while
                // AgentVersion keeps "0.0.0". Empty element text also falls back to "0.0.0".
                XElement xe1 = xdc.Element("Root");
                XElement xe2 = xe1.Element("ClientUpdateInfo");
                t["ClientVersion"] = string.IsNullOrEmpty(xe2.Element("NowVersion").Value) ? "0.0.0" : xe2.Element("NowVersion").Value;
                t["AgentVersion"] = string.IsNullOrEmpty(xe2.Element("CompatibilityList").Value) ? "0.0.0" : xe2.Element("CompatibilityList").Value;
            }
            catch
            {}
            return t;
        }
    }

    /// <summary>
    /// 检查项
    /// </summary>
    public class CheckItems
    {
        /// <summary>
        /// 检查目标
        /// </summary>
        public string target { get; set; }

        /// <summary>
        /// 目标详细
        /// </summary>
        public string Detail { get; set; }

        /// <summary>
        /// 类型
        /// </summary>
        public string TYPE { get; set; }
    }
}
