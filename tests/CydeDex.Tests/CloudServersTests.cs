/*
 * Drives the cloud server list through its paging commands and through the Messenger tokens the
 * view would send. It then reads the replies the view model sends back on its own tokens. The
 * model field is rebuilt for each test by OpenServerList, so every test starts from a freshly
 * loaded first page of 10 rows.
 */
using System.Linq;
using CydeDex.ViewModels;
using GalaSoft.MvvmLight.Messaging;
using Sellaro.Cloud.M;
using Xunit;

namespace CydeDex.Tests
{
    public class CloudServersTests : ClientTest
    {
        private readonly CloudServersViewModel model;

        public CloudServersTests()
        {
            model = OpenServerList();
        }

        [Fact]
        public void ServerList_PagesUntilTheEnd()
        {
            Assert.Equal(10, model.AllServerInfoList.Count);
            // Single also checks that SRV-B01 appears exactly once on the loaded page.
            Assert.Equal("离线", model.AllServerInfoList.Single(server => server.serverID == "SRV-B01").Status);

            model.PageNumSelectionCommand.Execute(1);
            Assert.Equal(3, model.AllServerInfoList.Count);
            Assert.Equal(2, model.ServerinfoPageShowStyle);

            model.PageNextCommand.Execute(1);
            model.PageNumSelectionCommand.Execute(1);
            Assert.Equal(3, model.AllServerInfoList.Count);
            Assert.Equal(1, model.ServerinfoPageShowStyle);
        }

        [Fact]
        public void EditAlias_TakenAlias_ComesBackToTheDialog()
        {
            Servers server = model.AllServerInfoList.Single(row => row.serverID == "SRV-B01");
            // The save message takes the reply shifted by one place: user ID, server ID, alias,
            // IP, user and password. Here only the alias is swapped for one that another row
            // already uses.
            string[] edit = Receive<string[]>("CloudServersView_EditServerInfo", () =>
                Messenger.Default.Send<object>(server, "CloudServersViewModel_Click_EditServerInfo"));

            string[] reply = Receive<string[]>("CloudServersView_EditServerInfo", () =>
                Messenger.Default.Send<string[]>(new[] { edit[1], edit[2], "web-02", edit[4], edit[5], edit[6] }, "CloudServersViewModel_EditServerInfo"));

            // The refused edit comes back on the dialog's own token with a message first, then the
            // user ID, server ID and refused alias. Elements after the fourth are not checked.
            Assert.Equal(new[] { "该别名已存在", "10001", "SRV-B01", "web-02" }, reply.Take(4));
        }

        [Fact]
        public void CheckAll_ChecksEveryRowAndTellsItsCheckBox()
        {
            int changed = 0;
            foreach (Servers server in model.AllServerInfoList)
            {
                // Counts isChecked change notifications across all rows, so 10 notifications for
                // 10 rows shows that check-all raised them rather than only setting the values.
                server.PropertyChanged += (sender, e) => changed += e.PropertyName == "isChecked" ? 1 : 0;
            }

            Messenger.Default.Send<bool>(true, "CloudServersViewModel_Click_CheckAll");

            Assert.All(model.AllServerInfoList, server => Assert.True(server.isChecked));
            Assert.Equal(10, changed);
        }
    }
}
