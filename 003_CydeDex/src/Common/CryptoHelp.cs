/*
 * Stores short text records in files as DES-encrypted, Base64-encoded lines and reads them back.
 * CryptoHelp handles the files and DEShelper does the cipher work, always with the fixed key
 * string below and the IV from DEShelper.IV. EncryptFile and DecryptFile hold one padded record in
 * a file. EncryptFileLine and DecryptFileLine hold one unpadded record per line. Both writers
 * truncate the target first, so each call replaces the whole file.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO;
using System.Security.Cryptography;

namespace CydeDex.Common
{
    /// <summary>
    /// 对称加密算法
    /// </summary>
    public class CryptoHelp
    {
        private const int BUFFER_SIZE = 128 * 1024;

        // 严禁修改
        private const string PASSWORD = "!@#$%^&*";

        /// <summary>
        /// 写入一条加密记录
        /// </summary>
        /// <param name="sInfo"></param>
        /// <param name="path"></param>
        /// <param name="file"></param>
        public static void EncryptFile(string sInfo, string path, string file)
        {
            // Pads to a multiple of eight characters (not bytes) and always adds at least one '|'.
            // A length of 3 gets 5 and a length of 8 gets a full 8. DecryptFile cuts at the first
            // '|', so text that itself contains '|' comes back truncated at that point.
            int count = 8 - sInfo.Length % 8;
            if (count >= 0)
            {
                for (; count > 0; count--)
                {
                    sInfo += "|";
                }
            }
            if (!Directory.Exists(path))
            {
                Directory.CreateDirectory(path);
            }
            string inFile = Path.Combine(path, file);
            // OpenOrCreate keeps the old contents, so SetLength(0) makes the new record replace
            // the file instead of overwriting only its start.
            FileStream fs = new FileStream(inFile, FileMode.OpenOrCreate, FileAccess.Write);
            fs.SetLength(0);
            StreamWriter sw = new StreamWriter(fs);
            sInfo = DEShelper.DESEncrypt(sInfo, PASSWORD);
            sw.WriteLine(sInfo);
            sw.Close();
        }
        /// <summary>
        /// 读取加密文件
        /// </summary>
        /// <param name="inFile"></param>
        /// <returns></returns>
        public static string DecryptFile(string inFile)
        {
            // A missing file returns ""; an empty file returns the null from ReadLine. Only the
            // first line is read.
            if (!File.Exists(inFile)) return "";
            FileStream fs = new FileStream(inFile, FileMode.Open, FileAccess.Read);
            using (StreamReader sw = new StreamReader(fs))
            {
                string line = sw.ReadLine();
                if (line != null && line.Length > 0)
                {
                    // If decryption fails, DESDecrypt returns null and the Substring call throws.
                    // An invalid Base64 line throws inside DESDecrypt. Calling code therefore has
                    // to expect exceptions.
                    line = DEShelper.DESDecrypt(line, PASSWORD);
                    line = line.Substring(0, line.IndexOf("|"));
                }
                sw.Close();
                return line;
            }
        }

        /// <summary>
        /// 写入多条加密记录
        /// </summary>
        /// <param name="sInfo"></param>
        /// <param name="path"></param>
        /// <param name="file"></param>
        public static void EncryptFileLine(List<string> sInfo, string path, string file)
        {
            // An empty list returns before the file is opened, leaving the previous file as it
            // was.
            if(sInfo.Count<=0)
                return;
            if (!Directory.Exists(path))
            {
                Directory.CreateDirectory(path);
            }
            string inFile = Path.Combine(path, file);
            FileStream fs = new FileStream(inFile, FileMode.OpenOrCreate, FileAccess.Write);
            fs.SetLength(0);
            StreamWriter sw = new StreamWriter(fs);
            string line = "";
            foreach (var item in sInfo)
            {
                // Lines carry no '|' padding, so DecryptFileLine returns each record exactly as
                // given.
                line = DEShelper.DESEncrypt(item, PASSWORD);
                sw.WriteLine(line);
            }
            sw.Close();
        }
        /// <summary>
        /// 读取加密文件
        /// </summary>
        /// <param name="inFile"></param>
        /// <returns></returns>
        public static List<string> DecryptFileLine(string inFile)
        {
            // A missing file gives null. Otherwise there is one entry per line, null where
            // decryption fails, while an invalid Base64 line throws.
            if (!File.Exists(inFile)) return null;
            FileStream fs = new FileStream(inFile, FileMode.Open, FileAccess.Read);
            using (StreamReader sw = new StreamReader(fs))
            {
                List<string> sInfo = new List<string>();
                string line = "";
                while ((line=sw.ReadLine())!=null )
                {
                    sInfo.Add(DEShelper.DESDecrypt(line, PASSWORD));
                }
                sw.Close();
                return sInfo;
            }
        }

    }



    public class DEShelper
    {
        private static string IV
        {
            get
            {
                return "L%n67}G\\Mk@k%:~Y";
            }
        }

        /// <summary>
        /// DES加密方法
        /// </summary>
        /// <param name="plainStr">明文</param>
        /// <param name="Key">密匙 </param>
        public static string DESEncrypt(string plainStr, string Key)
        {
            // The provider runs with its default mode and padding, so DESDecrypt must use the same
            // defaults, key and IV. The ciphertext is returned as Base64.
            byte[] key = System.Text.Encoding.UTF8.GetBytes(Key);

            byte[] iv = System.Text.Encoding.UTF8.GetBytes(IV);

            byte[] encryptTDesBytes = System.Text.Encoding.UTF8.GetBytes(plainStr);

            String encryptStr = null;

            DESCryptoServiceProvider desProvider = new DESCryptoServiceProvider();

            // Any encryption failure leaves encryptStr null, which is what the caller gets.
            try
            {
                using (MemoryStream ms = new MemoryStream())
                {
                    using (CryptoStream cryptStream = new CryptoStream(ms, desProvider.CreateEncryptor(key, iv), CryptoStreamMode.Write))
                    {
                        //写入需要加密的数据
                        cryptStream.Write(encryptTDesBytes, 0, encryptTDesBytes.Length);
                        //完成加密操作，不加会丢失一个Block的加密结果
                        cryptStream.FlushFinalBlock();
                        //采用base64编码
                        encryptStr = Convert.ToBase64String(ms.ToArray());

                    }
                }
            }
            catch (Exception)
            {

            }
            //释放资源
            desProvider.Clear();
            return encryptStr;
        }

        /// <summary>
        /// DES解密方法
        /// </summary>
        /// <param name="encryptStr">密文</param>
        /// <param name="Key">密匙</param>
        public static string DESDecrypt(string encryptStr, string Key)
        {
            byte[] key = System.Text.Encoding.UTF8.GetBytes(Key);

            byte[] iv = System.Text.Encoding.UTF8.GetBytes(IV);

            // Base64 decoding sits outside the try, so malformed text throws to the caller, while
            // a wrong key or bad padding inside it yields null.
            byte[] encryBytes = Convert.FromBase64String(encryptStr);

            string plainStr = null;

            DESCryptoServiceProvider desProvider = new DESCryptoServiceProvider();

            try
            {
                using (MemoryStream ms = new MemoryStream())
                {
                    using (CryptoStream crypStream = new CryptoStream(ms, desProvider.CreateDecryptor(key, iv), CryptoStreamMode.Write))
                    {
                        crypStream.Write(encryBytes, 0, encryBytes.Length);

                        crypStream.FlushFinalBlock();

                        plainStr = UTF8Encoding.UTF8.GetString(ms.ToArray());
                    }
                }
            }
            catch
            {

            }
            desProvider.Clear();
            return plainStr;
        }

    }
}
