using System;
using System.Collections;
using System.Drawing;
using Keysight.STF.Remote;
using System.Collections.Generic;

namespace Keysight.STF.Type
{
    /// <summary>
    /// Data structure for Modified TestInfo
    /// </summary>
    [Serializable()]
    public struct ColumnInfo
    {
        /// <summary>
        /// Both fields are strings, so a width is passed on as text rather than checked as a
        /// number.
        /// </summary>
        public string ColumnTitle;
        public string ColumnWidth;
    }

    /// <summary>
    /// Data for image of waveform and corresponding name
    /// </summary>
    [Serializable()]
    public struct ReportImage
    {
        /// <summary>
        /// WaveformImage holds a file name or path of the image, not the image data, which keeps
        /// the struct serializable.
        /// </summary>
        public string WaveformName;
        public string WaveformImage;
    }

    /// <summary>
    /// Toggle Style of results to be included in the report.
    /// </summary>    
    public enum ReportDisplayStyle
    {
        /// <summary>
        /// HeaderOnly and ResultOnly pick one part of a result for the report, and None leaves the
        /// result out entirely.
        /// </summary>
        HeaderOnly,

        ResultOnly,

        None,

        Parameter
    }

    /// <summary>
    /// Display Control for File Config
    /// </summary>
    public enum ComboFileConfigsControlShow
    {
        /// <summary>
        /// LicenseSpecific makes the file config combo box visible depending on the license check
        /// rather than fixing it on or off.
        /// </summary>
        AlwaysShow,
        LicenseSpecific,
        AlwaysHidden,
    }

    /// <summary>
    /// Connection Option for Online/Offline
    /// </summary>
    public enum ConnectionMode
    {
        /// <summary>
        /// Testing forced to run offline. Device selection will be hidden
        /// </summary>
        OfflineOnly,

        /// <summary>
        /// Testing forced to connect with PC/Oscilloscope. Device selection will be hidden
        /// </summary>
        OnlineOnly,

        /// <summary>
        /// Testing can be performed using either Offline or Online device.
        /// </summary> 
        Both
    }

    /// <summary>
    /// Violation comes first, so the channel members do not match their channel numbers: Channel1
    /// has the value 1, Channel4 has 4.
    /// </summary>
    public enum WaveformTypeColor
    {
        Violation,
        Channel1,
        Channel2,
        Channel3,
        Channel4,
        Math,
        NONE
    }

    /// <summary>
    /// Unknown is the fallback when a config value is neither numeric nor alphabetic.
    /// </summary>
    public enum ConfigsControlVarType
    {
        Numeric,
        Alpha,
        Unknown
    }

    /// <summary>
    /// Interface for the testing framework to provide basic data access function.
    /// </summary>
    public interface IData
    {
        #region Data Access Methods 
        void SetAppDirectory(string directory);
        /// <summary>
        /// isConfig marks the variable as a configuration value, which lets it be told apart from
        /// variables made during a run.
        /// </summary>
        void SetNumVar(string name, double numeric, bool isConfig);
        void SetStrVar(string name, string str, bool isConfig);
        /// <summary>
        /// Waveform variables take no isConfig flag, so they are never marked as configuration
        /// values.
        /// </summary>
        void SetWavVar(string name, double[] waveform);
        void SetVar(string name, object value, bool isConfig);
        double GetNumVar(string name);
        string GetStrVar(string name);
        double[] GetWavVar(string name);
        /// <summary>
        /// The result is typed as object because a substituted expression may come out as a number,
        /// a string or a waveform.
        /// </summary>
        Object SubsituteString(string evaluate);
        void SetAssignmentVar(string assign);
        Hashtable GetNumTable();
        Hashtable GetStrTable();
        Hashtable GetWavTable();
        #endregion Data Access Methods 

        #region Result
        /// <summary>
        /// The AddCache methods hold results back until FlushResultsCache moves them in or
        /// ClearResultsCache throws them away.
        /// </summary>
        void AddCacheAttributeResult(string testTag, AttributeResult attributeResult);
        void AddAttributeResult(string testTag, AttributeResult attributeResult);
        AttributeResult[] GetAttributeResult(string testTag);
        void ClearAttributeResult(string testTag);
        void AddCacheWaveformResult(string testTag, WaveformResult waveformResult);
        void AddWaveformResult(string testTag, WaveformResult waveformResult);
        WaveformResult[] GetWaveformResult(string testTag);
        void ClearWaveformResult(string testTag);
        void AddCacheMaskTestResult(string testTag, MaskTestResult maskTestResult);
        void AddMaskTestResult(string testTag, MaskTestResult maskTestResult);
        /// <summary>
        /// Mask and bar graph results return a single object per test tag, while attribute,
        /// waveform and pass/fail results return arrays.
        /// </summary>
        MaskTestResult GetMaskTestResult(string testTag);
        void ClearMaskTestResult(string testTag);
        void AddCachePassFailResult(string testTag, PassFailResult passfailTestResult);
        /// <summary>
        /// This overload adds a whole batch of pass/fail results under one test tag in a single
        /// call.
        /// </summary>
        void AddPassFailResult(string testTag, PassFailResult[] passfailTestResults);
        void AddPassFailResult(string testTag, PassFailResult passfailTestResult);
        PassFailResult[] GetPassFailResult(string testTag);
        void ClearPassFailResult(string testTag);
        void AddCacheBarGraphResult(string testTag, BarGraphResult bargraphTestResult);
        void AddBarGraphResult(string testTag, BarGraphResult bargraphTestResult);
        BarGraphResult GetBarGraphResult(string testTag);
        void ClearBarGraphResult(string testTag);
        void ClearResultsCache();
        void FlushResultsCache();
        #endregion
        bool SaveProject(string directory, string projectName, string reportFolder, ProjectFileHeader file);
        bool SaveProject(string directory, string projectName, string reportFolder, ProjectFileHeader file, ProjectFileUIConfigs[] uiConfigs);
        /// <summary>
        /// The header is passed by ref so the load can fill in the caller's header with what was
        /// read from the project.
        /// </summary>
        bool LoadProject(string directory, string filename, string reportFolder, ref ProjectFileHeader file);
        /// <summary>
        /// uiConfigs is an out parameter, so it is always assigned, even when the load returns
        /// false.
        /// </summary>
        bool LoadProject(string directory, string filename, string reportFolder, ref ProjectFileHeader file, out ProjectFileUIConfigs[] uiConfigs);
        string GetLastLoadedProjectDirectory();
        string GetLastLoadedProjectName();
        /// <summary>
        /// Both arguments are passed by ref, so the stored settings overwrite the caller's values.
        /// </summary>
        bool LoadAppSettings(ref ProjectFileHeader details, ref GlobalAppPreference[] globalPref);
        bool SaveAppSettings(ProjectFileHeader details, GlobalAppPreference[] globalPref);
        void SetSpecialVariables(SpecialVarActions[] variables);
    }

    /// <summary>
    /// Interface to communicate with device.
    /// </summary>
    public interface IDevice
    {
        /// <summary>
        /// Call this before shutting down so the device manager can release its connections.
        /// </summary>
        void TerminateManager();
        void OpenConnectionForm();
        void OpenConnectionForm(ILicense licenseInterface);
        /// <summary>
        /// Returns status of connection.
        /// </summary>
        /// <returns>
        /// True: Status is connected
        /// False: Status is disconnected
        ///</returns>
        bool IsConnected();

        /// <summary>
        /// Return true if connection is successful, otherwise returns false.
        /// </summary>
        /// <param name="visaAddress">Visa address of device to be connected to.</param>
        /// <param name="timeout">Timeout value in milliseconds, default timeout will be used if value is equal or less than 0. Recommended value is 120000 ms (2 minutes).</param>
        /// <returns>
        /// Return true if connection is successful, otherwise returns false.
        /// </returns>
        bool MakeNewConnection(string visaAddress, int timeout);

        /// <summary>
        /// Setting for communication timeout
        /// </summary>
        /// <param name="timeout">Timeout value in milliseconds, default timeout will be used if value is equal or less than 0. Recommended value is 120000 ms (2 minutes). </param>
        void SetConnectionTimeout(int timeout);

        /// <summary>
        /// Send SCPI query to device.
        /// </summary>
        /// <param name="query">SCPI command of type query to acquire device status/setting. </param>
        /// <returns>Response of the SCPI query sent.</returns>
        string SendQuery(string query);

        /// <summary>
        /// Send SCPI command to device
        /// </summary>
        /// <param name="command">SCPI command of write to configure device status/setting. </param>  
        void SendCommand(string command);

        /// <summary>
        /// This only drops the connection; TerminateManager tears down the manager itself.
        /// </summary>
        void DisconnectDevice();

        /// <summary>
        /// These three getters are kept only so existing callers still build;
        /// GetConnectedInstrumentInfo returns all three values in one call.
        /// </summary>
        [Obsolete("Please use GetConnectedInstrumentInfo method instead.")]
        string GetModelName();

        [Obsolete("Please use GetConnectedInstrumentInfo method instead.")]
        string GetFirmwareRevision();

        [Obsolete("Please use GetConnectedInstrumentInfo method instead.")]
        string GetVisaAddress();

        DeviceInfo GetConnectedInstrumentInfo();

        /// <summary>
        /// The license interface is passed in so the scan can take license checks into account.
        /// </summary>
        DeviceInfo[] GetScannedInstrumentInfo(ILicense licenseInterface);

        double[] GetWaveformPoints(string channel);

        /// <summary>
        /// points sets how many waveform points to fetch; the overload without it lets the device
        /// choose.
        /// </summary>
        double[] GetWaveformPoints(string channel, long points);

        DeviceSeries.Scope GetScopeSeries(string scopeModelNumber);

        /// <summary>
        /// Sets the lowest firmware revision accepted for a given scope series, stored as a string.
        /// </summary>
        void SetMinFirmwareRevision(DeviceSeries.Scope series, string minimumRevision);
    }

    /// <summary>
    /// Contains interface for script joberack to get/set variable.
    /// </summary>
    public interface IFrameworkDataAPI
    {
        void SetVar(string name, Object value);
        /// <summary>
        /// The type argument is needed because variables are held as separate numeric, string and
        /// waveform tables.
        /// </summary>
        Object GetVar(string name, System.Type type);
        /// <summary>
        /// Evaluates an expression to a number, while SubsituteExpression returns text.
        /// </summary>
        double EvaluateExpression(string expression);
        string SubsituteExpression(string expression);
        void AssignExpression(string expression);
    }

    /// <summary>
    /// Contains interface for script joberack to perform test/control device.
    /// </summary>
    public interface IFrameworkDeviceAPI
    {
        /// <summary>
        /// Send SCPI query to device.
        /// </summary>
        /// <param name="query">SCPI command of type query to acquire device status/setting. </param>
        /// <returns>Response of the SCPI query sent.</returns>
        string QueryDevice(string query);

        /// <summary>
        /// Send SCPI command to device
        /// </summary>
        /// <param name="command">SCPI command of write to configure device status/setting. </param>      
        void SendCommandToDevice(string command);

        /// <summary>
        /// Make connection to device based on visa address. Throws a timeout Exception.
        /// </summary>
        /// <param name="VisaAddress">Value to be the VISA address of the device to be connected to.</param>
        void MakeNewConnectionToDevice(string VisaAddress);

        /// <summary>
        /// Refer to SetConnectionTimeout(int timeout) of Device API. Use a timeout of 120000 ms (2 minutes) to avoid any timeout exceptions.
        /// </summary>
        /// <param name="timeout">Timeout in milliseconds (ms).</param>      
        void SetTimeout(int timeout);

        /// <summary>
        /// Get Waveform points from the primary channel
        /// </summary>
        /// <param name="channel">is a Channel* reference</param>
        /// <returns>returns the array of points from the given channel</returns>
        double[] QueryWaveform(string channel);

        /// <summary>
        /// Returns the series of the connected scope, which the license Infiniium and Panther locks
        /// are grouped by.
        /// </summary>
        DeviceSeries.Scope GetDeviceModelSeries();
    }

    /// <summary>
    /// Contains interface for script joberack to communicate with Report.
    /// </summary>
    public interface IFrameworkReportAPI
    {
        /// <summary>
        /// The overloads without a test tag add the result to the test that is running now.
        /// </summary>
        void AddAttributeResult(string attributeName, AttributeResult.AttributeResultTable tableType, double value, string unit);

        void AddAttributeResult(string attributeName, AttributeResult.AttributeResultTable tableType, double value, string unit, string startTimeStamp, string endTimeStamp);

        void AddAttributeResult(string attributeName, AttributeResult.AttributeResultTable tableType, double value, string unit, string startTimeStamp, string endTimeStamp, string associateWaveform);

        /// <summary>
        /// A string array lets one attribute be linked to several waveforms.
        /// </summary>
        void AddAttributeResult(string attributeName, AttributeResult.AttributeResultTable tableType, double value, string unit, string startTimeStamp, string endTimeStamp, string[] associateWaveform);

        //for string
        void AddAttributeResult(string attributeName, AttributeResult.AttributeResultTable tableType, string value);

        /// <summary>
        /// This overload takes an explicit test tag so a result can be filed under a test other
        /// than the running one.
        /// </summary>
        void AddAttributeResult(string testTag, string attributeName, AttributeResult.AttributeResultTable tableType, string value);

        void AddAttributeResult(string testTag, string attributeName, AttributeResult.AttributeResultTable tableType, double value, string unit);

        // test waveform image
        void AddWaveformResult(string WaveformName, string color, double[] points,
           double xMin, double xMax, double xOffset, double xDelta, double yMin, double yMax, double yOffset, double ground, string unit);

        void AddWaveformResult(string WaveformName, string color, double[] points,
            double xMin, double xMax, double xOffset, double xDelta, double yMin, double yMax, double yOffset, double ground, string unit, string[] associateWaveform);

        /// <summary>
        /// downSample thins the points before the waveform is shown.
        /// </summary>
        void AddWaveformResult(string WaveformName, string color, double[] points,
            double xMin, double xMax, double xOffset, double xDelta, double yMin, double yMax, double yOffset, double ground, string unit, int downSample);

        void AddWaveformResult(string WaveformName, string color, double[] points,
            double xMin, double xMax, double xOffset, double xDelta, double yMin, double yMax, double yOffset, double ground, string unit, int downSample, string[] associateWaveform);

        //scope w/az (frequency domain) timebase waveform object has no xDelta (can't make assumptions on xdelta since each waveform object can contains different xDelta)
        void AddWaveformResult(string WaveformName, string color, double[] points,
           double xMin, double xMax, double xOffset, double yMin, double yMax, double yOffset, string xUnit, string yUnit);

        void AddWaveformResult(string WaveformName, string color, double[] points,
            double xMin, double xMax, double xOffset, double yMin, double yMax, double yOffset, string xUnit, string yUnit, string[] associateWaveform);

        void AddWaveformResult(string WaveformName, string color, double[] points,
            double xMin, double xMax, double xOffset, double yMin, double yMax, double yOffset, string xUnit, string yUnit, int downSample);

        void AddWaveformResult(string WaveformName, string color, double[] points,
            double xMin, double xMax, double xOffset, double yMin, double yMax, double yOffset, string xUnit, string yUnit, int downSample, string[] associateWaveform);

        /// <summary>
        /// The overload without violatePoints records a mask result that has no violation points.
        /// </summary>
        void AddMaskResult(string name, double[] waveformPoints, double[] maskPoints,
            double xMin, double xMax, double yMin, double yMax, string xUnit, string yUnit, string Scale);

        void AddMaskResult(string name, double[] waveformPoints, double[] violatePoints, double[] maskPoints,
            double xMin, double xMax, double yMin, double yMax, string xUnit, string yUnit, string Scale);

        /// <summary>
        /// numViolate gives the violation count on its own, apart from the violatePoints array.
        /// </summary>
        void AddMaskResult(string name, double[] waveformPoints, double[] violatePoints, double[] maskPoints,
            double xMin, double xMax, double yMin, double yMax, string xUnit, string yUnit, int numViolate, string Scale);

        //double
        void AddPassFailResult(string spec, double actual, string unit,
            double margin, PassFailResult.PassFailState passfail);

        //for string
        void AddPassFailResult(string spec, string actual,
            double margin, PassFailResult.PassFailState passfail);

        //double
        void AddPassFailResult(string spec, double actual, string unit,
            double margin, PassFailResult.PassFailState passfail, string testName);

        //for string
        void AddPassFailResult(string spec, string actual,
            double margin, PassFailResult.PassFailState passfail, string testName);

        /// <summary>
        /// The string array overloads take limit and actual values as text.
        /// </summary>
        void AddBarGraphResult(double[] limit, double[] actualValue);
        void AddBarGraphResult(string[] limit, string[] actualValue);
        void AddBarGraphResult(string name, double[] limit, double[] actualValue);
        void AddBarGraphResult(string name, string[] limit, string[] actualValue);

        /// <summary>
        /// When deleteOriginal is true the source image file is removed once it has been added.
        /// </summary>
        void AddWaveformImage(string imageName, string filePath, bool deleteOriginal);
        void AddWaveformImage(string testTag, string imageName, string filePath, bool deleteOriginal);
    }

    /// <summary>
    /// Contains interface for script joberack to communicate with GUI (User Interface)
    /// </summary>
    public interface IFrameworkUIAPI
    {
        /// <summary>
        /// The arrays are passed by ref so the method can replace them with new arrays of a
        /// different length.
        /// </summary>
        void GetTimebaseMeasWaveform(string waveformName, ref double[] waveformPoints);
        void GetTimebaseMeasWaveform(string waveformName, ref double[] waveformPoints, ref double[] timePoints);
        /// <summary>
        /// Turns a named UI config control on or off while a script is running.
        /// </summary>
        void EnabledUIDisplayConfig(string configName, Boolean enabled);
        void ChangeDisplayStatus(string message, string caption);
        void ClearAttributeTable();
        void ClearAttributeTable(AttributeResult.AttributeResultTable tableType);
        void ClearAllWaveform();
        void ShowDualMarker(string[] waveformName, double startTime, double endTime);
        void ShowCustomWaveform(string WaveformName, Color color, string associateWaveform, double[] points,
            double xMin, double xMax, double xOffset, double xDelta, double yMin, double yMax, double yOffset, string unit, int downSample);
        void ShowCustomWaveform(string WaveformName, Color color, string associateWaveform, double[] points,
            double xMin, double xMax, double xOffset, double xDelta, double yMin, double yMax, double yOffset, string unit);
        void ShowCustomMaskWaveform(double[] waveformPoints, double xMin, double xMax, double yMin, double yMax, string xUnit, string yUnit);

        void ShowCustomMaskWaveform(double[] waveformPoints, double[] violatePoints,
            double xMin, double xMax, double yMin, double yMax, string xUnit, string yUnit);
        /// <summary>
        /// barNo picks out one bar of the bar graph being shown.
        /// </summary>
        void HighlightBarGraph(int barNo);
    }

    /// <summary>
    /// Contains interface for script joberack to run tests and query the test run state.
    /// </summary>
    public interface IFrameworkTestAPI
    {
        /// <summary>
        /// Access to framwork to run single test in script joberack's logic.
        /// </summary>
        /// <param name="testTag">testTag is the unique value generated internally.</param>
        /// <returns>True if testTag found, otherwise false.</returns>
        /// <remarks>   
        /// <para>You would need to get your testTag from TestAPI.GetAppInfo()</para>
        /// <para>.SoftappName.SoftTestUniqueTag <paramref name="testTag"/> is the unique tag value of each test</para>
        /// </remarks>          
        bool RunTest(string testTag);

        /// <summary>
        /// To get total test item selected to run.
        /// </summary>
        int GetTotalTestToRun();

        /// <summary>
        /// To get remaining number of test to run.
        /// </summary>
        int GetRemainingTestToRun();

        /// <summary>
        /// To get the running test tag.
        /// </summary>
        string GetRunningTestTag();

        /// <summary>
        /// To get the running test name of configured in script joberack.
        /// </summary>
        string GetRunningTestName();

        /// <summary>
        /// To check the mode current running (offline mode == false)
        /// </summary>
        bool IsOnlineMode();

        /// <summary>
        /// To check if the score board has Acquisition gating objects or not. (Specially for multi-channel score board)
        /// </summary>
        bool IsAcqGating();

        /// <summary>
        /// Add test tag test result is pass
        /// </summary>
        void AddTestTagToSuccess(string testTag);
    }

    /// <summary>
    /// Contains interface for script joberack to check feature (end user application testing script) license.
    /// </summary>
    public interface ILicense
    {
        /// <summary>
        /// Checks the stf license. (including OScope and remote (FEATURES) permission)
        /// </summary>
        /// <returns>
        /// True: License check done
        /// False: License check failed.
        /// </returns>
        bool CheckLocalLicense();

        /// <summary>
        /// To check if the app is licensed to be used.
        /// </summary>
        /// <param name="feature">Feature name from license file to check for feature.</param>
        /// <param name="directory">App directory in "c:\Program Files\Keysight\STF" for example $(KsightAPPS)\Framework</param>
        /// <returns>True: License check done; False: License check failed. </returns>
        bool CheckLocalLicense(string feature, string directory);

        /// <summary>
        /// The feature set here is the one checked by the parameterless CheckLocalLicense.
        /// </summary>
        void SetFeature(string feature);
        void SetAppDirectory(string directory);

        bool CheckRemoteLicense(string option);

        /// <summary>
        /// The PC and scope locks are kept per scope family, Infiniium and Panther, and each pair
        /// of Set and Get methods matches.
        /// </summary>
        void SetInfiniiumPCLock(bool licensed);

        void SetPantherPCLock(bool licensed);

        /// <summary>
        /// <para>To check license to run on Infiniium scope.</para>
        /// </summary>
        void SetInfiniiumScopeLock(bool licensed);

        void SetPantherScopeLock(bool licensed);

        /// <summary>
        /// <para>To check license.</para>
        /// </summary>
        bool GetInfiniiumPCLock();

        bool GetPantherPCLock();

        /// <summary>
        /// <para>To check license.</para>
        /// </summary>
        bool GetInfiniiumScopeLock();

        /// <summary>
        /// <para>To check license to run on panther scope.</para>
        /// </summary>
        bool GetPantherScopeLock();
    }

    ///<summary>
    /// Interface to generate report.
    ///</summary>
    public interface IReport
    {
        void SetAppDirectory(string directory);

        /// <summary>
        /// Workaround to avoid the test data file name to short for report instead result report folder
        /// </summary>
        /// <param name="directory"></param>
        void SetTempReportDirectory(string directory);

        string GetTempReportDirectory();
        void InitializeTempReportDirectory();

        ///<summary>
        /// To save world wide web image to file
        ///</summary>
        /// <param name="filename"> image filename.</param>
        /// <param name="image">Image to be save</param>
        bool SaveReportImage(string filename, Image image);

        /// <summary>
        /// Returns a string, which GetReportFilename suggests is the path of the generated report.
        /// </summary>
        string GenerateHTMLReport(List<TestResult> results);

        ///<summary>
        /// Add report header to be displayed in HTML report
        ///</summary>
        ///<param name="headerGroup">Header group (Test Description) for grouping header item name similar to worksheet report</param>
        ///<param name="itemName">Header item name</param>  
        ///<param name="value">Header value, to be string or as a double number</param>  
        void AddReportHeaderItem(string headerGroup, string itemName, string value);

        void ClearReportHeader();

        /// <summary>
        /// Workaround to fix the mouse hit on report link the file is not found, results from we changed the result path and not to include the result date time as a new folder
        /// </summary>
        /// <returns>full path of the generated html index.html (the start up html file to show the report)</returns>
        string GetReportFilename();
    }

    #region AppTesting API
    /// <summary>
    /// The script side of the contract, which hands the app's tests, configs and special variables
    /// over to the framework.
    /// </summary>
    public interface IScript
    {
        void SetAppDirectory(string directory);
        /// <summary>
        /// Returns application information
        /// </summary>
        /// <returns>Structure containing application details</returns>
        AppInfo GetAppInfo();

        /// <summary>
        /// Returns an array of information for each test. 
        /// This array is a SoftTestsInfo object and is accessible via SoftAppsInfo.SoftAppName.SoftTestsInfo.
        /// </summary>
        /// <returns>Array of structure containing test details</returns>
        Test[] GetTests();

        TestGroup GetTestGroup();

        UserConfigs GetUserConfigs();
        UIConfigs GetUIConfigs();

        SpecialVarActions[] GetSpecialVars();

        /// <summary>
        /// The tag must match a tag returned by GetTests.
        /// </summary>
        Test GetSpecificTest(string testTag);
    }
    #endregion
}
