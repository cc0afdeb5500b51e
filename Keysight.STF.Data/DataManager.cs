using System;
using System.Globalization;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using Keysight.STF.Type;

namespace Keysight.STF.Data
{
    /// <summary>
    /// 	Data Manager class
    /// </summary>
    public class DataManager : IData
    {
        /// <summary>
        /// 	Evaluator Class instance
        /// </summary>
        private Evaluator m_Evaluator;

        /// <summary>
        /// 	TableManager class instance
        /// </summary>
        private TableManager m_TableMgr;

        /// <summary>
        ///  PassFailTestResult instance
        /// </summary>
        private PassFailResultTable m_PassResult;

        /// <summary>
        ///  AttributeTestResult bar instance
        /// </summary>
        private AttributeResultTable m_AttrResult;

        /// <summary>
        ///  Waveform Test Result instance
        /// </summary>
        private WaveformResultTable m_WaveResult;

        /// <summary>
        ///  MaskTest Result instance
        /// </summary>
        private MaskTestResultTable m_MaskResult;

        /// <summary>
        ///  BarGraphTest Result instance
        /// </summary>
        private BarGraphResultTable m_BarResult;

        /// <summary>
        ///  Result Cacher instance
        /// </summary>
        private ResultCacher m_ResultCacher;

        /// <summary>
        ///  Project Manager instance
        /// </summary>
        private ProjectManager m_ProjectMgr;

        /// <summary>
        ///  Mask Manager instance
        /// </summary>
        private MaskManager m_MaskMgr;

        private string m_WorkingDir;

        /// <summary>
        /// 	Constructor for DataManager
        /// </summary>
        public DataManager(string directory)
        {
            m_TableMgr = new TableManager();
            m_AttrResult = new AttributeResultTable();
            m_WaveResult = new WaveformResultTable();
            m_MaskResult = new MaskTestResultTable();
            m_PassResult = new PassFailResultTable();
            m_BarResult = new BarGraphResultTable();
            m_ResultCacher = new ResultCacher();
            m_ProjectMgr = new ProjectManager();
            // The evaluator shares this TableManager, so assignments it evaluates change the same
            // variables that this class reads.
            m_Evaluator = new Evaluator(ref m_TableMgr);

            // Working Directory
            m_WorkingDir = directory;

            // Mask working Folder
            m_MaskMgr = new MaskManager(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location));
        }

        /// <summary>
        /// 	Stores a generic value to the variable tables.
        /// </summary>
        /// <param name="name">Name of the variable.</param>
        /// <param name="value">The value.</param>
        /// <param name="isConfig">Determines if the variable is a configurable variable. </param>
        private void SetObjVar(string name, Object value, bool isConfig)
        {
            // Dispatches on the runtime type name, and any type other than double, string or
            // double[] is dropped without error. A null value throws.
            string valueType = value.GetType().ToString();

            switch (valueType)
            {
                case "System.Double":
                    m_TableMgr.SetNumeric(name, (double)value, isConfig);
                    break;
                case "System.String":
                    m_TableMgr.SetString(name, (string)value, isConfig);
                    break;
                case "System.Double[]":
                    // Waveforms carry no configurable flag, so isConfig is not used for them.
                    m_TableMgr.SetWaveform(name, (double[])value);
                    break;
            }
        }

        /// <summary>
        /// Change current working directory of Data Manager object
        /// </summary>
        /// <param name="directory">(string) Directory to change Data Manager object working directory to</param>
        private void ChangeWorkingDir(string directory)
        {
            m_WorkingDir = directory;
        }

        #region Variables Storage
        /// <summary>
        /// Stores application directory
        /// </summary>
        /// <param name="directory">Application Directory</param>
        public void SetAppDirectory(string directory)
        {
            ChangeWorkingDir(directory);
        }

        /// <summary>
        /// 	Stores a numeric value to the numeric table.
        /// </summary>
        /// <param name="name">Name of the variable.</param>
        /// <param name="numeric">The value.</param>
        /// <param name="isConfig">Determines if the variable is a configurable variable. </param>
        public void SetNumVar(string name, double numeric, bool isConfig)
        {
            m_TableMgr.SetNumeric(name, numeric, isConfig);
        }

        /// <summary>
        /// 	Stores a string value to the string table.
        /// </summary>
        /// <param name="name">Name of the variable.</param>
        /// <param name="str">The value.</param>
        /// <param name="isConfig">Determines if the variable is a configurable variable. </param>
        public void SetStrVar(string name, string str, bool isConfig)
        {
            m_TableMgr.SetString(name, str, isConfig);
        }

        /// <summary>
        /// 	Stores a waveform value to the waveform table.
        /// </summary>
        /// <param name="name">Name of the variable.</param>
        /// <param name="waveform">The value.</param>
        public void SetWavVar(string name, double[] waveform)
        {
            m_TableMgr.SetWaveform(name, waveform);
        }

        /// <summary>
        /// 	Stores a generic value to the variable tables.
        /// </summary>
        /// <param name="name">Name of the variable.</param>
        /// <param name="value">The value.</param>
        /// <param name="isConfig">Determines if the variable is a configurable variable.</param>
        public void SetVar(string name, Object value, bool isConfig)
        {
            SetObjVar(name, value, isConfig);
        }
        #endregion

        #region Variables Retrieval

        /// <summary>
        /// 	Retrieves a numeric value from the numeric table.
        /// </summary>
        /// <param name="name">Name of the variable.</param>
        /// <returns></returns>
        public double GetNumVar(string name)
        {
            return m_TableMgr.GetNumeric(name);
        }

        /// <summary>
        /// 	Retrieves a string value from the string table.
        /// </summary>
        /// <param name="name">Name of the variable.</param>
        /// <returns></returns>
        public string GetStrVar(string name)
        {
            return m_TableMgr.GetString(name);
        }

        /// <summary>
        /// 	Retrieves a waveform value from the waveform table.
        /// </summary>
        /// <param name="name">Name of the variable.</param>
        /// <returns></returns>
        public double[] GetWavVar(string name)
        {
            return m_TableMgr.GetWaveform(name);
        }
        #endregion

        #region Variable Manipulation
        /// <summary>
        /// 	Evaluates a string for variable manipulation.
        /// </summary>
        /// <param name="evaluate">The evaluation string.</param>
        /// <returns></returns>
        public object SubsituteString(string evaluate)
        {
            return m_Evaluator.EvaluateSubsitution(evaluate);
        }

        /// <summary>
        /// 	Sets the assignment variable.
        /// </summary>
        /// <param name="assign">The assignment.</param>
        public void SetAssignmentVar(string assign)
        {
            m_Evaluator.EvaluateAssignment(assign);
        }
        #endregion

        #region Table Retrieval
        /// <summary>
        /// 	Gets the numeric variable table (for streaming out).
        /// </summary>
        /// <returns></returns>
        public Hashtable GetNumTable()
        {
            return m_TableMgr.GetEntireNumeric();
        }

        /// <summary>
        /// 	Gets the string variable table (for streaming out).
        /// </summary>
        /// <returns></returns>
        public Hashtable GetStrTable()
        {
            return m_TableMgr.GetEntireString();
        }

        /// <summary>
        /// 	Gets the waveform variable table (for streaming out).
        /// </summary>
        /// <returns></returns>
        public Hashtable GetWavTable()
        {
            return m_TableMgr.GetEntireWaveform();
        }
        #endregion

        #region Add Results
        /// <summary>
        ///     Adds the attribute esult.
        /// </summary>
        /// <param name="testTag">(string) Test tag of the result to add to the collection.</param>
        /// <param name="attributeResult">(AttributeResult) Result to add to the collection.</param>
        public void AddAttributeResult(string testTag, AttributeResult attributeResult)
        {
            m_AttrResult.AddAttributeResults(testTag, new AttributeResult[] { attributeResult });
        }

        /// <summary>
        /// Gets the attribute result.
        /// </summary>
        /// <param name="testTag">(string) Test tag of the attribute result to get from the collection.</param>
        /// <returns>AttributeResult[]</returns>
        public AttributeResult[] GetAttributeResult(string testTag)
        {
            return m_AttrResult.GetAttributeResults(testTag);
        }

        /// <summary>
        /// Clears the attribute result.
        /// </summary>
        /// <param name="testTag">(string) Test tag of the attribute result to clear from the collection.</param>
        public void ClearAttributeResult(string testTag)
        {
            m_AttrResult.ClearAllResults(testTag);
        }

        /// <summary>
        /// Adds the waveform result.
        /// </summary>
        /// <param name="testTag">(string) Test tag of the result to add to the collection.</param>
        /// <param name="waveformResult">(WaveformResult) Result to add to the collection.</param>
        public void AddWaveformResult(string testTag, WaveformResult waveformResult)
        {
            m_WaveResult.AddWaveformResults(testTag, new WaveformResult[] { waveformResult });
        }

        /// <summary>
        /// Gets the waveform result.
        /// </summary>
        /// <param name="testTag">(string) Test tag of the waveform result to get from the collection.</param>
        /// <returns>WaveformResult[]</returns>
        public WaveformResult[] GetWaveformResult(string testTag)
        {
            return m_WaveResult.GetWaveformResults(testTag);
        }

        /// <summary>
        /// Clears the waveform result.
        /// </summary>
        /// <param name="testTag">(string) Test tag of the waveform result to clear from the collection.</param>
        public void ClearWaveformResult(string testTag)
        {
            m_WaveResult.ClearAllResults(testTag);
        }

        /// <summary>
        ///     Adds the mask test result.
        /// </summary>
        /// <param name="testTag">(string) Test tag of the result to add to the collection.</param>
        /// <param name="maskTestResult">(MaskResult) Result to add to the collection.</param>
        public void AddMaskTestResult(string testTag, MaskTestResult maskTestResult)
        {
            m_MaskResult.AddMaskTestResult(testTag, maskTestResult);
        }

        /// <summary>
        /// Gets the mask test result.
        /// </summary>
        /// <param name="testTag">(string) Test tag of the mask test result to get from the collection.</param>
        /// <returns>MaskTestResult</returns>
        public MaskTestResult GetMaskTestResult(string testTag)
        {
            return m_MaskResult.GetMaskTestResult(testTag);
        }

        /// <summary>
        /// Clears the mask test result.
        /// </summary>
        /// <param name="testTag">(string) Test tag of the mask test result to clear from the collection.</param>
        public void ClearMaskTestResult(string testTag)
        {
            m_MaskResult.ClearAllResults(testTag);
        }

        /// <summary>
        /// Adds the pass fail test result.
        /// </summary>
        /// <param name="testTag">(string) Test tag of the result to add to the collection.</param>
        /// <param name="passfailTestResults">PassFailResults[]. Result to add to the collection.</param>
        public void AddPassFailResult(string testTag, PassFailResult[] passfailTestResults)
        {
            m_PassResult.AddPassFailResults(testTag, passfailTestResults);
        }

        /// <summary>
        /// Adds the pass fail test result.
        /// </summary>
        /// <param name="testTag">(string) Test tag of the result to add to the collection.</param>
        /// <param name="passfailTestResult">PassFailResults. Result to add to the collection.</param>
        public void AddPassFailResult(string testTag, PassFailResult passfailTestResult)
        {
            m_PassResult.AddPassFailResults(testTag, new PassFailResult[] { passfailTestResult });
        }

        /// <summary>
        /// Gets the pass fail test result.
        /// </summary>
        /// <param name="testTag">(string) Test tag of the pass fail test result to get from the collection.</param>
        /// <returns>PassFailResult[]</returns>
        public PassFailResult[] GetPassFailResult(string testTag)
        {
            return m_PassResult.GetPassFailResults(testTag);
        }

        /// <summary>
        /// Clears the pass fail test result.
        /// </summary>
        /// <param name="testTag">(string) Test tag of the pass fail test result to clear from the collection.</param>
        public void ClearPassFailResult(string testTag)
        {
            m_PassResult.ClearAllResults(testTag);
        }

        /// <summary>
        /// Adds the bar graph test result.
        /// </summary>
        /// <param name="testTag">(string) Test tag of the result to add to the collection.</param>
        /// <param name="bargraphTestResult">BarGraphResult. Result to add to the collection.</param>
        public void AddBarGraphResult(string testTag, BarGraphResult bargraphTestResult)
        {
            m_BarResult.AddBarGraphResult(testTag, bargraphTestResult);
        }

        /// <summary>
        /// Gets the bar graph test result.
        /// </summary>
        /// <param name="testTag">(string) Test tag of the bar graph test result to get from the collection.</param>
        /// <returns>BarGraphResult</returns>
        public BarGraphResult GetBarGraphResult(string testTag)
        {
            return m_BarResult.GetBarGraphResult(testTag);
        }

        /// <summary>
        /// Clears the bar graph test result.
        /// </summary>
        /// <param name="testTag">(string) Test tag of the bar graph test result to clear from the collection.</param>
        public void ClearBarGraphResult(string testTag)
        {
            m_BarResult.ClearAllResults(testTag);
        }
        #endregion

        #region Add Result (Cache)
        /// <summary>
        ///     Adds the attribute result (Cache).
        /// </summary>
        /// <param name="testTag">(string) Test tag of the result to add to the collection.</param>
        /// <param name="attributeResult">(AttributeResult) Result to add to the collection.</param>
        public void AddCacheAttributeResult(string testTag, AttributeResult attributeResult)
        {
            m_ResultCacher.AddAttributeCache(attributeResult, testTag);
        }

        /// <summary>
        /// Adds the waveform result (Cache).
        /// </summary>
        /// <param name="testTag">(string) Test tag of the result to add to the collection.</param>
        /// <param name="waveformResult">(WaveformResult) Result to add to the collection.</param>
        public void AddCacheWaveformResult(string testTag, WaveformResult waveformResult)
        {
            m_ResultCacher.AddWaveformCache(waveformResult, testTag);
        }

        /// <summary>
        ///     Adds the mask test result (Cache).
        /// </summary>
        /// <param name="testTag">(string) Test tag of the result to add to the collection.</param>
        /// <param name="maskTestResult">(MaskResult) Result to add to the collection.</param>
        public void AddCacheMaskTestResult(string testTag, MaskTestResult maskTestResult)
        {
            m_ResultCacher.AddMaskResultCache(maskTestResult, testTag);
        }

        /// <summary>
        /// Adds the pass fail test result (Cache).
        /// </summary>
        /// <param name="testTag">(string) Test tag of the result to add to the collection.</param>
        /// <param name="passfailTestResult">PassFailResult. Result to add to the collection.</param>
        public void AddCachePassFailResult(string testTag, PassFailResult passfailTestResult)
        {
            m_ResultCacher.AddPassFailCache(passfailTestResult, testTag);
        }

        /// <summary>
        /// Adds the bar graph test result (Cache).
        /// </summary>
        /// <param name="testTag">(string) Test tag of the result to add to the collection.</param>
        /// <param name="bargraphTestResult">BarGraphResult. Result to add to the collection.</param>
        public void AddCacheBarGraphResult(string testTag, BarGraphResult bargraphTestResult)
        {
            m_ResultCacher.AddBarGraphCache(bargraphTestResult, testTag);
        }

        /// <summary>
        /// Clear results cache.
        /// </summary>
        public void ClearResultsCache()
        {
            m_ResultCacher.ClearCache();
        }

        /// <summary>
        /// Flush results cache.
        /// </summary>
        public void FlushResultsCache()
        {
            // Each cache is read back with its matching list of test tags, and testTags[i] is the
            // tag for result i.
            List<AttributeResult> attributeResult = null;
            List<BarGraphResult> bargraphResult = null;
            List<PassFailResult> passfailResult = null;
            List<MaskTestResult> maskResult = null;
            List<WaveformResult> waveformResult = null;
            List<string> testTags = null;

            // retrieve current caches from the cacher
            m_ResultCacher.RetrieveAttributeCache(ref attributeResult, ref testTags);
            // The cacher must hand back non-null lists, because Count is read without a null
            // check.
            if (attributeResult.Count > 0)
            {
                for (int i = 0; i < attributeResult.Count; i++)
                {
                    AddAttributeResult(testTags[i], attributeResult[i]);
                }
            }

            m_ResultCacher.RetrieveBarGraphCache(ref bargraphResult, ref testTags);
            if (bargraphResult.Count > 0)
            {
                for (int i = 0; i < bargraphResult.Count; i++)
                {
                    AddBarGraphResult(testTags[i], bargraphResult[i]);
                }
            }

            m_ResultCacher.RetrieveMaskResultCache(ref maskResult, ref testTags);
            if (maskResult.Count > 0)
            {
                for (int i = 0; i < maskResult.Count; i++)
                {
                    AddMaskTestResult(testTags[i], maskResult[i]);
                }
            }

            m_ResultCacher.RetrievePassFailResultCache(ref passfailResult, ref testTags);
            if (passfailResult.Count > 0)
            {
                for (int i = 0; i < passfailResult.Count; i++)
                {
                    AddPassFailResult(testTags[i], passfailResult[i]);
                }
            }

            m_ResultCacher.RetrieveWaveformCache(ref waveformResult, ref testTags);
            if (waveformResult.Count > 0)
            {
                for (int i = 0; i < waveformResult.Count; i++)
                {
                    AddWaveformResult(testTags[i], waveformResult[i]);
                }
            }

            // clear all the caches.
            ClearResultsCache();
        }
        #endregion

        #region Load/Save Project

        /// <summary>
        /// Save the settings and results to .asl project file.
        /// </summary>
        /// <param name="directory">(string) Directory to save to.</param>
        /// <param name="projectName">(string) Project name to use as the file name.</param>
        /// <returns>True if success.</returns>
        public bool SaveProject(string directory, string projectName, string reportFolder, ProjectFileHeader file)
        {
            return SaveProject(directory, projectName, reportFolder, file, null);
        }

        /// <summary>
        /// Save the settings and results to .asl project file with the UI configurations.
        /// </summary>
        /// <param name="directory">(string) Directory to save to.</param>
        /// <param name="projectName">(string) Project name to use as the file name.</param>
        /// <param name="reportFolder">(string) Report folder name to save, if specified.</param>
        /// <param name="file">File header.</param>
        /// <param name="uiConfigs">(ProjectFileUIConfigs[]) StfDialog configurations.</param>
        /// <returns>True if success.</returns>
        public bool SaveProject(string directory, string projectName, string reportFolder, ProjectFileHeader file, ProjectFileUIConfigs[] uiConfigs)
        {
            // The current result tables are handed to the project manager just before saving, so
            // the saved file holds the results as they stand.
            m_ProjectMgr.AttrResult = m_AttrResult;
            m_ProjectMgr.MaskResult = m_MaskResult;
            m_ProjectMgr.PassResult = m_PassResult;
            m_ProjectMgr.BarResult = m_BarResult;
            m_ProjectMgr.WaveResult = m_WaveResult;
            

            ProjectFile projectFile = new ProjectFile();           
            projectFile.Header = file;
            // Only configurable numeric and string variables are stored as project settings.
            projectFile.Settings = m_TableMgr.GetConfigSettings();
            if (uiConfigs != null)
            {
                // Without UI configurations, UISettings is left as ProjectFile sets it by default.
                projectFile.UISettings = new List<ProjectFileUIConfigs>(uiConfigs);
            }

            m_ProjectMgr.PrjFile = projectFile;

            return m_ProjectMgr.SaveProject(directory, projectName, reportFolder, m_MaskMgr.MaskDirectory);
        }

        /// <summary>
        /// Loads a project file at a specific path and a specific filename.
        /// </summary>
        /// <param name="directory">(string) Directory of the file to open.</param>
        /// <param name="filename">(string) The file name.</param>
        /// <param name="reportFolder">(string) The report directory.</param>
        /// <param name="file">(ProjectFileHeader) File header.</param>
        /// <returns>True if success.</returns>
        public bool LoadProject(string directory, string filename, string reportFolder, ref ProjectFileHeader file)
        {
            ProjectFileUIConfigs[] uiConfigs;
            return LoadProject(directory, filename, reportFolder, ref file, out uiConfigs);
        }

        /// <summary>
        /// Loads a project file at a specific path and a specific filename and retrieve any UI configurations.
        /// </summary>
        /// <param name="directory">(string) Directory of the file to open.</param>
        /// <param name="filename">(string) The file name.</param>
        /// <param name="reportFolder">(string) The report directory.</param>
        /// <param name="file">(ProjectFileHeader) File header.</param>
        /// <param name="uiConfigs">(ProjectFileUIConfigs[]) StfDialog configurations.</param>
        /// <returns>True if success.</returns>
        public bool LoadProject(string directory, string filename, string reportFolder, ref ProjectFileHeader file, out ProjectFileUIConfigs[] uiConfigs)
        {
            // The caller's header is placed in the current project file before loading.
            m_ProjectMgr.PrjFile.Header = file;
            bool loaded = m_ProjectMgr.LoadProject(directory, filename, reportFolder, m_MaskMgr.MaskDirectory);

            if (loaded)
            {
                // On success the result tables are replaced by the loaded ones, so references
                // taken earlier point at stale tables.
                m_AttrResult = m_ProjectMgr.AttrResult;
                m_MaskResult = m_ProjectMgr.MaskResult;
                m_PassResult = m_ProjectMgr.PassResult;
                m_BarResult = m_ProjectMgr.BarResult;
                m_WaveResult = m_ProjectMgr.WaveResult;
                // Loaded settings only overwrite variables that already exist, so variables are
                // defined before a project is loaded.
                m_TableMgr.SetConfigSettings(m_ProjectMgr.PrjFile.Settings);

                file = m_ProjectMgr.PrjFile.Header;
                // UISettings must be non-null after a successful load, or this line throws.
                uiConfigs = m_ProjectMgr.PrjFile.UISettings.ToArray();
            }
            else
            {
                uiConfigs = null;
            }

            return loaded;
        }

        /// <summary>
        /// Gets the last loaded project directory.
        /// </summary>
        /// <returns>The last loaded project directory.</returns>
        public string GetLastLoadedProjectDirectory()
        {
            return m_ProjectMgr.LastLoadDirectory;
        }

        /// <summary>
        /// Gets the last loaded project name.
        /// </summary>
        /// <returns>The last loaded project name.</returns>
        public string GetLastLoadedProjectName()
        {
            return m_ProjectMgr.LastLoadProjectName;
        }
        #endregion

        #region Load/Save Settings
        /// <summary>
        /// Loads settings from the settings file.
        /// </summary>
        /// <param name="details">Default values for ProjectFileHeader information of the application to be loaded.</param>
        /// <param name="globalPref">Default values for global application preferences to be loaded.</param>
        public bool LoadAppSettings(ref ProjectFileHeader details, ref GlobalAppPreference[] globalPref)
        {
            bool loaded = m_ProjectMgr.LoadSettings();

            if (loaded)
            {
                details = m_ProjectMgr.SettingsFile.Header;
                globalPref = m_ProjectMgr.SettingsFile.GlobalPreference.ToArray();
                // The same rule applies to application settings: only configurable variables that
                // already exist are updated.
                m_TableMgr.SetConfigSettings(m_ProjectMgr.SettingsFile.Settings);
            }
            return loaded;
        }

        /// <summary>
        /// Saves settings to the settings file.
        /// </summary>
        /// <param name="details">The application details.</param>
        /// <param name="globalPref">Global application preferences.</param>
        public bool SaveAppSettings(ProjectFileHeader details, GlobalAppPreference[] globalPref)
        {
            m_ProjectMgr.SettingsFile.Header = details;
            // A null globalPref makes the List constructor throw before anything is saved.
            m_ProjectMgr.SettingsFile.GlobalPreference = new List<GlobalAppPreference>(globalPref);
            m_ProjectMgr.SettingsFile.Settings = m_TableMgr.GetConfigSettings();

            return m_ProjectMgr.SaveSettings();
        }
        #endregion

        #region Special Variables
        /// <summary>
        /// Sets the special variables.
        /// </summary>
        /// <param name="variables"></param>
        public void SetSpecialVariables(SpecialVarActions[] variables)
        {
            // Special variables are always stored as non-configurable, so they never reach the
            // saved settings.
            for (int i = 0; i < variables.Length; i++)
            {
                // Check for null TableType
                if (!string.IsNullOrEmpty(variables[i].TableType))
                {
                    // Table type matching ignores case here, unlike the exact "NUM" and "STR"
                    // checks for project settings.
                    if (variables[i].TableType.ToUpper() == "NUM")
                    {
                        // A default value that is not a number is wrapped in an STFException with
                        // the variable name, and earlier variables stay set.
                        try
                        {
                            m_TableMgr.SetNumeric(variables[i].VarName, double.Parse(variables[i].DefaultValue, CultureInfo.InvariantCulture), false);
                        }
                        catch (Exception)
                        {
                            throw new STFException("Error in SpecialVarActions " + variables[i].VarName + " default value.");
                        }
                    }
                    else if (variables[i].TableType.ToUpper() == "STR")
                    {
                        // A null default value is skipped without error by STRTable.SetValue.
                        m_TableMgr.SetString(variables[i].VarName, variables[i].DefaultValue, false);
                    }
                    else
                    {
                        throw new STFException("Error in SpecialVarActions " + variables[i].VarName + " table type.");
                    }
                }
                else
                {
                    throw new STFException("Error in SpecialVarActions " + variables[i].VarName + " table type.");
                }
            }
        }
        #endregion
    }
}
