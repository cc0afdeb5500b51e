/*
 * Ties the script, data, device, report and license modules into one core that the user interface
 * and a remoting server call. The constructor builds the modules, writes script-defined defaults
 * into the data store, indexes the tests, restores the last session's settings and connection, and
 * only then checks licenses, because the scope-lock checks query the connected instrument. Test
 * runs go to TestManager, whose callbacks come back here to clear per-test results, check license
 * and connection, and re-raise progress and completion as this class's events. Results, reports,
 * saved projects and remote calls all share the one data manager and the AppState flags that the
 * license checks set.
 */
using Keysight.STF.Script;
using Keysight.STF.Type;
using Keysight.STF.Device;
using Keysight.STF.Data;
using Keysight.STF.Report;
using Keysight.STF.License;
using Keysight.STF.Remote;
using Keysight.STF.Remote.Advanced;using Keysight.STF.Utilities;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.Reflection;
using System.IO;
using System.Runtime.InteropServices;

namespace Keysight.STF.Core
{
    public class MainCore
    {
        /// <summary>
        /// BETA_VER_STR is appended to the application name by GetApplicationName for a beta build.
        /// LICENSE_FOLDER is joined to the root directory for license lookups. IMAGE_EXT_STR is the
        /// extension SaveImage gives every report image name.
        /// </summary>
        private const string BETA_VER_STR = "(BETA Version)";
        private const string LICENSE_FOLDER = "License";
        private const string IMAGE_EXT_STR = ".png";

        /// <summary>
        /// The script manager supplies the app info, tests, user configs, UI configs and special
        /// variables, and the other modules are set up from what it returns.
        /// </summary>
        IScript m_ScriptManager;
        /// <summary>
        /// Holds variables and results. NewProject replaces this instance, so a reference taken
        /// earlier through the DataManager property still points at the old store.
        /// </summary>
        IData m_DataManager;
        IDevice m_DeviceManager;
        IReport m_ReportManager;
        ILicense m_LicenseManager;
        TestManager m_TestManager;
        EMailManager m_EMailManager;
        PersistentSettingsManager m_GlobalPrefManager;
        UIConfigs m_UIConfigs;
        UserConfigs m_UserConfigs;

        /// <summary>
        /// Maps "filename#tag" keys, built in InitializeTestObjects, to Test objects.
        /// GetTestHeader, GetTestName and GetTestDescription look tags up here.
        /// </summary>
        Hashtable m_TestObjects;
        string m_RootDirectory;
        /// <summary>
        /// Highest completed-test count seen in the current run. ExecuteTests resets it to zero and
        /// TestManager_OnUpdateTestProgress raises it, so stored results are cleared once per newly
        /// completed count.
        /// </summary>
        int m_TestCount;

        /// <summary>
        /// Default pass/fail column titles for the report, used when GetUIConfigResultTable finds
        /// no enabled result table config for a test.
        /// </summary>
        string[] PASSFAIL_COLUMN_TITLE_STR = new string[] { "No.", "Actual Value", "Limit", "Margin", "Pass/Fail" };
        string[] ATTRIBUTE_COLUMN_TITLE_STR = new string[] { "Attribute", "Value" };

        #region Events using in STF framework
        /// <summary>
        /// Receives a whole percentage, computed in TestManager_OnUpdateTestProgress from a
        /// fraction between 0 and 1.
        /// </summary>
        public delegate void TestReportProgressEventHandler(int progress);
        public event TestReportProgressEventHandler OnProgressChanged;

        public delegate void CompleteTestEventHandler(int totalTestCompleted, int totalTestRemaining);
        public event CompleteTestEventHandler OnCompleteSingleTest;

        /// <summary>
        /// testTag holds the tags of the tests that succeeded. canceled is true when the test
        /// manager reports cancelled tests.
        /// </summary>
        public delegate void CompleteAllTestEventHandler(List<string> testTag, bool canceled);
        public event CompleteAllTestEventHandler OnCompleteAllTests;

        public delegate void TestErrorEventHandler(string message, STFException exc);
        public event TestErrorEventHandler OnTestError;

        public event EventHandler OnProjectChanged;

        public event TestManager.BeginTestEventHandler OnBeginTest;

        /// <summary>
        /// The handler may replace both arrays through ref. With no subscriber,
        /// FireOnRequestTimebaseCursorPoints hands them back unchanged.
        /// </summary>
        public delegate void RequestTimebaseCursorPointsHandler(string waveformName, ref double[] waveformPoints, ref double[] timePoints);
        public event RequestTimebaseCursorPointsHandler OnRequestTimebaseCursorPoints;

        public delegate void RequestChangeProgressMessageHandler(string message, string caption);
        public event RequestChangeProgressMessageHandler OnChangeProgressMessage;
        #endregion

        #region Delegates and events for remoting server
        /// <summary>
        /// Remoting getters return object arrays that the Remote* methods cast to the expected
        /// type, such as string[] or TestGroup[]. A handler that returns another array type makes
        /// that cast throw InvalidCastException. Setters receive every argument as a string.
        /// </summary>
        public delegate object[] RemotingGetEventHandler(object sender, EventArgs e);
        public delegate void RemotingSetEventHandler(object sender, string[] args);
        
        public event RemotingGetEventHandler OnRemotingGetAvailTests;
        public event RemotingGetEventHandler OnRemotingGetSelectedTests;
        public event RemotingSetEventHandler OnRemotingSetSelectedTests;
        public event RemotingSetEventHandler OnRemotingSetOfflineMode;
        public event RemotingGetEventHandler OnRemotingGetAvailTestGroups;
        public event RemotingGetEventHandler OnRemotingGetSelectedTestGroup;
        public event RemotingSetEventHandler OnRemotingSetSelectedTestGroup;
        public event RemotingGetEventHandler OnRemotingGetConnectionPromptOption;
        public event RemotingSetEventHandler OnRemotingSetConnectionPromptOption;
        public event RemotingSetEventHandler OnRemotingExtiApp;
        public event RemotingSetEventHandler OnRemotingNewProject;
        public event RemotingSetEventHandler OnRemotingLoadProject;
        public event EventHandler OnRemotingUserConfigChanged;
        public event EventHandler OnRemotingRunTests;
        public event EventHandler OnRemotingCancelTests;
        public event EventHandler OnRemotingUpdateAllAppStatus;
        public event EventHandler OnRemotingProjectSaved;

        #endregion

        #region Properties
        /// <summary>
        /// Each internal accessor returns the current field value, so a caller sees a module
        /// replaced later only if it reads the property again.
        /// </summary>
        internal IData DataManager
        {
            get { return m_DataManager; }
        }

        internal IDevice DeviceManager
        {
            get { return m_DeviceManager; }
        }

        internal IScript ScriptManager
        {
            get { return m_ScriptManager; }
        }

        internal TestManager TestManager
        {
            get { return m_TestManager; }
        }

        internal EMailManager EMailManager
        {
            get { return m_EMailManager; }
        }
        #endregion

        #region Constructor and initializations
        /// <summary>
        /// args[0] must be the application root directory, and args[1], when present, a VISA
        /// address to connect to. An empty array throws IndexOutOfRangeException. The steps run in
        /// a fixed order: the modules must exist before configs are read, and the connection must
        /// be made before license checking, because the scope-lock checks query the instrument and
        /// a failed check drops that connection.
        /// </summary>
        public MainCore(string[] args)
        {
            // initialize STF framework
            m_RootDirectory = args[0];
            AppState.WorkingDirectory = m_RootDirectory;
            Initialize(args[0]);
            InitializeUserConfigs();
            InitializeUserInterfaceConfigs();
            InitializeSpecialVariables();
            InitializeTestObjects();
            InitializeApplicationSettings();
            // Runs after the saved-session reconnect in InitializeApplicationSettings, so
            // ConnectedToInstrument is recomputed from what the device manager reports after both
            // attempts.
            InitializeDefaultConnection(args);
            InitializeLicenseChecking();
            //START REMOTING CODE
            InitializeRemotingSettings();
        }

        /// <summary>
        /// Creates every module against the root directory and hooks TestManager's callbacks.
        /// Script, report, data, device and STF exceptions are rewrapped as STFException with a
        /// message naming the module, keeping the original as the inner exception. Any other
        /// exception type passes through unwrapped.
        /// </summary>
        void Initialize(string directory)
        {
            try
            {
                // create modules
                m_ScriptManager = new ScriptManager(directory);
                m_ReportManager = new ReportManager(directory);
                m_DataManager = new DataManager(directory);
                m_DeviceManager = new DeviceManager();
                m_LicenseManager = new LicenseManager();
                m_TestManager = new TestManager(new FrameworkAPI(this));
                m_GlobalPrefManager = new PersistentSettingsManager();
                m_EMailManager = new EMailManager();

                // register events
                m_TestManager.OnUpdateTestProgress += new TestManager.TestProgressHandler(TestManager_OnUpdateTestProgress);
                m_TestManager.OnAllTestCompletion += new TestManager.TestCompleteHandler(TestManager_OnAllTestCompletion);
                m_TestManager.OnTestExceptionCaught += new TestManager.TestExceptionCaught(TestManager_OnTestExceptionCaught);
                // CheckLicense and CheckConnection are callbacks that return a bool to
                // TestManager. They answer with a fresh license check and the device manager's
                // connection state.
                m_TestManager.CheckLicense += new TestManager.CoreCheckEventHandler(TestManager_CheckLicense);
                m_TestManager.CheckConnection += new TestManager.CoreCheckEventHandler(TestManager_CheckConnection);
                m_TestManager.OnBeginTest += new TestManager.BeginTestEventHandler(TestManager_OnBeginTest);

            }
            catch (ScriptException exc)
            {
                throw new STFException("Fatal error on loading script module", exc);
            }
            catch (ReportException exc)
            {
                throw new STFException("Fatal error on loading report module", exc);
            }
            catch (DataException exc)
            {
                throw new STFException("Fatal error on loading database module", exc);
            }
            catch (DeviceException exc)
            {
                throw new STFException("Fatal error on loading device module", exc);
            }
            catch (STFException exc)
            {
                throw new STFException("Fatal error on loading application", exc);
            }

        }

        /// <summary>
        /// Writes each user config's default into the data manager as a numeric or string variable
        /// under the config's Name. Types are compared exactly with GetType(), so a subclass of a
        /// listed control type matches no branch and its variable is not set.
        /// </summary>
        void InitializeUserConfigs()
        {
            // First get all the selections.
            m_UserConfigs = m_ScriptManager.GetUserConfigs();

            foreach (ConfigsControl config in m_UserConfigs.Configs)
            {
                // if ComboBox
                if (config.GetType() == typeof(ComboBoxConfigsControl))
                {
                    ComboBoxConfigsControl cfgCtrl = (ComboBoxConfigsControl)config;
                    foreach (Choice ce in cfgCtrl.Choices)
                    {
                        // Only the first choice marked Default is written. A combo box whose Type
                        // is neither Alpha nor Numeric, or that has no default choice, leaves its
                        // variable unset.
                        if (ce.Default && (cfgCtrl.Type == ConfigsControlVarType.Alpha))
                        {
                            m_DataManager.SetStrVar(cfgCtrl.Name, ce.Value, true);
                            break;
                        }
                        else if (ce.Default && (cfgCtrl.Type == ConfigsControlVarType.Numeric))
                        {
                           m_DataManager.SetNumVar(cfgCtrl.Name, Convert.ToDouble(ce.Value), true);
                           break;
                        }
                    }
                }
                else if(config.GetType() == typeof(ComboFileConfigsControl) )
                {
                    ComboFileConfigsControl cfgCtrl = (ComboFileConfigsControl)config;
                    foreach (Choice ce in cfgCtrl.Choices)
                    {
                        if (ce.Default)
                        {
                            m_DataManager.SetStrVar(cfgCtrl.Name, ce.Value, true);
                            break;
                        }
                    }
                }
                else if (config.GetType() == typeof(NumericConfigsControl))
                {
                    NumericConfigsControl cfgCtrl = (NumericConfigsControl)config;
                    m_DataManager.SetNumVar(cfgCtrl.Name, cfgCtrl.Default, true);
                }
                else if (config.GetType() == typeof(FileBrowserConfigsControl))
                {
                    FileBrowserConfigsControl cfgCtrl = (FileBrowserConfigsControl)config;
                    m_DataManager.SetStrVar(cfgCtrl.Name, cfgCtrl.DefaultFileName, true);
                }
                else if (config.GetType() == typeof(CheckBoxConfigsControl))
                {
                    CheckBoxConfigsControl cfgCtrl = (CheckBoxConfigsControl)config;
                    // A checkbox is stored as a number: 1 when Checked and 0 otherwise.
                    if (cfgCtrl.Checked)
                    {
                        m_DataManager.SetNumVar(cfgCtrl.Name, 1, true);
                    }
                    else
                    {
                        m_DataManager.SetNumVar(cfgCtrl.Name, 0, true);
                    }
                }
                else if (config.GetType() == typeof(ComboFileSelectorConfigsControl))
                {
                    ComboFileSelectorConfigsControl cfgCtrl = (ComboFileSelectorConfigsControl)config;
                    m_DataManager.SetStrVar(cfgCtrl.Name, cfgCtrl.DefaultFileName, true);
                }
                else if (config.GetType() == typeof(InputBoxConfigsControl))
                {
                    InputBoxConfigsControl cfgCtrl = (InputBoxConfigsControl)config;
                    m_DataManager.SetStrVar(cfgCtrl.Name, cfgCtrl.DefaultText, true);
                }
            }
        }

        void InitializeUserInterfaceConfigs()
        {
            // A script without UI configs gets an empty list, so the readers of m_UIConfigs find
            // none.
            this.m_UIConfigs = m_ScriptManager.GetUIConfigs() ?? new UIConfigs { Configs = new List<UIDisplayConfig>() };

            if (m_UIConfigs != null)
            {
                // Each display config is initialised here. LoadProject calls this method again to
                // return to these defaults when a project has no saved UI settings.
                foreach (UIDisplayConfig config in m_UIConfigs.Configs)
                {
                    config.InitUIDisplayConfig();
                }
            }
        }

        /// <summary>
        /// A null result from the script manager skips the call and leaves the data manager's
        /// special variables as they were.
        /// </summary>
        void InitializeSpecialVariables()
        {
            SpecialVarActions[] specVarActs = m_ScriptManager.GetSpecialVars();
            if (specVarActs != null)
            {
                m_DataManager.SetSpecialVariables(specVarActs);
            }
        }

        void InitializeTestObjects()
        {
            m_TestObjects = new Hashtable();
            Test[] tests = m_ScriptManager.GetTests();

            foreach (Test test in tests)
            {
                // The key joins Filename and Tag with '#', so "a.xml" and "T1" give "a.xml#T1".
                // Hashtable.Add throws ArgumentException when two tests produce the same key, and
                // that aborts construction.
                m_TestObjects.Add(test.Header.Filename + "#" + test.Header.Tag, test);
            }
        }

        /// <summary>
        /// Restores the previous session: advanced or normal mode, online mode, global preferences,
        /// and a reconnect to the saved connection. Nothing changes when LoadAppSettings returns
        /// false.
        /// </summary>
        void InitializeApplicationSettings()
        {
            ProjectFileHeader header = null;
            GlobalAppPreference[] preferences = null;

            // header and preferences are filled by LoadAppSettings through ref. A null preferences
            // array skips the preference load.
            if (m_DataManager.LoadAppSettings(ref header, ref preferences))
            {
                // The header stores NormalMode, so advanced mode is its negation. SaveAppSettings
                // writes it back the same way.
                AppState.ConfigAdvancedMode = !header.NormalMode;
                AppState.OnlineMode = header.OnlineMode;
                if (preferences != null)
                {
                    m_GlobalPrefManager.LoadSettings(new List<GlobalAppPreference>(preferences));
                }

                // connect to the instrument (back to the previous session).
                try
                {
                    // A failed reconnect is swallowed so startup continues without an instrument.
                    // The connection state is then read back from the device manager.
                    m_DeviceManager.MakeNewConnection(header.Connection, 60000);
                }
                catch
                {
                }
                AppState.ConnectedToInstrument = m_DeviceManager.IsConnected();
            }
        }

        /// <summary>
        /// Sets each series' minimum firmware revision from the app info, skipping null or empty
        /// values. It then connects to args[1] when the array has more than one element and ignores
        /// args[0]. RemoteConnectToDevice reuses this method with a blank first element.
        /// </summary>
        void InitializeDefaultConnection(string[] args)
        {
            // get default firmware revision
            string defaultInfMinFirm = this.m_ScriptManager.GetAppInfo().InfiniiumMinVersionFriendly;
            if (defaultInfMinFirm != null && defaultInfMinFirm != string.Empty)
            {
                m_DeviceManager.SetMinFirmwareRevision(DeviceSeries.Scope.Infiniium, defaultInfMinFirm);
            }

            string defaultPanMinFirm = this.m_ScriptManager.GetAppInfo().PantherMinVersionFriendly;
            if (defaultPanMinFirm != null && defaultPanMinFirm != string.Empty)
            {
               m_DeviceManager.SetMinFirmwareRevision(DeviceSeries.Scope.Panther, defaultPanMinFirm);
            }

            string defaultRapMinFirm = this.m_ScriptManager.GetAppInfo().RaptorMinVersionFriendly;
            if (defaultRapMinFirm != null && defaultRapMinFirm != string.Empty)
            {
               m_DeviceManager.SetMinFirmwareRevision(DeviceSeries.Scope.RaptorInfiniium, defaultRapMinFirm);
            }

            // Connect to the visa address if it is given in command line
            if (args.Length > 1)
            {
                // Connection errors are swallowed here. Callers learn the outcome only from
                // AppState.ConnectedToInstrument, set below.
                try
                {
                    m_DeviceManager.MakeNewConnection(args[1], 60000);
                }
                catch
                {
                 }
            }
            AppState.ConnectedToInstrument = m_DeviceManager.IsConnected();
        }

        /// <summary>
        /// Runs all license checks once and disconnects an instrument connected during startup when
        /// none of them passes. When no PC-lock license passed, AppState.OnlineMode is forced true,
        /// whatever the saved settings said.
        /// </summary>
        void InitializeLicenseChecking()
        {
            bool licvalid = CheckAllLicenseType();
            if (this.m_DeviceManager.IsConnected())
            {
                if (!licvalid)
                {
                    m_DeviceManager.DisconnectDevice();
                    AppState.ConnectedToInstrument = m_DeviceManager.IsConnected();
                }
            }
            if (AppState.LicensePCLock == false)
            {
                AppState.OnlineMode = true;
            }
        }

        /// <summary>
        /// Keeps UserMsg's remote flag in step with AppState.IsRemoting and lets UserMsg fetch the
        /// remote app-message handler when it needs it. UserMsg is initialised with the application
        /// name.
        /// </summary>
        void InitializeRemotingSettings()
        {
            AppState.OnRemotingChanged += new EventHandler(AppState_OnRemotingChanged);
            UserMsg.OnGetAppMessageEventHandler += new UserMsg.GetAppMessageEventDelegate(UserMsg_OnGetAppMessageEventHandler);
            UserMsg.Initialize(m_ScriptManager.GetAppInfo().Name);
        }

        #endregion

        #region Control test execution

        /// <summary>
        /// Runs the tests whose tags are given, in the sequence TestList builds from those tags and
        /// the loaded tests. The result cache is cleared, the test manager is started and the
        /// project is marked changed. An empty sequence throws STFException before any results are
        /// touched.
        /// </summary>
        public void ExecuteTests(string[] testTags)
        {

            List<Test> allTests = new List<Test>();
            // Reset so that the first progress callback with completedTest = 1 counts as new and
            // clears that test's stored results.
            m_TestCount = 0;

            // Hashtable enumeration order is unspecified. This list only gives TestList the pool
            // of tests to choose from.
            foreach (Test test in m_TestObjects.Values)
            {
                allTests.Add(test);
            }

            TestList testList = new TestList(testTags, allTests.ToArray());

            if (testList.GetTestsSequence().Count > 0)
            {
                // Clear result cache in data manager
                m_DataManager.ClearResultsCache();

                // NeedLoopTest is forced false for runs started here.
                m_TestManager.TestList = testList.GetTestsSequence();
                m_TestManager.NeedLoopTest = false;

                m_TestManager.StartRunningTests();
                AppState.ProjectChanged = true;
                if (OnProjectChanged != null)
                {
                    OnProjectChanged(null, null);
                }

            }
            else
            {
                throw new STFException("No test is selected. Please select at least a test to run");
            }
        }

        public void CancelTestsExecution()
        {
            m_TestManager.CancelTests();
        }

        /// <summary>
        /// Clear result in configurations control
        /// </summary>
        void ClearResultDatabase(string[] testTags)
        {
            // Clears attribute, mask, pass/fail and bar graph results for each tag. Waveform
            // results are cleared only outside timebase mode, so in timebase mode earlier
            // waveforms stay.
            foreach (string testTag in testTags)
            {
                m_DataManager.ClearAttributeResult(testTag);
                m_DataManager.ClearMaskTestResult(testTag);
                m_DataManager.ClearPassFailResult(testTag);
                m_DataManager.ClearBarGraphResult(testTag); 
                if (!AppState.TimebaseMode)
                    m_DataManager.ClearWaveformResult(testTag);
            }
        }
        
        #endregion

        #region Getting Result
        /// <summary>
        /// Shorthand that honours the test header's ShowInResult flag.
        /// </summary>
        public AttributeResult[] GetAttributeResults(string testTag, AttributeResult.AttributeResultTable type)
        {
            return GetAttributeResults(testTag, type, false);
        }

        /// <summary>
        /// Returns null when the tag has no header, when the header hides it from results and
        /// showAll is false, or when the data manager has no results. Otherwise it returns only the
        /// results of the requested table type, which may be an empty array. RemoteGetResult passes
        /// showAll true to ignore ShowInResult.
        /// </summary>
        public AttributeResult[] GetAttributeResults(string testTag, AttributeResult.AttributeResultTable type, bool showAll)
        {
            TestHeader header = GetTestHeader(testTag);
            if (header != null)
            {
                if (header.ShowInResult || showAll)
                {
                    AttributeResult[] allResults = m_DataManager.GetAttributeResult(testTag);
                    if (allResults != null)
                    {
                        ArrayList specificTypeResults = new ArrayList();
                        foreach (AttributeResult result in allResults)
                        {
                            if (result.ResultTableType == type)
                            {
                                specificTypeResults.Add(result);
                            }
                        }

                        return (AttributeResult[])(specificTypeResults.ToArray(typeof(AttributeResult)));
                    }
                }
            }
            return null;
        }

        public PassFailResult[] GetPassFailResults(string testTag)
        {
            return GetPassFailResults(testTag, false);
        }

        /// <summary>
        /// Same visibility rule as GetAttributeResults, but the data manager's array is returned as
        /// it is, without filtering.
        /// </summary>
        public PassFailResult[] GetPassFailResults(string testTag, bool showAll)
        {
            TestHeader header = GetTestHeader(testTag);
            if (header != null)
            {
                if (header.ShowInResult || showAll)
                {
                    PassFailResult[] results = m_DataManager.GetPassFailResult(testTag);

                    if (results != null)
                    {
                        return results;
                    }
                }
            }
            return null;
        }

        public WaveformResult[] GetWaveformResults(string testTag)
        {
            return GetWaveformResults(testTag, false);
        }

        /// <summary>
        /// Leaves out results flagged ImageOnly: three results of which one is ImageOnly give a
        /// two-element array. Returns null in the same hidden or missing cases as the other result
        /// getters.
        /// </summary>
        public WaveformResult[] GetWaveformResults(string testTag, bool showAll)
        {
            TestHeader header = GetTestHeader(testTag);
            if (header != null)
            {
                if (header.ShowInResult || showAll)
                {
                    WaveformResult[] results = m_DataManager.GetWaveformResult(testTag);

                    if (results != null)
                    {
                        List<WaveformResult> nonImageResults = new List<WaveformResult>();
                        foreach (WaveformResult result in results)
                        {
                            if (!(result.ImageOnly))
                            {
                                nonImageResults.Add(result);
                            }
                        }
                        return nonImageResults.ToArray();
                    }
                    else
                    {
                        return null;
                    }
                }
                else
                {
                    return null;
                }
            }
            else
            {
                return null;
            }
        }

        public MaskTestResult GetMaskTestResult(string testTag)
        {
            return GetMaskTestResult(testTag, false);
        }

        /// <summary>
        /// Returns the tag's single mask test result, or null under the same ShowInResult and
        /// showAll rule.
        /// </summary>
        public MaskTestResult GetMaskTestResult(string testTag, bool showAll)
        {
            TestHeader header = GetTestHeader(testTag);
            if (header != null)
            {
                if (header.ShowInResult || showAll)
                {
                    MaskTestResult result = m_DataManager.GetMaskTestResult(testTag);
                    if (result != null)
                    {
                        return result;
                    }
                }
            }
            return null;
        }

        public BarGraphResult GetBarGraphResult(string testTag)
        {
            return GetBarGraphResult(testTag, false);
        }

        /// <summary>
        /// Same as GetMaskTestResult, for the tag's single bar graph result.
        /// </summary>
        public BarGraphResult GetBarGraphResult(string testTag, bool showAll)
        {
            TestHeader header = GetTestHeader(testTag);
            if (header != null)
            {
                if (header.ShowInResult || showAll)
                {
                    BarGraphResult result = m_DataManager.GetBarGraphResult(testTag);
                    if (result != null)
                    {
                        return result;
                    }
                }
            }
            return null;
        }

        #endregion

        #region Getting core information

        public string GetExecutionRootDirectory()
        {
            return this.m_RootDirectory;
        }

        public TestGroup GetTestGroup()
        {
            return m_ScriptManager.GetTestGroup();
        }

        public UserConfigs GetUserConfigs()
        {
            return m_UserConfigs;
        }

        /// <summary>
        /// Only tags present in m_TestObjects are found. Unlike GetTestHeader, no script lookup is
        /// tried, so an unknown tag gives null. GetTestDescription below works the same way.
        /// </summary>
        public string GetTestName(string testTag)
        {
            if (m_TestObjects.ContainsKey(testTag))
            {
                Test test = (Test)m_TestObjects[testTag];
                return test.Header.Name;
            }
            else
            {
                return null;
            }
        }

        public string GetTestDescription(string testTag)
        {
            if (m_TestObjects.ContainsKey(testTag))
            {
                Test test = (Test)m_TestObjects[testTag];
                return test.Header.Description;
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// The license manager's feature is set to the app's InfiniiumRequiredOptions before the
        /// connection form uses it. Afterwards all license checks run again and the connection flag
        /// is refreshed, since the form may have connected or disconnected an instrument.
        /// </summary>
        public void OpenConnectionDialog()
        {
            m_LicenseManager.SetFeature(m_ScriptManager.GetAppInfo().InfiniiumRequiredOptions);
            m_DeviceManager.OpenConnectionForm(m_LicenseManager);
            CheckAllLicenseType();
            AppState.ConnectedToInstrument = m_DeviceManager.IsConnected();
        }

        /// <summary>
        /// Appends BETA_VER_STR after a space when the app info marks a beta build.
        /// </summary>
        public string GetApplicationName()
        {
            if (m_ScriptManager.GetAppInfo().BetaVersion)
            {
                return m_ScriptManager.GetAppInfo().Name + " " + BETA_VER_STR;
            }
            else
            {
                return m_ScriptManager.GetAppInfo().Name;
            }
        }

        public string GetAppModel()
        {
            return m_ScriptManager.GetAppInfo().Model;
        }

        public string GetApplicationVersion()
        {
            return m_ScriptManager.GetAppInfo().AppVersion;
        }

        /// <summary>
        /// Joins with a backslash. CheckAllLicenseType builds the same folder path with a forward
        /// slash.
        /// </summary>
        public string GetApplicationLicensePath()
        {
            return m_RootDirectory + @"\" + LICENSE_FOLDER;
        }

        /// <summary>
        /// The model comes from GetConnectedDeviceInfo, which returns an object with a null Model
        /// when the device manager has no instrument info.
        /// </summary>
        public string GetDeviceModel()
        {
            return GetConnectedDeviceInfo().Model;
        }

        /// <summary>
        /// Joins the root and the app info's HelpFile, then turns every '/' into a backslash, so a
        /// HelpFile of "docs/help.pdf" under root R gives R\docs\help.pdf.
        /// </summary>
        public string GetHelpFileDirectory()
        {
            string pdfPath = m_RootDirectory + @"\" + m_ScriptManager.GetAppInfo().HelpFile;
            return pdfPath.Replace('/', '\\');
        }

        /// <summary>
        /// Builds the path the same way as GetHelpFileDirectory, using PdfUserManual.
        /// </summary>
        public string GetTestReferencesDirectory()
        {
            string pdfPath = m_RootDirectory + @"\" + m_ScriptManager.GetAppInfo().PdfUserManual;
            return pdfPath.Replace('/', '\\');
        }

        public string GetDefaultProjectName()
        {
            return m_ScriptManager.GetAppInfo().DefaultDeviceName;
        }

        /// <summary>
        /// The user's Personal folder, returned by GetLastLoadedDirectory when no project directory
        /// is known.
        /// </summary>
        public string GetDefaultSaveDirectory()
        {
            return Environment.GetFolderPath(Environment.SpecialFolder.Personal);
        }

        /// <summary>
        /// Looks in the loaded test objects first and then asks the script manager for the tag, so
        /// tags outside m_TestObjects can still resolve. Returns null when neither finds a test.
        /// </summary>
        public TestHeader GetTestHeader(string testTag)
        {
            Test testObj;

            if (this.m_TestObjects.ContainsKey(testTag))
            {
                testObj = (Test)m_TestObjects[testTag];
            }
            else
            {
                testObj = m_ScriptManager.GetSpecificTest(testTag);
            }

            if (testObj != null)
            {
                return testObj.Header;
            }
            return null;
        }

        /// <summary>
        /// Returns an empty string for a null or empty name, so callers can display the result
        /// directly.
        /// </summary>
        public string GetRunningTestName()
        {
            if (!String.IsNullOrEmpty(m_TestManager.RunningTestName))
            {
                return m_TestManager.RunningTestName;
            }
            else
            {
                return "";
            }
        }


        public string GetRunningTestTag()
        {
            return m_TestManager.RunningTestTag; ;
        }

        public string[] GetAllSuccessfullyRanTests()
        {
            return m_TestManager.GetAllSuccessfulRanTest;
        }

        public ToolItem[] GetToolsMenuItem()
        {
            return m_ScriptManager.GetAppInfo().ToolItems;
        }

        /// <summary>
        /// Returns the Args of the first tool whose Name equals toolName exactly. An unmatched name
        /// gives an empty array, not null.
        /// </summary>
        public string[] GetToolArguments(string toolName)
        {
            ToolItem[] toolItems = this.GetToolsMenuItem();
            List<string> args = new List<string>();
            foreach (ToolItem item in toolItems)
            {
                if (item.Name == toolName)
                {
                    args.AddRange(item.Args);
                    break;
                }
            }
            return args.ToArray();
        }

        /// <summary>
        /// Returns the column names of the first enabled ResultTableDisplayConfig of this table
        /// type that lists the tag and is enabled for it, or null when none does. FullResult always
        /// returns null. GenerateReport treats null as the signal to use PASSFAIL_COLUMN_TITLE_STR.
        /// </summary>
        public string[] GetUIConfigResultTable(ResultTableDisplayConfig.ResultTableDisplayType type, string testTag)
        {
            string[] colTitle = null;
            if (type != ResultTableDisplayConfig.ResultTableDisplayType.FullResult)
            {
                foreach (UIDisplayConfig config in m_UIConfigs.Configs)
                {
                    if (config.Enabled && config.GetType() == typeof(ResultTableDisplayConfig))
                    {
                        ResultTableDisplayConfig colConfig = (ResultTableDisplayConfig)config;
                        if (colConfig.TableName == type)
                        {
                            // Both the config-level Enabled flag and the per-tag switch set by
                            // SetConfig must be on. EnabledUIDisplayConfig turns off the other
                            // configs of the same table type for the tag, so after a call to it
                            // the first match is the only one.
                            if (colConfig.Tags.Contains(testTag) && colConfig.IsConfigEnabled(testTag))
                            {
                                colTitle = colConfig.ColumnNames.ToArray();
                                break;
                            }
                        }
                    }
                }
            }
            return colTitle;
        }
        #endregion

        #region Event handler
        /// <summary>
        /// Refreshes the connection state and reruns the license checks before forwarding the
        /// error, so OnTestError subscribers see connection and license flags as they are at the
        /// failure.
        /// </summary>
        void TestManager_OnTestExceptionCaught(STFException exc)
        {
            AppState.ConnectedToInstrument = m_DeviceManager.IsConnected();
            CheckAllLicenseType();

            if (OnTestError != null)
            {
                OnTestError(exc.Message, exc);
            }
        }

        /// <summary>
        /// A null headerInfo marks the end of the whole run. Nothing happens unless
        /// OnCompleteAllTests has a subscriber and allCompleted is true. The success tags are
        /// copied into a new list, the remoting results-changed event fires, IsRemoting is cleared,
        /// and the email is sent.
        /// </summary>
        void TestManager_OnAllTestCompletion(TestHeader headerInfo, bool allCompleted)
        {
            if (headerInfo == null && OnCompleteAllTests != null)
            {
                // finished all test
                if (allCompleted)
                {
                    // finished normally
                    if (OnCompleteAllTests != null)
                    {
                        // Cancelled runs still report the successful tags, with canceled set to
                        // true.
                        if (m_TestManager.HasCancelledTests)
                        {
                            OnCompleteAllTests(new List<string>(m_TestManager.GetSuccessTestTag), true);
                        }
                        else
                        {
                            OnCompleteAllTests(new List<string>(m_TestManager.GetSuccessTestTag), false);
                        }
                    }

                    // Remoting is not running anymore
                    RemoteEvents.FireResultsChangedEvent();
                    AppState.IsRemoting = false;

                    // The body is replaced only when email is enabled. SendEmail is called in both
                    // cases.
                    if (m_EMailManager.EnabledEmail)
                    {
                        EmailInfo email = m_EMailManager.EmailInformation;
                        email.Body = "Test completed.";
                        m_EMailManager.EmailInformation = email;
                    }
                    m_EMailManager.SendEmail();
                }
            }
        }

        /// <summary>
        /// Re-raises per-test completion with the remaining test count, and the progress fraction
        /// as a whole percentage.
        /// </summary>
        void TestManager_OnUpdateTestProgress(int completedTest, double progress) 
        { 
            if (OnCompleteSingleTest != null)
            {
                OnCompleteSingleTest(completedTest, m_TestManager.RemainingTests);
            }

            if (OnProgressChanged != null)
            {
                // Convert.ToInt32 rounds halves to even: a progress of 0.125 gives 12.5 and then
                // 12, and 0.375 gives 37.5 and then 38.
                OnProgressChanged(Convert.ToInt32(progress * 100));
            }
            // Clear database
            if (completedTest > m_TestCount)
            {
                // When completedTest rises above m_TestCount, for example 2 after 1, the stored
                // results of RunningTestTag are cleared, the result cache is flushed and the count
                // is recorded. Further callbacks with the same count skip this block.
                string[] tags = new string[] { m_TestManager.RunningTestTag };
                ClearResultDatabase(tags);
                m_DataManager.FlushResultsCache();
                m_TestCount = completedTest;
            }
        }

        /// <summary>
        /// Answers TestManager's license query with a full recheck, which can also change AppState
        /// license flags and, through CheckPCLockPantherLicense, disconnect the instrument.
        /// </summary>
        bool TestManager_CheckLicense()
        {
            return CheckAllLicenseType();
        }

        bool TestManager_CheckConnection()
        {
            return m_DeviceManager.IsConnected();
        }

        void TestManager_OnBeginTest(TestHeader header)
        {
            if (OnBeginTest != null)
            {
                OnBeginTest(header);
            }
        }

        #endregion

        #region User Defined Variables
        /// <summary>
        /// Stores the value and regenerates the report when a user config with this name is shown
        /// as a report Parameter. It then marks the project changed and, while remoting, raises
        /// OnRemotingUserConfigChanged. The write passes false as the third argument, where
        /// InitializeUserConfigs passes true.
        /// </summary>
        public void SetNumVariable(string name, double value)
        {
            m_DataManager.SetNumVar(name, value, false);

            // Only the first matching config triggers GenerateReport, so the report is regenerated
            // at most once per call.
            foreach (ConfigsControl cfg in this.m_UserConfigs.Configs)
            {
                if (cfg != null && cfg.Name == name && (cfg.ReportDisplay == ReportDisplayStyle.Parameter))
                {
                    GenerateReport();
                    break;
                }
            }

            AppState.ProjectChanged = true;
            if (OnProjectChanged != null)
            {
                OnProjectChanged(null, null);
            }

            // For remoting
            if (AppState.IsRemoting)
            {
                OnRemotingUserConfigChanged(null, null);
            }
        }

        public double GetNumVariable(string name)
        {
            return m_DataManager.GetNumVar(name);
        }

        /// <summary>
        /// Same flow as SetNumVariable, for string variables.
        /// </summary>
        public void SetStringVariable(string name, string value)
        {
            m_DataManager.SetStrVar(name, value, false);

            foreach (ConfigsControl cfg in this.m_UserConfigs.Configs)
            {
                if (cfg != null && cfg.Name == name && (cfg.ReportDisplay == ReportDisplayStyle.Parameter))
                {
                    GenerateReport();
                    break;
                }
            }

            AppState.ProjectChanged = true;
            if (OnProjectChanged != null)
            {
                OnProjectChanged(null, null);
            }

            // For remoting
            if (AppState.IsRemoting)
            {
                OnRemotingUserConfigChanged(null, null);
            }
        }

        public string GetStringVariable(string name)
        {
            return m_DataManager.GetStrVar(name);
        }

        /// <summary>
        /// Global preferences live in m_GlobalPrefManager, which is loaded from the app settings at
        /// startup and saved by CloseCore. They are separate from project variables.
        /// </summary>
        public string GetPreferencesValue(string name)
        {
            return m_GlobalPrefManager.GetValue(name);
        }

        public void SetPreferencesValue(string name, string value)
        {
            m_GlobalPrefManager.SetValue(name, value);
        }
        #endregion

        #region Others APIs

        /// <summary>
        /// Wraps the device manager's info with a license category chosen by precedence. PC and
        /// scope lock together give Both, scope lock alone gives DeviceLocked, and PC lock alone
        /// gives PCLocked. With neither, a missing instrument reports Floating while a known one
        /// keeps its own LicenseType. A null instrument gives an object with all-null fields, so
        /// the method never returns null.
        /// </summary>
        public DeviceInfo GetConnectedDeviceInfo()
        {
            DeviceInfo info = m_DeviceManager.GetConnectedInstrumentInfo();
            if (AppState.LicensePCLock && AppState.LicenseScopeLock)
            {
                if (info == null)
                {
                    return new DeviceInfo(null, null, null, null, null, DeviceInfo.DeviceInfoLicense.Both);
                }
                else
                {
                    return new DeviceInfo(info.Model, info.SerialNo, info.VisaAddress, info.Interface, info.FirmwareRevision, DeviceInfo.DeviceInfoLicense.Both);
                }
            }
            else if (AppState.LicenseScopeLock)
            {
                if (info == null)
                {
                    return new DeviceInfo(null, null, null, null, null, DeviceInfo.DeviceInfoLicense.DeviceLocked);
                }
                else
                {
                    return new DeviceInfo(info.Model, info.SerialNo, info.VisaAddress, info.Interface, info.FirmwareRevision, DeviceInfo.DeviceInfoLicense.DeviceLocked);                
                }
            }
            else if (AppState.LicensePCLock)
            {
                if (info == null)
                {
                    return new DeviceInfo(null, null, null, null, null, DeviceInfo.DeviceInfoLicense.PCLocked);
                }
                else
                {
                    return new DeviceInfo(info.Model, info.SerialNo, info.VisaAddress, info.Interface, info.FirmwareRevision, DeviceInfo.DeviceInfoLicense.PCLocked);
                }               
            }
            else
            {
                if (info == null)
                {
                    return new DeviceInfo(null, null, null, null, null, DeviceInfo.DeviceInfoLicense.Floating);
                }
                else
                {
                    return new DeviceInfo(info.Model, info.SerialNo, info.VisaAddress, info.Interface, info.FirmwareRevision, info.LicenseType);
                }                
            }
        }

        /// <summary>
        /// Each overload saves the image under a name built from the tag and the result name, and
        /// stores that name on the result. The stored name is null when saving fails.
        /// </summary>
        public void SaveImage(string testTag, WaveformResult result, Image image)
        {
            result.SetWaveformImageFilename(SaveImage(testTag, result.Name, image));
        }

        public void SaveImage(string testTag, MaskTestResult result, Image image)
        {
            result.SetMaskImageFilename(SaveImage(testTag, result.Name, image));
        }

        public void SaveImage(string testTag, BarGraphResult result, Image image)
        {
            result.SetBarGraphImageFilename(SaveImage(testTag, result.Name, image));
        }

        /// <summary>
        /// With no title, the last loaded project name or else the default name is used.
        /// </summary>
        public string GenerateReport()
        {
            return GenerateReport(null);
        }

        public string GenerateReport(string projectTitle)
        {
            return GenerateReport(projectTitle, false);
        }

        /// <summary>
        /// Builds the HTML report from every successfully run test whose header has GenerateReport
        /// set, then fills the header section. With updateProjectTitleOnly true, the header is not
        /// cleared and only the Project Name item is added. The per-test results and the Device
        /// Details items are still rebuilt and the report regenerated.
        /// </summary>
        public string GenerateReport(string projectTitle, bool updateProjectTitleOnly)
        {
            string[] testTags = m_TestManager.GetAllSuccessfulRanTest;
            List<TestResult> results = new List<TestResult>();


            foreach (string testTag in testTags)
            {
                TestHeader header = GetTestHeader(testTag);
                if (header != null && header.GenerateReport)
                {
                    TestResult testResult = new TestResult(header.Name, testTag, header.Description, header.Reference);
                    testResult.AttributeResults = m_DataManager.GetAttributeResult(testTag);
                    testResult.PassFailResults = m_DataManager.GetPassFailResult(testTag);
                    // Mask and bar graph results are wrapped in one-element arrays even when the
                    // data manager returns null, so the single element may be null.
                    testResult.MaskTestResults = new MaskTestResult[] { m_DataManager.GetMaskTestResult(testTag) };
                    testResult.BarGraphResults = new BarGraphResult[] { m_DataManager.GetBarGraphResult(testTag) };
                    if (testResult.HasPassFailResult)
                    {
                        string[] colTitle = GetUIConfigResultTable(ResultTableDisplayConfig.ResultTableDisplayType.PassFail, testTag);
                        // No enabled result table config for this test means the default pass/fail
                        // column titles are used.
                        if (colTitle == null)
                        {
                            testResult.SetPassFailColumnsTitle(PASSFAIL_COLUMN_TITLE_STR);
                        }
                        else
                        {
                            testResult.SetPassFailColumnsTitle(colTitle);
                        }
                    }

                    WaveformResult[] allWaveformResults = m_DataManager.GetWaveformResult(testTag);
                    if (allWaveformResults != null)
                    {
                        List<WaveformResult> waveformResults = new List<WaveformResult>();
                        foreach (WaveformResult result in allWaveformResults)
                        {
                            // Only waveforms without an AssociateWaveform go into the report, and
                            // associated ones are left out.
                            if (result.AssociateWaveform == null)
                            {
                                waveformResults.Add(result);
                            }
                        }

                        testResult.WaveformResults = waveformResults.ToArray();
                    }
                    
                    results.Add(testResult);
                }
            }

            string modeString;
            string projectName;
            
            if (AppState.OnlineMode == true)
            {
                modeString = "Online";
            }
            else
            {
                modeString = "Offline";
            }

            // A projectTitle argument takes priority; without one, the last loaded project name is
            // used, else the default name.
            if (projectTitle == null && !String.IsNullOrEmpty(m_DataManager.GetLastLoadedProjectName()) && m_DataManager.GetLastLoadedProjectName() != "")
            {
                projectName = m_DataManager.GetLastLoadedProjectName();
            }
            else
            {
                if (projectTitle != null)
                {
                    projectName = projectTitle;
                }
                else
                {
                    projectName = this.GetDefaultProjectName();
                }
            }

            if (!updateProjectTitleOnly)
            {
                m_ReportManager.ClearReportHeader();
                m_ReportManager.AddReportHeaderItem("Test Session Details", "Project Name", projectName);
                m_ReportManager.AddReportHeaderItem("Test Session Details", "Connectivity Mode", modeString);

                // Scope model and firmware are added only when online and connected. Each item
                // calls GetConnectedDeviceInfo separately.
                if (AppState.OnlineMode == true)
                {
                    if (m_DeviceManager.IsConnected())
                    {
                        m_ReportManager.AddReportHeaderItem("Test Session Details", "Oscilloscope Model", GetConnectedDeviceInfo().Model);
                        m_ReportManager.AddReportHeaderItem("Test Session Details", "Oscilloscope SW Version", GetConnectedDeviceInfo().FirmwareRevision);
                    }
               }
                // DateTime.Now.ToString() formats the date with the current culture.
                m_ReportManager.AddReportHeaderItem("Test Session Details", "Report Date", DateTime.Now.ToString());
            }
            else
            {
                m_ReportManager.AddReportHeaderItem("Test Session Details", "Project Name", projectName);
            }


            // Add user defined value Configs control report
            foreach (ConfigsControl cfg in this.m_UserConfigs.Configs)
            {
                // Only configs with ReportDisplay set to Parameter reach the Device Details
                // section. Numeric values come from double.ToString, which is never empty, so they
                // are always added.
                if (cfg.ReportDisplay == ReportDisplayStyle.Parameter)
                {
                    if (cfg.Type == ConfigsControlVarType.Numeric)
                    {
                        string value = m_DataManager.GetNumVar(cfg.Name).ToString();
                        if (!String.IsNullOrEmpty(value) && value != "")
                        {
                            m_ReportManager.AddReportHeaderItem("Device Details", cfg.Label, value);
                        }
                    }
                    else if (cfg.Type == ConfigsControlVarType.Alpha)
                    {
                        string value = m_DataManager.GetStrVar(cfg.Name);
                        if (!String.IsNullOrEmpty(value) && value != "")
                        {
                            m_ReportManager.AddReportHeaderItem("Device Details", cfg.Label, value);
                        }
                    }
                }
            }

            // Returns whatever string the report manager produces from the collected results.
            return (m_ReportManager.GenerateHTMLReport(results));
        }

        public string GetReportFilename()
        {
            return m_ReportManager.GetReportFilename();
        }

        /// <summary>
        /// Builds the image base name from a tag shaped like "file.ext#Tag": the part before the
        /// first '.' plus the part after the first '#'. For example, "dp.xml#T1" with waveform "Eye
        /// 1" gives "dp_T1_Eye_1". A tag without '#' makes hashParts[1] throw IndexOutOfRangeException.
        /// </summary>
        string GenerateReportImageFileName(string testTag, string waveformName)
        {
            string[] hashParts = testTag.Split('#');
            string[] dotParts = testTag.Split('.');
            string fileName = dotParts[0] + "_" + hashParts[1] + "_" + waveformName;
            fileName = fileName.Replace(' ', '_');
            fileName = fileName.Replace('\\', '_');
            fileName = fileName.Replace('/', '_');
            return fileName;
        }

        /// <summary>
        /// Appends IMAGE_EXT_STR to the generated base name, giving for example "dp_T1_Eye_1.png".
        /// The name is returned only if the report manager saved the image, and null otherwise.
        /// </summary>
        internal string SaveImage(string testTag, string resultName, Image image)
        {
            string filename = GenerateReportImageFileName(testTag, resultName) + IMAGE_EXT_STR;

            if (m_ReportManager.SaveReportImage(filename, image))
            {
                return filename;
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// The device manager is terminated before the settings are saved, so the Connection that
        /// SaveAppSettings writes is whatever GetConnectedDeviceInfo reports after termination.
        /// </summary>
        public void CloseCore()
        {
            m_DeviceManager.TerminateManager();
            this.SaveAppSettings();
        }

        /// <summary>
        /// Writes the fields that InitializeApplicationSettings reads at the next start
        /// (NormalMode, OnlineMode, Connection). It also writes the app and framework identity, the
        /// successfully run tests and the global preferences.
        /// </summary>
        void SaveAppSettings()
        {
            ProjectFileHeader header = new ProjectFileHeader();
            header.AppName = this.m_ScriptManager.GetAppInfo().Name;
            header.AppVersion = this.m_ScriptManager.GetAppInfo().AppVersion;
            // The framework version is the version of the assembly that contains this class.
            header.FrameworkVersion = Assembly.GetExecutingAssembly().GetName().Version.ToString();
            header.RanTest = m_TestManager.GetAllSuccessfulRanTest;
            header.Connection = this.GetConnectedDeviceInfo().VisaAddress;
            header.NormalMode = !AppState.ConfigAdvancedMode;
            header.OnlineMode = AppState.OnlineMode;
            m_DataManager.SaveAppSettings(header, m_GlobalPrefManager.SaveSettings().ToArray());
        }

        /// <summary>
        /// Falls back to the user's Personal folder when the data manager has no last directory.
        /// </summary>
        public string GetLastLoadedDirectory()
        {
            string lastDirectory = m_DataManager.GetLastLoadedProjectDirectory();

            if (lastDirectory == null)
            {
                return GetDefaultSaveDirectory();
            }

            return lastDirectory;
        }

        /// <summary>
        /// Falls back to the script's default name only for null. An empty name is returned as it
        /// is.
        /// </summary>
        public string GetLastLoadedProjectName()
        {
            string projectName = m_DataManager.GetLastLoadedProjectName();

            if (projectName == null)
            {
                return GetDefaultProjectName();
            }
            
            return projectName;
        }
        #endregion

        #region Save, Load, New Project Methods
        /// <summary>
        /// Starts a fresh project: it resets the test manager, creates a new data manager,
        /// reinitialises the temp report directory and writes the defaults again. The config
        /// initialisers must run after the new DataManager exists, since they write into
        /// m_DataManager. Test objects and the device connection are not touched.
        /// </summary>
        public void NewProject()
        {
            m_TestManager.ReinitializeTestManager();      
            m_DataManager = new DataManager(m_RootDirectory);
            m_ReportManager.InitializeTempReportDirectory();
            InitializeUserConfigs();
            InitializeUserInterfaceConfigs();
            InitializeSpecialVariables();
        }

        /// <summary>
        /// Saves the project through the data manager, together with the temp report directory and,
        /// for each UI display config, the enabled state of every tag it lists. Returns the data
        /// manager's success flag.
        /// </summary>
        public bool SaveProject(string directory, string projectName, string lastTestGroup)
        {
            // generate report using new project title
            if (projectName != this.GetLastLoadedProjectName())
            {
                // A new name regenerates the report with only the title changed, so the saved
                // report carries the new project name.
                GenerateReport(projectName, true);
            }

            ProjectFileHeader header = new ProjectFileHeader(); 
            header.AppName = this.m_ScriptManager.GetAppInfo().Name;
            header.AppVersion = this.m_ScriptManager.GetAppInfo().AppVersion;
            header.FrameworkVersion = Assembly.GetExecutingAssembly().GetName().Version.ToString();
            header.RanTest = m_TestManager.GetAllSuccessfulRanTest;
            header.Connection = this.GetConnectedDeviceInfo().VisaAddress;
            header.NormalMode = !AppState.ConfigAdvancedMode;
            header.OnlineMode = AppState.OnlineMode;
            header.LastTestGroup = lastTestGroup;

            List<ProjectFileUIConfigs> uiConfigs = new List<ProjectFileUIConfigs>();
            foreach (UIDisplayConfig config in m_UIConfigs.Configs)
            {
                ProjectFileUIConfigs uiCfg = new ProjectFileUIConfigs();
                uiCfg.UIDisplayConfigName = config.Name;
                uiCfg.TestsInvolved = new List<ProjectFileUISettingsItem>();
                foreach (string testTag in config.Tags)
                {
                    ProjectFileUISettingsItem testCfg = new ProjectFileUISettingsItem();
                    testCfg.TestTag = testTag;
                    testCfg.Enabled = config.IsConfigEnabled(testTag);
                    uiCfg.TestsInvolved.Add(testCfg);
                }
                uiConfigs.Add(uiCfg);
            }

            return m_DataManager.SaveProject(directory, projectName, m_ReportManager.GetTempReportDirectory(), header, uiConfigs.ToArray());
        }

        /// <summary>
        /// Fills the header with this app's identity and the current ran tests, then passes it by
        /// ref to the data manager's LoadProject and restores from the fields it returns. On
        /// success the test manager is reset with the loaded ran tests, advanced mode is restored
        /// and saved UI config states are applied by name. lastTestGroup stays empty unless the
        /// load succeeds.
        /// </summary>
        public bool LoadProject(string directory, string filename, out string lastTestGroup)
        {            
            ProjectFileUIConfigs[] uiConfigs;
            ProjectFileHeader header = new ProjectFileHeader();
            header.AppName = this.m_ScriptManager.GetAppInfo().Name;
            header.AppVersion = this.m_ScriptManager.GetAppInfo().AppVersion;
            header.FrameworkVersion = Assembly.GetExecutingAssembly().GetName().Version.ToString();
            header.RanTest = this.m_TestManager.GetAllSuccessfulRanTest;
            lastTestGroup = string.Empty;
            
            bool retVal = m_DataManager.LoadProject(directory, filename, m_ReportManager.GetTempReportDirectory(), ref header, out uiConfigs);

            if (retVal)
            {
                lastTestGroup = header.LastTestGroup;

                m_TestManager.ReinitializeTestManager();
                m_TestManager.GetAllSuccessfulRanTest = header.RanTest;
                AppState.ConfigAdvancedMode = !header.NormalMode;

                // assign the parameters for uiConfigs
                if ((uiConfigs != null) && (uiConfigs.Length > 0))
                {
                    // Saved settings are matched to current configs by name. Saved names with no
                    // current config are ignored, and configs missing from the file keep their
                    // current state.
                    foreach (ProjectFileUIConfigs ucfg in uiConfigs)
                    {
                        foreach (UIDisplayConfig cfg in this.m_UIConfigs.Configs)
                        {
                            if (cfg.Name == ucfg.UIDisplayConfigName)
                            {
                                foreach (ProjectFileUISettingsItem item in ucfg.TestsInvolved)
                                {
                                    cfg.SetConfig(item.TestTag, item.Enabled);
                                }
                            }
                        }
                    }
                }
                else
                {
                    // A project with no saved UI settings resets every display config to its
                    // script defaults.
                    this.InitializeUserInterfaceConfigs();
                }

                // Online mode from the file is applied only under a PC-lock license. Without one,
                // InitializeLicenseChecking forces online mode.
                if (AppState.LicensePCLock == true)
                {
                    AppState.OnlineMode = header.OnlineMode;
                }
            }

            return retVal;
        }

        #endregion
        
        #region Check Licenses
        /// <summary>
        /// Clears scope-lock state and runs the two scope-lock checks, which need a connected
        /// instrument, then the two PC-lock checks. Returns true if any of them passed. The
        /// scope-lock checks run first because CheckPCLockPantherLicense reads
        /// AppState.LicenseScopeLock.
        /// </summary>
        bool CheckAllLicenseType()
        {
            string licensePath = m_RootDirectory + "/" + LICENSE_FOLDER;

            bool localLicensedChecked = false;
            bool pantherLicensedChecked = false;

            // Scope-lock state is cleared first, so a scope lock stays set only if a check below
            // passes again. PC-lock flags are not reset here.
            m_LicenseManager.SetInfiniiumScopeLock(false);
            m_LicenseManager.SetPantherScopeLock(false);
            AppState.LicenseScopeLock = false;
            bool scopeLockChk = false;
            bool scopeLockInfiniumPass = false;
            bool scopeLockPantherPass = false;

            scopeLockChk = CheckScopeLockInfiniiumLicense(licensePath);
            // The pass flag starts false, so this condition always holds and the flag ends equal
            // to the check result. The same applies to the second check.
            if (!scopeLockInfiniumPass || scopeLockChk)
            {
                scopeLockInfiniumPass = scopeLockChk;
            }

            scopeLockChk = CheckScopeLockPantherLicense(licensePath);
            if (!scopeLockPantherPass || scopeLockChk)
            {
                scopeLockPantherPass = scopeLockChk;
            }

            // pantherLicensedChecked holds CheckPCLockPantherLicense's return value, which is
            // false when that check disconnected an instrument even though its license passed.
            localLicensedChecked = CheckPCLockInfiniiumLicense(licensePath);
            pantherLicensedChecked = CheckPCLockPantherLicense(licensePath);

            if (scopeLockInfiniumPass || localLicensedChecked || pantherLicensedChecked || scopeLockPantherPass)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Returns false without checking when the app defines no InfiniiumRequiredFeatureString.
        /// On a pass, AppState.LicensePCLock becomes true. On a failure, only the license manager's
        /// flag is cleared and AppState.LicensePCLock is left as it was.
        /// </summary>
        bool CheckPCLockInfiniiumLicense(string licensePath)
        {
            bool licensePass = false;

            if (m_ScriptManager.GetAppInfo().InfiniiumRequiredFeatureString != null)
            {
                licensePass = m_LicenseManager.CheckLocalLicense(m_ScriptManager.GetAppInfo().InfiniiumRequiredFeatureString, licensePath);
                if (licensePass)
                {
                    AppState.LicensePCLock = true;
                    this.m_LicenseManager.SetInfiniiumPCLock(true);
                }
                else
                {
                    this.m_LicenseManager.SetInfiniiumPCLock(false);
                }
            }

            return licensePass;
        }

        /// <summary>
        /// Checks the local license for PantherRequiredFeatureString. The value returned is
        /// updateProjectTitleOnly, which is true when the license passes. The exception is an
        /// instrument that is connected, online, not scope-locked and of the Infiniium or
        /// RaptorInfiniium series: it is disconnected, false is returned, and the PC-lock flags are
        /// still set.
        /// </summary>
        bool CheckPCLockPantherLicense(string  licensePath)
        {
            bool licensePass = false;
            bool updateProjectTitleOnly = false;

            if (m_ScriptManager.GetAppInfo().PantherRequiredFeatureString != null)
            {
                if (!licensePass)
                {
                    licensePass = m_LicenseManager.CheckLocalLicense(m_ScriptManager.GetAppInfo().PantherRequiredFeatureString, licensePath);
                    updateProjectTitleOnly = licensePass;

                    if (licensePass && this.m_DeviceManager.IsConnected() && AppState.LicenseScopeLock == false && AppState.OnlineMode == true)
                    {
                        // GetConnectedDeviceInfo is called twice, once for each series comparison.
                        if (m_DeviceManager.GetScopeSeries(GetConnectedDeviceInfo().Model) == DeviceSeries.Scope.Infiniium ||
                            m_DeviceManager.GetScopeSeries(GetConnectedDeviceInfo().Model) == DeviceSeries.Scope.RaptorInfiniium)
                        {
                            this.m_DeviceManager.DisconnectDevice();
                            AppState.ConnectedToInstrument = m_DeviceManager.IsConnected();
                            updateProjectTitleOnly = false;
                        }
                    }

                    if (licensePass)
                    {
                        AppState.LicensePCLock = true;
                        this.m_LicenseManager.SetPantherPCLock(true);
                    }
                    else
                    {
                        this.m_LicenseManager.SetPantherPCLock(false);
                    }
                }
            }
            return updateProjectTitleOnly;
        }

        /// <summary>
        /// Sets the license manager's feature to InfiniiumRequiredOptions and checks it against the
        /// instrument's answer to the IEEE 488.2 *OPT? query, which lists the installed options.
        /// With no connected instrument the check fails. The feature setting stays in place after
        /// return, and CheckScopeLockPantherLicense, which runs next, overwrites it when Panther
        /// options are defined.
        /// </summary>
        bool CheckScopeLockInfiniiumLicense(string licensePath)
        {
            bool licensePass = false;

            if (m_ScriptManager.GetAppInfo().InfiniiumRequiredOptions != null)
            {
                if (!licensePass)
                {
                    // Check Infiniium Opt
                    m_LicenseManager.SetFeature(m_ScriptManager.GetAppInfo().InfiniiumRequiredOptions);
                    if (m_DeviceManager.IsConnected())
                    {
                        licensePass = m_LicenseManager.CheckRemoteLicense(m_DeviceManager.SendQuery("*OPT?"));
                    }

                    if (licensePass)
                    {
                        AppState.LicenseScopeLock = true;
                        this.m_LicenseManager.SetInfiniiumScopeLock(true);
                        return licensePass;
                    }
                    else
                    {
                        this.m_LicenseManager.SetInfiniiumScopeLock(false);
                    }
                }
            }
            return licensePass;
        }

        /// <summary>
        /// Works like CheckScopeLockInfiniiumLicense, using PantherRequiredOptions. It runs second,
        /// so when these options are defined they are the feature the license manager is left with.
        /// </summary>
        bool CheckScopeLockPantherLicense(string licensePath)
        {
            bool licensePass = false;

            if (m_ScriptManager.GetAppInfo().PantherRequiredOptions != null)
            {
                if (!licensePass)
                {
                    // Check Panther Opt
                    m_LicenseManager.SetFeature(m_ScriptManager.GetAppInfo().PantherRequiredOptions);
                    if (m_DeviceManager.IsConnected())
                    {
                        licensePass = m_LicenseManager.CheckRemoteLicense(m_DeviceManager.SendQuery("*OPT?"));
                    }

                    if (licensePass)
                    {
                        AppState.LicenseScopeLock = true;
                        this.m_LicenseManager.SetPantherScopeLock(true);
                        return licensePass;
                    }
                    else
                    {
                        this.m_LicenseManager.SetPantherScopeLock(false);
                    }
                }
            }
            return licensePass;
        }
        #endregion

        #region teminate
        #endregion

        #region Private methods

        /// <summary>
        /// With no subscriber, both arrays come back to the internal caller unchanged.
        /// </summary>
        internal void FireOnRequestTimebaseCursorPoints(string waveformName, ref double[] waveformPoints, ref double[] timePoints)
        {
            if (OnRequestTimebaseCursorPoints != null)
            {
                OnRequestTimebaseCursorPoints(waveformName, ref waveformPoints, ref timePoints);
            }
        }

        /// <summary>
        /// Enables or disables a named UI display config for one test. For a
        /// ResultTableDisplayConfig, every result table config with the same TableName that lists
        /// the tag is first switched off for it, the named one included, and then the named one is
        /// set. This leaves at most one table of that type enabled for the tag. Other config types
        /// are only set, and only the first config with that name is changed.
        /// </summary>
        internal void EnabledUIDisplayConfig(string configName, bool enabled, string testTag)
        {
            // configName must be unique in all Configs, that is why we need to store in this way.
            foreach (UIDisplayConfig config in m_UIConfigs.Configs)
            {
                if (config.Name == configName)
                {
                    foreach (UIDisplayConfig otherConfig in m_UIConfigs.Configs)
                    {
                        // Both configs must be exactly ResultTableDisplayConfig, so a named config
                        // of another type skips this loop.
                        if (otherConfig.GetType() == config.GetType() && otherConfig.GetType() == typeof(ResultTableDisplayConfig))
                        {
                            // This cast needs the named config to be a ResultTableDisplayConfig.
                            // The type check on otherConfig guarantees it, because both have the
                            // same type.
                            ResultTableDisplayConfig colConfig = (ResultTableDisplayConfig)config;
                            ResultTableDisplayConfig otherColConfig = (ResultTableDisplayConfig)otherConfig;
                            if (colConfig.TableName == otherColConfig.TableName)
                            {
                                if (otherConfig.Tags.Contains(testTag))
                                {
                                    otherConfig.SetConfig(testTag, false);
                                }
                            }
                        }
                    }

                    // then enable it
                    config.SetConfig(testTag, enabled);

                    break;
                }
            }
        }

        internal void ChangeProgressDialogMessage(string message, string caption)
        {
            if (OnChangeProgressMessage != null)
            {
                OnChangeProgressMessage(message, caption);
            }
        }
        #endregion

        #region Private Methoeds
        /// <summary>
        /// Copies AppState.IsRemoting into UserMsg each time it changes.
        /// </summary>
        void AppState_OnRemotingChanged(object sender, EventArgs e)
        {
            UserMsg.IsRemote = AppState.IsRemoting;
        }

        /// <summary>
        /// Hands UserMsg the current app-message handler from RemoteEvents on each request, so a
        /// replacement made later is picked up.
        /// </summary>
        EventHandler<MessageEventArgs> UserMsg_OnGetAppMessageEventHandler()
        {
            return RemoteEvents.AppMessageEventHandlers;
        }

        #endregion

        #region Remote Control

        #region Remote Control Events
        /// <summary>
        /// These accessors assign rather than combine. Adding a handler replaces any earlier one,
        /// and removing clears the slot whatever handler is passed, so each remote event keeps at
        /// most one subscriber.
        /// </summary>
        public event EventHandler<RemoteStfEventArgs> RemoteValidateClientsEvent
        {
            add { RemoteEvents.ValidateClientsEventHandlers = value; }
            remove { RemoteEvents.ValidateClientsEventHandlers = null; }
        }

        public event EventHandler<RemoteStfEventArgs> RemotePingEvent
        {
            add { RemoteEvents.PingEventHandlers = value; }
            remove { RemoteEvents.PingEventHandlers = null; }
        }

        public event EventHandler<MessageEventArgs> RemoteAppMessageEvent
        {
            add { RemoteEvents.AppMessageEventHandlers = value; }
            remove { RemoteEvents.AppMessageEventHandlers = null; }
        }

        public event EventHandler<TestListChangedEventArgs> RemoteTestListChangedEvent
        {
            add { RemoteEvents.TestListChangedEventHandlers = value; }
            remove { RemoteEvents.TestListChangedEventHandlers = null; }
        }

        public event EventHandler RemoteResultsChangedEvent
        {
            add { RemoteEvents.ResultsChangedEventHandlers = value; }
            remove { RemoteEvents.ResultsChangedEventHandlers = null; }
        }

        public event EventHandler<RemoteStfEventArgs> RemoteRunStoppingEvent
        {
            add { RemoteEvents.RunStoppingEventHandlers = value; }
            remove { RemoteEvents.RunStoppingEventHandlers = null; }
        }

        public event EventHandler<RemoteStfEventArgs> RemoteAppClosingEvent
        {
            add { RemoteEvents.AppClosingEventHandlers = value; }
            remove { RemoteEvents.AppClosingEventHandlers = null; }
        }

        #endregion

        #region Remote Control Properties

        /// <summary>
        /// Reads as the inverse of AppState.OnlineMode. Setting does nothing without a PC-lock
        /// license or a subscriber; otherwise the handler receives "true" or "false" as its only
        /// argument. The getter shows the change only once the handler updates OnlineMode.
        /// </summary>
        public bool RemoteOfflineMode
        {
            get
            {
                return (!AppState.OnlineMode);
            }
            set
            {
                if (AppState.LicensePCLock && OnRemotingSetOfflineMode != null)
                {
                    if (value)
                    {
                        OnRemotingSetOfflineMode(null, new string[] { "true" });
                    }
                    else
                    {
                        OnRemotingSetOfflineMode(null, new string[] { "false" });
                    }
                }
            }
        }

        /// <summary>
        /// Returns Hide when all remote messages are suppressed. Otherwise it parses the first
        /// string the subscriber returns into CustomPromptAction without regard to case, so "hide"
        /// gives Hide, and it returns Cancel when nobody subscribes. An unparsable string makes
        /// Enum.Parse throw ArgumentException.
        /// </summary>
        public CustomPromptAction RemoteConnectionDiagramPrompt
        {
            get
            {
                if (Utilities.UserMsg.RemoteSuppressAllMessages)
                {
                    return CustomPromptAction.Hide;
                }
                else if (OnRemotingGetConnectionPromptOption != null)
                {
                    string[] defaultCollection = (string[])OnRemotingGetConnectionPromptOption(null, null);
                    return (CustomPromptAction)Enum.Parse(typeof(CustomPromptAction), defaultCollection[0], true);
                }
                return CustomPromptAction.Cancel;
            }
            set
            {
                if (OnRemotingSetConnectionPromptOption != null)
                {
                    // The parse turns the value into its enum name, and the handler receives that
                    // name as a single string.
                    OnRemotingSetConnectionPromptOption(null, new string[] { Enum.Parse(typeof(CustomPromptAction), value.ToString(), true).ToString() });
                }
            }
        }

        #endregion

        #region Remote Control Methods

        // Called from remoting server
        public bool RemoteConnectToDevice(string visaAddress)
        {
            // InitializeDefaultConnection catches every error from MakeNewConnection, so the
            // result is the connection state it records; the DeviceException path covers only
            // failures outside that call.
            bool connected;
            try
            {
                InitializeDefaultConnection(new string[] { String.Empty, visaAddress });
                CheckAllLicenseType();
                if (OnRemotingUpdateAllAppStatus != null)
                {
                    OnRemotingUpdateAllAppStatus(null, null);
                }
                connected = AppState.ConnectedToInstrument;
            }
            catch (DeviceException)
            {
                connected = false;
            }
            return connected;
        }

        // Called from remoting server
        public DeviceInfo[] RemoteGetScannedDevicesInfo()
        {
            return this.m_DeviceManager.GetScannedInstrumentInfo(m_LicenseManager);
        }

        // Called from remoting server
        public string[] RemoteGetCurrentAvailTestTags()
        {
            // Each remote getter returns null when the UI has not subscribed, or an empty string
            // for the group name. Otherwise it casts the handler's object array to the expected
            // type.
            if (OnRemotingGetAvailTests != null)
            {
                return (string[])OnRemotingGetAvailTests(null, null);
            }
            return null;
        }

        public string[] RemoteGetSelectedTestTags()
        {
            if (OnRemotingGetSelectedTests != null)
            {
                return (string[])OnRemotingGetSelectedTests(null, null);
            }
            return null;
        }

        public void RemoteSetSelectedTest(string[] testTags)
        {
            if (OnRemotingSetSelectedTests != null)
            {
                this.OnRemotingSetSelectedTests(null, testTags);
            }
        }

        public TestGroup[] RemoteGetCurrentAvailTestGroup()
        {
            if (OnRemotingGetAvailTestGroups != null)
            {
                return (TestGroup[])OnRemotingGetAvailTestGroups(null, null);
            }
            return null;
        }

        public string RemoteGetSelectedTestGroups()
        {
            if (OnRemotingGetSelectedTestGroup != null)
            {
                // Only the first element of the handler's array is returned.
                return ((string[])OnRemotingGetSelectedTestGroup(null, null))[0];
            }
            return string.Empty;
        }

        public void RemoteSetSelectedTestGroups(string testgroup)
        {
            if (OnRemotingSetSelectedTestGroup != null)
            {
                OnRemotingSetSelectedTestGroup(null, new string[] { testgroup });
            }
        }

        /// <summary>
        /// UserMsg is prepared for a remote run before the run request reaches the UI.
        /// </summary>
        public void RemoteRunTests()
        {
            Utilities.UserMsg.PreRemoteRun();

            if (OnRemotingRunTests != null)
            {
                OnRemotingRunTests(null, null);
            }
        }

        public void RemoteCancelTests()
        {
            if (OnRemotingCancelTests != null)
            {
                OnRemotingCancelTests(null, null);
            }
        }

        public bool RemoteIsRunningTests()
        {
            return m_TestManager.IsRunningTests;
        }

        public void RemotePing()
        {
            // Copies the handler to a local first, so the handler cannot become null between the
            // null check and the call.
            EventHandler<RemoteStfEventArgs> pingReply = RemoteEvents.PingEventHandlers;
            if (pingReply != null)
            {
                RemoteStfEventArgs args = new RemoteStfEventArgs();
                args.MessageFromServer = "Reply from " + m_ScriptManager.GetAppInfo().Name;
                pingReply(null, args);
            }
        }

        /// <summary>
        /// OnRemotingProjectSaved fires only when SaveProject reports success and there is a
        /// subscriber.
        /// </summary>
        public void RemoteSaveProject(string directory, string projectName, string lastTestGroup)
        {
            if (this.SaveProject(directory, projectName, lastTestGroup) && OnRemotingProjectSaved != null)
            {
                OnRemotingProjectSaved(null, null);
            }
        }

        public void RemoteLoadProject(string fullpath, bool discardUnsavedChanges)
        {
            if (OnRemotingLoadProject != null)
            {
                // bool.ToString gives "True" or "False", which is passed after the path.
                OnRemotingLoadProject(null, new string[] { fullpath, discardUnsavedChanges.ToString() });
            }
        }

        public void RemoteNewProject(bool discardUnsavedChanges)
        {
            if (OnRemotingNewProject != null)
            {
                OnRemotingNewProject(null, new string[] { discardUnsavedChanges.ToString() });
            }
        }

        public void RemoteExitApp(bool discardUnsavedChanges)
        {
            if (OnRemotingExtiApp != null)
            {
                OnRemotingExtiApp(null, new string[] { discardUnsavedChanges.ToString() });
            }
        }

        /// <summary>
        /// Collects the results of every successfully run test for a remote client, ignoring
        /// ShowInResult. For each test, primary and then secondary attribute results become info
        /// results, and pass/fail results become spec results. Waveform, bar graph and mask image
        /// file names are joined to the temp report directory. Only m_WorstResults of the container
        /// is filled.
        /// </summary>
        public ResultContainer RemoteGetResult()
        {
            string[] testTags = m_TestManager.GetAllSuccessfulRanTest;
            ResultContainer result = new ResultContainer();
            List<MeasurementResult> measurementResults= new List<MeasurementResult>();            

            foreach (string tag in testTags)
            {
                List<InfoResult> infoResults = new List<InfoResult>();
                List<SpecResult> specResults = new List<SpecResult>();
                List<String> imageResults = new List<String>();
                
                AttributeResult[] previewResults = GetAttributeResults(tag, AttributeResult.AttributeResultTable.Primary, true);
                AttributeResult[] detailedResults = GetAttributeResults(tag, AttributeResult.AttributeResultTable.Secondary, true);
                if (previewResults != null)
                {
                    foreach (AttributeResult resultRef in previewResults)
                    {
                        infoResults.Add(new InfoResult(resultRef.Name, resultRef.Value, resultRef.StartTimeStamp, resultRef.EndTimeStamp));
                    }

                }
                if (detailedResults != null)
                {
                    foreach (AttributeResult resultRef in detailedResults)
                    {
                        infoResults.Add(new InfoResult(resultRef.Name, resultRef.Value, resultRef.StartTimeStamp, resultRef.EndTimeStamp));
                    }
                }

                PassFailResult[] passFailResults = GetPassFailResults(tag, true);
                if (passFailResults != null)
                {
                    foreach (PassFailResult resultRef in passFailResults)
                    {
                        // NA maps to a spec result with no verdict, Pass maps to true, and every
                        // other state maps to false.
                        if (resultRef.PassFail == PassFailResult.PassFailState.NA)
                        {
                            specResults.Add(new SpecResult(resultRef.Name, resultRef.SpecRange, resultRef.ActualValue, resultRef.Margin));
                        }
                        else if (resultRef.PassFail == PassFailResult.PassFailState.Pass)
                        {
                            specResults.Add(new SpecResult(resultRef.Name, resultRef.SpecRange, resultRef.ActualValue, resultRef.Margin, true));
                        }
                        else
                        {
                            specResults.Add(new SpecResult(resultRef.Name, resultRef.SpecRange, resultRef.ActualValue, resultRef.Margin, false));
                        }
                    }
                }

                previewResults = null;
                detailedResults = null;
                passFailResults = null;

                WaveformResult[] waveformResults = GetWaveformResults(tag, true);
                if (waveformResults != null)
                {
                    string reportPath = m_ReportManager.GetTempReportDirectory();
                    foreach (WaveformResult resultRef in waveformResults)
                    {
                        // GetWaveformResults has already left out ImageOnly results, so only the
                        // remaining waveforms' images are listed.
                        imageResults.Add(Path.Combine(reportPath, resultRef.WaveformImageFilename));
                    }
                }
                BarGraphResult barGraphResult = GetBarGraphResult(tag, true);
                if (barGraphResult != null)
                {
                    string reportPath = m_ReportManager.GetTempReportDirectory();
                    imageResults.Add(Path.Combine(reportPath, barGraphResult.BarGraphImageFilename));
                }

                MaskTestResult maskTestResult = GetMaskTestResult(tag, true);
                if (maskTestResult != null)
                {
                    string reportPath = m_ReportManager.GetTempReportDirectory();
                    imageResults.Add(Path.Combine(reportPath, maskTestResult.MaskImageFilename));
                }

                waveformResults = null;
                barGraphResult = null;
                maskTestResult = null;

                // The internal tag is converted to its remote form. The name comes from
                // GetTestName and is null for tags not loaded in m_TestObjects.
                measurementResults.Add(new MeasurementResult(RemoteManager.ConvertTestTagToRemoteTag(tag), GetTestName(tag),
                    imageResults.ToArray(), infoResults.ToArray(), specResults.ToArray()));
            }
            result.m_WorstResults = measurementResults.ToArray();

            return result;
        }

        #endregion

        #endregion
    }
}
