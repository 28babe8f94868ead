/*
 * Keeps a tab strip and a vertically scrolling carousel of report panels in step, taking each
 * panel to be 400 units tall. Choosing a tab scrolls to that panel. Scrolling the carousel moves
 * the tab once the offset crosses a panel boundary, and a flag stops that tab change from
 * scrolling the carousel again. Wheel events from the inner log lists are re-raised on the
 * carousel so the wheel keeps moving between panels.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Sellaro.Cloud
{
    public partial class CloudView : UserControl
    {
        private bool isScrollChanged = false;
        /// <summary>
        /// Tab index i maps to vertical offset i × 400.
        /// </summary>
        private double CAROUSEL_HEIGHT = 400;

        public CloudView()
        {
            this.InitializeComponent();

            // Inner lists would swallow wheel events, so they are re-raised on the carousel to
            // keep scrolling between panels. The handler also takes events that the lists' own
            // scrollers have already marked handled.
            partWarnlogs.listViewWarns.AddHandler(UIElement.MouseWheelEvent, new MouseWheelEventHandler(Part_MouseWheel), true);
            partPrologs.listViewPrologs.AddHandler(UIElement.MouseWheelEvent, new MouseWheelEventHandler(Part_MouseWheel), true);
        }

        // 重定向Part部分鼠标滚轮事件到Carousel中
        private void Part_MouseWheel(object sender, MouseWheelEventArgs e)
        {
            // The copy keeps the original mouse device and wheel delta and is raised with the list
            // as its source.
            MouseWheelEventArgs eventArg = new MouseWheelEventArgs(e.MouseDevice, 20, e.Delta)
            {
                RoutedEvent = ScrollViewer.MouseWheelEvent,
                Source = sender,
            };
            this.reportCarousel.RaiseEvent(eventArg);
        }

        private void TabControl_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (!isScrollChanged)
            {
                // Example: selecting tab 2 scrolls to offset 800.
                this.reportCarousel.ScrollToVerticalOffset(CAROUSEL_HEIGHT * tabCarousel.SelectedIndex);
            }
        }

        private void reportCarousel_ScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            isScrollChanged = true;
            if (e.VerticalChange < 0) //方向向上
            {
                // Example: at index 2 while scrolling up, the tab drops to 1 once the offset is
                // 400 or less.
                if ((tabCarousel.SelectedIndex - 1) * CAROUSEL_HEIGHT >= e.VerticalOffset)
                {
                    tabCarousel.SelectedIndex--;
                }
            }
            else //方向向下
            {
                // Example: at index 1 while scrolling down, the tab rises to 2 once the offset
                // reaches 800. At most one step is taken per event.
                if ((tabCarousel.SelectedIndex + 1) * CAROUSEL_HEIGHT <= e.VerticalOffset)
                {
                    tabCarousel.SelectedIndex++;
                }
            }
            e.Handled = true;
            isScrollChanged = false;
        }

        private void reportCarousel_PreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
        }

        private void reportCarousel_MouseWheel(object sender, MouseWheelEventArgs e)
        {
            sender = null;
        }
    }
}
