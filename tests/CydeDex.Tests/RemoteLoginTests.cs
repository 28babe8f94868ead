/*
 * Sends remote-login requests the way the main view does, as IP, user root, password and a flag.
 * It asserts what arrives on the window, error and update tokens for each kind of answer an
 * address gives. Several tests wait for the main grid to unlock so the login's background work has
 * ended before the next test resets the shell. The remote-login file read through FileHelper shows
 * what a login keeps.
 */
using System.Collections.Generic;
using CydeDex.Common;
using CydeDex.ViewModels;
using GalaSoft.MvvmLight.Messaging;
using Xunit;

namespace CydeDex.Tests
{
    public class RemoteLoginTests : ClientTest
    {
        private static void SendRemoteLogin(string ip, string pwd)
        {
            Messenger.Default.Send<object>(new string[] { ip, "root", pwd, "0" }, "MainViewModel_LoginRemote");
        }

        [Fact]
        public void LoginRemote_OpensRemoteViewAndForgetsPassword()
        {
            string message = Receive<string>("MainWindowsMes", () => SendRemoteLogin("127.0.0.2", "Web01@pwd"));

            Assert.Equal("SetRemoteView", message);
            Assert.Equal("127.0.0.2", ViewModelLocator.GetAppAgentInfo()["serverip"]);
            // The saved entry keeps the IP and user but holds an empty password.
            Assert.Equal(new[] { "127.0.0.2", "root", "", "0" }, FileHelper.GetLocalRemoteLogin()["127.0.0.2"]);
            WaitUnlocked();
        }

        [Fact]
        public void ClearHistory_NextLoginDoesNotWriteItBack()
        {
            Receive<string>("MainWindowsMes", () => SendRemoteLogin("127.0.0.2", "Web01@pwd"));
            WaitUnlocked();
            Messenger.Default.Send<string>("", "ZModelMainView_BackLoginView");
            // The address must be listed after going back, so the final check shows that the clear
            // removed it and the next login did not write it back.
            Assert.Contains("127.0.0.2", ((MainViewModel)ViewModelLocator._main.CurrentViewModel).UserRemoteLoginInfo.Keys);

            Messenger.Default.Send<string>("remoteUser", "MainViewModel_Clear");
            Assert.Equal("SetRemoteView", Receive<string>("MainWindowsMes", () => SendRemoteLogin("127.0.0.5", "Db01@pwd")));
            WaitUnlocked();

            // After the clear, the saved file holds only the address of the login that followed
            // it.
            Assert.Equal(new[] { "127.0.0.5" }, FileHelper.GetLocalRemoteLogin().Keys);
        }

        [Fact]
        public void LoginRemote_WrongPassword_ShowsAgentText()
        {
            string[] error = Receive<string[]>("LoginView_ErrorMsg", () => SendRemoteLogin("127.0.0.2", "wrong"));

            Assert.Equal(new[] { "remoteView", "用户名或密码错误" }, error);
            WaitUnlocked();
        }

        [Fact]
        public void LoginRemote_AgentNeedsNewerClient_AsksForUpdate()
        {
            // The agent at this address asks for a newer client, so the update token fires instead
            // of a remote view. Its dictionary carries the update flag and both version strings.
            Dictionary<string, string> info = Receive<Dictionary<string, string>>("MainWindows_Update", () => SendRemoteLogin("127.0.0.3", "Web02@pwd"));

            Assert.Equal("1", info["update"]);
            Assert.Equal("1.2.0", info["ClientVersion"]);
            Assert.Equal("2.1.0.0", info["AgentVersion"]);
        }

        [Fact]
        public void LoginRemote_NoAgentThere_ShowsReasonWithoutUpdate()
        {
            // Nothing answers at this address. The error text is checked only by its prefix, and
            // this test does not wait for the grid to unlock.
            string[] error = Receive<string[]>("LoginView_ErrorMsg", () => SendRemoteLogin("127.0.1.1", "any"));

            Assert.Equal("remoteView", error[0]);
            Assert.StartsWith("无法连接服务器", error[1]);
        }
    }
}
