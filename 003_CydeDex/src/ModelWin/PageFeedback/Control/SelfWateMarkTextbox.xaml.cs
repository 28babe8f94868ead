/*
 * Wraps the inner textBox1 so it shows gray watermark text while empty and unfocused, and black
 * user text otherwise. Loaded fills the inner box with the watermark and copies font size and max
 * length into it. Focus events clear the watermark on entry and restore it on exit, and
 * TextChanged recolors the box or puts the watermark back. The watermark is stored as real text in
 * textBox1, so Text returns it while it is shown.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media;
using System.Windows.Media.Animation;

namespace CydeDex.ModelWin.PageFeedback.Control
{
    /// <summary>
    /// SelfWateMarkTextbox.xaml 的交互逻辑
    /// </summary>
    public partial class SelfWateMarkTextbox : UserControl
    {
        private const string defaultWatermark = "请输入内容";
        private const string defaultText = "";
        private const double defaultFontSize = 12;

        public SelfWateMarkTextbox()
        {
            InitializeComponent();

            this.Loaded += new RoutedEventHandler(WateMarkTextbox_Loaded);
            this.GotFocus += new RoutedEventHandler(WateMarkTextbox_GotFocus);
            this.LostFocus += new RoutedEventHandler(WateMarkTextbox_LostFocus);
            this.textBox1.TextChanged += new TextChangedEventHandler(TextBox1_TextChanged);
        }

        #region 事件
        private void WateMarkTextbox_Loaded(object sender, RoutedEventArgs e)
        {
            this.textBox1.Text = this.Watermark;
            this.textBox1.FontSize = this.TextFontSize;
            this.textBox1.MaxLength = this.MaxLength;
        }

        private void WateMarkTextbox_GotFocus(object sender, RoutedEventArgs e)
        {
            // A user entry identical to the watermark is also cleared on focus, since only the
            // text is compared.
            if (this.Text.Equals(this.Watermark))
            {
                this.Text = string.Empty;
            }
        }

        private void WateMarkTextbox_LostFocus(object sender, RoutedEventArgs e)
        {
            if (string.IsNullOrEmpty(this.Text))
            {
                this.Text = this.Watermark;
            }
        }

        private void TextBox1_TextChanged(object sender, TextChangedEventArgs e)
        {
            var text = ((TextBox)e.OriginalSource).Text;
            // Empty or whitespace text in an unfocused box is replaced by the watermark, which
            // raises TextChanged again and takes the gray branch. While focused, empty text is
            // left alone and painted black.
            if (!string.IsNullOrWhiteSpace(text) || this.textBox1.IsFocused)
            {
                if (text.Equals(this.Watermark))
                {
                    this.textBox1.Foreground = Brushes.Gray;
                }
                else
                {
                    this.textBox1.Foreground = Brushes.Black;

                }
            }
            else
            {
                ((TextBox)e.OriginalSource).Text = this.Watermark;
            }
        }
        #endregion

        #region 属性
        public static readonly DependencyProperty WatermarkProperty =
    DependencyProperty.Register("Watermark", typeof(string), typeof(SelfWateMarkTextbox), new UIPropertyMetadata(defaultWatermark));

        public string Watermark
        {
            get
            {
                // A null or empty watermark falls back to the default constant, so the getter
                // never returns empty.
                var str = (string)GetValue(WatermarkProperty);
                if (string.IsNullOrEmpty(str))
                {
                    str = defaultWatermark;
                }
                return str;
            }
            set { SetValue(WatermarkProperty, value); }
        }

        public static readonly DependencyProperty TextProperty =
    DependencyProperty.Register("Text", typeof(string), typeof(SelfWateMarkTextbox), new UIPropertyMetadata(defaultText));
        public string Text
        {
            get
            {
                // Reads the inner box rather than TextProperty, so it reflects typing; the setter
                // writes both.
                var str = this.textBox1.Text;
                if (string.IsNullOrEmpty(str))
                {
                    str = "";
                }
                return str;
            }
            set { SetValue(TextProperty, value); this.textBox1.Text = value; }
        }

        public static readonly DependencyProperty TextFontSizeProperty =
DependencyProperty.Register("TextFontSize", typeof(double), typeof(SelfWateMarkTextbox), new UIPropertyMetadata(defaultFontSize));

        public double TextFontSize
        {
            get
            {
                var str = (double)GetValue(TextFontSizeProperty);
                return str;
               
            }
            // Assigning through this setter updates textBox1 at once, and Loaded copies the value
            // again.
            set {
                SetValue(TextFontSizeProperty, value);
                this.textBox1.FontSize = value;
            }
        }

        /// <summary>
        /// Registered without metadata, so it defaults to 0, which TextBox treats as no length
        /// limit.
        /// </summary>
        public static readonly DependencyProperty MaxLengthProperty =
   DependencyProperty.Register("MaxLength", typeof(int), typeof(SelfWateMarkTextbox));
        public int MaxLength
        {
            get
            {
                var str = (int)GetValue(MaxLengthProperty);
                return str;
            }
            set {
                SetValue(MaxLengthProperty, value);
                this.textBox1.MaxLength = value;
            }
        }
        #endregion

    }
}
