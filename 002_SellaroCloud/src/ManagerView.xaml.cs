/*
 * Code-behind for a tabbed WPF view that loads its XAML and then opens it on the second tab of
 * MainTabControl.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using System.Timers;

namespace Sellaro.Cloud
{
    /// <summary>
    /// Interaction logic for ManagerView.xaml
    /// </summary>
    public partial class ManagerView : UserControl
    {

        public ManagerView()
        {
            InitializeComponent();
            // SelectedIndex is zero-based, so 1 picks the second tab; this must follow
            // InitializeComponent, which creates MainTabControl.
            MainTabControl.SelectedIndex = 1;
        }
        
        private void UserControl_Unloaded(object sender, RoutedEventArgs e)
        {
            
        }

        private void Execute_RemoteLink(string[] args)
        {
        }

        private void Button_Click_RemoteLink(object sender, RoutedEventArgs e)
        {
        }

        private void Button_Click_CloudView(object sender, RoutedEventArgs e)
        {
            
        }

        private void ListBox_Loaded(object sender, RoutedEventArgs e)
        {
            
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {

        }
    }
}
