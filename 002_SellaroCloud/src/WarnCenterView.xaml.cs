using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;

namespace Sellaro.Cloud
{
    public partial class WarnCenterView : UserControl
    {
        public WarnCenterView()
        {
            // Only loads the XAML, whose layout is a single empty Grid.
            this.InitializeComponent();
        }
    }
}
