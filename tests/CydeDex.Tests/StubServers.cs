using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Threading;
using System.Xml.Linq;
using CydeDex.ViewModels;
using GalaSoft.MvvmLight.Messaging;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace CydeDex.Tests
{
    /// <summary>
    /// Starts the stand-ins from stubs/ with fresh data for one test class and stops them after it.
    /// The client's per-user files go to a temporary folder, and config/update.xml beside the tests
    /// points the client at the stand-in on this machine.
    /// </summary>
    public sealed class StubServers : IDisposable
    {
        private readonly Process process;

        static StubServers()
        {
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", Path.Combine(Path.GetTempPath(), "sellaro-tests-" + Guid.NewGuid().ToString("N")));
            string config = Sellaro.Static.Path.path_config_update;
            XDocument doc = XDocument.Load(config);
            doc.Element("Root").SetElementValue("ServerIP", "127.0.0.1");
            doc.Save(config);
        }

        public StubServers()
        {
            DirectoryInfo folder = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory);
            while (!Directory.Exists(Path.Combine(folder.FullName, "stubs", "SellaroStubs")))
            {
                folder = folder.Parent;
            }
            FileInfo dll = new DirectoryInfo(Path.Combine(folder.FullName, "stubs", "SellaroStubs", "bin"))
                .GetFiles("SellaroStubs.dll", SearchOption.AllDirectories).OrderByDescending(file => file.LastWriteTime).First();
            ProcessStartInfo start = new ProcessStartInfo("dotnet", "\"" + dll.FullName + "\"") { UseShellExecute = false, RedirectStandardOutput = true };
            process = Process.Start(start);
            process.BeginOutputReadLine();
            ClientTest.WaitFor(() => IsListening("127.0.0.1", 8081) && IsListening("127.0.0.7", 6361));
        }

        private static bool IsListening(string address, int port)
        {
            try
            {
                using (TcpClient client = new TcpClient(address, port))
                {
                    return true;
                }
            }
            catch (SocketException)
            {
                return false;
            }
        }

        public void Dispose()
        {
            process.Kill();
            process.WaitForExit();
        }
    }

    /// <summary>
    /// Each test starts with a new Messenger and a new shell, as the program does at start.
    /// </summary>
    public abstract class ClientTest : IClassFixture<StubServers>, IDisposable
    {
        protected ClientTest()
        {
            Messenger.Reset();
            new ViewModelLocator();
        }

        public void Dispose()
        {
            ViewModelLocator.CloudLoginActiveClose();
        }

        public static void WaitFor(Func<bool> condition)
        {
            DateTime end = DateTime.Now.AddSeconds(30);
            while (!condition())
            {
                Assert.True(DateTime.Now < end, "timed out");
                Thread.Sleep(50);
            }
        }

        /// <summary>
        /// Runs send and returns the first message that then arrives on token.
        /// </summary>
        protected static T Receive<T>(string token, Action send)
        {
            T received = default(T);
            object recipient = new object();
            using (ManualResetEvent done = new ManualResetEvent(false))
            {
                Messenger.Default.Register<T>(recipient, token, false, message => { received = message; done.Set(); }, true);
                send();
                Assert.True(done.WaitOne(30000), "no message on " + token);
                Messenger.Default.Unregister(recipient);
            }
            return received;
        }

        protected static void WaitUnlocked()
        {
            WaitFor(() => ViewModelLocator._main.MainGridIsEnabled == "True" && ViewModelLocator._main.LoadGridVisibility == "Collapsed");
        }

        /// <summary>
        /// Logs in to the stand-in's cloud account as the login screen does.
        /// </summary>
        protected static void LoginCloud()
        {
            string message = Receive<string>("MainWindowsMes", () =>
                Messenger.Default.Send<object>(new string[] { "admin", "Admin@2026", "1", "0" }, "MainViewModel_LoginCloud"));
            Assert.Equal("SetCloudView", message);
            WaitUnlocked();
        }

        /// <summary>
        /// Logs in and waits for the server list's first page.
        /// </summary>
        internal static CloudServersViewModel OpenServerList()
        {
            LoginCloud();
            CloudServersViewModel model = new CloudServersViewModel();
            WaitFor(() => model.AllServerInfoList != null);
            return model;
        }
    }
}
