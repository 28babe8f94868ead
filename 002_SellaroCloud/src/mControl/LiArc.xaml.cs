/*
 * One pie slice: SetDisplay copies the start and end angles, fill brush and ring thickness onto
 * mArc and puts the tooltip on the control itself.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;

namespace Sellaro.Cloud.mControl
{
    /// <summary>
    /// Interaction logic for LiArc.xaml
    /// </summary>
    public partial class LiArc : System.Windows.Controls.UserControl
    {
        public LiArc()
        {
            InitializeComponent();
            
        }
        //设置值
        public void SetDisplay(double start, double end, SolidColorBrush color, string tooltip, double atis = 50)
        {
            // PieGraph.AddPieArc passes cumulative angles between 0 and 360; atis sets the ring
            // thickness, 50 unless given.
            this.mArc.StartAngle = start;
            this.mArc.EndAngle = end;
            this.mArc.Fill = color;
            this.ToolTip = tooltip;
            this.mArc.ArcThickness = atis;
        }
    }
}
