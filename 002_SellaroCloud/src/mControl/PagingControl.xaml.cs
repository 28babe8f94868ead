/*
 * Page-number tab strip in which each tab is one page. Choosing a tab or pressing next runs paging
 * commands that are looked up by name on the DataContext. PageShowStyle lets the owner report the
 * list state, and the control responds by showing or hiding the end tip, enabling the next button
 * or dropping the last tab. Selecting a page from code goes through a worker thread that returns
 * to the UI thread, adds any missing tabs and selects the page. That selection in turn raises
 * SelectionChanged and the page command.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;

namespace Sellaro.Cloud.mControl
{
    /// <summary>
    /// PagingControl.xaml 的交互逻辑
    /// 分页控件
    /// </summary>
    public partial class PagingControl : UserControl
    {
        /// <summary>
        /// No default is given, so the initial value is the int default 0. Assigning 0 first
        /// therefore raises no callback, and only real changes reach ShowStyleValueChanged.
        /// </summary>
        public static DependencyProperty PageShowStyleProperty =
            DependencyProperty.Register(
                "PageShowStyle", typeof(int), typeof(PagingControl),
                new PropertyMetadata(new PropertyChangedCallback(ShowStyleValueChanged)));
        public static void ShowStyleValueChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            if (e.NewValue == null)
            {
                return;
            }
            int newValue = (int)e.NewValue;
            // Negative values are ignored and leave the control unchanged.
            if (newValue < 0)
            {
                return;
            }
            PagingControl ctrl = sender as PagingControl;
            ctrl.ShowStyleChanged(newValue);
        }
        //大于等于0时更新状态
        public int PageShowStyle
        {
            get { return (int)GetValue(PageShowStyleProperty); }
            set { SetValue(PageShowStyleProperty, value); }
        }
        public PagingControl()
        {
            this.InitializeComponent();
            // The strip always starts with page 1.
            this.TabAddPageItem(this.pageNumTab, 1);
        }

        private void pageNumTab_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Passes the zero-based tab index, so page 1 is sent as 0.
            ExecuteCommand("PageNumSelectionCommand", this.pageNumTab.SelectedIndex);
        }

        /// <summary>
        /// 执行继承的DataContext中的分页命令；命令在ViewModel的加载线程中才创建，所以在执行时读取
        /// </summary>
        private void ExecuteCommand(string commandName, int selIndex)
        {
            object context = this.DataContext;
            System.Reflection.PropertyInfo property = context == null ? null : context.GetType().GetProperty(commandName);
            System.Windows.Input.ICommand command = property == null ? null : property.GetValue(context, null) as System.Windows.Input.ICommand;
            if (command != null)
            {
                command.Execute(selIndex);
            }
        }

        /// <summary>
        /// Takes a one-based page number.
        /// </summary>
        private void PageNumSelect(int pageSel)
        {
            System.Threading.Thread thPageNumSel = new System.Threading.Thread(new System.Threading.ParameterizedThreadStart(PageNumSelect));
            thPageNumSel.Start(pageSel);
        }

        private void PageNumSelect(object objPageSel)
        {
            int pageSel = (int)objPageSel;
            this.Dispatcher.Invoke(DispatcherPriority.Normal, new System.Threading.ThreadStart(() =>
            {
                // 页数在界面线程读取
                int itemCount = pageNumTab.Items.Count;
                // Missing tabs up to the requested page are created first. With 2 tabs and page 4,
                // pages 3 and 4 are added and index 3 is selected.
                if (pageSel > itemCount)
                {
                    for (int i = itemCount; i < pageSel; i++)
                    {
                        this.TabAddPageItem(this.pageNumTab, i + 1);
                    }
                }
                pageNumTab.SelectedIndex = pageSel - 1;
            }));
        }
        //添加页面
        private void TabAddPageItem(TabControl tab, int page)
        {
            // Does nothing if a tab for that page already exists, since tabs are counted as pages
            // 1 to Count.
            if (tab.Items.Count >= page)
            {
                return;
            }
            TabItem tin = new TabItem();
            tin.SetResourceReference(Control.StyleProperty, "TabItemStyle1");
            tin.Width = 37;
            tin.Height = 32;
            tin.Header = page;
            tab.Items.Add(tin);
        }

        private void ShowStyleChanged(int styleInt)
        {
            // 0 re-enables next and shows the end tip unless it is collapsed. 1 drops the last
            // page tab while more than one remains and hides the tip. 2 only hides the tip, and
            // any other value has no effect.
            if (styleInt == 0)
            {
                if (this.EndTipButton.Visibility != Visibility.Collapsed)
                {
                    this.EndTipButton.Visibility = Visibility.Visible;
                }
                this.NextPageButton.IsEnabled = true;
            }
            else if (styleInt == 1)
            {
                //只在List.Count!=1的时候才移除项
                if (this.pageNumTab.Items.Count != 1)
                {
                    this.pageNumTab.Items.RemoveAt(this.pageNumTab.Items.Count - 1);
                }
                this.EndTipButton.Visibility = Visibility.Hidden;
            }
            else if (styleInt == 2)
            {
                this.EndTipButton.Visibility = Visibility.Hidden;
            }
        }

        private void NextPageButton_Click_1(object sender, RoutedEventArgs e)
        {
            // 先置“下一页”标记，再以当前页码触发页码变更，ViewModel据此取下一页
            ExecuteCommand("PageNextCommand", this.pageNumTab.SelectedIndex);
            ExecuteCommand("PageNumSelectionCommand", this.pageNumTab.SelectedIndex);
            // A collapsed end tip limits next to existing tabs, so from index 0 with 3 tabs, page
            // 2 is selected. Otherwise the next page is always selected, adding a tab when needed:
            // on page 1 of 1, a tab for page 2 is created.
            if (this.EndTipButton.Visibility == Visibility.Collapsed)
            {
                if ((this.pageNumTab.SelectedIndex + 2) <= this.pageNumTab.Items.Count)
                {
                    this.PageNumSelect(this.pageNumTab.SelectedIndex + 2);
                }
            }
            else
            {
                this.PageNumSelect(this.pageNumTab.SelectedIndex + 2);
            }

        }
    }
}
