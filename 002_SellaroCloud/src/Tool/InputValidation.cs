/*
 * Checks that a string is an IPv4 address of four dotted integer parts, each 0–255, and rewrites
 * it through the ref parameter in canonical form.
 */
using System;

namespace Sellaro.Cloud.Tool
{
    class InputValidation
    {
        /// <summary>
        /// 验证IP地址的合法性且保证Format一致性
        /// </summary>
        public static bool IPAddressValidation(ref string ipStr)
        {
            string[] ipSegment = ipStr.Split('.');
            if (ipSegment.Length != 4)
            {
                return false;
            }
            else
            {
                ipStr = String.Empty;
                for (int index = 0; index < ipSegment.Length; index++)
                {
                    string point = ".";
                    int iIps;
                    if (!int.TryParse(ipSegment[index], out iIps))
                    {
                        return false;
                    }
                    if (iIps < 0 || iIps > 255)
                    {
                        return false;
                    }
                    if (index == (ipSegment.Length - 1))
                    {
                        point = String.Empty;
                    }
                    ipStr += iIps.ToString() + point;
                }
                return true;
            }
        }
    }
}
