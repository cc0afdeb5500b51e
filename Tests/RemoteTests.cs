/*
 * Starts the real program once for the whole Remote collection and tests it through its remote
 * interface as a client would. RunningProgram serves a simulated scope on a local TCP port,
 * advertises it through VISA_RESOURCES and runs Main on an STA thread. It then answers the
 * connection dialog from outside and waits for port 9888 before creating the IRemoteStf proxy. The
 * tests share that one program, and several of them put back suppression, connection or email
 * state after use. Dispose asks the program to exit through the proxy and waits for its thread.
 */
using System;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Keysight.STF.Core;
using Keysight.STF.Device;
using Keysight.STF.Remote;
using Keysight.STF.Remote.Exceptions;
using SimScope;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The program started as its Main starts it, on the shipped app directory alone: the user
    /// picks the simulated scope, the one instrument VISA lists, in the connection dialog. It serves
    /// remote clients on port 9888; Exit ends it when the tests are done.
    /// </summary>
    public class RunningProgram : IDisposable
    {
        /// <summary>
        /// As a field initializer it runs before the constructor body, and its directory is Main's
        /// only argument.
        /// </summary>
        public readonly string Root = ShippedApp.Create();
        public readonly string ScopeAddress;
        public readonly IRemoteStf Server;
        /// <summary>
        /// The simulated instrument is kept so that Dispose can release it after the program thread
        /// is joined.
        /// </summary>
        private readonly Server m_Scope;
        private readonly Thread m_Program;
        /// <summary>
        /// Set on the program thread when Main throws. The constructor's waits check it and rethrow
        /// the exception on the test thread.
        /// </summary>
        private Exception m_StartError;
        public string[] ListedByTheDialog;
        public bool ConnectedByTheDialog;

        public RunningProgram()
        {
            // The IDN line gives the model and serial that the dialog and ScopeInfo report. Port 0
            // lets the server take a free port, which is read back from Port below.
            m_Scope = new Server(new Scope(Settings.Parse(new[]
            {
                "idn SimScope,DSO9404A,SIM0000042,06.40.00901",
                "CHAN1 sine amplitude=1 frequency=5e3",
            })), 0);
            m_Scope.Start();
            ScopeAddress = "TCPIP0::127.0.0.1::" + m_Scope.Port + "::SOCKET";
            // Set before Main starts, so the program's scan lists this one address.
            Environment.SetEnvironmentVariable("VISA_RESOURCES", ScopeAddress);
            // a first start: no settings saved beside the program by earlier tests, so the preferences are the defaults
            File.Delete(Path.Combine(Path.GetDirectoryName(typeof(Keysight.STF.Data.DataManager).Assembly.Location), "settings.ini"));
            // Main blocks for the program's lifetime, so it gets its own thread, and an exception
            // from it is kept instead of being lost with that thread.
            m_Program = new Thread(() =>
            {
                try { PowerAppGUI.Program.Main(new[] { Root }); }
                catch (Exception e) { m_StartError = e; }
            });
            // Windows Forms needs a single-threaded apartment on the thread that runs its message
            // loop.
            m_Program.SetApartmentState(ApartmentState.STA);
            m_Program.Start();
            ConnectionForm dialog = null;
            // Polls for up to 30 s until a visible ConnectionForm is open or Main has failed.
            // Application.OpenForms also sees forms opened on the program's thread.
            Assert.True(SpinWait.SpinUntil(() => (dialog = Application.OpenForms.OfType<ConnectionForm>().FirstOrDefault(f => f.Visible)) != null || m_StartError != null, 30000), "the connection dialog opens");
            if (m_StartError != null)
                throw m_StartError;
            ListBox devices = (ListBox)dialog.Controls.Find("DeviceList", true)[0];
            // the user waits for the scan's list, picks the scope and connects...
            Assert.True(SpinWait.SpinUntil(() => (int)dialog.Invoke((Func<int>)(() => devices.Items.Count)) > 0, 30000), "the dialog lists the scope");
            // The copy, the selection and the click all run on the UI thread, and the items are
            // copied before Connect is clicked.
            dialog.Invoke((MethodInvoker)(() =>
            {
                ListedByTheDialog = devices.Items.Cast<string>().ToArray();
                devices.SelectedIndex = 0;
                ((Button)dialog.Controls.Find("Connect", true)[0]).PerformClick();
            }));
            // the client proxy is made once the program has registered its channel...
            for (int i = 0; RemoteManager.CoreApp == null || !Listening(); i++)
            {
                // Polls every 100 ms, up to 300 times (about 30 s), until MainCore is registered
                // and port 9888 accepts a connection. A failure of Main ends the wait at once.
                if (m_StartError != null)
                    throw m_StartError;
                Assert.True(i < 300, "the program starts");
                Thread.Sleep(100);
            }
            Server = RemoteStfUtilities.GetRemoteStf("127.0.0.1");
            // Read right after the dialog's connect, because later tests connect and disconnect
            // the shared program.
            ConnectedByTheDialog = AppState.ConnectedToInstrument;
        }

        private static bool Listening()
        {
            // A connection that opens means something is listening on 9888; a SocketException
            // means nothing is yet.
            try { new TcpClient("127.0.0.1", 9888).Close(); return true; }
            catch (SocketException) { return false; }
        }

        /// <summary>
        /// Runs the tests as a remote client runs them, behind the licence, which nothing grants:
        /// the test answers TestManager's licence check itself for this run. Waits for the run to
        /// end and returns the run's errors.
        /// </summary>
        public string RunBehindTheLicence(params string[] remoteTags)
        {
            // TestManager is a non-public instance property of MainCore, so it is read by
            // reflection from the running program's MainCore.
            TestManager manager = (TestManager)typeof(MainCore).GetProperty("TestManager", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(RemoteManager.CoreApp);
            // A handler that returns true answers the licence check for as long as it stays
            // subscribed.
            TestManager.CoreCheckEventHandler grant = () => true;
            manager.CheckLicense += grant;
            string errors = "";
            // Each error message is appended as it arrives, with no separator, so a single error
            // yields exactly its message.
            MainCore.TestErrorEventHandler onError = (message, exception) => errors += message;
            RemoteManager.CoreApp.OnTestError += onError;
            Server.ConnectOscilloscope(ScopeAddress);
            Server.SelectedTests = remoteTags;
            Server.Run();
            // Running is polled every 100 ms, up to about 30 s, until the run ends.
            for (int i = 0; i < 300 && Server.Running; i++)
                Thread.Sleep(100);
            // Both handlers are removed so later tests, above all the licence refusal, see the
            // program's own check again.
            RemoteManager.CoreApp.OnTestError -= onError;
            manager.CheckLicense -= grant;
            Assert.False(Server.Running);
            return errors;
        }

        public void Dispose()
        {
            // Exit makes Main return so the thread can be joined. The scope is released even if
            // the 20 s wait runs out, before the assertion can throw.
            Server.Exit(true, false);
            bool exited = m_Program.Join(20000);
            m_Scope.Dispose();
            Assert.True(exited, "the program ends when a remote client calls Exit");
        }
    }

    /// <summary>
    /// A client-side handler of the server's events; remoting calls it back.
    /// </summary>
    public class EventCatcher : MarshalByRefObject
    {
        /// <summary>
        /// The last message the server sent to OnEvent; it stays null until an event arrives.
        /// </summary>
        public string Received;

        public void OnEvent(object sender, RemoteStfEventArgs args)
        {
            Received = args.MessageFromServer;
        }

        /// <summary>
        /// A null lease never expires, so the remoting runtime keeps this callback target alive
        /// however long a test takes.
        /// </summary>
        public override object InitializeLifetimeService()
        {
            return null;
        }
    }

    /// <summary>
    /// xUnit builds one RunningProgram for the classes in the "Remote" collection, passes it to
    /// their constructors and disposes it after the last test. Tests in one collection do not run
    /// in parallel.
    /// </summary>
    [CollectionDefinition("Remote")]
    public class RemoteCollection : ICollectionFixture<RunningProgram> { }

    [Collection("Remote")]
    public class RemoteTests
    {
        private readonly RunningProgram m_Program;
        private readonly IRemoteStf m_Server;

        public RemoteTests(RunningProgram program)
        {
            m_Program = program;
            m_Server = program.Server;
        }

        [Fact]
        public void NameVersionsAndPingReply()
        {
            EventCatcher catcher = new EventCatcher();
            // Subscribing before Ping lets the reply event reach the catcher. The handler is
            // removed at the end so the shared proxy keeps no handler for later tests.
            m_Server.PingEvent += catcher.OnEvent;

            m_Server.Ping();

            Assert.Equal("Power Analysis", m_Server.ApplicationName);
            Assert.Equal(new Version(1, 0), m_Server.ApplicationVersion);
            Assert.Equal(new Version(0, 30), m_Server.RemoteInterfaceVersion);
            Assert.Equal("Reply from Power Analysis", catcher.Received);
            m_Server.PingEvent -= catcher.OnEvent;
        }

        [Fact]
        public void TestsAndGroupsAreListedAndSelected()
        {
            // The option name selects what GetCurrentOptions returns, and an unknown name is
            // refused with ArgumentException.
            TestInfo[] tests = m_Server.GetCurrentOptions("TestsInfo").Cast<TestInfo>().ToArray();
            TestGroupInfo[] groups = m_Server.GetCurrentOptions("TestGroupsInfo").Cast<TestGroupInfo>().ToArray();

            Assert.Contains(tests, t => t.ID == "stdsteps.Compute" && t.Name == "Compute");
            Assert.Equal("Power Analysis", groups[0].Name);
            m_Server.SelectedTestGroup = groups[0].Name;
            Assert.Equal(groups[0].Name, m_Server.SelectedTestGroup);
            m_Server.SelectedTests = new[] { "stdsteps.Compute" };
            Assert.Equal(new[] { "stdsteps.Compute" }, m_Server.SelectedTests);
            Assert.Throws<ArgumentException>(() => m_Server.GetCurrentOptions("Nothing"));
        }

        [Fact]
        public void ConfigsAreListedReadAndSetAndAnUnknownOneIsRefused()
        {
            // Single fails unless exactly one config is named Gain. Its Values must match the list
            // that GetAllOptionsForMember gives for the same member.
            ConfigInfo gain = m_Server.GetAllOptions("ConfigsInfo").Cast<ConfigInfo>().Single(c => c.Variable == "Gain");

            Assert.Equal("Gain", gain.Label);
            Assert.Equal(ConfigConnectionMode.Edit, gain.AvailableMode);
            Assert.Equal(gain.Values, m_Server.GetAllOptionsForMember("ConfigValues", "Gain").Cast<string>());
            // Values travel as strings both ways, and an unknown config is refused with
            // InvalidConfigActionException on both get and set.
            m_Server.SetConfig("Gain", "5");
            Assert.Equal("5", m_Server.GetConfig("Gain"));
            Assert.Throws<InvalidConfigActionException>(() => m_Server.GetConfig("NoSuchConfig"));
            Assert.Throws<InvalidConfigActionException>(() => m_Server.SetConfig("NoSuchConfig", "1"));
        }

        [Fact]
        public void RunIsRefusedByTheLicenceWithItsMessage()
        {
            m_Server.ConnectOscilloscope(m_Program.ScopeAddress);
            // SuppressMessages collects messages in SuppressedMessages instead of showing them,
            // and the finally turns it off because the program is shared. With no handler granting
            // the licence, Run stops with the licence message.
            m_Server.SuppressMessages = true;
            try
            {
                m_Server.SelectedTests = new[] { "stdsteps.Compute" };
                m_Server.Run();

                Assert.StartsWith("No Valid License Found", m_Server.SuppressedMessages[0].Message);
                Assert.False(m_Server.Running);
            }
            finally
            {
                m_Server.SuppressMessages = false;
            }
        }

        [Fact]
        public void ARunsErrorIsToldToTheRemoteUser()
        {
            m_Server.SuppressMessages = true;
            try
            {
                // the step's question, which no rule answers while messages are suppressed, fails the run
                string error = m_Program.RunBehindTheLicence("stdsteps.MessageBox");

                Assert.NotEqual("", error);
                Assert.Contains(m_Server.SuppressedMessages, m => m.Message == error);
            }
            finally
            {
                m_Server.SuppressMessages = false;
            }
        }

        [Fact]
        public void StartedWithOnlyTheAppDirectoryTheUserPicksTheScopeInTheConnectionDialog()
        {
            // The dialog lists each instrument as the model, the serial in parentheses, two spaces
            // and the VISA address.
            Assert.Equal(new[] { "DSO9404A (SIM0000042)  " + m_Program.ScopeAddress }, m_Program.ListedByTheDialog);
            Assert.True(m_Program.ConnectedByTheDialog);
        }

        [Fact]
        public void ScopeWithFirmwareBelowTheAppsFloorIsRefused()
        {
            // A second simulated scope with an older model and firmware. Connecting to it must
            // fail and leave the program disconnected, and the using block releases it.
            using (Server old = new Server(new Scope(Settings.Parse(new[] { "idn SimScope,DSO8104A,SIM0000007,04.20.00100" })), 0))
            {
                old.Start();
                Assert.False(m_Server.ConnectOscilloscope("TCPIP0::127.0.0.1::" + old.Port + "::SOCKET"));
                Assert.False(AppState.ConnectedToInstrument);
            }
            // Reconnecting to the main scope leaves the shared program connected for later tests.
            Assert.True(m_Server.ConnectOscilloscope(m_Program.ScopeAddress));
            Assert.True(AppState.ConnectedToInstrument);
        }

        [Fact]
        public void ScopeIsConnectedAndItsInfoRead()
        {
            // The model and serial come from the simulated scope's IDN line, and a TCPIP address
            // is reported as the LAN interface.
            Assert.True(m_Server.ConnectOscilloscope(m_Program.ScopeAddress));

            ScopeInfo scope = m_Server.GetConnectedOscilloscopeInfo();

            Assert.Equal("DSO9404A", scope.Model);
            Assert.Equal("SIM0000042", scope.SerialNo);
            Assert.Equal(m_Program.ScopeAddress, scope.VisaAddress);
            Assert.Equal(ScopeInfoInterfaceTypes.LAN, scope.Interface);
        }
    
        [Fact]
        public void ResultsOfARunBehindTheLicenceAreReadWithTheirImages()
        {
            // With Gain 2, a run of Compute must report no errors, set the Result config to "6"
            // and leave one result for stdsteps.Compute.
            m_Server.SetConfig("Gain", "2");

            Assert.Equal("", m_Program.RunBehindTheLicence("stdsteps.Compute"));

            Assert.Equal("6", m_Server.GetConfig("Result"));
            MeasurementResult result = m_Server.GetResults().Results.Single(r => r.TestID == "stdsteps.Compute");
            Assert.Equal("Compute", result.TestName);
            // An empty ResultContainer prints as two newlines.
            Assert.Equal("\n\n", new ResultContainer().ToString());
        }

        [Fact]
        public void ProjectIsSavedOpenedAndANewOneMade()
        {
            m_Server.SetConfig("Gain", "7");
            // OverwriteExisting lets repeated runs reuse the Bench name in the shared root, and
            // the returned path must exist on disk.
            string path = m_Server.SaveProjectCustom(new SaveProjectOptions { Name = "Bench", BaseDirectory = m_Program.Root, OverwriteExisting = true });
            Assert.True(File.Exists(path));

            m_Server.SetConfig("Gain", "1");
            // Opening the saved project restores Gain 7 over the 1 set in the meantime, and a new
            // project then gives Gain 2.
            m_Server.OpenProjectCustom(new OpenProjectOptions { FullPath = path });
            Assert.Equal("7", m_Server.GetConfig("Gain"));

            m_Server.NewProject(true);
            Assert.Equal("2", m_Server.GetConfig("Gain"));
            // A path with no project behind it is refused with InvalidConfigurationException.
            Assert.Throws<InvalidConfigurationException>(() => m_Server.OpenProjectCustom(new OpenProjectOptions { FullPath = Path.Combine(m_Program.Root, "none") }));
        }

        [Fact]
        public void MessagesAreAnsweredThroughTheEventSink()
        {
            // The owner form runs a message loop on the test thread, and the sink shows the
            // server's messages as boxes owned by it.
            using (Form owner = new Form())
            using (StfEventSink sink = RemoteStfUtilities.CreateStfEventSink(m_Server, owner, "127.0.0.1"))
            {
                // the user answers each message box that the sink shows on the owner's thread...
                System.Windows.Forms.Timer answer = new System.Windows.Forms.Timer { Interval = 200 };
                string shown = null;
                // The Windows Forms timer ticks on the owner's thread every 200 ms. It clicks the
                // accept button, or else the first button, of every other open form and keeps the
                // last title it saw.
                answer.Tick += delegate
                {
                    foreach (Form box in Application.OpenForms.Cast<Form>().Where(f => f != owner).ToArray())
                    {
                        shown = box.Text;
                        ((IButtonControl)box.AcceptButton ?? box.Controls.OfType<Button>().First()).PerformClick();
                    }
                };
                // Run is called from a separate thread so that the owner's message loop stays free
                // to show and answer the boxes. That thread closes the owner through BeginInvoke,
                // which ends Application.Run.
                owner.Shown += delegate
                {
                    answer.Start();
                    new Thread(() =>
                    {
                        sink.RedirectMessagesToClient = true;
                        m_Server.SelectedTests = new[] { "stdsteps.NoSuchTest" };
                        m_Server.Run();
                        owner.BeginInvoke(new MethodInvoker(owner.Close));
                    }).Start();
                };
                // Blocks until the owner closes, pumping the timer ticks and the sink's message
                // boxes meanwhile.
                Application.Run(owner);

                // The answered box's title carries the "[Remote]" prefix and the application name,
                // with a trailing space.
                Assert.Equal("[Remote]Power Analysis ", shown);
            }
        }

        [Fact]
        public void EmailSettingsAreSetAndReadBack()
        {
            m_Server.RunEmail = new EmailInfo { Server = "127.0.0.1", From = "scope@lab.test", To = "a@lab.test,b@lab.test", Subject = "Run" };
            m_Server.RunEmailEnabled = true;

            Assert.Equal("a@lab.test,b@lab.test", m_Server.RunEmail.To);
            Assert.True(m_Server.RunEmailEnabled);
            // Turned off again so later runs of the shared program do not have run email enabled.
            m_Server.RunEmailEnabled = false;
        }
}
}
