using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;

namespace Sellaro.Cloud
{
    public partial class WarnCenterView : UserControl
    {
        public WarnCenterView()
        {
            // Only loads the XAML: the warning list and its pager.
            this.InitializeComponent();
        }
    }
}
