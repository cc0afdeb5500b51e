/*
 * FakeApi stands in for the device, data and test interfaces. Its mode flags and scope series are
 * set by each test, and expressions run through the real Parser and NodeEvaluator. Its other
 * members throw, so any unexpected device or variable access fails the test. Small Step subclasses
 * log, throw, cancel, or wait for cancellation. MakeTest builds a Test from four step lists, and
 * MakeExecuter hands the fake to StepExecuter. The tests cover phase order and progress, null
 * lists, online setup by scope series, acquisition gating, RunIf, a failing step, exceptions and
 * both kinds of cancellation.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Keysight.STF.Core;
using Keysight.STF.Type;
using Xunit;

namespace Tests
{
    public class StepExecuterTests
    {
        #region Test helpers
        /// <summary>
        /// Device, data and test API for the executer: mode flags and the scope series are set by
        /// the test; expressions go through the real parser.
        /// </summary>
        private class FakeApi : IFrameworkDeviceAPI, IFrameworkDataAPI, IFrameworkTestAPI
        {
            public bool Online;
            public bool AcqGating;
            /// <summary>
            /// Unknown is the default, so a test that does not choose a series matches no
            /// OnlineStep model.
            /// </summary>
            public DeviceSeries.Scope Series = DeviceSeries.Scope.Unknown;

            public DeviceSeries.Scope GetDeviceModelSeries() { return Series; }
            public bool IsOnlineMode() { return Online; }
            public bool IsAcqGating() { return AcqGating; }
            public double EvaluateExpression(string expression)
            {
                // RunIf conditions reach the executer through this method; an expression that
                // evaluates to 1 lets the step run, and any other value skips it.
                return new NodeEvaluator().Evaluate(new Parser().Parse(expression));
            }

            /// <summary>
            /// Every member below throws NotSupportedException, so a test fails if the executer or
            /// a step calls one of them.
            /// </summary>
            public string QueryDevice(string query) { throw new NotSupportedException(); }
            public void SendCommandToDevice(string command) { throw new NotSupportedException(); }
            public void MakeNewConnectionToDevice(string VisaAddress) { throw new NotSupportedException(); }
            public void SetTimeout(int timeout) { throw new NotSupportedException(); }
            public double[] QueryWaveform(string channel) { throw new NotSupportedException(); }
            public void SetVar(string name, object value) { throw new NotSupportedException(); }
            public object GetVar(string name, System.Type type) { throw new NotSupportedException(); }
            public string SubsituteExpression(string expression) { throw new NotSupportedException(); }
            public void AssignExpression(string expression) { throw new NotSupportedException(); }
            public bool RunTest(string testTag) { throw new NotSupportedException(); }
            public int GetTotalTestToRun() { throw new NotSupportedException(); }
            public int GetRemainingTestToRun() { throw new NotSupportedException(); }
            public string GetRunningTestTag() { throw new NotSupportedException(); }
            public string GetRunningTestName() { throw new NotSupportedException(); }
            public void AddTestTagToSuccess(string testTag) { throw new NotSupportedException(); }
        }

        /// <summary>
        /// Writes its name to the log and returns the given result.
        /// </summary>
        private class LogStep : Step
        {
            private readonly List<string> m_Log;
            private readonly string m_Name;
            private readonly bool m_Result;

            public LogStep(List<string> log, string name, bool result = true, string runIf = null)
            {
                m_Log = log;
                m_Name = name;
                m_Result = result;
                // A null RunIf leaves the step unconditional, which is how most steps in these
                // tests run.
                RunIf = runIf;
            }

            public override bool PerformStep()
            {
                m_Log.Add(m_Name);
                return m_Result;
            }
        }

        private class ThrowStep : Step
        {
            public override bool PerformStep()
            {
                // The executer must let this DeviceException out of ExecuteTest without wrapping
                // it.
                throw new DeviceException("scope gone");
            }
        }

        /// <summary>
        /// Asks the framework to cancel, as a step's own cancel button does.
        /// </summary>
        private class CancellingStep : Step
        {
            public override bool PerformStep()
            {
                // CancelTests is raised from inside the step. The executer relays it through
                // OnCancelStep with itself as sender, yet keeps running the following steps.
                CancelTests();
                return true;
            }
        }

        /// <summary>
        /// Signals that it runs, then waits until it is told to cancel.
        /// </summary>
        private class WaitForCancelStep : Step
        {
            public readonly ManualResetEventSlim Started = new ManualResetEventSlim();
            public bool SawCancel;

            public override bool PerformStep()
            {
                Started.Set();
                // SpinUntil polls CancelledStep for up to 10 s and returns true once it is set;
                // CancelSteps on another thread is what sets it.
                SawCancel = SpinWait.SpinUntil(() => CancelledStep, 10000);
                return true;
            }
        }

        private static Test MakeTest(Step[] starter, Step[] offline, Step[] analyze, Step[] report)
        {
            return new Test
            {
                Header = new TestHeader { Tag = "T1", Filename = "tests.xml" },
                InitSteps = new InitSteps { StarterSteps = starter, OfflineSteps = offline },
                AnalyzeSteps = analyze,
                ReportSteps = report
            };
        }

        private static StepExecuter MakeExecuter(Test test, FakeApi api)
        {
            // The fake fills the device, data and test API arguments; the two other arguments are
            // null in every test here.
            return new StepExecuter(test, api, api, null, api, null);
        }
        #endregion

        [Fact]
        public void ExecuteTestRunsPhasesInOrderWithProgress()
        {
            List<string> log = new List<string>();
            Test test = MakeTest(new Step[] { new LogStep(log, "starter") }, new Step[] { new LogStep(log, "offline") },
                new Step[] { new LogStep(log, "analyze1"), new LogStep(log, "analyze2") }, new Step[] { new LogStep(log, "report") });
            StepExecuter exec = MakeExecuter(test, new FakeApi());
            // With the flag set, OnCompleteStep fires once per phase: starter, init, analyze and
            // report, hence a total of 4.
            exec.ReportCompleteStep = true;
            exec.OnCompleteStep += (done, total) => log.Add(done + "/" + total);
            exec.OnStartMeasureStep += (sender, e) => log.Add("begin " + ((StepExecuter)sender).CurrentTest.Header.Tag);

            Assert.True(exec.ExecuteTest());
            // OnStartMeasureStep is raised after the starter phase finishes and before the offline
            // steps run. Each "n/4" follows the phase it counts.
            Assert.Equal(new[] { "starter", "1/4", "begin T1", "offline", "2/4", "analyze1", "analyze2", "3/4", "report", "4/4" }, log);
        }

        [Fact]
        public void WithoutReportCompleteStepNoProgressIsRaisedAndNullListsRunNothing()
        {
            List<string> log = new List<string>();
            // Null starter, offline and report lists are skipped without error. Without
            // ReportCompleteStep, the subscribed handler is never called.
            Test test = MakeTest(null, null, new Step[] { new LogStep(log, "analyze") }, null);
            StepExecuter exec = MakeExecuter(test, new FakeApi());
            exec.OnCompleteStep += (done, total) => log.Add(done + "/" + total);

            Assert.True(exec.ExecuteTest());
            Assert.Equal(new[] { "analyze" }, log);
        }

        [Theory]
        [InlineData(DeviceSeries.Scope.Panther, "panther")]
        [InlineData(DeviceSeries.Scope.RaptorInfiniium, "infiniium")]
        [InlineData(DeviceSeries.Scope.Unknown, null)]
        public void OnlineRunsTheSetupStepsForTheConnectedSeries(DeviceSeries.Scope series, string expected)
        {
            List<string> log = new List<string>();
            Test test = MakeTest(null, new Step[] { new LogStep(log, "offline") }, null, null);
            // Models are matched against the connected series: Panther runs the "Panther" setup,
            // RaptorInfiniium runs "Infiniium", and Unknown runs nothing. In online mode the
            // offline steps do not run at all.
            test.InitSteps.OnlineSteps = new[]
            {
                new OnlineStep { Model = "Panther", SetupSteps = new Step[] { new LogStep(log, "panther") } },
                new OnlineStep { Model = "Infiniium", SetupSteps = new Step[] { new LogStep(log, "infiniium") } }
            };

            Assert.True(MakeExecuter(test, new FakeApi { Online = true, Series = series }).ExecuteTest());
            Assert.Equal(expected == null ? new string[0] : new[] { expected }, log);
        }

        [Fact]
        public void AcquisitionGatingRunsTheTimebaseSteps()
        {
            List<string> log = new List<string>();
            Test test = MakeTest(null, new Step[] { new LogStep(log, "offline") }, null, null);
            test.InitSteps.TimebaseSteps = new Step[] { new LogStep(log, "timebase") };
            test.InitSteps.OnlineSteps = new[] { new OnlineStep { Model = "Panther", SetupSteps = new Step[] { new LogStep(log, "panther") } } };

            // With acquisition gating on, only the timebase steps run; both the Panther setup and
            // the offline steps are left out.
            Assert.True(MakeExecuter(test, new FakeApi { Online = true, AcqGating = true, Series = DeviceSeries.Scope.Panther }).ExecuteTest());
            Assert.Equal(new[] { "timebase" }, log);
        }

        [Fact]
        public void RunIfThatIsNotOneSkipsTheStep()
        {
            List<string> log = new List<string>();
            Test test = MakeTest(null, null, new Step[]
            {
                new LogStep(log, "skipped", runIf: "1 > 2"),
                new LogStep(log, "run", runIf: "(1.0) == 1.0 && 2 > 1")
            }, null);

            Assert.True(MakeExecuter(test, new FakeApi()).ExecuteTest());
            Assert.Equal(new[] { "run" }, log);
        }

        [Fact]
        public void StepReturningFalseStopsTheTest()
        {
            List<string> log = new List<string>();
            Test test = MakeTest(null, null, new Step[] { new LogStep(log, "fails", false), new LogStep(log, "after") },
                new Step[] { new LogStep(log, "report") });
            StepExecuter exec = MakeExecuter(test, new FakeApi());
            exec.ReportCompleteStep = true;
            exec.OnCompleteStep += (done, total) => log.Add(done + "/" + total);

            Assert.False(exec.ExecuteTest());
            // The empty starter and offline phases still report 1/4 and 2/4. The false result then
            // ends the test before "after", before the report phase, and before any 3/4.
            Assert.Equal(new[] { "1/4", "2/4", "fails" }, log);
        }

        [Fact]
        public void StepExceptionPassesThroughUnwrapped()
        {
            Test test = MakeTest(new Step[] { new ThrowStep() }, null, null, null);
            // The exception type and message must come through as the step threw them, not wrapped
            // in another exception.
            DeviceException exc = Assert.Throws<DeviceException>(() => MakeExecuter(test, new FakeApi()).ExecuteTest());
            Assert.Equal("scope gone", exc.Message);
        }

        [Fact]
        public void StepCancelIsRelayedWithTheExecuterAsSender()
        {
            List<string> log = new List<string>();
            Test test = MakeTest(null, null, new Step[] { new CancellingStep(), new LogStep(log, "after") }, null);
            StepExecuter exec = MakeExecuter(test, new FakeApi());
            object cancelSender = null;
            exec.OnCancelStep += (sender, e) => cancelSender = sender;

            Assert.True(exec.ExecuteTest());
            Assert.Same(exec, cancelSender);
            // A step's own cancel request does not stop the test: "after" still runs, and
            // ExecuteTest returns true.
            Assert.Equal(new[] { "after" }, log);
        }

        [Fact]
        public async Task CancelFromAnotherThreadStopsTheRunningStepAndTheRest()
        {
            List<string> log = new List<string>();
            WaitForCancelStep waiting = new WaitForCancelStep();
            Test test = MakeTest(null, null, new Step[] { waiting, new LogStep(log, "after") }, new Step[] { new LogStep(log, "report") });
            StepExecuter exec = MakeExecuter(test, new FakeApi());

            // ExecuteTest runs on a pool thread; the test waits up to 10 s for the step to start
            // before calling CancelSteps from its own thread.
            Task<bool> run = Task.Run(() => exec.ExecuteTest());
            Assert.True(waiting.Started.Wait(10000));
            exec.CancelSteps();

            // A cancel from outside makes ExecuteTest return false. The waiting step sees the
            // flag, and neither the following analyze step nor the report step runs.
            Assert.False(await run);
            Assert.True(waiting.SawCancel);
            Assert.Empty(log);
        }
    }
}
