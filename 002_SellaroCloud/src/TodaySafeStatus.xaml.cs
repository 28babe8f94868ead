/*
 * Shows a daily safety summary for the servers. Assigning a non-empty count dictionary to
 * ScoreItems starts a worker thread, which derives a score starting from 100 and fills the server
 * counts and message texts. Every UI write is sent back through Dispatcher.Invoke. The score then
 * goes to UpdateGradeShow, which picks a label and colour band for it. The dictionary must contain
 * the keys online, outline, unsafe, warnlog and prolog.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Threading;

namespace Sellaro.Cloud
{
    public partial class TodaySafeStatus : UserControl
    {
        /// <summary>
        /// The callback runs only when a different dictionary instance is assigned, so changing the
        /// current dictionary in place updates nothing on screen.
        /// </summary>
        public static DependencyProperty ScoreItemsProperty =
            DependencyProperty.Register(
                "ScoreItems", typeof(Dictionary<string, int>),
                typeof(TodaySafeStatus),
                new PropertyMetadata(new PropertyChangedCallback(MinValueChanged)));

        public static void MinValueChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {

            Dictionary<string, int> items = e.NewValue as Dictionary<string, int>;
            // A null or empty dictionary is ignored, and the control keeps whatever it last
            // showed.
            if (items == null || items.Count <= 0)
            {
                return;
            }
            TodaySafeStatus chat = sender as TodaySafeStatus;
            // Each accepted assignment starts a separate worker thread, and nothing waits for or
            // cancels an earlier one.
            chat.InitChartsPieCol(items);
        }

        public Dictionary<string, int> ScoreItems
        {
            get { return (Dictionary<string, int>)GetValue(ScoreItemsProperty); }
            set { SetValue(ScoreItemsProperty, value); }
        }
        public TodaySafeStatus()
        {
            this.InitializeComponent();
        }

        private void InitChartsPieCol(Dictionary<string, int> items)
        {
            System.Threading.Thread thChartsPieCol = new System.Threading.Thread(new System.Threading.ParameterizedThreadStart(ThInitChartsPieCol));
            thChartsPieCol.Start(items);
        }

        private void ThInitChartsPieCol(object e)
        {
            Dictionary<string, int> items = e as Dictionary<string, int>;
            // The score stays at 100 when there are no servers at all.
            int grade = 100;
            if ((items["online"] + items["outline"]) != 0)
            {
                // The unsafe share of all servers is multiplied by 10, truncated and subtracted.
                // With unsafe 2, online 3 and outline 1, 2/4*10 = 5 gives 95, so even a fully
                // unsafe set of servers costs only 10 points.
                grade = 100 - (int)((double)items["unsafe"] / (items["online"] + ((double)items["outline"])) * 10);
                this.Dispatcher.Invoke(DispatcherPriority.Normal, new System.Threading.ThreadStart(() =>
                {
                    this.unsafeServers.Text = items["unsafe"].ToString() + "台";
                    this.onlineServers.Text = items["online"].ToString() + "台";
                    this.outlineServers.Text = items["outline"].ToString() + "台";
                }));
                //告警日志
                int warnGrade = items["warnlog"] > 0 ? 30 : 0;
                //<异常>日志
                int proGrade = items["prolog"] > 0 ? 60 : 0;
                // Any warning log costs 30 and any prolog entry costs 60, whatever their counts.
                // With both present, the 95 above drops to 5.
                grade = grade - warnGrade - proGrade;
                this.Dispatcher.Invoke(DispatcherPriority.Normal,
                new System.Threading.ThreadStart(() =>
                {
                    // The message pair depends only on which log counts are positive. The combined
                    // case is tested first so it takes precedence.
                    if ((items["warnlog"] > 0) && (items["prolog"] > 0))
                    {
                        this.resultText.Text = string.Format("已拦截攻击{0}次,收到告警{1}条。",
                             items["prolog"], items["warnlog"]);

                        this.adviceText.Text = "服务器处于危险中,建议立即检查服务器。";
                    }
                    else if (items["warnlog"] > 0)
                    {
                        this.resultText.Text = string.Format("已收到告警{0}条,建议检查服务器。",
                            items["warnlog"]);
                        this.adviceText.Text = "建议检查服务器运行状态。";
                    }
                    else if (items["prolog"] > 0)
                    {
                        this.resultText.Text = string.Format("已拦截攻击{0}次,。",
                             items["prolog"]);
                        this.adviceText.Text = "服务器处于危险中,建议立即检查服务器。";
                    }
                    else
                    {
                        this.resultText.Text = "服务器运行状态良好。";
                        this.adviceText.Text = "保持定期检查。";
                    }
                }));
            }
            else
            {
                // When online plus outline is zero, the server count texts are left untouched and
                // only the no-servers message is shown.
                this.Dispatcher.Invoke(DispatcherPriority.Normal,
                        new System.Threading.ThreadStart(() =>
                            {
                                this.resultText.Text = "还未添加服务器。";
                                this.adviceText.Text = "";
                            }));
            }
            // Runs after either branch, still on the worker thread, because UpdateGradeShow does
            // its own dispatching.
            UpdateGradeShow(grade);
        }
        /// <summary>
        /// 修改评分样式及评分文字
        /// </summary>
        private void UpdateGradeShow(int grade)
        {
            this.Dispatcher.Invoke(DispatcherPriority.Normal, new System.Threading.ThreadStart(() =>
            {
                string gradeText = "危险";
                Brush brush = null;
                // The bands are up to 30, 31–55, 56–85 and 86–100, each with its own label and RGB
                // brush, so 95 lands in the last band. A score above 100 matches no band and keeps
                // the default label with a null brush.
                if (grade <= 30)
                {
                    gradeText = "危险";
                    brush = new SolidColorBrush(Color.FromRgb(245, 61, 42));
                }
                else if ((grade > 30) && (grade <= 55))
                {
                    gradeText = "差";
                    brush = new SolidColorBrush(Color.FromRgb(218, 167, 30));
                }
                else if ((grade > 55) && (grade <= 85))
                {
                    gradeText = "良";
                    brush = new SolidColorBrush(Color.FromRgb(213, 230, 105));
                }
                else if ((grade > 85) && grade <= 100)
                {
                    gradeText = "良好";
                    brush = new SolidColorBrush(Color.FromRgb(11, 176, 41));
                }
                // One brush colours the score, its label and the ellipse outline, so all three
                // change together.
                this.StateText.Text = gradeText;
                this.gradeText.Text = grade.ToString();
                this.gradeText.Foreground = brush;
                this.StateText.Foreground = brush;
                this.gradeEllipse.Stroke = brush;
            }));
        }
    }
}
