/*
 * Builds, once at type initialization, the fixed file and directory paths the program uses.
 * Per-user settings and data hang off a folder under the local application data directory, while
 * the update config and update directory hang off the application's base directory. The paths are
 * only strings: nothing here creates or checks a directory or file.
 */
using System;
using System.IO;

namespace Sellaro.Static
{
    /// <summary>
    /// This class shares its name with System.IO.Path inside this namespace, so every combine call
    /// spells out System.IO.Path.Combine.
    /// </summary>
    public class Path
    {

        #region Sellaro-路径设置

        /// <summary>
        /// 软件根目录路径
        /// </summary>
        public static readonly string app_root = AppDomain.CurrentDomain.SetupInformation.ApplicationBase;

        /// <summary>
        /// 软件更新器根目录路径
        /// </summary>
        public static readonly string update_root = AppDomain.CurrentDomain.SetupInformation.ApplicationBase;

        /// <summary>
        /// Sellaro的LocalApplicationData路径
        /// </summary>
        public static readonly string root = System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Lannora\\Sellaro");

        /// <summary>
        /// Sellaro的配置文件根目录
        /// </summary>
        public static readonly string path_config = System.IO.Path.Combine(root, "config");

        /// <summary>
        /// Sellaro的配置文件appConfig
        /// </summary>
        public static readonly string path_config_appconfig = System.IO.Path.Combine(path_config, "appConfig.xml");

        /// <summary>
        /// leakPro路径
        /// </summary>
        public static readonly string path_config_leakpro = System.IO.Path.Combine(path_config, "leakpro.xml");

        /// <summary>
        /// Sellaro的配置文件update
        /// </summary>
        public static readonly string path_config_update = System.IO.Path.Combine(System.IO.Path.Combine(app_root, "config"), "update.xml");

        /// <summary>
        /// Sellaro的配置文件lang
        /// </summary>
        public static readonly string path_config_lang = System.IO.Path.Combine(path_config, "lang");

        /// <summary>
        /// Sellaro的配置文件login
        /// </summary>
        public static readonly string path_config_login = System.IO.Path.Combine(path_config, "logIn");

        /// <summary>
        /// Sellaro的配置文件safeCheck
        /// </summary>
        public static readonly string path_config_safecheck = System.IO.Path.Combine(path_config, "safeCheck");

        /// <summary>
        /// 皮肤配置文件skin
        /// </summary>
        public static readonly string path_config_skin = System.IO.Path.Combine(path_config, "Skin");

        /// <summary>
        /// 语言文件zhn
        /// </summary>
        public static readonly string path_config_lang_zhn = System.IO.Path.Combine(path_config_lang, "zhn.xml");

        /// <summary>
        /// 语言文件zhn-process
        /// </summary>
        public static readonly string path_config_lang_zhnprocess = System.IO.Path.Combine(path_config_lang, "zhnProcess.xml");

        /// <summary>
        /// 用户行为配置文件UserBehavior
        /// </summary>
        public static readonly string path_config_login_userbehavior = System.IO.Path.Combine(path_config_login, "UserBehavior.xml");

        /// <summary>
        /// 检测项目配置文件checkItem
        /// </summary>
        public static readonly string path_config_safecheck_checkitem = System.IO.Path.Combine(path_config_safecheck, "checkItem.xml");

        /// <summary>
        /// 皮肤配置文件skin
        /// </summary>
        public static readonly string path_config_skin_skin = System.IO.Path.Combine(path_config_skin, "skin.xml");

        /// <summary>
        /// Sellaro的数据文件目录
        /// </summary>
        public static readonly string path_data = System.IO.Path.Combine(root, "data");

        /// <summary>
        /// 软件更新器的更新文件目录
        /// </summary>
        public static readonly string path_update = System.IO.Path.Combine(update_root, "update");

        #endregion

    }
}
