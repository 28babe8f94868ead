/*
 * Code-behind that only loads the page's XAML. WinFeedback hosts it and handles its button clicks
 * through a Click handler attached to its frame.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using CydeDex.ModelWin.PageFeedback.Control;

namespace CydeDex.ModelWin.PageFeedback
{
    /// <summary>
    /// PageChoseStyle.xaml 的交互逻辑
    /// </summary>
    public partial class PageChoseStyle : Page
    {
        public PageChoseStyle()
        {
            InitializeComponent();
        }
    }
}
