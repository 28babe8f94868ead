using System.Xml.Linq;
using CydeDex.Common;
using CydeDex.ViewModels;
using GalaSoft.MvvmLight.Messaging;
using Xunit;

namespace CydeDex.Tests
{
    public class CloudLoginTests : ClientTest
    {
        [Fact]
        public void LoginCloud_OpensCloudViewAndKeepsHistory()
        {
            LoginCloud();

            Assert.Equal("admin", ViewModelLocator.CLOUD_USER_NAME);
            Assert.Equal(new[] { "admin", "Admin@2026", "1", "0" }, FileHelper.GetLocalCloudLogin()["admin"]);
        }

        [Fact]
        public void BackToLogin_NewLoginScreenTakesTheNextLogin()
        {
            LoginCloud();
            MainViewModel before = (MainViewModel)ViewModelLocator._main.CurrentViewModel;

            Messenger.Default.Send<string>("", "ZModelMainView_BackLoginView");

            MainViewModel login = Assert.IsType<MainViewModel>(ViewModelLocator._main.CurrentViewModel);
            Assert.NotSame(before, login);
            Assert.Equal("LoginView", ViewModelLocator.currentViewFlag);
            LoginCloud();
        }

        [Fact]
        public void LoginCloud_WrongPassword_ShowsServerTextAndUnlocks()
        {
            string[] error = Receive<string[]>("LoginView_ErrorMsg", () =>
                Messenger.Default.Send<object>(new string[] { "admin", "wrong", "1", "0" }, "MainViewModel_LoginCloud"));

            Assert.Equal(new[] { "cloudView", "用户名或密码错误" }, error);
            WaitUnlocked();
        }

        [Fact]
        public void LoginCloud_ClientOlderThanServerApi_IsRefused_SameVersionIsTaken()
        {
            string config = Sellaro.Static.Path.path_config_update;
            XDocument doc = XDocument.Load(config);
            string version = doc.Root.Element("ClientUpdateInfo").Element("NowVersion").Value;
            try
            {
                doc.Root.Element("ClientUpdateInfo").SetElementValue("NowVersion", "1.1.9");
                doc.Save(config);
                string[] error = Receive<string[]>("LoginView_ErrorMsg", () =>
                    Messenger.Default.Send<object>(new string[] { "admin", "Admin@2026", "1", "0" }, "MainViewModel_LoginCloud"));
                Assert.Equal(new[] { "cloudView", "客户端版本过低，请更新客户端" }, error);
                WaitUnlocked();

                // the server's API version is "1.2"
                doc.Root.Element("ClientUpdateInfo").SetElementValue("NowVersion", "1.2");
                doc.Save(config);
                LoginCloud();
            }
            finally
            {
                doc.Root.Element("ClientUpdateInfo").SetElementValue("NowVersion", version);
                doc.Save(config);
            }
        }
    }
}
