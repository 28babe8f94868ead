/*
 * Main-window view model that holds the current child view model and the string values bound to
 * the loading overlay and the main grid's enabled state. Construction shows the login view model
 * unlocked and registers for a message that returns to the login view. SetCurrentView calls
 * Cleanup on the outgoing view model before the swap, so its messenger registrations can be
 * removed.
 */
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;
using CydeDex.Common;
using CydeDex.ModelWin;

namespace CydeDex.ViewModels
{
    /// 主窗口下子界面的切换
    public class ZModelMainView : ViewModelBase
    {
        #region 绑定数据
        private ViewModelBase _currentViewModel;
        public ViewModelBase CurrentViewModel
        {
            get 
            { 
                return _currentViewModel; 
            }

            set
            {
                // Assigning the same instance raises no notification.
                if (_currentViewModel == value)
                    return;

                _currentViewModel = value;
                this.RaisePropertyChanged("CurrentViewModel");
            }
        }

        /// <summary>
        /// Holds "True" or "False" as strings, set by LockView and UnlockView.
        /// </summary>
        private string _mainGridIsEnabled;
        public string MainGridIsEnabled
        {
            get { return _mainGridIsEnabled; }
            set
            {
                if (_mainGridIsEnabled == value) return;
                _mainGridIsEnabled = value;
                this.RaisePropertyChanged("MainGridIsEnabled");
            }
        }

        private string _loadGridVisibility;
        public string LoadGridVisibility
        {
            get { return _loadGridVisibility; }
            set
            {
                if (_loadGridVisibility == value) return; 
                _loadGridVisibility = value;
                this.RaisePropertyChanged("LoadGridVisibility");
            }
        }

        #endregion

        //关闭
        public RelayCommand CloseExCommand
        {
            get;
            private set;
        }

        //最小化
        public RelayCommand MiniExCommand
        {
            get;
            private set;
        }

        private MainViewModel _mainViewModel;
        public ZModelMainView() 
        {
            //进入loginView
            if (_mainViewModel == null)
            {
                _mainViewModel = new MainViewModel();
            }
            CurrentViewModel = _mainViewModel;
            this.UnlockView();

            Messenger.Default.Register<string>(this, "ZModelMainView_BackLoginView", BackLoginView);
        }

        public override void Cleanup()
        {
            Messenger.Default.Unregister(this);
            base.Cleanup();
        }

        //返回登录界面
        private void BackLoginView(string msg)
        {
            //切换页面
            this.SetCurrentView(new MainViewModel());
            //改变Flag
            ViewModelLocator.SetCurrentViewFlag("MainViewModel");
            // This overwrites the previous call, so the flag ends up as "LoginView".
            ViewModelLocator.SetCurrentViewFlag("LoginView");
        }

        //界面切换
        public void SetCurrentView(ViewModelBase viewModel)
        {
            //清除页面回收空间
            this.CurrentViewModel.Cleanup();
            // Clearing the value first means a change is raised even when the same instance is
            // passed back in.
            this.CurrentViewModel = null;
            this.CurrentViewModel = viewModel;
        }

        public void LockView()
        {
            // Shows the loading overlay and disables the main grid until UnlockView is called.
            LoadGridVisibility = "Visible";
            MainGridIsEnabled = "False";
        }

        public void UnlockView()
        {
            LoadGridVisibility = "Collapsed";
            MainGridIsEnabled = "True";
        }


    }
}
