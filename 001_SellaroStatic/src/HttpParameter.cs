/*
 * Holds the shared default HTTPS port string, "8081".
 */
namespace Sellaro.Static
{
    public class HttpParameter
    {

        /// <summary>
        /// sellaro使用的默认的https端口
        /// </summary>
        public static readonly string httpsDefaultPort = "8081";

    }
}
