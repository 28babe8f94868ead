/*
 * Code-behind for a WPF user control that only loads its XAML-defined content and adds no logic of
 * its own.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace Sellaro.Cloud
{
    /// <summary>
    /// Interaction logic for AnalysisCenterView.xaml
    /// </summary>
    public partial class AnalysisCenterView : UserControl
    {

        public AnalysisCenterView()
        {
            InitializeComponent();
        }

    }
}
