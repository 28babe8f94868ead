/*
 * Keeps per-user login data, login histories and cache entries in encrypted files under the
 * application's data folders. It uses CryptoHelp for the file format and Utils.Hash_MD5_16 to turn
 * keys into file names. Server records and cache entries are single comma-joined records. The
 * cloud and remote histories are multi-line files keyed by their first field. Update methods take
 * a dictionary of earlier logins, such as the one the matching Get method returns, and rewrite the
 * file with the current login first. Most methods swallow exceptions, so failures show only as
 * missing files, null or empty results.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.IO;
using System.Security.Cryptography;
using Sellaro.WebAPI;
using ClientServerManager;
using Sellaro.Cloud.M;

namespace CydeDex.Common
{
    /// <summary>
    /// 用户数据文件读写
    /// </summary>
    class FileHelper
    {
        /// <summary>
        /// 创建用户数据目录
        /// </summary>
        /// <param name="userName"></param>
        public static void CreateUserDataDir(string userName)
        {
            try
            {
                string strPath = Sellaro.Static.Path.path_data + "\\";
                // Each directory gets up to 99 creation attempts (i runs from 100 down to 2),
                // stopping as soon as it exists. Any exception silently ends the whole method.
                int i = 100;
                while (!Directory.Exists(strPath + userName) && i > 1)
                {
                    Directory.CreateDirectory(strPath + userName);
                    i--;
                }
                i = 100;
                while (!Directory.Exists(strPath + userName + "\\cache\\") && i > 1)
                {
                    Directory.CreateDirectory(strPath + userName + "\\cache\\");
                    i--;
                }
            }
            catch
            { }
        }

        /// <summary>
        /// 写用户登陆过的主机信息
        /// </summary>
        /// <param name="serverID"></param>
        /// <param name="user"></param>
        public static void WriteUserServerInfo(string serverID, string user, string linkIP, string serverUser, string serverPwd)
        {
            try
            {
                if (serverID == ""
                    || serverID == "NULL")
                    return;
                // Newlines and spaces are stripped so IDs differing only in whitespace hash to the
                // same file name, matching the cleanup in ReadUserServerInfo.
                serverID = serverID.Replace("\n", "");
                serverID = serverID.Replace(" ", "");

                // 文件名：serverID 内容：serverID,linkIP,serverUser,serverPwd
                string file = string.Format("{0}.dat", Utils.Hash_MD5_16(serverID, true));
                string path = string.Format(@"{0}\data\{1}", Sellaro.Static.Path.root, user);
                // The record is the four values joined by commas. A value containing ',' shifts
                // the fields that ReadUserServerInfo splits out, and one containing '|' is cut
                // there on reading.
                CryptoHelp.EncryptFile(string.Format("{0},{1},{2},{3}", serverID, linkIP, serverUser, serverPwd), path, file);
            }
            catch { }
        }

        /// <summary>
        /// 读用户登陆过的主机信息
        /// </summary>
        /// <param name="serverID"></param>
        /// <param name="user"></param>
        /// <returns></returns>
        public static string[] ReadUserServerInfo(string serverID, string user, string ip, string wwwip)
        {
            // 与WriteUserServerInfo相同，去掉换行和空格后再取文件名
            serverID = serverID.Replace("\n", "").Replace(" ", "");
            // The whitespace cleanup runs before the try block, so a null serverID throws to the
            // caller instead of returning null.
            string file = Utils.Hash_MD5_16(serverID, true);
            string path = string.Format(@"{0}\data\{1}\{2}.dat", Sellaro.Static.Path.root, user, file);

            try
            {
                // For a missing file DecryptFile returns "", so the result is a one-element array
                // holding an empty string, not null. Null comes only when reading or decrypting
                // throws.
                var s = CryptoHelp.DecryptFile(path).Split(',');
                return s;
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// 获取本地保存的登陆记录
        /// </summary>
        /// <returns></returns>
        public static Dictionary<string, string[]> GetLocalCloudLogin()
        {
            // Each line is split on commas and keyed by its first field, and a later line with the
            // same key overwrites an earlier one. If a line fails, for example a null from a
            // failed decryption, the entries parsed so far are still returned.
            Dictionary<string, string[]> last = new Dictionary<string, string[]>();
            try
            {
                string path = string.Format(@"{0}\data\localc.dat", Sellaro.Static.Path.root);
                var s = CryptoHelp.DecryptFileLine(path);
                if (s != null)
                {
                    foreach (var item in s)
                    {
                       var x = item.Split(',');
                       last[x[0]] = x;
                    }
                }
            }
            catch { }
            return last;
        }

        /// <summary>
        /// 更新本地登陆记录
        /// </summary>
        /// <param name="curLogin"></param>
        public static void UpdateLocalCloudLogin(string[] curLogin, Dictionary<string, string[]> last)
        {
            try
            {
                string path = Path.Combine(Sellaro.Static.Path.root, "data");
                string file = "localc.dat";
                // The current key is removed from the caller's dictionary, which is modified in
                // place, so it is not written twice. The current login goes first and the rest
                // follow in dictionary enumeration order.
                last.Remove(curLogin[0]);
                // 替换成最新
                List<string> newLogin = new List<string>();
                // The string[] binds as the whole format argument array. It needs at least four
                // elements or Format throws and nothing is written, and elements past the fourth
                // are dropped: {"u","p","x","y","z"} writes "u,p,x,y".
                newLogin.Add(string.Format("{0},{1},{2},{3}", curLogin));
                for (int index = 0; index < last.Count; index++)
                {
                    string[] item = last.ElementAt(index).Value;
                    newLogin.Add(string.Format("{0},{1},{2},{3}", item));
                }

                CryptoHelp.EncryptFileLine(newLogin, path, file);
            }
            catch
            { }
        }
        public static void ClearCloudLogin()
        {
            try
            {
                string path = string.Format(@"{0}\data\localc.dat", Sellaro.Static.Path.root);
                if (File.Exists(path))
                {
                    File.Delete(path);
                }
            }
            catch
            { }
        }
        /// <summary>
        /// 获取本地保存的登陆记录
        /// </summary>
        /// <returns></returns>
        public static Dictionary<string, string[]> GetLocalRemoteLogin()
        {
            Dictionary<string, string[]> last = new Dictionary<string, string[]>();
            try
            {
                string path = string.Format(@"{0}\data\localr.dat", Sellaro.Static.Path.root);
                var s = CryptoHelp.DecryptFileLine(path);
                if (s != null)
                {
                    foreach (var item in s)
                    {
                        var x = item.Split(',');
                        last[x[0]] = x;
                    }
                }
            }
            catch { }
            return last;
        }

        /// <summary>
        /// 更新本地登陆记录
        /// </summary>
        /// <param name="curLogin"></param>
        public static void UpdateLocalRemoteLogin(string[] curLogin, Dictionary<string, string[]> last)
        {
            try
            {
                string path = Path.Combine(Sellaro.Static.Path.root, "data");
                string file = "localr.dat";
                last.Remove(curLogin[0]);
                // 替换成最新
                List<string> newLogin = new List<string>();
                // Same removal, ordering and four-field rule as UpdateLocalCloudLogin, written to
                // localr.dat.
                newLogin.Add(string.Format("{0},{1},{2},{3}", curLogin));
                for (int index = 0; index < last.Count; index++)
                {
                    string[] item = last.ElementAt(index).Value;
                    newLogin.Add(string.Format("{0},{1},{2},{3}", item));
                }

                CryptoHelp.EncryptFileLine(newLogin, path, file);
            }
            catch
            { }
        }
        public static void ClearRmoteLogin()
        {
            try
            {
                string path = string.Format(@"{0}\data\localr.dat", Sellaro.Static.Path.root);
                if (File.Exists(path))
                {
                    File.Delete(path);
                }
            }
            catch
            { }
        }

        /// <summary>
        /// 暂时缓存数据
        /// </summary>
        /// <param name="cacheName"></param>
        /// <param name="args"></param>
        public static void WriteCacheData(string user, string cacheName, string[] args)
        {
            try
            {
                // Empty args writes nothing and leaves any earlier cache file in place; a null
                // array throws and is swallowed.
                if (args.Length <= 0)
                    return;
                string file = string.Format("{0}.dat", Utils.Hash_MD5_16(cacheName, true));
                string path = string.Format(@"{0}\data\{1}\cache", Sellaro.Static.Path.root, user);

                // Builds "{0},{1},...,{n-1}" and formats args with it, which joins them with
                // commas. Three args give "{0},{1},{2}" and "a,b,c".
                string arg = "";
                for (int index = 0; index < args.Length; index++)
                {
                    arg += "{" + index + "}" + ",";
                }
                CryptoHelp.EncryptFile(string.Format(arg.TrimEnd(','), args), path, file);
            }
            catch
            { }
        }
        /// <summary>
        /// 读取缓存文件
        /// </summary>
        /// <param name="user"></param>
        /// <param name="cacheName"></param>
        /// <returns></returns>
        public static string[] GetCacheData(string user, string cacheName, int minlength = 3)
        {
            try
            {
                string file = Utils.Hash_MD5_16(cacheName, true);
                string path = string.Format(@"{0}\data\{1}\cache\{2}.dat", Sellaro.Static.Path.root, user, file);

                // A missing file decrypts to "", which splits into one empty field. With the
                // default minlength of 3, that case and any record with fewer than three fields
                // return null. A caller passing minlength 1 would receive [""] instead.
                var s = CryptoHelp.DecryptFile(path).Split(',');
                if (s.Length < minlength)
                    return null;
                return s;
            }
            catch
            {
            }
            return null;
        }
        /// <summary>
        /// 清理缓存
        /// </summary>
        /// <param name="user"></param>
        /// <param name="cacheName"></param>
        /// <returns></returns>
        public static string[] ClearCacheData(string user, string cacheName)
        {
            try
            {
                string file = Utils.Hash_MD5_16(cacheName, true);
                string path = string.Format(@"{0}\data\{1}\cache\{2}.dat", Sellaro.Static.Path.root, user, file);
                // File.Delete does not throw for a missing file, and the method returns null in
                // every case.
                File.Delete(path);
            }
            catch
            {
                
            }

            return null;
        }
    }
}
