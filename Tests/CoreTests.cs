/*
 * Drives MainCore end to end on a fresh temporary app directory for each test. StartBehindLicence
 * builds the core offline and makes its licence check pass. Execute subscribes to the completion
 * and error events and starts the run. Each test then waits on the Run record before reading
 * variables, the generated report or a received mail. Runs go on in another thread, so every wait
 * is bounded at 30 seconds. Dispose restores the static online mode and RemoteManager.CoreApp and
 * deletes the directory, keeping the tests of the shared collection apart.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Net;
using System.Net.Mail;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Keysight.STF.Core;
using Keysight.STF.Remote;
using Keysight.STF.Type;
using Xunit;

namespace Tests
{
    /// <summary>
    /// MainCore as the program starts it on an app directory, running the standard steps through
    /// TestManager, StepExecuter and FrameworkAPI. MainCore keeps state in the static AppState, so
    /// these tests share one collection.
    /// </summary>
    [Collection("Core")]
    public class CoreTests : IDisposable
    {
        /// <summary>
        /// A tag is the script file name and the test's Tag joined by #, as the test group lists
        /// them.
        /// </summary>
        private const string T1 = "tests.xml#T1";

        // T1 builds "order" one digit per phase; T2 runs T3 nested and has one step for each
        // outcome of its runif; T4 has a step that cannot run.
        private const string TESTS =
            "<Test><Header><Tag>T1</Tag><Name>Phases</Name></Header><InitSteps>"
            + "<StarterSteps><Step xsi:type=\"ComputeStep\" action=\"%NUM:order%=1\"/></StarterSteps>"
            + "<OfflineSteps><Step xsi:type=\"ComputeStep\" action=\"%NUM:order%=%NUM:order%*10+2\"/></OfflineSteps></InitSteps>"
            + "<AnalyzeSteps><Step xsi:type=\"ComputeStep\" action=\"%NUM:order%=%NUM:order%*10+3\"/></AnalyzeSteps>"
            + "<ReportSteps><Step xsi:type=\"ComputeStep\" action=\"%NUM:order%=%NUM:order%*10+4\"/>"
            + "<Step xsi:type=\"ConditionalStep\"><Condition>1</Condition><Steps><Step xsi:type=\"ReportImageStep\">"
            + "<Filename>plot.png</Filename><Caption>Plot</Caption></Step></Steps><ElseSteps/></Step></ReportSteps></Test>"
            + "<Test><Header><Tag>T2</Tag><Name>Nested</Name></Header><InitSteps>"
            + "<StarterSteps><Step xsi:type=\"SetConfigStep\" type=\"NUM\" action=\"skipped=0\"/></StarterSteps></InitSteps>"
            + "<AnalyzeSteps><Step xsi:type=\"XmlTestStep\" action=\"tests.xml#T3\"/>"
            + "<Step xsi:type=\"ComputeStep\" action=\"%NUM:after%=%NUM:inner%+1\" runif=\"%NUM:inner% == 5\"/>"
            + "<Step xsi:type=\"ComputeStep\" action=\"%NUM:skipped%=1\" runif=\"%NUM:inner% != 5\"/></AnalyzeSteps><ReportSteps/></Test>"
            + "<Test><Header><Tag>T3</Tag><Name>Inner</Name></Header>"
            + "<AnalyzeSteps><Step xsi:type=\"ComputeStep\" action=\"%NUM:inner%=5\"/></AnalyzeSteps><ReportSteps/></Test>"
            + "<Test><Header><Tag>T4</Tag><Name>Broken</Name></Header>"
            + "<AnalyzeSteps><Step xsi:type=\"ComputeStep\" action=\"no assignment\"/></AnalyzeSteps><ReportSteps/></Test>";

        /// <summary>
        /// xUnit creates a new instance for each test, so every test gets its own directory.
        /// </summary>
        private readonly AppDirectory m_App = new AppDirectory(TESTS);
        private MainCore m_Core;

        /// <summary>
        /// Runs after each test; without it the statics set here would carry into the next test of
        /// the collection.
        /// </summary>
        public void Dispose()
        {
            AppState.OnlineMode = true;
            RemoteManager.CoreApp = null;
            m_App.Dispose();
        }

        #region Test helpers
        /// <summary>
        /// What the window learns of a run from MainCore's events.
        /// </summary>
        private class Run
        {
            /// <summary>
            /// Set by the completion handler; tests wait on it because ExecuteTests returns before
            /// the run ends.
            /// </summary>
            public readonly ManualResetEventSlim Done = new ManualResetEventSlim();
            public List<string> Succeeded;
            public bool Canceled;
            /// <summary>
            /// Holds only the last error message, and stays null when no error is raised.
            /// </summary>
            public string Error;
        }

        /// <summary>
        /// Starts MainCore offline, where no scope is needed. The licence stand-in always refuses;
        /// the test answers TestManager's licence check itself as a later subscriber, whose answer
        /// is the one the event returns.
        /// </summary>
        private void StartBehindLicence()
        {
            // a first start: no settings.ini left by other tests
            File.Delete(Path.Combine(Path.GetDirectoryName(typeof(Keysight.STF.Data.DataManager).Assembly.Location), "settings.ini"));
            m_Core = new MainCore(new[] { m_App.Root });
            // Set after construction because MainCore's constructor switches online mode on, as
            // the first test shows.
            AppState.OnlineMode = false;
            // TestManager is not public, so it is read by reflection.
            TestManager manager = (TestManager)typeof(MainCore).GetProperty("TestManager", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(m_Core);
            // A multicast delegate returns the last handler's result, so this handler's true
            // replaces the earlier refusal.
            manager.CheckLicense += () => true;
        }

        private Run Execute(params string[] tags)
        {
            Run run = new Run();
            // Handlers are attached before ExecuteTests so that a quick completion is not missed.
            m_Core.OnTestError += (message, exc) => run.Error = message;
            m_Core.OnCompleteAllTests += (succeeded, canceled) =>
            {
                run.Succeeded = succeeded;
                run.Canceled = canceled;
                run.Done.Set();
            };
            // Refusals such as no selection, no connection or no licence throw here, without
            // raising completion.
            m_Core.ExecuteTests(tags);
            return run;
        }

        /// <summary>
        /// Answers one SMTP client: 220 on connect, 250 to EHLO/HELO/MAIL/RCPT, 354 to DATA and 250
        /// after its ".", 221 to QUIT. Returns the DATA lines.
        /// </summary>
        private static string ReceiveOneMail(TcpListener listener)
        {
            using (TcpClient client = listener.AcceptTcpClient())
            using (NetworkStream stream = client.GetStream())
            {
                // Bounds each read so that a stalled client fails the test instead of hanging it.
                stream.ReadTimeout = 30000;
                StreamReader reader = new StreamReader(stream, Encoding.ASCII);
                StreamWriter writer = new StreamWriter(stream, Encoding.ASCII) { NewLine = "\r\n", AutoFlush = true };
                StringBuilder data = new StringBuilder();
                writer.WriteLine("220 localhost");
                string line;
                while ((line = reader.ReadLine()) != null)
                {
                    // Commands are told apart by their first four characters in upper case; any
                    // command not matched below, such as EHLO, MAIL or RCPT, gets 250.
                    string command = line.Length < 4 ? line : line.Substring(0, 4).ToUpperInvariant();
                    if (command == "DATA")
                    {
                        writer.WriteLine("354 end with .");
                        // Collects the lines up to the lone dot that ends DATA, so the returned
                        // text holds the headers as well as the body.
                        while ((line = reader.ReadLine()) != null && line != ".")
                        {
                            data.AppendLine(line);
                        }
                        writer.WriteLine("250 OK");
                    }
                    else if (command == "QUIT")
                    {
                        writer.WriteLine("221 bye");
                        break;
                    }
                    else
                    {
                        writer.WriteLine("250 OK");
                    }
                }
                // Reached after QUIT or when the client closes the connection.
                return data.ToString();
            }
        }
        #endregion

        [Fact]
        public void MainCoreStartsOnTheAppDirectoryOnlineWithoutAPcLicence()
        {
            // Starts offline to show that construction itself switches online mode on.
            AppState.OnlineMode = false;

            m_Core = new MainCore(new[] { m_App.Root });

            Assert.Equal("PowerApp", m_Core.GetApplicationName());
            Assert.Equal("All", m_Core.GetTestGroup().Name);
            Assert.Equal("Phases", m_Core.GetTestName(T1));
            // 50 is the Rload default written to userconfig.xml.
            Assert.Equal(50, m_Core.GetNumVariable("Rload"));
            Assert.True(AppState.OnlineMode);
        }

        [Fact]
        public void AppWithoutItsStepLibrariesIsAFatalScriptError()
        {
            // Without libs the standard step library cannot be loaded.
            Directory.Delete(Path.Combine(m_App.Root, "libs"), true);

            // The constructor wraps the script module's error in a fatal STFException.
            STFException exc = Assert.Throws<STFException>(() => new MainCore(new[] { m_App.Root }));
            Assert.Equal("Fatal error on loading script module", exc.Message);
            Assert.IsType<ScriptException>(exc.InnerException);
        }

        [Fact]
        public void ExecuteTestsIsRefusedWithoutASelectionAConnectionOrALicence()
        {
            m_Core = new MainCore(new[] { m_App.Root });
            bool completed = false;
            m_Core.OnCompleteAllTests += (succeeded, canceled) => completed = true;

            // T9 is not in tests.xml, so nothing counts as selected.
            Assert.Equal("No test is selected. Please select at least a test to run",
                Assert.Throws<STFException>(() => m_Core.ExecuteTests(new[] { "tests.xml#T9" })).Message);
            // Online with no scope connected, the run is refused for want of a connection.
            Assert.Contains("not connected", Assert.Throws<STFException>(() => m_Core.ExecuteTests(new[] { T1 })).Message);
            AppState.OnlineMode = false;
            // Offline, the licence check refuses, because this test attached no handler that
            // answers it.
            Assert.StartsWith("No Valid License Found.", Assert.Throws<STFException>(() => m_Core.ExecuteTests(new[] { T1 })).Message);

            Assert.False(completed);
            // No step ran, so the variable was never created and reading it throws.
            Assert.Throws<DataException>(() => m_Core.GetNumVariable("order"));
        }

        [Fact]
        public void TestRunsItsPhasesInOrderWithProgressAndItsResultsReachTheReport()
        {
            // Each phase appends a digit: 1, then 1 * 10 + 2 = 12, then 123, then 1234. The final
            // value therefore shows that all four phases ran, in order.
            StartBehindLicence();
            // The ReportImageStep names plot.png, so the image must exist in the app root before
            // the run.
            using (Bitmap plot = new Bitmap(8, 8))
            {
                plot.Save(Path.Combine(m_App.Root, "plot.png"), ImageFormat.Png);
            }
            List<int> progress = new List<int>();
            string begun = null;
            m_Core.OnProgressChanged += percent => progress.Add(percent);
            m_Core.OnBeginTest += header => begun = header.Name;

            Run run = Execute(T1);

            Assert.True(run.Done.Wait(30000));
            Assert.Null(run.Error);
            Assert.False(run.Canceled);
            Assert.Equal(new[] { T1 }, run.Succeeded);
            Assert.Equal(1234, m_Core.GetNumVariable("order"));
            // Four progress reports, ending at 100.
            Assert.Equal(new[] { 25, 50, 75, 100 }, progress);
            Assert.Equal("Phases", begun);
            // The report step's image result was cached under T1 and flushed when the test ended.
            Assert.Contains("src=\"tests_T1_Plot.png\"", File.ReadAllText(m_Core.GenerateReport(), Encoding.Unicode));
        }

        [Fact]
        public void ScriptWithoutUIConfigsReportsAPassFailResultAndSavesTheProject()
        {
            // Without uiconfig.xml the app still loads and runs.
            File.Delete(Path.Combine(m_App.Root, "tests", "uiconfig.xml"));
            StartBehindLicence();
            // Adds a pass/fail result from inside the running test.
            m_Core.OnBeginTest += header => new FrameworkAPI(m_Core).AddPassFailResult("Vout < 5 V", 3.3, "V", 1.7, PassFailResult.PassFailState.Pass);

            Run run = Execute("tests.xml#T3");

            Assert.True(run.Done.Wait(30000));
            Assert.Null(run.Error);
            // The result name is HTML-escaped in the report, so < appears as &lt;.
            Assert.Contains("Vout &lt; 5 V", File.ReadAllText(m_Core.GenerateReport(), Encoding.Unicode));
            // Saving the project with its results reports success.
            Assert.True(m_Core.SaveProject(m_App.Root, "Bench", "All"));
        }

        [Fact]
        public void NestedTestRunsInPlaceAndRunIfSkipsAStep()
        {
            StartBehindLicence();

            // T2 sets skipped to 0, runs T3, which sets inner to 5, then evaluates each runif.
            Run run = Execute("tests.xml#T2");

            Assert.True(run.Done.Wait(30000));
            Assert.Null(run.Error);
            // The nested T3 is not listed on its own; only the selected test is reported.
            Assert.Equal(new[] { "tests.xml#T2" }, run.Succeeded);
            // inner is 5, so the first runif holds and after is 5 + 1 = 6.
            Assert.Equal(6, m_Core.GetNumVariable("after"));
            // The second runif is false, so skipped keeps the 0 set by the starter step.
            Assert.Equal(0, m_Core.GetNumVariable("skipped"));
        }

        [Fact]
        public void CancelStopsTheRunningTest()
        {
            StartBehindLicence();
            ManualResetEventSlim begun = new ManualResetEventSlim();
            // Holds the worker as the measurement phase begins, as a long step would.
            m_Core.OnBeginTest += header =>
            {
                begun.Set();
                Thread.Sleep(30000);
            };

            // The starter step has already run when OnBeginTest fires, and the handler blocks the
            // worker so that cancel arrives mid-test.
            Run run = Execute(T1);
            Assert.True(begun.Wait(30000));
            m_Core.CancelTestsExecution();

            Assert.True(run.Done.Wait(30000));
            Assert.True(run.Canceled);
            Assert.Empty(run.Succeeded);
            // order stays 1 because only the starter phase ran before cancel.
            Assert.Equal(1, m_Core.GetNumVariable("order"));
            // A cancelled test does not count as successfully run.
            Assert.Empty(m_Core.GetAllSuccessfullyRanTests());
        }

        [Fact]
        public void FailingStepReportsItsErrorAndEndsTheRun()
        {
            StartBehindLicence();

            // T4's step has no assignment and fails; T3 is queued after it.
            Run run = Execute("tests.xml#T4", "tests.xml#T3");

            Assert.True(run.Done.Wait(30000));
            Assert.StartsWith("Invalid compute expression", run.Error);
            // A step error ends the whole run as cancelled, so T3 never runs and inner is never
            // set.
            Assert.True(run.Canceled);
            Assert.Empty(run.Succeeded);
            Assert.Throws<DataException>(() => m_Core.GetNumVariable("inner"));
        }

        [Fact]
        public void RunEndsWithTheCompletionEmail()
        {
            StartBehindLicence();
            // The SMTP port comes from this test assembly's config (Tests/App.config).
            TcpListener listener = new TcpListener(IPAddress.Loopback, new SmtpClient().Port);
            // The listener must accept before the run ends, so it is started and served on a task
            // before Execute.
            listener.Start();
            try
            {
                Task<string> mail = Task.Run(() => ReceiveOneMail(listener));
                // RemoteManager reads the core from this static, which Dispose clears.
                RemoteManager.CoreApp = m_Core;
                RemoteManager remote = new RemoteManager();
                remote.RunEmail = new EmailInfo { Server = "127.0.0.1", From = "bench@example.com", To = "lab@example.com", Subject = "Run done" };
                // Enables the completion mail for the next run.
                remote.RunEmailEnabled = true;

                Run run = Execute("tests.xml#T3");

                Assert.True(run.Done.Wait(30000));
                Assert.True(mail.Wait(30000));
                // The subject comes from RunEmail, and the body holds the completion text.
                Assert.Contains("Subject: Run done", mail.Result);
                Assert.Contains("Test completed.", mail.Result);
            }
            finally
            {
                // Stopping in finally frees the port even when an assertion fails.
                listener.Stop();
            }
        }
    }
}
