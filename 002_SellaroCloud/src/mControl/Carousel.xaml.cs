/*
 * Code-behind for a WPF user control that only loads its XAML-defined layout and adds no logic of
 * its own.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using System.Windows.Threading;

namespace Sellaro.Cloud.mControl
{
    /// <summary>
    /// Interaction logic for Carousel.xaml
    /// </summary>
    public partial class Carousel : System.Windows.Controls.UserControl
    {
        public Carousel()
        {
            InitializeComponent();
        }
    }
}
