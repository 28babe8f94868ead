/*
 * Holds the child view models behind a tabbed cloud-management view and creates or swaps them as
 * tabs are selected. The servers view model is made in the constructor, while the analysis and
 * warning ones are created on their first selection and then reused. Selecting tab 0 asks the main
 * view model to replace the current view with a new CloudViewModel. Cleanup passes on to every
 * child that exists and then unregisters from the default messenger.
 */
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;

namespace CydeDex.ViewModels
{
    class CloudManagerViewModel : ViewModelBase
    {
        private ViewModelBase _contentServersCenterView;
        public ViewModelBase ContentServersCenterView
        {
            get
            {
                return _contentServersCenterView;
            }

            set
            {
                // Assigning the same instance again raises no PropertyChanged, so bindings are not
                // refreshed for nothing; the other two properties follow the same rule.
                if (_contentServersCenterView == value)
                {
                    return;
                }

                _contentServersCenterView = value;
                RaisePropertyChanged("ContentServersCenterView");
            }
        }

        private ViewModelBase _contentAnalysisCenterView;
        public ViewModelBase ContentAnalysisCenterView
        {
            get
            {
                return _contentAnalysisCenterView;
            }

            set
            {
                if (_contentAnalysisCenterView == value)
                {
                    return;
                }

                _contentAnalysisCenterView = value;
                RaisePropertyChanged("ContentAnalysisCenterView");
            }
        }

        private ViewModelBase _contentWarnCenterView;
        public ViewModelBase ContentWarnCenterView
        {
            get
            {
                return _contentWarnCenterView;
            }

            set
            {
                if (_contentWarnCenterView == value)
                {
                    return;
                }

                _contentWarnCenterView = value;
                RaisePropertyChanged("ContentWarnCenterView");
            }
        }

        /// <summary>
        /// TabControl切换方法
        /// </summary>
        public RelayCommand<double> SelectionChangedCommand { get; private set; }

        public CloudManagerViewModel()
        {
            // The tab index arrives as a double and is compared below against whole numbers.
            SelectionChangedCommand = new RelayCommand<double>(
                selIndex =>
                {
                    Execute_SelectionChangedCommand(selIndex);
                }
            );
            // Sets the field directly, so no change notification is raised; the constructor has
            // not returned yet, so no binding has read the value.
            _contentServersCenterView = new CloudServersViewModel();
        }

        private void Execute_SelectionChangedCommand(double selIndex)
        {
            // Only indices 0, 2 and 3 do anything; any other index is ignored.
            if (selIndex == 0)
            {
                ViewModelLocator._main.SetCurrentView(new CloudViewModel());
            }else if (selIndex == 2)
            {
                // Created only once; later selections of this tab keep the same instance and its
                // loaded state.
                if (ContentAnalysisCenterView == null)
                {
                    ContentAnalysisCenterView = new CloudAnalysisCenterViewModel();
                }
            }else if (selIndex == 3)
            {
                if (ContentWarnCenterView == null)
                {
                    ContentWarnCenterView = new CloudWarnCenterViewModel();
                }
            }
        }

        public override void Cleanup()
        {
            // Children that were never created are skipped, and base.Cleanup runs last.
            if (ContentServersCenterView != null)
            {
                ContentServersCenterView.Cleanup();
            }
            if (ContentAnalysisCenterView != null)
            {
                ContentAnalysisCenterView.Cleanup();
            }
            if (ContentWarnCenterView != null)
            {
                ContentWarnCenterView.Cleanup();
            }

            GalaSoft.MvvmLight.Messaging.Messenger.Default.Unregister(this);

            base.Cleanup();
        }

    }
}
