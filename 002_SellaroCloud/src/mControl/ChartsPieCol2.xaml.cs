/*
 * Draws the same legend, bars and pie as ChartsPieCol through the shared PieGraph helpers, with
 * two differences: ClearData empties the panels through Dispatcher.Invoke, and bars are 60 pixels
 * wide on a 210-pixel scale rather than the defaults of 50 and 300. Only a non-empty ChartItems
 * dictionary reaches InitChartsPieCol, and LvelValue carries the gridline step from its
 * computation to the bars.
 */
using System;
using System.Threading;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Timers;
using System.Windows.Threading;

namespace Sellaro.Cloud.mControl
{
    /// <summary>
    /// ChartsPieCol2.xaml 的交互逻辑
    /// </summary>
    public partial class ChartsPieCol2 : System.Windows.Controls.UserControl
    {
        /// <summary>
        /// Null or empty dictionaries are dropped in the callback, so the current chart stays in
        /// place.
        /// </summary>
        public static DependencyProperty ChartItemsProperty = DependencyProperty.Register("ChartItems", typeof(Dictionary<string,int>), typeof(ChartsPieCol2), new PropertyMetadata(MinValueChanged));
        public static void MinValueChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            var dic = (e.NewValue as Dictionary<string, int>) ;
            if (dic == null) return;
            if (dic.Count <= 0) return;
            var my = sender as ChartsPieCol2;
            my.InitChartsPieCol(dic);
        }
        public Dictionary<string, int> ChartItems
        {
            get { return (Dictionary<string, int>)GetValue(ChartItemsProperty); }
            set { SetValue(ChartItemsProperty, value); }
        }

        private long LvelValue = 500000;

        public ChartsPieCol2()
        {
            InitializeComponent();
        }

        private void ClearData()
        {
            // Invoke waits until the clear has finished, so the drawing that follows never adds to
            // panels still holding old elements.
            this.Dispatcher.Invoke(DispatcherPriority.Normal, new ThreadStart(() =>
            {
                this.pieShowTitles.Children.Clear();
                this.columnarPanel.Children.Clear();
                this.pieArcsGraph.Children.Clear();
                this.arcsDataPanel.Children.Clear();
            }));
        }

        public void InitChartsPieCol(Dictionary<string, int> items)
        {
            //清理数据
            ClearData();
            long maxnum = 0;
            long number = 0;
            for (int i = 0; i < items.Count; i++)
            {
                if (items.ElementAt(i).Value > maxnum)
                {
                    maxnum = items.ElementAt(i).Value;
                }
                number += items.ElementAt(i).Value;
            }
            // Three steps span the bar area: counts 30 and 10 give maxnum 30, a step of 20 and
            // gridline labels 20, 40 and 60.
            this.LvelValue = PieGraph.GetLevelValue((long)maxnum);

            //装饰柱状栏
            long m_first = LvelValue;
            long m_second = LvelValue * 2;
            long m_thrid = LvelValue * 3;
            string _first = "";
            string _second = "";
            string _thrid = "";
            this.FormatNum(m_first, ref _first);
            this.FormatNum(m_second, ref _second);
            this.FormatNum(m_thrid, ref _thrid);
            TextLine1.Text = _first;
            TextLine2.Text = _second;
            TextLine3.Text = _thrid;
            //画饼图
            double num = 0;
            for (int i = 0; i < items.Count; i++)
            {
                var itiem = items.ElementAt(i);
                //获取攻击方法和次数（颜色）
                string label = itiem.Key;
                int value = items.ElementAt(i).Value;
                string show = PieGraph.GetShowNum(value);
                SolidColorBrush color = this.TryFindResource(string.Format("colorIndex{0}", i + 1)) as SolidColorBrush;
                //自动绘制标题
                PieGraph.AddTitles(pieShowTitles, label, color);
                //绘制柱状栏
                PieGraph.AddColumnar(columnarPanel, color, value, show, LvelValue, label, 60, 210);
                if (value == 0)
                    continue;
                //饼图扇墙参数设置（占比）
                double n = ((double)value / (double)number);
                // Angles add up in num; in the 30-and-10 case the slices cover 0 to 270 and 270 to
                // 360 degrees.
                double angle = n * 360;
                
                n = n * 100;
                string num_str = ("小于 1%");
                if (n >= 1)
                {
                    num_str = n.ToString("F1") + "%";
                }

                PieGraph.AddPieArc(pieArcsGraph, arcsDataPanel, num, num + angle, color, string.Format("{0}\n占：{1}\n共：{2} 次", label, num_str, value), num_str);
                num += angle;
            }

            //绘制空饼图
            if (num == 0)
            {
                // Reached only when all counts are zero, since any positive count adds a positive
                // angle; a full-circle slice in colorIndex0 with the no-records text is drawn
                // instead.
                this.Dispatcher.Invoke(DispatcherPriority.Normal, new ThreadStart(() =>
                {
                    PieGraph.AddPieArc(pieArcsGraph, arcsDataPanel, 0, 360, TryFindResource("colorIndex0") as SolidColorBrush, "没有记录", "没有记录");
                }));

            }
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            if (ChartItems != null)
            {
                if (ChartItems.Count > 0)
                    return;
            }
        }

        private void SetValueMark(System.Windows.Controls.TextBlock text, long value)
        {
            string v = "";
            this.FormatNum(value, ref v);
            text.Text = v;
        }

        /// <summary>
        /// Same recursive grouping as ChartsPieCol: 60 stays "60", and 1000 becomes "1,000" because
        /// the remainder 0 is padded to "000".
        /// </summary>
        private void FormatNum(long num, ref string numText)
        {
            long m = num / 1000;
            long t = num % 1000;
            if (m > 0)
            {
                string v = t.ToString();
                while (v.Length < 3)
                {
                    v = "0" + v;
                }
                numText = "," + v + numText;
                FormatNum(m, ref numText);
            }
            else
            {
                numText = t.ToString() + numText;
            }
        }
    }
}
