using System;
using Keysight.STF.Type;

namespace Keysight.STF.Core
{
    /// <summary>
    /// Runs the steps of one Test in four phases: the starter steps; the measurement steps
    /// (timebase steps in acquisition-gating mode, otherwise online the setup steps of the
    /// OnlineSteps entry for the connected scope's series, offline the offline steps); the analyze
    /// steps; the report steps. A null list runs nothing.
    /// </summary>
    public class StepExecuter
    {
        /// <summary>
        /// Number of phases, the step count TestManager's progress assumes per test.
        /// </summary>
        private const int TOTAL_PHASES = 4;

        private Test m_Test;
        private IFrameworkDeviceAPI m_DeviceAPI;
        private IFrameworkDataAPI m_DataAPI;
        private IFrameworkUIAPI m_UIAPI;
        private IFrameworkTestAPI m_TestAPI;
        private IFrameworkReportAPI m_ReportAPI;
        private bool m_ReportCompleteStep;
        /// <summary>
        /// The cancel flag and the running step are read and written under m_Lock, since
        /// CancelSteps comes from another thread.
        /// </summary>
        private readonly object m_Lock = new object();
        private bool m_Cancelled;
        private Step m_RunningStep;

        #region Events
        public delegate void StepProgressHandler(int totalCompletedStep, int totalStepNo);
        /// <summary>
        /// Raised after each phase with (phases done, 4) when ReportCompleteStep is set.
        /// </summary>
        public event StepProgressHandler OnCompleteStep;
        /// <summary>
        /// Raised, with this executer as sender, when the measurement phase begins.
        /// </summary>
        public event EventHandler OnStartMeasureStep;
        /// <summary>
        /// Passes on a step's CancelStep, with this executer as sender.
        /// </summary>
        public event EventHandler OnCancelStep;
        #endregion

        public StepExecuter(Test test, IFrameworkDeviceAPI deviceAPI, IFrameworkDataAPI dataAPI, IFrameworkUIAPI uiAPI, IFrameworkTestAPI testAPI, IFrameworkReportAPI reportAPI)
        {
            m_Test = test;
            m_DeviceAPI = deviceAPI;
            m_DataAPI = dataAPI;
            m_UIAPI = uiAPI;
            m_TestAPI = testAPI;
            m_ReportAPI = reportAPI;
        }

        public Test CurrentTest
        {
            get { return m_Test; }
        }

        public bool ReportCompleteStep
        {
            set { m_ReportCompleteStep = value; }
        }

        /// <summary>
        /// Returns false as soon as a step returns false or the run is cancelled; the phases left
        /// are not run. Exceptions from steps pass through as they are.
        /// </summary>
        public bool ExecuteTest()
        {
            InitSteps initSteps = m_Test.InitSteps;

            if (!RunSteps(initSteps == null ? null : initSteps.StarterSteps))
            {
                return false;
            }
            CompletePhase(1);

            if (OnStartMeasureStep != null)
            {
                OnStartMeasureStep(this, EventArgs.Empty);
            }
            if (!RunSteps(GetMeasureSteps(initSteps)))
            {
                return false;
            }
            CompletePhase(2);

            if (!RunSteps(m_Test.AnalyzeSteps))
            {
                return false;
            }
            CompletePhase(3);

            if (!RunSteps(m_Test.ReportSteps))
            {
                return false;
            }
            CompletePhase(4);

            return true;
        }

        /// <summary>
        /// May be called from another thread: the running step is told to cancel and no further
        /// step starts.
        /// </summary>
        public void CancelSteps()
        {
            lock (m_Lock)
            {
                m_Cancelled = true;
                if (m_RunningStep != null)
                {
                    m_RunningStep.SetCancelStep(true);
                }
            }
        }

        private Step[] GetMeasureSteps(InitSteps initSteps)
        {
            if (initSteps == null)
            {
                return null;
            }
            if (m_TestAPI.IsAcqGating())
            {
                return initSteps.TimebaseSteps;
            }
            if (m_TestAPI.IsOnlineMode())
            {
                if (initSteps.OnlineSteps != null)
                {
                    string series = DeviceSeries.ToString(m_DeviceAPI.GetDeviceModelSeries());
                    foreach (OnlineStep online in initSteps.OnlineSteps)
                    {
                        if (online.Model == series)
                        {
                            return online.SetupSteps;
                        }
                    }
                }
                // No setup for this series: the phase runs nothing.
                return null;
            }
            return initSteps.OfflineSteps;
        }

        private bool RunSteps(Step[] steps)
        {
            if (steps == null)
            {
                return true;
            }
            foreach (Step step in steps)
            {
                lock (m_Lock)
                {
                    if (m_Cancelled)
                    {
                        return false;
                    }
                    m_RunningStep = step;
                    step.SetCancelStep(false);
                }
                step.SetAPI(m_DeviceAPI);
                step.SetAPI(m_DataAPI);
                step.SetAPI(m_UIAPI);
                step.SetAPI(m_TestAPI);
                step.SetAPI(m_ReportAPI);
                step.CancelStep += new EventHandler(step_CancelStep);
                try
                {
                    if (step.EvaluateRunIf() && !step.PerformStep())
                    {
                        return false;
                    }
                }
                finally
                {
                    step.CancelStep -= new EventHandler(step_CancelStep);
                    lock (m_Lock)
                    {
                        m_RunningStep = null;
                    }
                }
            }
            lock (m_Lock)
            {
                return !m_Cancelled;
            }
        }

        private void CompletePhase(int phasesDone)
        {
            if (m_ReportCompleteStep && OnCompleteStep != null)
            {
                OnCompleteStep(phasesDone, TOTAL_PHASES);
            }
        }

        private void step_CancelStep(object sender, EventArgs e)
        {
            if (OnCancelStep != null)
            {
                OnCancelStep(this, e);
            }
        }
    }
}
