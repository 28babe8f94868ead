/*
 * Draws a legend, a bar chart and a pie chart from a dictionary of label-to-count pairs. Assigning
 * ChartItems runs MinValueChanged, which passes a non-empty dictionary to InitChartsPieCol; that
 * method finds the largest count and the total, picks a gridline step with PieGraph.GetLevelValue,
 * labels three gridlines, then walks the entries in dictionary order adding a title, a bar and a
 * pie slice for each. The static PieGraph helpers build each element and are shared with
 * ChartsPieCol2.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Timers;
using System.Windows.Threading;
using System.Threading;

namespace Sellaro.Cloud.mControl
{
    /// <summary>
    /// ChartsPieCol.xaml 的交互逻辑
    /// </summary>
    public partial class ChartsPieCol : UserControl
    {
        /// <summary>
        /// Null or empty dictionaries are dropped in the callback, so they leave the previous chart
        /// on screen.
        /// </summary>
        public static DependencyProperty ChartItemsProperty = DependencyProperty.Register("ChartItems", typeof(Dictionary<string,int>), typeof(ChartsPieCol), new PropertyMetadata(MinValueChanged));
        public static void MinValueChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            var dic = (e.NewValue as Dictionary<string, int>) ;
            if (dic == null) return;
            if (dic.Count <= 0) return;
            var my = sender as ChartsPieCol;
            my.InitChartsPieCol(dic);
        }
        public Dictionary<string, int> ChartItems
        {
            get { return (Dictionary<string, int>)GetValue(ChartItemsProperty); }
            set { SetValue(ChartItemsProperty, value); }
        }

        private long LvelValue = 500000;

        public ChartsPieCol()
        {
            InitializeComponent();
        }
        /// <summary>
        /// Clears the panels first, so calling it again replaces the old titles, bars and slices.
        /// </summary>
        public void InitChartsPieCol(Dictionary<string, int> items)
        {
            pieShowTitles.Children.Clear();
            columnarPanel.Children.Clear();
            pieArcsGraph.Children.Clear();
            arcsDataPanel.Children.Clear();
            long maxnum = 0;
            long number = 0;
            // maxnum sets the bar scale and number is the pie total; an all-zero dictionary leaves
            // both at 0.
            for (int i = 0; i < items.Count; i++)
            {
                if (items.ElementAt(i).Value > maxnum)
                {
                    maxnum = items.ElementAt(i).Value;
                }
                number += items.ElementAt(i).Value;
            }
            // For maxnum 4567 the step is 3000, so the gridlines read 3,000, 6,000 and 9,000 and
            // the tallest bar stays under the top line.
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
                // Colors are looked up by position as colorIndex1, colorIndex2 and so on;
                // colorIndex0 is kept for the empty pie, and a missing key gives a null brush.
                SolidColorBrush color = this.TryFindResource(string.Format("colorIndex{0}", i + 1)) as SolidColorBrush;
                //自动绘制标题
                PieGraph.AddTitles(pieShowTitles, label, color);
                //绘制柱状栏
                PieGraph.AddColumnar(columnarPanel, color, value, show,LvelValue, label);
                // Zero counts still get a title and a zero-height bar, but no slice and no
                // percentage text.
                if (value == 0)
                    continue;
                //饼图扇墙参数设置（占比）
                double n = ((double)value / (double)number);
                // Slices are laid end to end from 0: counts 30 and 10 (total 40) give 0 to 270 and
                // 270 to 360 degrees, labelled 75.0% and 25.0%; shares under 1% keep the fixed
                // less-than-1% text.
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
                // num is still 0 only when every count was zero, so one full-circle slice in
                // colorIndex0 with the no-records text stands in for the pie.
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

        private void SetValueMark(TextBlock text ,long value)
        {
            string v = "";
            this.FormatNum(value, ref v);
            text.Text = v;
        }

        /// <summary>
        /// Prepends three-digit groups by recursion, so numText must start empty: 1234567 gives
        /// ",567", then ",234,567", then "1,234,567"; 0 gives "0".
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

    /// <summary>
    /// Each helper creates one element and appends it to the panel passed in; clearing the panels
    /// is left to the caller.
    /// </summary>
    class PieGraph
    {
        //添加上标签
        public static void AddTitles(StackPanel titlePanel, string titleName, SolidColorBrush color)
        {
            TextBox textBox = new TextBox()
            {
                Text = titleName,
                Margin = new Thickness { Right = 10 },
                BorderThickness = new Thickness { Left = 20 },
                Height = 20,
                BorderBrush = color,
                IsReadOnly = true       
            };
            titlePanel.Children.Add(textBox);
        }

        //柱状图添加（颜色，次数，显示数）
        public static void AddColumnar(StackPanel columnarPanel, SolidColorBrush color, double num, string showNum,long LvelValue,string title,double colWidth = 50,int nlevel= 300)//
        {
            TextBox textBox = new TextBox()
            {
                Text = showNum,
                ToolTip = string.Format("{0}\n共：{1} 次", title, num),
                VerticalAlignment = VerticalAlignment.Bottom,
                Background = null,
                SelectionBrush = color
            };
            // The bar is the text box's bottom border: with step 3000 and the default nlevel 300,
            // a count of 4567 gives 4567 / 9000 * 300, about 152 pixels, and the extra 20 leaves
            // room for the number.
            double height = (double)num / ((long)LvelValue * 3) * nlevel;
            textBox.Margin = new Thickness { Left = 20 };
            textBox.BorderThickness = new Thickness { Bottom = height };
            textBox.Height = height + 20;
            textBox.BorderBrush = color;
            textBox.Width = colWidth;
            textBox.IsReadOnly = true;
            columnarPanel.Children.Add(textBox);
        }

        //添加上饼图扇形
        public static void AddPieArc(Grid arcsGrid, StackPanel arcsDataPanel, double start, double end, SolidColorBrush color,string tooltip,string data)
        {
            // Every slice is a separate LiArc in the same grid, so the slices overlap in one cell
            // to form the circle; the matching text goes to arcsDataPanel in the same color.
            LiArc arc = new LiArc()
            {
                Margin = new Thickness { Left= 0 ,Bottom = 0 , Top = 0 , Right = 0 }
            };
            arc.SetDisplay(start, end, color, tooltip);
            arcsGrid.Children.Add(arc);
            TextBlock text = new TextBlock()
            {
                Foreground = color,
                Margin = new Thickness { Bottom = 2 },
                Text = data,
                FontSize = 10
            };
            arcsDataPanel.Children.Add(text);
        }
        /// <summary>
        /// Returns a step whose triple always exceeds max. Below 10 it is 10; otherwise a leading
        /// digit d gives d-1 followed by one zero fewer than max has digits (4567 gives 3000), and
        /// a leading 1 gives 9 with two fewer zeros (1234 gives 900, 10 gives 9).
        /// </summary>
        public static long GetLevelValue(long max)
        {
            if (max < 10)
                return 10;
            long ret = 10;
            long iLength = max.ToString().Length;
            int m = int.Parse(max.ToString().Substring(0, 1));
            string mStr =(m-1 <= 0? "9" : (m-1).ToString());
            for (long i = 0; i < iLength - (m - 1 <= 0 ? 2 : 1); ++i )
            {
                mStr += "0";
            }
            ret = long.Parse(mStr);
            return ret;
        }
        //格式化
        public static string GetShowNum(int num)
        {
            // Counts of one million or more are shown in units of 10,000 with the 万 suffix,
            // rounded to two decimals, so 1234567 becomes 123.46万.
            if (num >= 1000000)
            {
                return string.Format("{0}万", (Math.Round(((decimal)num / 10000),2)).ToString());
            }
            return num.ToString();
        }
    }
}
