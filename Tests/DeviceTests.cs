/*
 * Runs DeviceManager end to end against a simulated scope that plays a 1 V, 5 kHz sine on channel
 * 1. xUnit builds a new instance for each test, so the constructor starts a fresh server and
 * Dispose shuts down the manager, the server and the VISA_RESOURCES variable. Each test connects
 * through the socket address built from the server's port. It then drives commands, queries,
 * waveform transfer, scanning, the connection dialog or disconnection, and checks what the manager
 * reports.
 */
using System;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Windows.Forms;
using Keysight.STF.Device;
using Keysight.STF.Type;
using SimScope;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The device module through DeviceManager, against a simulated scope listening on a free
    /// loopback port for each test.
    /// </summary>
    public class DeviceTests : IDisposable
    {
        private const double FREQUENCY = 5e3;
        private readonly Server m_Scope;
        private readonly string m_Address;
        private readonly DeviceManager m_Manager = new DeviceManager();

        public DeviceTests()
        {
            // The idn line supplies the model, serial number and firmware revision that the
            // identification and firmware-floor tests assert. The CHAN1 line gives the sine whose
            // scale, peak-to-peak value and samples the query and waveform tests check.
            m_Scope = new Server(new Scope(Settings.Parse(new[]
            {
                "idn SimScope,DSO9404A,SIM0000042,06.40.00901",
                "CHAN1 sine amplitude=1 frequency=5e3",
            })), 0);
            m_Scope.Start();
            m_Address = "TCPIP0::127.0.0.1::" + m_Scope.Port + "::SOCKET";
        }

        public void Dispose()
        {
            m_Manager.TerminateManager();
            m_Scope.Dispose();
            // Setting null removes the variable, so a scan list set by the scan or dialog test
            // does not carry into the next test.
            Environment.SetEnvironmentVariable("VISA_RESOURCES", null);
        }

        /// <summary>
        /// Binds to port 0 so the system picks a free loopback port, reads that port, then stops
        /// listening, which leaves an address where connections are refused.
        /// </summary>
        private static string RefusingAddress()
        {
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return "TCPIP0::127.0.0.1::" + port + "::SOCKET";
        }

        private double QueryNumber(string query)
        {
            // Invariant culture makes replies such as 0.25 parse the same on machines whose
            // decimal separator is a comma.
            return double.Parse(m_Manager.SendQuery(query), CultureInfo.InvariantCulture);
        }

        [Fact]
        public void ConnectsByAddress()
        {
            Assert.True(m_Manager.MakeNewConnection(m_Address, 5000));
            Assert.True(m_Manager.IsConnected());
        }

        [Fact]
        public void RefusedAddressThrowsAndLeavesDisconnected()
        {
            Assert.Throws<DeviceException>(() => m_Manager.MakeNewConnection(RefusingAddress(), 5000));
            Assert.False(m_Manager.IsConnected());
        }

        [Fact]
        public void IdentifiesTheConnectedScope()
        {
            m_Manager.MakeNewConnection(m_Address, 5000);
            DeviceInfo info = m_Manager.GetConnectedInstrumentInfo();

            Assert.Equal(new[] { "DSO9404A", "SIM0000042", "06.40.00901", "LAN", m_Address },
                new[] { info.Model, info.SerialNo, info.FirmwareRevision, info.Interface, info.VisaAddress });
            Assert.Equal(DeviceSeries.Scope.RaptorInfiniium, m_Manager.GetScopeSeries(m_Manager.GetModelName()));
        }

        [Theory]
        [InlineData(DeviceSeries.Scope.RaptorInfiniium, "06.40", true)]
        [InlineData(DeviceSeries.Scope.RaptorInfiniium, "06.41", false)]
        [InlineData(DeviceSeries.Scope.Panther, "99.0", true)]
        public void FirmwareFloorOfTheScopesSeriesDecides(DeviceSeries.Scope series, string floor, bool accepted)
        {
            // The simulated firmware is 06.40.00901, so a RaptorInfiniium floor of 06.40 accepts
            // it and 06.41 rejects it. A 99.0 floor for Panther has no effect because the
            // connected model is in the RaptorInfiniium series.
            m_Manager.SetMinFirmwareRevision(series, floor);

            if (accepted)
                Assert.True(m_Manager.MakeNewConnection(m_Address, 5000));
            else
                Assert.Throws<DeviceException>(() => m_Manager.MakeNewConnection(m_Address, 5000));
            Assert.Equal(accepted, m_Manager.IsConnected());
        }

        [Fact]
        public void CommandIsKeptAndQueryAnswers()
        {
            m_Manager.MakeNewConnection(m_Address, 5000);

            m_Manager.SendCommand(":CHAN1:SCALE 0.25");

            // The set uses short keywords and the read uses mixed long and short forms, so the
            // simulator has to treat both spellings as the same setting.
            Assert.Equal("0.25", m_Manager.SendQuery(":CHANnel1:SCALe?"));
            Assert.Equal(2.0, QueryNumber(":MEAS:VPP? CHAN1"), 3);
        }

        [Fact]
        public void WaveformTransferGivesTheScaledSignal()
        {
            m_Manager.MakeNewConnection(m_Address, 5000);
            m_Manager.SendCommand(":WAV:BYT LSBF");
            m_Manager.SendCommand(":WAV:SOUR CHAN1");

            double[] codes = m_Manager.GetWaveformPoints("CHAN1");

            // The transfer returns raw codes; the preamble queries give the scaling. (code - yref)
            // * yinc + yor turns a code into volts at time xor + i * xinc.
            double yinc = QueryNumber(":waveform:yinc?"), yor = QueryNumber(":waveform:yor?"), yref = QueryNumber(":waveform:yref?");
            double xinc = QueryNumber(":waveform:xinc?"), xor = QueryNumber(":waveform:xor?");
            Assert.Equal(QueryNumber(":wav:poin?"), codes.Length);
            // Stepping by 37 spreads the checks over the whole record. With a 1 V amplitude, the
            // expected value is the bare sine.
            for (int i = 0; i < codes.Length; i += 37)
                Assert.Equal(Math.Sin(2 * Math.PI * FREQUENCY * (xor + i * xinc)), (codes[i] - yref) * yinc + yor, 3);
        }

        [Fact]
        public void WaveformTransferHonoursThePointsAsked()
        {
            m_Manager.MakeNewConnection(m_Address, 5000);

            Assert.Equal(100, m_Manager.GetWaveformPoints("CHAN1", 100).Length);
        }

        [Fact]
        public void QueryWithNoReplyTimesOutAfterTheSetTimeout()
        {
            m_Manager.MakeNewConnection(m_Address, 5000);
            // The connection was opened with 5000 ms, and the timeout is cut here to 300 ms. The
            // 250 to 3000 ms bounds below fit 300 ms plus overhead but not 5000 ms, so they show
            // the new value is in force.
            m_Manager.SetConnectionTimeout(300);
            Stopwatch watch = Stopwatch.StartNew();

            Assert.Throws<DeviceException>(() => m_Manager.SendQuery(":NOSUCH:QUERY?"));

            Assert.InRange(watch.ElapsedMilliseconds, 250, 3000);
            Assert.False(m_Manager.IsConnected());
        }

        [Fact]
        public void ScanListsTheInstrumentsThatAnswer()
        {
            // The scan list holds a refusing address and the simulated scope, separated by a
            // semicolon; only the scope should come back.
            Environment.SetEnvironmentVariable("VISA_RESOURCES", RefusingAddress() + ";" + m_Address);

            DeviceInfo[] found = m_Manager.GetScannedInstrumentInfo(null);

            Assert.Equal(m_Address, Assert.Single(found).VisaAddress);
            Assert.Equal("DSO9404A", found[0].Model);
            Assert.Equal(DeviceInfo.DeviceInfoLicense.None, found[0].LicenseType);
            Assert.False(m_Manager.IsConnected());
        }

        [Fact]
        public void ConnectionDialogConnectsToTheInstrumentPicked()
        {
            Environment.SetEnvironmentVariable("VISA_RESOURCES", m_Address);
            int listed = -1;
            string status = null;
            // A Windows Forms timer ticks through the thread's message loop, so it fires while the
            // form opened by OpenConnectionForm is running and can drive that form like a user.
            Timer timer = new Timer { Interval = 100 };
            timer.Tick += (sender, e) =>
            {
                ConnectionForm form = Application.OpenForms.OfType<ConnectionForm>().FirstOrDefault();
                if (form == null)
                    return;
                // Stopped on the first tick that finds the form, so the selection and click below
                // run only once.
                timer.Stop();
                ListBox list = (ListBox)form.Controls.Find("DeviceList", true)[0];
                listed = list.Items.Count;
                if (listed > 0)
                {
                    list.SelectedIndex = 0;
                    ((Button)form.Controls.Find("Connect", true)[0]).PerformClick();
                }
                // The status text becomes the failure message of the IsConnected assertion below.
                status = form.Controls.Find("Status", true)[0].Text;
                form.Close();
            };
            timer.Start();

            m_Manager.OpenConnectionForm();
            timer.Dispose();

            Assert.Equal(1, listed);
            Assert.True(m_Manager.IsConnected(), status);
            Assert.Equal(m_Address, m_Manager.GetVisaAddress());
        }

        [Fact]
        public void DisconnectEndsTheSession()
        {
            m_Manager.MakeNewConnection(m_Address, 5000);

            m_Manager.DisconnectDevice();

            Assert.False(m_Manager.IsConnected());
            Assert.Null(m_Manager.GetModelName());
            Assert.Throws<DeviceException>(() => m_Manager.SendQuery("*IDN?"));
        }
    }
}
