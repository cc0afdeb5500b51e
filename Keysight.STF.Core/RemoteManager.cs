using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using Keysight.STF.Type;
using Keysight.STF.Remote;
using Keysight.STF.Remote.Advanced;
using Keysight.STF.Remote.Exceptions;
using Keysight.STF.Utilities;

namespace Keysight.STF.Core
{
    /// <summary>
    /// This is the entry class for remote STF access. Its properties and methods are defined by the
    /// IRemoteStf interface.
    /// </summary>
    public class RemoteManager : MarshalByRefObject, IRemoteStf
    {
        private static readonly Version REMOTE_INTERFACE_VERSION = new Version("0.30");
        public static MainCore CoreApp
        {
            get { return m_MainCore; }
            set { m_MainCore = value; }
        }

        #region IRemoteStfFacade Members

        private ScopeInfo ConvertDeviceInfoToScopeInfo(DeviceInfo info)
        {
            if (info.Interface.Contains("LAN"))
            {
               return new ScopeInfo (info.Model, info.SerialNo, info.VisaAddress, ScopeInfoInterfaceTypes.LAN);
            }
            else if (info.Interface.Contains("GPIB"))
            {
                return new ScopeInfo(info.Model, info.SerialNo, info.VisaAddress, ScopeInfoInterfaceTypes.GPIB);
            }
            else if (info.Interface.Contains("USB"))
            {
                return new ScopeInfo(info.Model, info.SerialNo, info.VisaAddress, ScopeInfoInterfaceTypes.USB);
            }
            else if (info.Interface.Contains("SERIAL"))
            {
                return new ScopeInfo(info.Model, info.SerialNo, info.VisaAddress, ScopeInfoInterfaceTypes.Serial);
            }
            else
            {
                return new ScopeInfo(info.Model, info.SerialNo, info.VisaAddress, ScopeInfoInterfaceTypes.Other);
            }
        }

        public static string ConvertTestTagToRemoteTag(string testTag)
        {
            if (testTag.IndexOf('.') > 0)
            {
                return testTag.Remove(testTag.IndexOf('.') + 1, 4);
            }
            else
            {
                return string.Empty;
            }
        }

        public static string ConvertRemoteTagToTestTag(string remoteTag)
        {
            if (remoteTag.IndexOf('.') > 0)
            {
                return remoteTag.Insert(remoteTag.IndexOf('.') + 1, "xml#");
            }
            else
            {
                return string.Empty;
            }
        }

        public Version RemoteInterfaceVersion
        {
            get
            {
                return REMOTE_INTERFACE_VERSION;
            }
        }

        /// <summary>
        /// Return the version of the STF to the remote client.
        /// </summary>
        public Version ApplicationVersion
        {
            get
            {
#if !DEBUG
                AppState.IsRemoting = true;
#endif
                Version retval = new Version(m_MainCore.GetApplicationVersion());
#if !DEBUG
                AppState.IsRemoting = false;
#endif
                return retval;
            }
        }

        public string ApplicationName
        {
            get
            {
#if !DEBUG
                AppState.IsRemoting = true;
#endif
                string retval = m_MainCore.GetApplicationName();
#if !DEBUG
                AppState.IsRemoting = false;
#endif
                return retval;
            }
        }

        /// <summary>
        /// Return the running state of the application.
        /// </summary>
        public bool Running
        {
            get
            {
                return m_MainCore.RemoteIsRunningTests();
            }
        }

        public bool OfflineMode
        {
            get
            {
#if !DEBUG
                AppState.IsRemoting = true;
#endif
                bool retval=m_MainCore.RemoteOfflineMode;                
#if !DEBUG
                AppState.IsRemoting = false;
#endif
                return retval;
            }
            set
            {
#if !DEBUG
                AppState.IsRemoting = true;
#endif
                m_MainCore.RemoteOfflineMode = value;
#if !DEBUG
                AppState.IsRemoting = false;
#endif
            }
        }

        /// <summary>
        /// Get and set whether dialogs will prompt the user. For WinForms, also known as
        /// message box and modal popups. Some action are available only if this toggle
        /// is set to True.
        /// </summary>
        public bool SuppressMessages
        {
            get
            {
#if !DEBUG
                AppState.IsRemoting = true;
#endif
                bool retval = UserMsg.RemoteSuppressAllMessages; ;
#if !DEBUG
                AppState.IsRemoting = false;
#endif
                return retval;
            }
            set
            {
#if !DEBUG
                AppState.IsRemoting = true;
#endif
                UserMsg.RemoteSuppressAllMessages = value;
#if !DEBUG
                AppState.IsRemoting = false;
#endif

            }
        }

        /// <summary>
        /// Get and set how the GUI shall treat connection prompts.
        /// </summary>
        public CustomPromptAction ConnectionPromptAction
        {
            get
            {
#if !DEBUG
                AppState.IsRemoting = true;
#endif
                CustomPromptAction retval = m_MainCore.RemoteConnectionDiagramPrompt; ;
#if !DEBUG
                AppState.IsRemoting = false;
#endif
                return retval;
            }
            set
            {
#if !DEBUG
                AppState.IsRemoting = true;
#endif
                m_MainCore.RemoteConnectionDiagramPrompt = value;
#if !DEBUG
                AppState.IsRemoting = false;
#endif

            }
        }

        /// <summary>
        /// Get and set whether the STF shall display message boxes without buttons.
        /// These messages are enabled by default and are used to display test progress,
        /// and other non-interactive information.
        /// </summary>
        public bool SuppressSimpleMessages
        {
            get
            {
#if !DEBUG
                AppState.IsRemoting = true;
#endif
                bool retval = UserMsg.RemoteSuppressSimpleMessages; ;
#if !DEBUG
                AppState.IsRemoting = false;
#endif
                return retval;
            }
            set
            {
#if !DEBUG
                AppState.IsRemoting = true;
#endif
                UserMsg.RemoteSuppressSimpleMessages = value;
#if !DEBUG
                AppState.IsRemoting = false;
#endif

            }
        }

        /// <summary>
        /// Get and set whether the STF can query for execution time overrides
        /// </summary>
        public bool SuppressDataInputMessages
        {
            get
            {
#if !DEBUG
                AppState.IsRemoting = true;
#endif
                bool retval = UserMsg.RemoteSuppressDataInputMessages; ;
#if !DEBUG
                AppState.IsRemoting = false;
#endif
                return retval;
            }
            set
            {
#if !DEBUG
                AppState.IsRemoting = true;
#endif
                UserMsg.RemoteSuppressDataInputMessages = value;
#if !DEBUG
                AppState.IsRemoting = false;
#endif

            }
        }

        /// <summary>
        /// Lastly received message from stf
        /// </summary>
        public MessageEventArgs[] SuppressedMessages
        {
            get
            {
#if !DEBUG
                AppState.IsRemoting = true;
#endif   
                MessageEventArgs[] retval = UserMsg.RemoteSuppressedMessages;
#if !DEBUG
                AppState.IsRemoting = false;
#endif
                return retval;
            }
        }

        public string ProjectPath
        {
            get
            {
#if !DEBUG
                AppState.IsRemoting = true;
#endif
                string retval = m_MainCore.GetLastLoadedDirectory();
#if !DEBUG
                AppState.IsRemoting = false;
#endif
                return retval;

            }
        }

        public bool DebugMode
        {
            get { throw new Exception("The property DebugMode_get is not implemented."); }
            set { throw new Exception("The property DebugMode_set is not implemented."); }
        }

        /// <summary>
        /// Gets the current selected test groups in the GUI, 
        /// and/or sets the selected test groups to be run via remoting
        /// </summary>
        public string SelectedTestGroup
        {
            get
            {
#if !DEBUG
                AppState.IsRemoting = true;
#endif
                try
                {
                    return m_MainCore.RemoteGetSelectedTestGroups();
                }
                finally
                {
#if !DEBUG
                    AppState.IsRemoting = false;
#endif
                }
            }
            set
            {
#if !DEBUG
                AppState.IsRemoting = true;
#endif
                try
                {
                    m_MainCore.RemoteSetSelectedTestGroups(value);
                }
                finally
                {
#if !DEBUG
                    AppState.IsRemoting = false;
#endif
                }
            }
        }

        /// <summary>
        /// Sets or gets the test to be run in the TestView before remoting run
        /// </summary>
        public string[] SelectedTests
        {
            get
            {
#if !DEBUG
                AppState.IsRemoting = true;
#endif
                try
                {
                    string[] tmpTestTags = m_MainCore.RemoteGetSelectedTestTags();
                    List<string> tmpRemoteTestTags = new List<string>();
                    foreach (string tmpTestTag in tmpTestTags)
                    {
                        tmpRemoteTestTags.Add(ConvertTestTagToRemoteTag(tmpTestTag));
                    }
                    return tmpRemoteTestTags.ToArray();
                }
                finally
                {
#if !DEBUG
                    AppState.IsRemoting = false;
#endif
                }
            }
            set
            {
#if !DEBUG
                AppState.IsRemoting = true;
#endif
                try
                {
                    List<string> tmpTestTags = new List<string>();
                    foreach (string tmpRemoteTestTag in value)
                    {
                        tmpTestTags.Add(ConvertRemoteTagToTestTag(tmpRemoteTestTag));
                    }
                    m_MainCore.RemoteSetSelectedTest(tmpTestTags.ToArray());
                }
                finally
                {
#if !DEBUG
                    AppState.IsRemoting = false;
#endif
                }

            }
        }

        /// <summary>
        /// Gets and sets the settings used for Email from the application
        /// </summary>
        public EmailInfo RunEmail
        {
            get
            {
#if !DEBUG
                AppState.IsRemoting = true;
#endif
                EmailInfo retval = m_MainCore.EMailManager.EmailInformation;
#if !DEBUG
                AppState.IsRemoting = false;
#endif
                return retval;
            }
            set
            {
#if !DEBUG
                AppState.IsRemoting = true;
#endif
                m_MainCore.EMailManager.EmailInformation = value;
#if !DEBUG
                AppState.IsRemoting = false;
#endif
            }
        }

        public bool RunEmailEnabled
        {
            get
            {
#if !DEBUG
                AppState.IsRemoting = true;
#endif
                bool retval = m_MainCore.EMailManager.EnabledEmail;
#if !DEBUG
                AppState.IsRemoting = false;
#endif
                return retval;
            }
            set
            {
#if !DEBUG
                AppState.IsRemoting = true;
#endif
                m_MainCore.EMailManager.EnabledEmail = value;
#if !DEBUG
                AppState.IsRemoting = false;
#endif
            }
        }

        /// <summary>
        /// Ping the STF application.
        /// </summary>
        public void Ping()
        {
            m_MainCore.RemotePing();
        }

        /// <summary>
        /// Connect to oscilliscope and returns true if success otherwise false
        /// </summary>
        /// <returns>Return a bool</returns>
        public bool ConnectOscilloscope(string visaAddress)
        {
#if !DEBUG
            AppState.IsRemoting = true;
#endif
            try
            {
                return m_MainCore.RemoteConnectToDevice(visaAddress);
            }
            finally
            {
#if !DEBUG
                AppState.IsRemoting = false;
#endif
            }
        }

        /// <summary>
        /// FUnction to return the Information of the currently connected device
        /// </summary>
        public ScopeInfo GetConnectedOscilloscopeInfo()
        {
#if !DEBUG
            AppState.IsRemoting = true;
#endif
            try
            {
                return ConvertDeviceInfoToScopeInfo(m_MainCore.GetConnectedDeviceInfo());
            }
            finally
            {
#if !DEBUG
                AppState.IsRemoting = false;
#endif
            }
        }

        /// <summary>
        /// Function to get all possible options available in the STF application
        /// </summary>
        /// <param name="elementName">the name of the element to retrieve.
        /// The valid element names are ScopesInfo, ConfigsInfo.</param>
        public object[] GetAllOptions(string elementName)
        {
            object[] retval;
#if !DEBUG
            AppState.IsRemoting = true;
#endif
            try
            {
                elementName = elementName.Trim().ToLower();
                if (elementName == "scopesinfo")
                {
                    DeviceInfo[] tmpInfos = m_MainCore.RemoteGetScannedDevicesInfo();
                    List<ScopeInfo> tmpScopeInfos = new List<ScopeInfo>();
                    foreach (DeviceInfo tmpInfo in tmpInfos)
                    {
                        tmpScopeInfos.Add(ConvertDeviceInfoToScopeInfo(tmpInfo));
                    }
                    retval = tmpScopeInfos.ToArray();
                }
                else if (elementName == "configsinfo")
                {
                    UserConfigs configs = m_MainCore.GetUserConfigs();
                    List<ConfigInfo> tmpConfigInfos = new List<ConfigInfo>();
                    foreach (ConfigsControl tmpConfig in configs.Configs)
                    {
                        ConfigConnectionMode tmpConfigConnectionMode = ConfigConnectionMode.NoChange;
                        if (tmpConfig.ConnectMode == ConnectionMode.Both)
                            tmpConfigConnectionMode = ConfigConnectionMode.Edit;
                        else if (tmpConfig.ConnectMode == ConnectionMode.OfflineOnly)
                            tmpConfigConnectionMode = ConfigConnectionMode.Disconnected;
                        ConfigInfo tmpConfigInfo = new ConfigInfo(tmpConfig.Name,
                                                                    new ReadOnlyCollection<string>(tmpConfig.PossibleAcceptableValues()),
                                                                    tmpConfig.Label,
                                                                    tmpConfig.Description,
                                                                    tmpConfig.DebugOnly,
                                                                    tmpConfigConnectionMode,
                                                                    true);
                        tmpConfigInfos.Add(tmpConfigInfo);
                    }
                    retval = tmpConfigInfos.ToArray();
                }
                else
                {
                    throw new ArgumentException(elementName + " is not a supported element name for GetAllOptions()");
                }
                return retval;
            }
            finally
            {
#if !DEBUG
                AppState.IsRemoting = false;
#endif
            }
        }

        /// <summary>
        /// Funtion to Get all possible options for a member e.g. ConfigValues - Unit
        /// </summary>
        /// <param name="elementGroupName">the name of group the member belongs to.
        /// The valid element groups name is configvalues.</param>
        /// <param name="memberName">the name of the member to retrieve possible options.
        /// The various config values can be retrieved using GetAllOptions with configsinfo as the input.</param>
        /// <returns>returns an object array of values supported by the member.</returns>
        /// <remarks>GetAllOptionsForMember is supported only for config values.</remarks>
        public object[] GetAllOptionsForMember(string elementGroupName, string memberName)
        {
            object[] retval = null;
#if !DEBUG
            AppState.IsRemoting = true;
#endif
            try
            {
                elementGroupName = elementGroupName.Trim().ToLower();
                if (elementGroupName == "configvalues")
                {
                    UserConfigs configs = m_MainCore.GetUserConfigs();
                    foreach (ConfigsControl tmpConfig in configs.Configs)
                    {
                        if (tmpConfig.Name == memberName.Trim())
                        {
                            retval = tmpConfig.PossibleAcceptableValues();
                        }
                    }
                }
                else
                {
                    throw new ArgumentException(elementGroupName + " is not a supported element group name for GetAllOptionsMember()");
                }
                return retval;
            }
            finally
            {
#if !DEBUG
                AppState.IsRemoting = false;
#endif
            }
        }


        /// <summary>
        /// Get the currently available options e.g. tests or groups in the project
        /// </summary>
        /// <param name="elementName">the name of the element to retrieve.
        /// The valid element names are TestsInfo, TestGroupsInfo and ScopesInfo.</param>
        /// <returns>returns an object array of test,  test group or scopes.</returns>
        public object[] GetCurrentOptions(string elementName)
        {
            object[] retval;
#if !DEBUG
            AppState.IsRemoting = true;
#endif
            try
            {
                elementName = elementName.Trim().ToLower();
                if (elementName == "testsinfo")
                {
                    string[] tmpTestTags = m_MainCore.RemoteGetCurrentAvailTestTags();
                    List<TestInfo> tmpInfos = new List<TestInfo>();
                    foreach (string tmpTestTag in tmpTestTags)
                    {
                        tmpInfos.Add(new TestInfo(ConvertTestTagToRemoteTag(tmpTestTag),
                              m_MainCore.GetTestName(tmpTestTag),
                              m_MainCore.GetTestDescription(tmpTestTag)));
                    }
                    retval = tmpInfos.ToArray();
                }
                else if (elementName == "testgroupsinfo")
                {
                    TestGroup[] tmpTestGroups = m_MainCore.RemoteGetCurrentAvailTestGroup();
                    List<TestGroupInfo> tmpInfos = new List<TestGroupInfo>();
                    foreach (TestGroup tmpTestGroup in tmpTestGroups)
                    {
                        tmpInfos.Add(new TestGroupInfo(tmpTestGroup.Name, tmpTestGroup.Description));
                    }
                    retval = tmpInfos.ToArray();
                }
                else if (elementName == "scopesinfo")
                {
                    retval = GetAllOptions(elementName);
                }
                else
                {
                    throw new ArgumentException(elementName + " is not a supported element name for GetCurrentOptions()");
                }
                return retval;
            }
            finally
            {
#if !DEBUG
                AppState.IsRemoting = false;
#endif
            }
        }

        /// <summary>
        /// Function get -  config variable value
        /// </summary>
        /// <returns>string equivelent of value in config</returns>
        public string GetConfig(string configVariable)
        {
            if (string.IsNullOrEmpty(configVariable))
            {
                throw new InvalidConfigActionException("Variable not specified.");
            }
#if !DEBUG
            AppState.IsRemoting = true;
#endif
            try
            {
                // Determine the variable type and return the value as string even in case of double.
                return m_MainCore.GetStringVariable(configVariable);
            }
            catch
            {
                try
                {
                    return m_MainCore.GetNumVariable(configVariable).ToString();
                }
                catch (DataException ex)
                {
                    throw new InvalidConfigActionException("The requested variable: " + configVariable + " does not exist.", ex);
                }
            }
            finally
            {
#if !DEBUG
                AppState.IsRemoting = false;
#endif
            }
        }

        /// <summary>
        /// FUnction to Set config valiable to the value
        /// </summary>
        /// <param name="configVariable">name of config variable</param>
        /// <param name="configValue">value to set the variable to - is string</param>
        public void SetConfig(string configVariable, string configValue)
        {
            if (string.IsNullOrEmpty(configVariable))
            {
                throw new InvalidConfigActionException("Variable not specified.");
            }
#if !DEBUG
            AppState.IsRemoting = true;
#endif
            try
            {
                // Determine the variable type and set the value.
                try
                {
                    m_MainCore.GetStringVariable(configVariable);
                    m_MainCore.SetStringVariable(configVariable, configValue);
                }
                catch
                {
                    try
                    {
                        m_MainCore.GetNumVariable(configVariable).ToString();
                        m_MainCore.SetNumVariable(configVariable, Double.Parse(configValue));
                    }
                    catch (DataException ex)
                    {
                        throw new InvalidConfigActionException("The requested variable: " + configVariable + " does not exist.", ex);
                    }
                }
            }
            finally
            {
#if !DEBUG
                AppState.IsRemoting = false;
#endif
            }
        }


        /// <summary>
        /// Access method to run the application and currently test selected in the test view
        /// </summary>
        public void Run()
        {
            AppState.IsRemoting = true;
            if (m_MainCore.RemoteGetSelectedTestTags().Length == 0)
            {
                AppState.IsRemoting = false;
                throw new InvalidConfigurationException("No tests selected. Set the SelectedTests property before running.");
            }
            m_MainCore.RemoteRunTests();
        }

        /// <summary>
        /// Access method to stop the tests while running. Stop a test run.
        /// </summary>
        public bool Stop()
        {
            AppState.IsRemoting = true;
            bool successValue=false;
            if (m_MainCore.RemoteIsRunningTests())
            {
                m_MainCore.RemoteCancelTests();
                successValue=true;
            } else
            {
#if !DEBUG
                AppState.IsRemoting = false;
#endif
            }
            return successValue;
        }

        /// <summary>
        /// Get a client-remote file stream.
        /// </summary>
        /// <param name="remoteFileFullPath">The full path to the remote file.</param>
        /// <returns>A file stream for the file specified.</returns>
        /// <remarks>
        /// Because remote method calls happen within the client's "appDomain", we get the file for them.
        /// The client program will then use it the same way other files are used.
        /// </remarks>
        public FileStream GetRemoteFile(string remoteFileFullPath)
        {
#if !DEBUG
            AppState.IsRemoting = true;
#endif
            try
            {
                if (string.IsNullOrEmpty(remoteFileFullPath))
                {
                    // Empty or null file name entered.
                    throw new ArgumentNullException("remoteFileFullPath");
                }

                if (!File.Exists(remoteFileFullPath))
                {
                    throw new ArgumentException("The file: " + remoteFileFullPath +
                        "\r\ndoes not exist.");
                }

                return new FileStream(remoteFileFullPath, FileMode.Open,
                    FileAccess.Read, FileShare.Read);
            }
            finally
            {
#if !DEBUG
                AppState.IsRemoting = false;
#endif  
            }
        }

        public ResultContainer GetResults()
        {
            return GetResultsCustom(new ResultOptions());
        }

        public ResultContainer GetResultsCustom(ResultOptions options)
        {
#if !DEBUG
            AppState.IsRemoting = true;
#endif
            try
            {
                return m_MainCore.RemoteGetResult();
            }
            finally
            {
#if !DEBUG
                AppState.IsRemoting = false;
#endif
            }
        }

        public void ClearAllResults()
        {
            throw new Exception("The method ClearAllResults is not implemented.");
        }

        public string SaveProject(string projectName)
        {
            SaveProjectOptions options = new SaveProjectOptions();
            options.Name = projectName;
            options.BaseDirectory = m_MainCore.GetLastLoadedDirectory();
            return SaveProjectCustom(options);
        }

        public string SaveProjectCustom(SaveProjectOptions saveProjectOptions)
        {

#if !DEBUG
            AppState.IsRemoting = true;
#endif
            try
            {
                if (string.IsNullOrEmpty(saveProjectOptions.Name))
                {
                    throw new ArgumentException("SaveProject aborted. Reason: Please specify a name for the project.");
                }

                if (string.IsNullOrEmpty(saveProjectOptions.BaseDirectory))
                {
                    saveProjectOptions.BaseDirectory = m_MainCore.GetLastLoadedDirectory();
                }

                string tmpPathThatMayAlreadyExist = Path.GetDirectoryName(saveProjectOptions.FullPath);

                if (Directory.Exists(tmpPathThatMayAlreadyExist) && !saveProjectOptions.OverwriteExisting)
                {
                    throw new InvalidConfigurationException("The project directory: " + tmpPathThatMayAlreadyExist +
                        " already exists. Use another name or use SaveProjectCustom to enable overwriting existing projects.");
                }

                m_MainCore.RemoteSaveProject(saveProjectOptions.BaseDirectory, saveProjectOptions.Name, SelectedTestGroup);

                if (!File.Exists(saveProjectOptions.FullPath))
                {
                    throw new InvalidConfigurationException("Failed to save project: " + saveProjectOptions.FullPath + ".");
                }
                return saveProjectOptions.FullPath;
            }
            finally
            {
#if !DEBUG
                AppState.IsRemoting = false;
#endif
            }
        }

        public void OpenProject(string projectName)
        {
            OpenProjectOptions options = new OpenProjectOptions();
            options.FullPath = Path.Combine(Path.Combine(m_MainCore.GetLastLoadedDirectory(), projectName), projectName);
            OpenProjectCustom(options);
        }

        public void OpenProjectCustom(OpenProjectOptions options)
        {
#if !DEBUG
            AppState.IsRemoting = true;
#endif
            try
            {
                if (string.IsNullOrEmpty(options.FullPath))
                {
                    throw new ArgumentException("OpenProject aborted. Reason: You must specify the full path to the main project file (.prj).");
                }
                if (!File.Exists(options.FullPath))
                {
                    throw new InvalidConfigurationException("Failed to open project: " + options.FullPath + ". File does not exist.");
                }
                m_MainCore.RemoteLoadProject(options.FullPath, options.DiscardUnsaved);
            }
            finally
            {
#if !DEBUG
                AppState.IsRemoting = false;
#endif
            }
        }

        public void NewProject(bool discardUnsavedSettingsAndResults)
        {
#if !DEBUG
            AppState.IsRemoting = true;
#endif
            try
            {
                m_MainCore.RemoteNewProject(discardUnsavedSettingsAndResults);
            }
            finally
            {
#if !DEBUG
                AppState.IsRemoting = false;
#endif
            }
        }

        public void Exit(bool discardUnsavedChangesAndResults, bool restorePreviousScopeSetup)
        {
#if !DEBUG
            AppState.IsRemoting = true;
#endif
            try
            {
                m_MainCore.RemoteExitApp(discardUnsavedChangesAndResults);
            }
            finally
            {
#if !DEBUG
                AppState.IsRemoting = false;
#endif
            }
        }

        public void ReceiveRemoteResponse(MessageEventArgs args)
        {
#if !DEBUG
            AppState.IsRemoting = true;
#endif
            try
            {
                UserMsg.ReceiveRemoteResponse(args);
            }
            finally
            {
                if (!Running)
                {
#if !DEBUG
                    AppState.IsRemoting = false;
#endif
                }
            }
        }

        /// <summary>
        /// Occurs when validating clients.
        /// </summary>
        public event EventHandler<RemoteStfEventArgs> ValidateClientsEvent
        {
            add { m_MainCore.RemoteValidateClientsEvent += value; }
            remove { m_MainCore.RemoteValidateClientsEvent -= value; }
        }
        /// <summary>
        /// Occurs when pinged by a client.
        /// </summary>
        public event EventHandler<RemoteStfEventArgs> PingEvent
        {
            add { m_MainCore.RemotePingEvent += value; }
            remove { m_MainCore.RemotePingEvent -= value; }
        }

        /// <summary>
        /// Occurs when a message box is shown in the application.
        /// </summary>
        public event EventHandler<MessageEventArgs> MessageEvent
        {
            add { m_MainCore.RemoteAppMessageEvent += value; }
            remove { m_MainCore.RemoteAppMessageEvent -= value; }
        }
        /// <summary>
        /// Occurs when the test list is changed.
        /// </summary>
        public event EventHandler<TestListChangedEventArgs> TestListChangedEvent
        {
            add { m_MainCore.RemoteTestListChangedEvent += value; }
            remove { m_MainCore.RemoteTestListChangedEvent -= value; }
        }
        /// <summary>
        /// Occurs when the results available have changed.
        /// </summary>
        public event EventHandler ResultsChangedEvent
        {
            add { m_MainCore.RemoteResultsChangedEvent += value; }
            remove { m_MainCore.RemoteResultsChangedEvent -= value; }
        }
        /// <summary>
        /// Occurs when a set of tests is being stopped.
        /// </summary>
        public event EventHandler<RemoteStfEventArgs> RunStoppingEvent
        {
            add { m_MainCore.RemoteRunStoppingEvent += value; }
            remove { m_MainCore.RemoteRunStoppingEvent -= value; }
        }
        /// <summary>
        /// Occurs when the application is closing.
        /// </summary>
        public event EventHandler<RemoteStfEventArgs> ClosingEvent
        {
            add { m_MainCore.RemoteAppClosingEvent += value; }
            remove { m_MainCore.RemoteAppClosingEvent -= value; }
        }
        #endregion

        private static MainCore m_MainCore;

    }

}
