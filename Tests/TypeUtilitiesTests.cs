/*
 * Tests for the utility types: engineering-notation formatting, waveform and mask files,
 * converters, scope-series lookup by model name, result records, and the routing of user messages
 * to a local box or a remote client. xUnit builds a new instance for each test, so every test gets
 * a private temporary folder that is created in the constructor and removed in Dispose. UserMsg is
 * static, so its tests set IsRemote, suppression and the handler themselves and restore them
 * afterwards.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Keysight.STF.Remote;
using Keysight.STF.Remote.Exceptions;
using Keysight.STF.Type;
using Keysight.STF.Utilities;
using Xunit;

namespace Tests
{
    public class TypeUtilitiesTests : IDisposable
    {
        /// <summary>
        /// The GUID in "N" form is 32 hex digits with no hyphens, so no two instances write into
        /// the same folder.
        /// </summary>
        private readonly string m_Dir = Path.Combine(Path.GetTempPath(), "stf-type-" + Guid.NewGuid().ToString("N"));

        public TypeUtilitiesTests()
        {
            Directory.CreateDirectory(m_Dir);
        }

        public void Dispose()
        {
            // The delete is recursive, so it also removes every file a test wrote; it throws if
            // one of them is still open.
            Directory.Delete(m_Dir, true);
        }

        [Fact]
        public void FormatEngWritesEngineeringPrefixAndUnit()
        {
            // Non-zero values drop trailing zeros ("1.5 mV"), but zero is expected as "0.00 A", so
            // both forms are pinned here.
            Assert.Equal("1.5 mV", Formatter.FormatEng(0.0015, "V"));
            // FormatEng writes the micro prefix as "µ", while Converter writes a plain "u" (see
            // ConvertersKeepSmallValuesAndReadTheirOwnText).
            Assert.Equal("2.5 µs", Formatter.FormatEng(2.5e-6, "s"));
            Assert.Equal("0.00 A", Formatter.FormatEng(0, "A"));
        }

        [Fact]
        public void DdwWaveformFileRoundTripsValuesAndTimes()
        {
            string path = Path.Combine(m_Dir, "wave.ddw");
            double[] points = { 1.5, 0.0, -2.25, 0.001, 3.0, 0.002 };

            Assert.True(WaveformFile.SaveWaveform(path, points));

            // A file written by one SaveWaveform call is expected to count as exactly one
            // waveform.
            Assert.Equal(1, WaveformFile.GetNoOfWaveforms(path));
            double[] loaded = WaveformFile.LoadWaveform(path);
            Assert.Equal(points.Length, loaded.Length);
            // The precision argument compares the values rounded to 6 decimal places, so small
            // storage rounding still passes.
            for (int i = 0; i < points.Length; i++)
                Assert.Equal(points[i], loaded[i], 6);
            // The first waveform from LoadWaveforms must equal the LoadWaveform result exactly,
            // not just to 6 places.
            Assert.Equal(loaded, WaveformFile.LoadWaveforms(path)[0]);
        }

        [Fact]
        public void CsvWaveformFileHasTitlesThenOneRowPerPoint()
        {
            string path = Path.Combine(m_Dir, "wave.csv");

            Assert.True(WaveformFile.SaveWaveformCSV(path, false, "Time", "Volt", new double[] { 0, 1 }, new double[] { 5, 6 }));

            string[] lines = File.ReadAllLines(path);
            Assert.Equal("Time,Volt", lines[0]);
            // Each row pairs the i-th value of the first array with the i-th value of the second:
            // (0,5) and (1,6).
            Assert.Equal(new[] { "0,5", "1,6" }, new[] { lines[1], lines[2] });

            // a comma decimal separator must not add columns
            CommaPC.Run(() => Assert.True(WaveformFile.SaveWaveformCSV(path, false, "Time", "Volt", new[] { 0.5 }, new[] { 6.25 })));
            // Row 1 only reads "0.5,6.25" if the second save replaced the first file's rows, and
            // if the values use '.' so that each row keeps two columns.
            Assert.Equal("0.5,6.25", File.ReadAllLines(path)[1]);
        }

        [Fact]
        public void MaskFileReadsPointsFromAFullPathAndSkipsLinesWithoutComma()
        {
            string path = Path.Combine(m_Dir, "soa.msk");
            // "comment" and "" contain no comma, so only two of the four lines are expected to
            // become points.
            File.WriteAllLines(path, new[] { "0,10", "comment", "", "400,0.5" });
            // LoadMask fills this array through the ref argument, so it starts as null.
            PointF[] points = null;

            Assert.True(MaskFile.LoadMask(path, ref points));

            // 0.5 is exact as a float, so PointF equality can compare X and Y exactly.
            Assert.Equal(new[] { new PointF(0, 10), new PointF(400, 0.5f) }, points);

            // the file reads the same where the decimal separator is a comma
            CommaPC.Run(() => Assert.True(MaskFile.LoadMask(path, ref points)));
            // The second point is the one that holds a fraction, so it shows whether the '.' was
            // read as a decimal point.
            Assert.Equal(new PointF(400, 0.5f), points[1]);
        }

        [Fact]
        public void ConvertersKeepSmallValuesAndReadTheirOwnText()
        {
            Converter converter = new Converter();
            Assert.Equal("2.5 mV", converter.ConvertDoubleToVoltageString(0.0025));
            // 0.0123 keeps three significant digits as "12.3 mV".
            Assert.Equal("12.3 mV", converter.ConvertDoubleToVoltageString(0.0123));
            Assert.Equal("1.5 uV", converter.ConvertDoubleToVoltageString(1.5e-6));
            Assert.Equal("2.5 mA", converter.ConvertDoubleToCurrentString(0.0025));

            Assert.Equal(0.005, Formatter.ConvertFormatted("5m"), 12);
            // An empty string is expected to give 0 rather than throw.
            Assert.Equal(0, Formatter.ConvertFormatted(""));

            // GetExponent maps a prefix letter to its power of ten: 'E' gives 18 and 'Y' gives 24.
            Assert.Equal(18, PrecisionEngineeringFormatter.GetExponent('E'));
            Assert.Equal(24, PrecisionEngineeringFormatter.GetExponent('Y'));
            // With the "P-1" format, 1234.5 is expected to keep all five significant digits as
            // "1.2345 k".
            Assert.Equal("1.2345 k", string.Format(PrecisionEngineeringFormatter.Default, "{0:P-1}", 1234.5));
        }

        /// <summary>
        /// xUnit runs the theory once per InlineData row. Model strings without the DSO prefix
        /// ("54832B") and unknown models ("N1234A") are covered as well.
        /// </summary>
        [Theory]
        [InlineData("DSO6104A", DeviceSeries.Scope.Panther)]
        [InlineData("MSO-X 3054A", DeviceSeries.Scope.Panther)]
        [InlineData("DSO8104A", DeviceSeries.Scope.Infiniium)]
        [InlineData("DSO9404A", DeviceSeries.Scope.RaptorInfiniium)]
        [InlineData("54832B", DeviceSeries.Scope.Infiniium)]
        [InlineData("DSOS054A", DeviceSeries.Scope.RaptorInfiniium)]
        [InlineData("DSOZ504A", DeviceSeries.Scope.Infiniium)]
        [InlineData("N1234A", DeviceSeries.Scope.Unknown)]
        public void ScopeSeriesComesFromTheModelName(string model, DeviceSeries.Scope series)
        {
            Assert.Equal(series, DeviceSeries.GetScopeSeries(model));
        }

        [Fact]
        public void ResultRecordsFormatTheirValuesAndTellTheirTables()
        {
            // The start time is passed as the string "0.001" and is expected to come back as "1
            // ms".
            AttributeResult attribute = new AttributeResult("Vrms", AttributeResult.AttributeResultTable.Secondary, 0.0015, "V", true, "0.001", "0.002");
            // A margin of 12.346 is expected to be rounded to two decimals and shown with a
            // percent sign: "12.35%".
            PassFailResult passFail = new PassFailResult("< 2 V", 1.5, "V", 12.346, PassFailResult.PassFailState.Pass);
            TestResult test = new TestResult("Power Quality", "tests.xml#PQ");
            test.AttributeResults = new[] { attribute };
            test.PassFailResults = new[] { passFail };

            Assert.Equal("1.5 mV", attribute.Value);
            Assert.Equal("1 ms", attribute.StartTimeStamp);
            Assert.Equal("12.35%", passFail.Margin);
            Assert.Equal("1.5 V", passFail.ActualValue);
            // Only a Secondary attribute is attached, so the primary flag must be false.
            Assert.False(test.HasPrimaryAttribute);
            Assert.True(test.HasSecondaryAttribute);
            Assert.True(test.HasPassFailResult);
        }

        [Fact]
        public void RemoteUserMessagesGoToTheClientHandlerOrAreSuppressed()
        {
            // The handler acts as the remote client: it answers No and feeds that answer back
            // through ReceiveRemoteResponse, and Ask returns that answer.
            UserMsg.GetAppMessageEventDelegate getHandler = () => (s, args) =>
            {
                args.Response = DialogResult.No;
                UserMsg.ReceiveRemoteResponse(args);
            };
            UserMsg.Initialize("App");
            UserMsg.OnGetAppMessageEventHandler += getHandler;
            UserMsg.IsRemote = true;
            try
            {
                Assert.Equal(DialogResult.No, UserMsg.Ask("Continue?", "Setup", MessageBoxButtons.YesNo, MessageBoxDefaultButton.Button1));

                // Once all messages are suppressed, Tell is expected to be logged with an OK
                // response instead of reaching the handler, and this Ask is expected to throw.
                UserMsg.RemoteSuppressAllMessages = true;
                UserMsg.Tell("Done", UserMsg.EMsgType.Info);
                Assert.Equal("Done", UserMsg.RemoteSuppressedMessages[0].Message);
                Assert.Equal(DialogResult.OK, UserMsg.RemoteSuppressedMessages[0].Response);
                Assert.Throws<UserMessageResponseErrorException>(
                    () => UserMsg.Ask(null, "Overwrite?", "", MessageBoxButtons.YesNo, MessageBoxDefaultButton.Button1));
            }
            finally
            {
                // UserMsg is static, so these settings would leak into later tests if they were
                // not restored here.
                UserMsg.RemoteSuppressAllMessages = false;
                UserMsg.IsRemote = false;
                UserMsg.OnGetAppMessageEventHandler -= getHandler;
            }
        }

        [Fact]
        public void LocalMessagesAreShownWithNoWindowAndGiveTheButtonPressed()
        {
            // the user presses the box's last button: OK, then No
            string shown = "";
            // The application name appears in the expected box titles: "App " for Tell and "App:
            // Setup" for Ask.
            UserMsg.Initialize("App");
            UserMsg.IsRemote = false;
            DialogResult pressed = DialogResult.None;
            // An unhandled exception on a worker thread ends the process, so the exception is kept
            // here and asserted on after Join.
            Exception error = null;

            // on a thread of its own, as the program's, so no earlier test's message loop is in the way
            Thread program = new Thread(() =>
            {
                // A Windows Forms timer ticks through the thread's message loop, which keeps
                // running while a modal box is open. Each tick clicks the last button of every
                // open form: OK on the info box, and No on the Yes/No box.
                System.Windows.Forms.Timer user = new System.Windows.Forms.Timer { Interval = 200 };
                user.Tick += delegate
                {
                    foreach (Form box in Application.OpenForms.Cast<Form>().ToArray())
                    {
                        shown += box.Text + ";";
                        box.Controls.OfType<Button>().Last().PerformClick();
                    }
                };
                user.Start();
                try
                {
                    UserMsg.Tell("Done", UserMsg.EMsgType.Info);
                    pressed = UserMsg.Ask("Continue?", "Setup", MessageBoxButtons.YesNo, MessageBoxDefaultButton.Button1);
                }
                catch (Exception e) { error = e; }
                user.Dispose();
            });
            // Windows Forms windows need a single-threaded apartment.
            program.SetApartmentState(ApartmentState.STA);
            program.Start();
            program.Join();

            Assert.Null(error);
            Assert.Equal("App ;App: Setup;", shown);
            Assert.Equal(DialogResult.No, pressed);
        }

        [Fact]
        public void RemoteAnswerThatDoesNotFitTheButtonsIsRefused()
        {
            // OK is not one of the Yes/No buttons, so the response is refused even though UserMsg
            // was not set up for this test.
            MessageEventArgs args = new MessageEventArgs { Buttons = MessageBoxButtons.YesNo, Response = DialogResult.OK };

            Assert.Throws<UserMessageResponseErrorException>(() => UserMsg.ReceiveRemoteResponse(args));
        }
    }
}
