/*
 * Hashes strings with MD5 into text. Hash_MD5_32 builds the 32-character hex form by hand, and
 * Hash_MD5_16 takes its middle sixteen characters, which FileHelper uses as file names.
 */
using System;
using System.Linq;
using System.Text;
using Sellaro.WebAPI;

namespace CydeDex.Common
{
    public class Utils
    {
        /// <summary>
        /// 字符串md5计算
        /// </summary>
        /// <param name="strText">待加密的字符串</param>                      
        /// <returns></returns>
        public static string MD5Encrypt(string strText)
        {
            // The 16 raw hash bytes are decoded through the system's default code page, so the
            // result is not hex and its characters depend on that code page.
            var m_Md5 = new System.Security.Cryptography.MD5CryptoServiceProvider();
            byte[] md5Output = m_Md5.ComputeHash(Encoding.Default.GetBytes(strText));
            return Encoding.Default.GetString(md5Output);
        }

        /// <summary>
        /// MD5加密算法（转16进制，32字符，补0）
        /// </summary>
        /// <param name="word">待加密的字符串</param>
        /// <param name="toUpper">是否大写输出</param>                      
        /// <returns></returns>
        public static string Hash_MD5_32(string word, bool toUpper = true)
        {
            try
            {
                var m_Md5 = new System.Security.Cryptography.MD5CryptoServiceProvider();
                // 这里不要用Default，会乱码
                var bInput = Encoding.UTF8.GetBytes(word);
                var bOutput = m_Md5.ComputeHash(bInput);
                m_Md5.Clear();

                // 输出转16进制，长度32
                var gMd5 = "";
                string item = "";
                for (int iCount = 0; iCount < bOutput.Count(); iCount++)
                {
                    // Each byte becomes two characters, high nibble then low nibble, mapped to 0-9
                    // or A-F. Byte 0x3C (60) gives 60/16 = 3 → '3' and 60%16 = 12 → 'C', so the
                    // string is 32 uppercase characters before toUpper is applied.
                    var iChar = bOutput[iCount] / 16;
                    if (iChar > 9)
                    {
                        item = (((char)(iChar - 10 + (int)('A'))).ToString());
                    }
                    else
                    {
                        item = (((char)(iChar + (int)('0'))).ToString());
                    }
                    iChar = bOutput[iCount] % 16;
                    if (iChar > 9)
                    {
                        item += (((char)(iChar - 10 + (int)('A'))).ToString());
                    }
                    else
                    {
                        item += (((char)(iChar + (int)('0'))).ToString());
                    }
                    gMd5 += item;
                }
                return toUpper ? gMd5 : gMd5.ToLower();
            }
            catch (Exception ex)
            {
                // Any failure, such as a null word, is rethrown as a plain Exception carrying only
                // the original message.
                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// MD5加密算法
        /// </summary>
        /// <param name="word">待加密的字符串</param>
        /// <param name="toUpper">是否大写输出</param>                      
        /// <returns></returns>
        public static string Hash_MD5_16(string word, bool toUpper = true)
        {
            try
            {
                // Characters 8 to 23 of the uppercase 32-character form, i.e. hash bytes 4 through
                // 11; lowercased only when toUpper is false.
                string ret = Hash_MD5_32(word).Substring(8, 16);
                return toUpper ? ret : ret.ToLower();
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }
    }
}
