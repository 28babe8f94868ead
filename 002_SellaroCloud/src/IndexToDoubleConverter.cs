using System;
using System.Windows.Data;

namespace Sellaro.Cloud
{
    /// <summary>
    /// 将TabControl的SelectedIndex(int)转换成double，RelayCommand&lt;double&gt;不会自行转换参数类型
    /// </summary>
    public class IndexToDoubleConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return System.Convert.ToDouble(value);
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return null;
        }
    }
}
