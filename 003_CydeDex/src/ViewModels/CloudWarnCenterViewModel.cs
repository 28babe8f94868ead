/*
 * Loads a warning log in pages of PageNum rows and exposes it together with a status code the view
 * uses to show paging. The constructor starts a separate thread that creates both commands and
 * loads page 1, so neither exists yet when the constructor returns. The page command turns the
 * paging control's zero-based index into a page number, adding one more when the next-page command
 * has just set IsNextPage. It then replaces the list and status based on what
 * WarnsLog.GetAllWarnlogList returns.
 */
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using System.Collections.ObjectModel;
using System.Threading;
using Sellaro.Cloud.M;

namespace CydeDex.ViewModels
{
    class CloudWarnCenterViewModel : ViewModelBase
    {
        /// <summary>
        /// 预警信息
        /// </summary>
        private ObservableCollection<WarnsLog> _allWarnsLogList;
        public ObservableCollection<WarnsLog> AllWarnsLogList
        {
            get
            {
                return _allWarnsLogList;
            }

            set
            {
                if (_allWarnsLogList == value)
                {
                    return;
                }

                _allWarnsLogList = value;
                RaisePropertyChanged("AllWarnsLogList");
            }
        }

        /// <summary>
        /// 预警日志分页参数
        /// </summary>
        private int PageNum = 10;//行数

        /// <summary>
        /// 日志数量大于 mPageNum时显示分页控件
        /// </summary>
        private int _warnlogPageShowStyle;//0默认；1数据读取失败；2不够十条；3够10条
        public int WarnlogPageShowStyle
        {
            get
            {
                return _warnlogPageShowStyle;
            }

            set
            {
                if (_warnlogPageShowStyle == value)
                {
                    return;
                }

                _warnlogPageShowStyle = value;
                RaisePropertyChanged("WarnlogPageShowStyle");
            }
        }

        /// <summary>
        /// 点击分页是否为下一页
        /// </summary>
        System.Boolean IsNextPage = false;

        /// <summary>
        /// 页码变更Command
        /// </summary>
        public RelayCommand<int> PageNumSelectionCommand { get; private set; }

        /// <summary>
        /// 点击下一页按钮
        /// </summary>
        public RelayCommand<int> PageNextCommand { get; private set; }
        /// <summary>
        /// constructor
        /// </summary>
        public CloudWarnCenterViewModel()
        {
            // The log query runs off the constructor's thread, so creating this view model does
            // not wait for it.
            Thread thread = new Thread(InitWarnlogList);
            thread.Start();
        }

        /// <summary>
        /// 初始化预警list及分页
        /// </summary>
        private void InitWarnlogList()
        {
            // 预警信息分页点击监听
            PageNumSelectionCommand = new RelayCommand<int>(
                selIndex =>
                {
                    Execute_SelectionChangedCommand(selIndex);
                }
            );

            // 预警信息下一页监听
            PageNextCommand = new RelayCommand<int>(
                selIndex =>
                {
                    Execute_PageNextCommand(selIndex);
                }
            );

            // Page numbers passed to GetAllWarnlogList start at 1, and both arguments are strings;
            // this first load does not set WarnlogPageShowStyle, which stays 0.
            AllWarnsLogList = WarnsLog.GetAllWarnlogList("1", PageNum.ToString());

        }

        /// <summary>
        /// 页码变更
        /// </summary>
        /// <param name="selIndex"></param>
        private void Execute_SelectionChangedCommand(int selIndex)
        {
            // Negative indices are ignored and load nothing.
            if (selIndex < 0)
            {
                return;
            }
            //加1，是因为默认分页控件页码0开始；
            //这个命令 “点击下一页”按钮也会调用 会調用2次，比真实页码大1；
            if (IsNextPage)
            {
                // After a next-page click two are added, so index 2 loads page 4 instead of 3;
                // clearing the flag makes the following change add only one again.
                selIndex = selIndex + 2;
                IsNextPage = false;
            }
            else
            {
                selIndex++;
            }

            ObservableCollection<WarnsLog> _tempWarnsLogList = WarnsLog.GetAllWarnlogList(selIndex.ToString(), this.PageNum.ToString());

            // null means the query failed: the status becomes 1 and the current list stays in
            // place.
            if (_tempWarnsLogList == null)//获取数据失败
            {
                WarnlogPageShowStyle = 1;
                return;
            }

            // With PageNum at 10, 7 rows give status 2 and 10 rows give status 3; 0 rows set
            // status 1 but keep the previous page shown.
            if (_tempWarnsLogList.Count < PageNum)//不够十条
            {
                if (_tempWarnsLogList.Count != 0)
                {
                    AllWarnsLogList = _tempWarnsLogList;
                    WarnlogPageShowStyle = 2;
                    return;
                }
                else
                {
                    WarnlogPageShowStyle = 1;
                }
            }
            else//够十条
            {
                AllWarnsLogList = _tempWarnsLogList;
                WarnlogPageShowStyle = 3;
            }
        }

        /// <summary>
        /// 点击下一页·设置参数
        /// </summary>
        private void Execute_PageNextCommand(int selIndex)
        {
            // Only sets the flag; the next call of the page command adds the extra one.
            IsNextPage = true;
        }

    }
}
