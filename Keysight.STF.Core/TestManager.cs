using System;
using System.Collections.Generic;
using System.Collections;
using System.Threading;
using Keysight.STF.Type;
using System.IO;
using Keysight.STF.Report;
using System.Globalization;

namespace Keysight.STF.Core
{
    /// <summary>
    /// Runs a queued list of tests on a background thread for RequiredIterationNum passes,
    /// reporting progress, start, completion and errors through events. Each StartRunningTests call
    /// builds a fresh thread and a fresh StepExecuter list.
    /// </summary>
    public class TestManager
    {
        // this is scripting steps queue that executor is executing
        private Queue<Test> m_TestList;
        // this array is used to store tests which suppose to run once, unique test
        private List<string> m_RunOnceList;
        // this array will keep track of all tests which were successfully executed.
        private List<string> m_AllSuccessfulExecutedTest;
        /// <summary>
        /// Tags that succeeded in the current run; InitializeTest clears it, and AddExecutedTests
        /// merges it into the all-run list when the run ends.
        /// </summary>
        private List<string> m_SuccessfulExecutedTest;
        private FrameworkAPI m_API;
        /// <summary>
        /// Holds the executers running at the moment so CancelTests can reach them. It stays null
        /// until InitializeTest runs, which is why CancelTests checks it for null.
        /// </summary>
        private List<StepExecuter> m_StepExec;
        // current test tream number during test executaion
        private int m_CurrentIterationNum;
        // current required iteration to attempt
        private int m_RequiredIterationNum = 1;
        // number of steps
        private int m_NumOfSteps;
        // total number of test
        private int m_TotalTests;
        // total number of remaining steps
        private int m_TestRemains;
        // determine of the test need repeat
        private bool m_NeedLoopTest;
        // cancel test flag
        private bool m_HasCancelledTests;

        private bool m_IsRunningTests;

        private string m_RunningTestName = String.Empty;
        private string m_RunningTestTag = String.Empty;

        // thread object of lower layer
        Thread m_TestThread;

        #region Events
        /// <summary>
        /// Both checks count as failed when nobody has subscribed, so the license and connection
        /// events must be wired before starting tests.
        /// </summary>
        public delegate bool CoreCheckEventHandler();
        public event CoreCheckEventHandler CheckLicense;
        public event CoreCheckEventHandler CheckConnection;
        public delegate void TestProgressHandler(int completedTest, double progress);
        public event TestProgressHandler OnUpdateTestProgress;
        public delegate void TestCompleteHandler(TestHeader headerInfo, bool allCompleted);
        public event TestCompleteHandler OnAllTestCompletion;
        public delegate void TestExceptionCaught(STFException exc);
        public event TestExceptionCaught OnTestExceptionCaught;
        public delegate void BeginTestEventHandler(TestHeader header);
        public event BeginTestEventHandler OnBeginTest;
        /// <summary>
        /// Raised with null sender and args when a step asks to cancel, just before CancelTests
        /// runs.
        /// </summary>
        public event EventHandler OnInternalCancel;
        #endregion

        #region Public Properties
        public Queue<Test> TestList
        {
            set { m_TestList = value; }
            get { return m_TestList; }
        }
        // property to get the tags of tests which were executed succesfully
        public string[] GetSuccessTestTag
        {
            get
            {
                // Returns a copy, so callers cannot change the list that is being recorded.
                return this.m_SuccessfulExecutedTest.ToArray();
            }
        }
        /// <summary>
        /// Return list of all tests which were ran succesfully.
        /// </summary>
        public string[] GetAllSuccessfulRanTest
        {
            get { return m_AllSuccessfulExecutedTest.ToArray(); }
            // Replaces the contents of the existing list instead of swapping in the given array; a
            // null value throws from AddRange.
            set 
            {
                this.m_AllSuccessfulExecutedTest.Clear();
                m_AllSuccessfulExecutedTest.AddRange(value); 
            }
        }
        /// <summary>
        /// Get name of test is executing
        /// </summary>
        public string RunningTestName
        {
            get { return this.m_RunningTestName; }
        }

        public string RunningTestTag
        {
            get { return m_RunningTestTag; }
        }
        /// <summary>
        /// Determined is there any test is running
        /// </summary>
        public bool IsRunningTests 
        { 
            get { return m_IsRunningTests; } 
        }
        /// <summary>
        /// Get the current required iteration test is execution
        /// </summary>
        public int CurrentTestIteration
        {
            get { return m_CurrentIterationNum; }
        }
        /// <summary>
        /// Gets and sets the iteration value to run tests.
        /// </summary>
        public int RequiredIterationNum
        {
            get { return m_RequiredIterationNum; }
            // Zero runs nothing, and a negative value makes RunTest report an error, because the
            // value is only checked on the worker thread.
            set { m_RequiredIterationNum = value; }
        }

        /// <summary>
        /// Gets and sets indication of the need to loop test.
        /// </summary>
        public bool NeedLoopTest
        {
            get { return m_NeedLoopTest; }
            set { m_NeedLoopTest = value; }
        }

        /// <summary>
        /// Gets cancel test flag.
        /// </summary>
        public bool HasCancelledTests
        {
            get { return m_HasCancelledTests; }
        }
        /// <summary>
        /// Gets total number of unexecuted test.
        /// </summary>
        public int RemainingTests
        {
            get { return m_TestRemains; }
        }
        /// <summary>
        /// Gets total test executions.
        /// </summary>
        public int TotalTests
        {
            get { return m_TotalTests; }
        }
        #endregion

        #region Constructor and Initializer
        public TestManager( FrameworkAPI api )
        {
            this.m_RunOnceList = new List<string>();
            this.m_SuccessfulExecutedTest = new List<string>();
            m_AllSuccessfulExecutedTest = new List<string>();
            this.m_API = api;
            // no instantiate of m_TestExecuter, execution thread object because it will be intantiated per executation
        }

        /// <summary>
        /// Resets the counters and lists but leaves the test queue, the executers and
        /// m_IsRunningTests as they are.
        /// </summary>
        public void ReinitializeTestManager()
        {
            // New list objects are created here, so arrays handed out earlier by the getters are
            // not affected.
            m_AllSuccessfulExecutedTest = new List<string>();
            m_RunOnceList = new List<string>();
            m_SuccessfulExecutedTest = new List<string>(); ; // this array will keep track of all tests
            m_RunningTestName = string.Empty;
            m_RunningTestTag = string.Empty;
            m_CurrentIterationNum = 0; 
            m_RequiredIterationNum = 1;
            m_NumOfSteps = 0;
            m_TotalTests = 0;
            m_NeedLoopTest = false;
            m_HasCancelledTests = false;
        }

        #endregion

        #region Test Execution Methods
        /// <summary>
        /// Start running test execution.
        /// </summary>
        public void StartRunningTests()
        {
            // Throws on the caller's thread before any thread is created if the connection or
            // license check fails, so no completion event fires in that case.
            InitializeTest();
            // initialize a new test execution thread
            m_TestThread = new Thread( new ThreadStart(this.RunTest) );
            m_TestThread.IsBackground = true;
            m_TestThread.Name = "Test Executor";
            
            // Set before Start so a caller polling IsRunningTests right after this call already
            // sees true; CompletedTests clears it on the worker.
            m_IsRunningTests = true;
            // start the execution thread.
            m_TestThread.Start();
        }

        /// <summary>
        /// Executes all the test executions.
        /// </summary>
        private void RunTest( )
        {
            try
            {
                // Set culture for using data separator in data output during scripting
                CultureInfo newCulture = new CultureInfo("en-US");
                // The separators are set explicitly so numbers written during the run always use
                // "." for decimals and "," for grouping, whatever the machine locale.
                newCulture.NumberFormat.NumberDecimalSeparator = ".";
                newCulture.NumberFormat.NumberGroupSeparator = ",";
                Thread.CurrentThread.CurrentCulture = newCulture;

                //Start executing test for required number of iterations
                if (RequiredIterationNum != 0)
                {
                    if (RequiredIterationNum > 0)
                    {
                        for (int iteration = 0; iteration < RequiredIterationNum; ++iteration)
                        {
                            // break if job is being cancelled and the thread is got aborted
                            if (HasCancelledTests)
                            {
                                break;
                            }
                            m_CurrentIterationNum = iteration;

                            // Each iteration works on a copy, so the shared TestList is never
                            // drained and every pass runs the full set.
                            Queue<Test> tempTestQueue = new Queue<Test>(m_TestList.ToArray());
                            m_TestRemains = tempTestQueue.Count;
                            while (tempTestQueue.Count > 0)
                            {
                                // break if job is being cancelled and the thread is got aborted
                                if (!HasCancelledTests)
                                {
                                    // set the test name and test tag for status monitoring purposes
                                    m_RunningTestName = tempTestQueue.Peek().Header.Name;
                                    // The tag is Filename + "#" + Tag, the same key RunTest uses
                                    // for run-once tracking and the success list uses, so tests
                                    // with the same Tag in different files stay distinct.
                                    m_RunningTestTag = tempTestQueue.Peek().Header.Filename + "#" + tempTestQueue.Peek().Header.Tag;

                                    // execute the test step, and take out the test object online
                                    Test test = tempTestQueue.Dequeue();
                                    // Updated before the test runs so the progress handler sees
                                    // the current test as already taken off the queue.
                                    m_TestRemains = tempTestQueue.Count;
                                    if (!RunTest(test, true))
                                    {
                                        // A failed test ends every remaining iteration, because
                                        // the catch below sets the cancelled flag.
                                        throw new STFException("An error has occur during test execution.");
                                    }

                                    // add the executed test tag into collections, append "#" because of tag can have same name
                                    m_SuccessfulExecutedTest.Add(m_RunningTestTag);
                                }
                                else
                                {
                                    // clear the queue if cancellation required
                                    tempTestQueue.Clear();
                                }
                            }
                        }
                    }
                    else
                    {
                        // this condition is not suppose to happen
                        // message is not needed
                        throw new STFException("Invalid number of test iteration.");
                    }

                }
            }
            catch (ThreadAbortException)
            {
                // An abort from CancelTests skips the error event, but the finally block still
                // runs completion.
                return;
            }
            catch (Exception exc)
            {
                // Setting this also stops the loop and makes HasCancelledTests true after an
                // error, not only after a user cancel.
                m_HasCancelledTests = true;
                // need to do type check here to fire event, it wouldn't propagate to GUI
                // if a new exception is being created all the time
                if (exc.GetType() == typeof(DeviceException))
                {
                    // Exact type checks: a subclass of these exceptions falls through to the
                    // generic STFException branch. The event is raised without a null check, so a
                    // subscriber is required.
                    OnTestExceptionCaught(new DeviceException("Error on instrument connectivity.", exc));
                }
                else if (exc.GetType() == typeof(DataException))
                {
                    OnTestExceptionCaught(new DataException("Error in data management.", exc));
                }
                else if (exc.GetType() == typeof(ReportException))
                {
                    OnTestExceptionCaught(new ReportException("Error on test reporting.", exc));
                }
                else
                {
                    OnTestExceptionCaught(new STFException(exc.Message, exc));
                }
            }
            finally
            {
                // Runs on success, error and abort alike. Completion is raised with a null header
                // and allCompleted set to true, even after a failure.
                AddExecutedTests(GetSuccessTestTag);
                if (OnAllTestCompletion != null)
                {
                    OnAllTestCompletion(null, true);
                }
                CompletedTests();
            }
        }

        /// <summary>
        /// Runs one test and returns its executer's result. A run-once test whose tag is already
        /// recorded is skipped and counts as success.
        /// </summary>
        public bool RunTest(Test test, bool reportComplete)
        {
            string tag = test.Header.Filename + "#" + test.Header.Tag;
            bool retVal;
            if (!m_RunOnceList.Contains(tag))  // check if the test is RunOnce and already executed
            {
                StepExecuter stepExec = new StepExecuter(test, m_API, m_API, m_API, m_API, m_API);
                // register new event handler for complete step event
                // and pass in the calculation of full progress of the test
                stepExec.OnCompleteStep += new StepExecuter.StepProgressHandler(m_StepExec_OnCompleteStep);
                // registering new event handler for start measure step event
                stepExec.OnStartMeasureStep += new EventHandler(m_stepExec_OnStartMeasureStep);
                stepExec.OnCancelStep += new EventHandler(m_StepExec_OnCancelStep);
                stepExec.ReportCompleteStep = reportComplete;

                // The executer is registered while it runs so a cancel can reach it, and it is
                // removed from the end once ExecuteTest returns.
                m_StepExec.Add(stepExec);
                // start executing the step
                retVal = stepExec.ExecuteTest();
                // This line is skipped if ExecuteTest throws, so the executer stays listed until
                // the next InitializeTest.
                m_StepExec.RemoveAt(m_StepExec.Count - 1);

            }
            else
            {
                retVal = true;  // run once test which is already executed, return as true
            }

            // add the test tag of RunOnce test into record 
            if (test.Header.RunOnce)
            {
                // The tag is added after every run of a run-once test, skipped ones included, so
                // the list can hold duplicates. Contains still works, and CompletedTests clears
                // it.
                m_RunOnceList.Add(tag);
            }

            return retVal;
        }

        /// <summary>
        /// Cancels the test thread.
        /// </summary>
        public void CancelTests()
        {
            if (m_StepExec != null)
            {
                foreach (StepExecuter exec in m_StepExec)
                {
                    exec.CancelSteps();
                }
            }

            // The flag is set before the abort so the loop stops even if the abort is delayed.
            // Abort raises ThreadAbortException on the worker, which RunTest catches.
            m_HasCancelledTests = true;
            if (m_TestThread != null)
            {
                m_TestThread.Abort();
            }
           
        }
        #endregion

        public void AddSuccessfulTest(string testTag)
        {
            m_SuccessfulExecutedTest.Add(testTag);
        }
        #region Event handlers
        #region Test Step Event Handlers

        /// <summary>
        /// A step-initiated cancel notifies listeners and then cancels everything. When this runs
        /// on the worker thread, the abort hits the current thread.
        /// </summary>
        private void m_StepExec_OnCancelStep(object sender, EventArgs e)
        {
            if (OnInternalCancel != null)
            {
                OnInternalCancel(null, null);
            }
            CancelTests();
        }

        /// <summary>
        /// Informs GUI to update current test status.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void m_stepExec_OnStartMeasureStep(object sender, EventArgs e)
        {
            StepExecuter executer = (StepExecuter)sender;

            if (OnBeginTest != null)
            {
                OnBeginTest(executer.CurrentTest.Header);
            }
        }

        /// <summary>
        /// Handler for update progress bar of Step Execution
        /// </summary>
        /// <param name="totalCompletedStep"></param>
        /// <param name="totalStepNo"></param>
        private void m_StepExec_OnCompleteStep(int totalCompletedStep, int totalStepNo)
        {
            // Counts the tests finished before the current one. Example: TotalTests 5 and
            // RemainingTests 3 means the 2nd test is running, so one test is done.
            int currentTestNoDone = TotalTests - RemainingTests - 1;
            // this will calculate the progress value of progress bar
            double progressVal = ((currentTestNoDone * totalStepNo) + totalCompletedStep) / (double)m_NumOfSteps;

            if (totalStepNo == totalCompletedStep)
            {
                // if this is complete step, increment the total test no done
                currentTestNoDone++;        
            }

            if (OnUpdateTestProgress != null)
            {
                OnUpdateTestProgress(currentTestNoDone, progressVal);
            }

        }
        #endregion

        #endregion

        #region Private Methods
        /// <summary>
        /// Finishes the last part of test execution and inform the GUI to update.
        /// </summary>
        private void CompletedTests()
        {
            // this to to signal that no test is running, thread is complete
            m_IsRunningTests = false;
            // Clearing the run-once list here lets run-once tests run again on the next
            // StartRunningTests.
            m_CurrentIterationNum = 0;
            // Clear the unique test store list
            m_RunOnceList.Clear();
        }

        private void InitializeTest()
        {
            // Proceed only if connected to instrument in online mode
            if (AppState.OnlineMode && !AppState.TimebaseMode && !CheckInstumentConnection())
            {
                // The connection is checked only in online mode outside timebase mode; otherwise
                // tests start without it.
                throw new STFException("Insrument is not connected. Please go to Connect to Oscilloscopes in the File menu.");
            }

            if (!CheckValidLicense())
            {
                throw new STFException("No Valid License Found. For more infomation, please go to Help > Licensing...");
            }

            // instantiate the test step executer
            m_StepExec = new List<StepExecuter>();

            // initialize variables
            m_SuccessfulExecutedTest.Clear();
            m_TotalTests = m_TestList.Count;
            m_HasCancelledTests = false;
            // Assumes every test has exactly 4 steps. With an empty queue this is 0, but no step
            // events fire then, so the division by it is never reached.
            m_NumOfSteps = m_TotalTests * 4; // total number of steps, currently are 4 only
        }

        private void AddExecutedTests(string[] testTags)
        {
            if (testTags != null)
            {
                foreach (string executedTest in testTags)
                {
                    // Keeps the all-run list free of duplicates across runs; an empty array adds
                    // nothing.
                    if (!m_AllSuccessfulExecutedTest.Contains(executedTest))
                    {
                        m_AllSuccessfulExecutedTest.Add(executedTest);
                    }
                }
            }

        }
        #endregion

        private bool CheckValidLicense()
        {
            bool retVal = false;
            if (CheckLicense != null)
            {
                retVal = CheckLicense();
            }
            return retVal;
        }

        private bool CheckInstumentConnection()
        {
            return (CheckConnection != null ? CheckConnection() : false);
        }

    }
}
