/*
 * Shows the collection bound to PrologItems in a list, or a placeholder title when that collection
 * is empty. Setting the property runs PrologItemsValueChanged, which hands the new value to
 * InitProListView; that method uses it as the list's items source and then shows either the list
 * or the title.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace Sellaro.Cloud
{
    /// <summary>
    /// Interaction logic for CloudViewPartPro.xaml
    /// </summary>
    /// 

    public partial class CloudViewPartPro : UserControl
    {
        /// <summary>
        /// Typed as object, so any value can be bound; only one that is an IEnumerable fills the
        /// list.
        /// </summary>
        public static DependencyProperty PrologItemsProperty = DependencyProperty.Register("PrologItems", typeof(object), typeof(CloudViewPartPro), new PropertyMetadata(PrologItemsValueChanged));
        public static void PrologItemsValueChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            // A null value is ignored, so clearing the property leaves the previous list and
            // visibility in place.
            if (e.NewValue == null)
                return;
            var my = sender as CloudViewPartPro;
            my.InitProListView(e.NewValue);
        }
        public object PrologItems
        {
            get { return GetValue(PrologItemsProperty); }
            set { SetValue(PrologItemsProperty, value); }
        }
        public CloudViewPartPro()
        {
            InitializeComponent();
        }

        public void InitProListView(object newValue)
        {
            listViewPrologs.ItemsSource = newValue as System.Collections.IEnumerable;
            // A value that is not an IEnumerable gives a null items source and an item count of 0,
            // so the placeholder title is shown.
            if(listViewPrologs.Items.Count > 0)
            {
                listViewPrologs.Visibility = System.Windows.Visibility.Visible;
                titleList.Visibility = System.Windows.Visibility.Collapsed;
            }
            else
            {
                listViewPrologs.Visibility = System.Windows.Visibility.Collapsed;
                titleList.Visibility = System.Windows.Visibility.Visible;
            }
        }

    }
}
