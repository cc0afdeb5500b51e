/*
 * Deskews a scope's voltage and current channels and keeps each channel's probe skew in
 * TestData\Skew.txt, two folders above the assembly. PerformStep first pushes any saved skews to
 * the scope through ReadSkewFactors, then, if the file exists, asks whether to keep them. If not,
 * it either runs DeskewForm on a separate STA thread and copies its results back through private
 * fields, or waits for a manual deskew and acquires the waveforms itself. SaveSkewFactors then
 * rewrites the file. When both waveforms exist, a MATLAB plot is saved as plot.png, its figure
 * window is closed, and the skews and image are reported under the Deskew test.
 */
using System;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using System.Threading;
using System.Globalization;
using System.Runtime.InteropServices;

using Keysight.STF.Type;
using Keysight.STF.Utilities;
using Keysight.PowerMeas;

using MathWorks.MATLAB.NET.Arrays;

namespace CustomSteps
{
    public class ScopeDeskew : Step 
    {
        // Win32 calls to close the MATLAB figure window.
        [DllImport("user32.dll", EntryPoint = "FindWindowA")]
        public static extern IntPtr FindWindow([MarshalAs(UnmanagedType.LPStr)] string lpClassName, [MarshalAs(UnmanagedType.LPStr)] string lpWindowName);

        [DllImport("user32.dll", CharSet = CharSet.Auto, SetLastError = true)]
        public static extern Int32 SendMessage(IntPtr hWnd, [MarshalAs(UnmanagedType.U4)] Int32 Msg, IntPtr wParam, IntPtr lParam);

        [DllImport("kernel32.dll", CharSet = CharSet.Ansi)]
        public static extern bool CloseHandle(IntPtr handle);

        #region Private Member
        /// <summary>
        /// Static, so the folder set by PerformStep is also what ReadSkewFactors uses; it starts as
        /// that same folder, so the setup steps find saved skews before any deskew has run.
        /// </summary>
        public static string m_strPath = Path.GetDirectoryName(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location));
        #endregion

        #region Static Parameters
		/// <summary>
		/// Resolved through DataAPI in PerformStep and ThreadProc; Automate runs the form only when
		/// it resolves to exactly true.
		/// </summary>
		public string VoltChannel = "";
        public string CurrChannel = "";
        public string VoltAtten = "";
        public string CurrAtten = "";
        public string Automate = "true";
        public string Instrument = "";
        
        /// <summary>
        /// ThreadProc writes these on its own thread and PerformStep reads them after Join. In the
        /// manual path, the skew and mean fields keep whatever this instance last held, which is
        /// zero at first.
        /// </summary>
        private string strVoltChan = string.Empty;
        private string strCurrChan = string.Empty;
        private double dVoltChanSkew;
        private double dCurrChanSkew;
        private double dVoltMean;
        private double dCurrMean;
        #endregion
        #region ReadSkewFactors
        /// <summary>
        /// Reads lines in the form SaveSkewFactors writes, such as Channel1 : 2E-09, sends each
        /// value to the scope, and returns the lines with s appended for display. A missing file
        /// sends nothing and returns an empty string; lines without a colon are skipped.
        /// </summary>
        public string ReadSkewFactors(IFrameworkDeviceAPI DeviceAPI)
        {
            string strSkew = string.Empty;
            if (File.Exists(m_strPath + "\\TestData\\Skew.txt"))
            {
                StreamReader reader = new StreamReader(m_strPath + "\\TestData\\Skew.txt");
                int index = -1;
                string line = "";
                double value = 0;
                while (reader.Peek() > -1)
                {
                    line = reader.ReadLine();
                    // For Channel1 : 2E-09 the last colon is at index 9. The value starts two
                    // characters later, after the space, and the name ends one character earlier,
                    // giving the command :Channel1:PROBE:SKEW 2E-09.
                    index = line.LastIndexOf(":");
                    if (index != -1)
                    {
                        strSkew = strSkew + line + "s\n";
                        value = Convert.ToDouble(line.Substring(index + 2, line.Length - (index + 2)));
                        DeviceAPI.SendCommandToDevice(":" + line.Substring(0, index - 1) + ":PROBE:SKEW " + value.ToString());
                    }
                }
                reader.Close();
            }
            return strSkew;
        }
        #endregion
        #region SaveSkewFactors
        /// <summary>
        /// Overwrites Skew.txt with one line per channel, from 1 up to a channel count taken from
        /// the *IDN? reply.
        /// </summary>
        private void SaveSkewFactors()
        {
            string scope = DeviceAPI.QueryDevice("*IDN?");
            string[] split = scope.Split(new Char[] { ',' });
            // The count is the second-to-last character of the second comma-separated field: a
            // model field ABC104A gives 4. A non-digit there throws FormatException.
            int maxchannel = Convert.ToInt32(split[1].Substring(split[1].Length - 2, 1));

            if (!Directory.Exists(m_strPath + "\\TestData"))
            {
                Directory.CreateDirectory(m_strPath + "\\TestData");
            }

            double skew = 0;
            StreamWriter writer = File.CreateText(m_strPath + "\\TestData\\Skew.txt");
            for (int i = 1; i <= maxchannel; i++)
            {
                skew = Convert.ToDouble(DeviceAPI.QueryDevice(":CHAN" + i.ToString() + ":PROBE:SKEW?"));
                writer.WriteLine("Channel" + i.ToString() + " : " + skew.ToString());
            }
            writer.Close();
        }
        #endregion
        #region ThreadProc
        /// <summary>
        /// Runs on the thread started in PerformStep, whose apartment comes from SetApartmentState
        /// there. The modal form blocks until closed; its channels, skews and means are then copied
        /// into the fields PerformStep reads after Join.
        /// </summary>
        [STAThread]
        private void ThreadProc()
        {
            DeskewForm _DeskewForm = new DeskewForm(DeviceAPI, DataAPI);

            _DeskewForm.SetVoltageChannel(strVoltChan);
            _DeskewForm.SetCurrentChannel(strCurrChan);
            _DeskewForm.SetVoltageAttenuation(DataAPI.SubsituteExpression(VoltAtten));
            _DeskewForm.SetCurrentAttenuation(DataAPI.SubsituteExpression(CurrAtten));

            _DeskewForm.ShowDialog();
            _DeskewForm.Close();
            strVoltChan = _DeskewForm.GetVoltageChannel();
            strCurrChan = _DeskewForm.GetCurrentChannel();
            dVoltChanSkew = _DeskewForm.GetVoltageSkew();
            dCurrChanSkew = _DeskewForm.GetCurrentSkew();
            dVoltMean = _DeskewForm.GetMeanVoltage();
            dCurrMean = _DeskewForm.GetMeanCurrent();
        }
        #endregion
        #region PerformStep
        public override bool PerformStep()
        {
            Waveform acquire = new Waveform();
            acquire.ClearWaveform();

            // Read scope test parameters
            strVoltChan = DataAPI.SubsituteExpression(VoltChannel);
            strCurrChan = DataAPI.SubsituteExpression(CurrChannel);

            // Obtain directory path.
            m_strPath = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
            // Two levels up from the assembly, e.g. ...\App\bin\Steps.dll gives ...\App, the same
            // folder the static initializer computes.
            m_strPath = Path.GetDirectoryName(m_strPath);

            // Saved skews are sent to the scope here, before the user is asked, so they are
            // applied whatever the answer; the returned text is shown only on Yes.
            string strSkewFactor = ReadSkewFactors(DeviceAPI);

            // With no saved file the choice stays None, which leads to a new deskew; when the user
            // is asked, No is the default button.
            DialogResult userChoice = DialogResult.None;

            // Switch Dialog result as DeskewFormResult
            if (File.Exists(m_strPath + "\\TestData\\Skew.txt"))
                userChoice = UserMsg.Ask("Deskew " + strVoltChan + " and " + strCurrChan + ".\nDetected previous deskew values. Would you prefer to use previous deskew values?", "Test Instruction", MessageBoxButtons.YesNo, MessageBoxDefaultButton.Button2);

            if (userChoice == DialogResult.Yes)
            {
                // Yes sets the Deskew variable to Done and returns without adding report results.
                DataAPI.SetVar("Deskew", "Done");
                UserMsg.Tell("Deskew values loaded successfully!\n" + strSkewFactor, "Information", UserMsg.EMsgType.Info);
                UserInterfaceAPI.ChangeDisplayStatus("Resume test...", "");
                return true;
            }
            else
            {
                string strAutomate = DataAPI.SubsituteExpression(Automate);
                UserInterfaceAPI.ChangeDisplayStatus("Performing Deskew...", "Performing Deskew");
                // The form runs on a new STA thread that this thread joins, so the step blocks
                // until the dialog closes. The en-US culture is set on the calling thread, where
                // SaveSkewFactors then formats and parses skew values.
                if (strAutomate == "true")
                {
                    Thread t = new Thread(ThreadProc);
                    t.SetApartmentState(ApartmentState.STA);
                    CultureInfo ci = new CultureInfo("en-US");
                    ci.NumberFormat.NumberDecimalSeparator = ".";
                    ci.NumberFormat.NumberGroupSeparator = ",";
                    Thread.CurrentThread.CurrentCulture = ci;
                    t.Start();
                    t.Join();
                    SaveSkewFactors();
                }
                else
                {
                    UserMsg.Tell("Please perform channel deskew manually. When you have completed channel deskew, please click \"OK\".\n The software will proceed to save the deskew values.", "User Instruction", UserMsg.EMsgType.Info);
                    string strDeviceSeries = Keysight.STF.Type.DeviceSeries.ToString(DeviceAPI.GetDeviceModelSeries());

                    // After the manual deskew the scope is digitized once, and the waveforms and
                    // time are fetched with MAX arguments so the plot below has data.
                    DeviceAPI.SendCommandToDevice(":DIG");
                    acquire.SetAPI(DeviceAPI);
                    acquire.getVoltageWaveform(strVoltChan, "MAX", "MAX", strDeviceSeries);
                    acquire.getCurrentWaveform(strCurrChan, "MAX", "MAX", strDeviceSeries);
                    acquire.getTime(strVoltChan, "MAX", "MAX", "Panther");
                    SaveSkewFactors();
                }

                // Without both waveforms, only a Not complete attribute is added, and the step
                // returns without restoring the display status.
                if (Waveform.m_arVoltWaveform != null && Waveform.m_arCurrWaveform != null)
                {
                    // Execute MATLAB function to plot waveform and save as .png
                    string image = Path.Combine(m_strPath, "plot.png");

                    PowerMeas pm = new PowerMeas();
                    // The leading 0 asks for no outputs. The means passed here come from the form,
                    // or in the manual path are whatever the fields already held.
                    pm.Deskew(0, Waveform.m_arVoltWaveform, Waveform.m_arCurrWaveform, Waveform.m_arWaveformTime, dVoltMean, dCurrMean, image);

                    // Handle MATLAB Figure with Win32 calls
                    System.Threading.Thread.Sleep(2000); // small wait for the figure to fully load. Do not remove.
                    IntPtr hWnd = FindWindow(null, "Figure 1");
                    IntPtr DontCare = IntPtr.Zero;

                    IntPtr IDoNotCare = IntPtr.Zero;
                    // 0x10 is WM_CLOSE, sent to the top-level window found with the title Figure
                    // 1.
                    SendMessage(hWnd, 0x10, DontCare, IDoNotCare);
                    // Need to close handle to release the window.
                    CloseHandle(hWnd);

                    // Report to ResultViewer
                    ReportAPI.AddAttributeResult("tests.xml#Deskew", strVoltChan + " skew: ", AttributeResult.AttributeResultTable.Primary, dVoltChanSkew, "s");
                    ReportAPI.AddAttributeResult("tests.xml#Deskew", strCurrChan + " skew: ", AttributeResult.AttributeResultTable.Primary, dCurrChanSkew, "s");
                    TestAPI.AddTestTagToSuccess("tests.xml#Deskew");
                    ReportAPI.AddWaveformImage("tests.xml#Deskew", "Channel Deskew", image, true);
                }
                else
                {
                    ReportAPI.AddAttributeResult("tests.xml#Deskew", "Channel deskew ", AttributeResult.AttributeResultTable.Primary, "Not complete");
                    return true;
                }
            }

            UserInterfaceAPI.ChangeDisplayStatus("Resume test...", "");
            return true;
        }
        #endregion
    }
}
