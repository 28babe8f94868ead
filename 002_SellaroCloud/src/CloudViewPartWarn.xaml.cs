/*
 * Shows the collection bound to WarnlogItems in a list, or a placeholder title when that
 * collection is empty. Setting the property runs WarnlogItemsValueChanged, which hands the new
 * value to InitWarnListView; that method uses it as the list's items source and then shows either
 * the list or the title.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace Sellaro.Cloud
{
    /// <summary>
    /// Interaction logic for CloudViewPartWarn.xaml
    /// </summary>
    /// 

    public partial class CloudViewPartWarn : UserControl
    {
        /// <summary>
        /// Typed as object, so any value can be bound; only one that is an IEnumerable fills the
        /// list.
        /// </summary>
        public static DependencyProperty WarnlogItemsProperty = DependencyProperty.Register("WarnlogItems", typeof(object), typeof(CloudViewPartWarn), new PropertyMetadata(WarnlogItemsValueChanged));
        public static void WarnlogItemsValueChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            // A null value is ignored, so clearing the property leaves the previous list and
            // visibility in place.
            if (e.NewValue == null)
                return;
            var my = sender as CloudViewPartWarn;
            my.InitWarnListView(e.NewValue);
        }
        public object WarnlogItems
        {
            get { return GetValue(WarnlogItemsProperty); }
            set { SetValue(WarnlogItemsProperty, value); }
        }
        public CloudViewPartWarn()
        {
            InitializeComponent();
        }

        public void InitWarnListView(object newValue)
        {
            listViewWarns.ItemsSource = newValue as System.Collections.IEnumerable;
            // A value that is not an IEnumerable gives a null items source and an item count of 0,
            // so the placeholder title is shown.
            if (listViewWarns.Items.Count > 0)
            {
                listViewWarns.Visibility = System.Windows.Visibility.Visible;
                titleList.Visibility = System.Windows.Visibility.Collapsed;
            }
            else
            {
                listViewWarns.Visibility = System.Windows.Visibility.Collapsed;
                titleList.Visibility = System.Windows.Visibility.Visible;
            }
        }

    }
}
