/*
 * Maps an operating-system name bound from the UI to the relative path of its marker image, as a
 * WPF binding converter. Matching ignores case, so "CentOS" and "centos" give the same image, and
 * ConvertBack always returns null.
 */
using System;
using System.Windows.Data;

namespace Sellaro.Cloud
{
    /// <summary>
    /// 将不同类型的Linux，转换成相应图片的Marker。
    /// </summary>
    public class CSImageConverter : IValueConverter
    {
        #region IValueConverter 成员

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // A non-string value becomes null here. string.Compare ranks null below any string, so
            // null input falls through to the generic Linux image.
            string sys_type = value as string;
            // 根据操作系统类型返回不同的标识类型
            if (string.Compare(sys_type, "centos",true)==0)
            {
                return "Assets/scentos.png";
            }
            else if (string.Compare(sys_type, "redhat",true) == 0)
            {
                return "Assets/sredhat.png";
            }
            else if (string.Compare(sys_type, "ubuntu",true) == 0)
            {
                return "Assets/subuntu.png";
            }
            else
            {
                return "Assets/slinux.png";
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return null;
        }

        #endregion
    }
}
