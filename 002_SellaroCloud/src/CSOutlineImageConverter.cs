/*
 * Turns a host status text into an opacity for a binding. The exact text "离线" dims the element to
 * 0.5; any other value leaves it at 1.
 */
using System;
using System.Windows.Data;

namespace Sellaro.Cloud
{
    /// <summary>
    /// 将主机连接状态0（断开）、1（连接）转换成控制透明度的变量
    /// 已改为文本显示
    /// </summary>
    public class CSOutlineImageConverter : IValueConverter
    {
        #region IValueConverter 成员

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // A non-string value becomes null here and is treated like an online host.
            string isConneted = value as string;
            // 若服务器离线，控制控件透明度，弱化该服务器渲染效果
            if (isConneted == "离线")
            {
                return 0.5;
            }
            else
            {
                return 1;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return null;
        }

        #endregion
    }
}
