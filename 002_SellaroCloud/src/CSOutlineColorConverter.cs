/*
 * Turns a host status text into an ARGB hex colour string for a binding. Only the exact text "离线"
 * (offline) gives grey; every other value, null included, gives green.
 */
using System;
using System.Windows.Data;

namespace Sellaro.Cloud
{
    /// <summary>
    /// 将主机连接状态0（断开）、1（连接）转换成相应背景颜色
    /// 已改为状态文本显示
    /// </summary>
    public class CSOutlineColorConverter : IValueConverter
    {
        #region IValueConverter 成员

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            string isConneted = value as string;
            // The comparison is exact and untrimmed, so " 离线" with a leading space selects green.
            if (isConneted == "离线")
            {
                return "#FF979797";
            }
            else
            {
                return "#FF06742E";
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return null;
        }

        #endregion
    }
}
