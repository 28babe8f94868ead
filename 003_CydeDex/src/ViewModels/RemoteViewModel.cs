/*
 * View model for the remote view. When it receives "RemoteViewModel_BackServersView", it clears
 * the stored agent info and switches the main view to a new CloudManagerViewModel. Cleanup
 * unregisters it, so a replaced instance no longer responds to that message.
 */
using System.Windows;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;
using Sellaro.Static;
using CydeDex.ModelWin;

namespace CydeDex.ViewModels
{
    class RemoteViewModel : ViewModelBase
    {
        public RemoteViewModel()
        {
            Messenger.Default.Register<string>(this, "RemoteViewModel_BackServersView", RemoteViewModel_BackServersView);
        }

        //返回按钮：只在从服务器列表进入时显示
        public string BackVisibility { get; set; }

        public override void Cleanup()
        {
            Messenger.Default.Unregister(this);
            base.Cleanup();
        }

        private void RemoteViewModel_BackServersView(string res)
        {
            //消除现有的AgentInfo
            ViewModelLocator.SetAppAgentInfo(null, true);

            //Back
            ViewModelLocator._main.SetCurrentView(new CloudManagerViewModel());
        }
    }
}
