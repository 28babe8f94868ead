/*
 * Logs in, opens the server list and exercises a row's link, logout, IP-sync and edit actions
 * against credentials saved locally for that row. SaveCredentials sends server ID, IP, user and
 * password on the save token as the dialog does. Later link or edit clicks read those values back,
 * and a row with nothing saved makes the view model ask for them instead. Listed fetches the
 * account's server list again, 20 to a page, to see status changes that the open model has not
 * reloaded.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using CydeDex.Common;
using CydeDex.ViewModels;
using GalaSoft.MvvmLight.Messaging;
using Sellaro.Cloud.M;
using Xunit;

namespace CydeDex.Tests
{
    public class ServerLinkTests : ClientTest
    {
        private readonly CloudServersViewModel model;

        public ServerLinkTests()
        {
            model = OpenServerList();
        }

        private Servers Row(string serverID)
        {
            // Single fails the test if the ID is missing from the loaded first page or appears
            // more than once.
            return model.AllServerInfoList.Single(server => server.serverID == serverID);
        }

        private static void SaveCredentials(string serverID, string ip, string pwd)
        {
            Messenger.Default.Send<string[]>(new[] { serverID, ip, "root", pwd }, "CloudServersViewModel_SaveLocalInfo");
        }

        private static Servers Listed(string serverID)
        {
            // SingleOrDefault gives null for an ID that is not among the first 20 servers, so
            // reading Status on the result then throws.
            return Servers.GetServersList("1", "20").SingleOrDefault(server => server.serverID == serverID);
        }

        [Fact]
        public void Link_WithSavedCredentials_OpensRemoteView()
        {
            SaveCredentials("SRV-A01", "127.0.0.2", "Web01@pwd");

            string message = Receive<string>("MainWindowsMes", () => Messenger.Default.Send<object>(Row("SRV-A01"), "CloudServersViewModel_Click_RemoteLink"));

            Assert.Equal("SetRemoteView", message);
            Assert.Equal("SRV-A01", ViewModelLocator.GetAppAgentInfo()["serverID"]);
        }

        [Fact]
        public void BackFromRemoteView_ShowsServerListAndForgetsAgent()
        {
            SaveCredentials("SRV-A01", "127.0.0.2", "Web01@pwd");
            Receive<string>("MainWindowsMes", () => Messenger.Default.Send<object>(Row("SRV-A01"), "CloudServersViewModel_Click_RemoteLink"));
            // Puts a RemoteViewModel into the shell so that going back starts from the remote
            // view. The agent's IP must already be stored at this point.
            ViewModelLocator._main.SetCurrentView(new RemoteViewModel());
            Assert.Equal("127.0.0.2", ViewModelLocator.GetAppAgentInfo()["serverip"]);

            Messenger.Default.Send<string>("返回登录", "RemoteViewModel_BackServersView");

            Assert.IsType<CloudManagerViewModel>(ViewModelLocator._main.CurrentViewModel);
            // Going back swaps the shell's view for the cloud manager and removes serverip from
            // the agent info.
            Assert.False(ViewModelLocator.GetAppAgentInfo().ContainsKey("serverip"));
        }

        [Fact]
        public void Link_WithoutCredentials_AsksForThem()
        {
            string[] ask = Receive<string[]>("CloudServersView_RemoteLink", () => Messenger.Default.Send<object>(Row("SRV-B01"), "CloudServersViewModel_Click_RemoteLink"));

            // The request holds the action, an empty slot, the server ID, the row's IP, user root
            // and an empty password, because nothing was saved for SRV-B01.
            Assert.Equal(new[] { "link", "", "SRV-B01", "127.0.1.1", "root", "" }, ask);
        }

        [Fact]
        public void AddServer_PutsItOnTheAccount()
        {
            string message = Receive<string>("MainWindowsMes", () =>
                Messenger.Default.Send<string[]>(new[] { "link", "", "127.0.0.4", "root", "App01@pwd" }, "CloudServersViewModel_RemoteLink"));

            Assert.Equal("SetRemoteView", message);
            Assert.Equal("在线", Listed("SRV-A03").Status);
        }

        [Fact]
        public void Logout_ShowsServerOffline()
        {
            SaveCredentials("SRV-A04", "127.0.0.5", "Db01@pwd");

            Messenger.Default.Send<object>(Row("SRV-A04"), "CloudServersViewModel_Click_Logout");

            // The logout completes in the background, so this polls a freshly fetched list until
            // the row shows the offline text.
            WaitFor(() => Listed("SRV-A04").Status == "离线");
        }

        [Fact]
        public void SyncIp_ReportsEachCheckedRow_ThenSavedCredentialsLink()
        {
            SaveCredentials("SRV-A05", "127.0.0.6", "Db02@pwd");
            // SRV-A06 is saved with a password the agent rejects, so it lands in fail. SRV-B03 has
            // nothing saved, so it lands in need_info.
            SaveCredentials("SRV-A06", "127.0.0.7", "wrong");
            foreach (string serverID in new[] { "SRV-A05", "SRV-A06", "SRV-B03" })
            {
                Row(serverID).isChecked = true;
            }

            // The result is keyed success, fail and need_info. Success rows hold ID, alias and IP;
            // fail rows add user, password and the agent's error text; need_info rows add user and
            // an empty password.
            Dictionary<string, List<string[]>> result = Receive<Dictionary<string, List<string[]>>>("CloudServersView_ShowSynIpResult", () =>
                Messenger.Default.Send<string>("syn_ip", "CloudServersViewModel_Click_DoSomeThing"));

            Assert.Equal(new[] { "SRV-A05", "db-02", "127.0.0.6" }, result["success"].Single());
            Assert.Equal(new[] { "SRV-A06", "cache-01", "127.0.0.7", "root", "wrong", "用户名或密码错误" }, result["fail"].Single());
            Assert.Equal(new[] { "SRV-B03", "dns-01", "127.0.1.3", "root", "" }, result["need_info"].Single());

            // Saving working credentials over the failed ones lets the same row link right away,
            // without another sync.
            SaveCredentials("SRV-A06", "127.0.0.7", "Cache01@pwd");
            string message = Receive<string>("MainWindowsMes", () => Messenger.Default.Send<object>(Row("SRV-A06"), "CloudServersViewModel_Click_RemoteLink"));
            Assert.Equal("SetRemoteView", message);
        }

        [Fact]
        public void EditServer_SavedCredentialsServeTheNextLink()
        {
            // A wrong password is saved here so that the edit reply can be seen to echo exactly
            // what was saved.
            SaveCredentials("SRV-A01", "127.0.0.2", "wrong");
            Servers server = Row("SRV-A01");
            string[] edit = Receive<string[]>("CloudServersView_EditServerInfo", () =>
                Messenger.Default.Send<object>(server, "CloudServersViewModel_Click_EditServerInfo"));
            Assert.Equal(new[] { "", "10001", "SRV-A01", "web-01", "127.0.0.2", "root", "wrong" }, edit);

            // The save message drops the first element of the edit reply, keeping user ID, server
            // ID, alias, IP, user and password.
            Messenger.Default.Send<string[]>(new[] { edit[1], edit[2], "web-01", "127.0.0.2", "root", "Web01@pwd" }, "CloudServersViewModel_EditServerInfo");
            // Saving makes the model reload its rows, so this waits until Row returns a new
            // Servers object for the ID before linking.
            WaitFor(() => Row("SRV-A01") != server);

            string message = Receive<string>("MainWindowsMes", () => Messenger.Default.Send<object>(Row("SRV-A01"), "CloudServersViewModel_Click_RemoteLink"));
            Assert.Equal("SetRemoteView", message);
        }

        [Fact]
        public void EditServer_OpensWithWhatWasSavedForTheRow()
        {
            // This row, built by hand with a space in its ID, shows that saved credentials are
            // found again under that same ID.
            Servers spaced = new Servers { serverID = "SRV B02", userid = "10001", alias = "b-02", wwwip = "127.0.1.2" };
            SaveCredentials(spaced.serverID, "127.0.1.2", "B02@pwd");
            Assert.Equal(new[] { "", "10001", "SRV B02", "b-02", "127.0.1.2", "root", "B02@pwd" }, Receive<string[]>("CloudServersView_EditServerInfo", () =>
                Messenger.Default.Send<object>(spaced, "CloudServersViewModel_Click_EditServerInfo")));

            // a saved file that holds nothing: the dialog opens as for a server never saved
            File.WriteAllText(string.Format(@"{0}\data\admin\{1}.dat", Sellaro.Static.Path.root, Utils.Hash_MD5_16("SRV-B03", true)), "");
            // With an empty saved file, the user and password slots both come back empty. The link
            // request for an unsaved row, by contrast, offers user root.
            Assert.Equal(new[] { "", "10001", "SRV-B03", "dns-01", "127.0.1.3", "", "" }, Receive<string[]>("CloudServersView_EditServerInfo", () =>
                Messenger.Default.Send<object>(Row("SRV-B03"), "CloudServersViewModel_Click_EditServerInfo")));
        }
    }
}
