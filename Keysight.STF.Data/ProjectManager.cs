using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Security;
using System.Security.Permissions;
using System.Xml.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.Reflection;
using Keysight.STF.Type;
using System.IO;

namespace Keysight.STF.Data
{
    /// <summary>
    /// Manager to manage test harness project path and project level settings
    /// </summary>
    public class ProjectManager
    {
        /// <summary>
        /// Struct to store all the tables for each test in the project
        /// </summary>
        [Serializable]
        private class Tables
        {
            /// <summary>
            /// Pass/fail test result table in test project
            /// </summary>
            public PassFailResultTable PassResult;
            /// <summary>
            /// Attribute test result lable in test project
            /// </summary>
            public AttributeResultTable AttrResult;
            /// <summary>
            /// Waveform test result table in test project
            /// </summary>
            public WaveformResultTable WaveResult;
            /// <summary>
            /// Mask test result table in test project
            /// </summary>
            public MaskTestResultTable MaskResult;
            /// <summary>
            /// Bargraph test result table in test project
            /// </summary>
            public BarGraphResultTable BarResult;
            /// <summary>
            /// constructor
            /// </summary>
            public Tables() { }
        }

        /// <summary>
        /// Binder that lets a results file bind only the types the tables store
        /// </summary>
        private sealed class TablesBinder : SerializationBinder
        {
            /// <summary>
            /// Every type reachable from Tables must be listed here, or reading results.dat fails
            /// with SerializationException. Nested entry types are looked up by name. If one is
            /// renamed, GetNestedType returns null, that slot matches nothing, and files holding
            /// that type stop loading.
            /// </summary>
            private static readonly System.Type[] s_Types = { typeof(Tables), typeof(Hashtable),
                typeof(PassFailResultTable), typeof(AttributeResultTable), typeof(WaveformResultTable), typeof(MaskTestResultTable), typeof(BarGraphResultTable),
                typeof(PassFailResultTable).GetNestedType("TestPassFailResult", BindingFlags.NonPublic),
                typeof(AttributeResultTable).GetNestedType("TestAttributeResult", BindingFlags.NonPublic),
                typeof(WaveformResultTable).GetNestedType("TestWaveformResult", BindingFlags.NonPublic),
                typeof(MaskTestResultTable).GetNestedType("TestMaskResultStruct", BindingFlags.NonPublic),
                typeof(BarGraphResultTable).GetNestedType("TestBarGraphResult", BindingFlags.NonPublic),
                typeof(List<PassFailResult>), typeof(List<AttributeResult>), typeof(List<WaveformResult>),
                typeof(PassFailResult), typeof(AttributeResult), typeof(WaveformResult), typeof(MaskTestResult), typeof(BarGraphResult),
                typeof(PassFailResult.PassFailState), typeof(AttributeResult.AttributeResultTable), typeof(WaveformTypeColor) };

            public override System.Type BindToType(string assemblyName, string typeName)
            {
                // The type is resolved from its assembly-qualified name. A name that does not
                // resolve is refused the same way as an unlisted type.
                System.Type type = System.Type.GetType(typeName + ", " + assemblyName);
                if (type == null || Array.IndexOf(s_Types, type) < 0)
                    throw new SerializationException("A results file cannot hold " + typeName);
                return type;
            }
        }

        /// <summary>
        /// project extension 
        /// </summary>
        private const string PROJECT_FILE_EXTENSION = ".prj";
        /// <summary>
        /// Table file name
        /// </summary>
        private const string TABLE_FILENAME = "results.dat";
        /// <summary>
        /// data manager settings
        /// </summary>
        private const string SETTINGS_FILENAME = "settings.ini";

        /// <summary>
        /// last load directory
        /// </summary>
        private string m_LastLoadDirectory;
        /// <summary>
        /// last load project name
        /// </summary>
        private string m_LastLoadProjectName;

        /// <summary>
        /// Combination of tables
        /// </summary>
        private Tables m_VariableResult;
        /// <summary>
        /// CheckFileValidity compares a loaded project against the AppName in this file's header.
        /// </summary>
        private ProjectFile m_ProjectFile;
        private PersistentSettingsFile m_SettingsFile;

        #region Public properties

        public string LastLoadDirectory
        {
            get { return m_LastLoadDirectory; }
        }

        public string LastLoadProjectName
        {
            get { return m_LastLoadProjectName; }
        }

        public ProjectFile PrjFile
        {
            get { return m_ProjectFile; }
            set { m_ProjectFile = value; }
        }

        public PersistentSettingsFile SettingsFile
        {
            get { return m_SettingsFile; }
            set { m_SettingsFile = value; }
        }

        /// <summary>
        /// These properties pass through to the current Tables object. LoadProject replaces that
        /// object, so a table reference taken before a load keeps pointing at the old table.
        /// </summary>
        public PassFailResultTable PassResult
        {
            get { return m_VariableResult.PassResult; }
            set { m_VariableResult.PassResult = value; }
        }

        public AttributeResultTable AttrResult
        {
            get { return m_VariableResult.AttrResult; }
            set { m_VariableResult.AttrResult = value; } 
        }

        public WaveformResultTable WaveResult
        {
            get { return m_VariableResult.WaveResult; }
            set { m_VariableResult.WaveResult = value; }
        }

        public MaskTestResultTable MaskResult
        {
            get { return m_VariableResult.MaskResult; }
            set { m_VariableResult.MaskResult = value; }
        }

        public BarGraphResultTable BarResult
        {
            get { return m_VariableResult.BarResult; }
            set { m_VariableResult.BarResult = value; }
        }

        #endregion

        #region Constructor

        /// <summary>
        /// Constructor
        /// </summary>
        public ProjectManager()
        {
            // All five tables start as null, and the properties return null until a table is set
            // or a project is loaded.
            m_VariableResult = new Tables();

            m_ProjectFile = new ProjectFile();
            m_SettingsFile = new PersistentSettingsFile();
        }
        #endregion

        #region Public method
        /// <summary>
        /// To save settings file for test harness
        /// </summary>
        /// <returns>
        /// True if save successfully
        /// </returns>
        public bool SaveSettings()
        {
            // The settings file lives beside the executing assembly, so that folder must be
            // writable.
            string directory = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
            bool success = false;
            FileStream fs = null;
            try
            {
                // FileMode.Create empties an existing file first, so a failed serialize can leave
                // it incomplete.
                fs = new FileStream(directory + @"\" + SETTINGS_FILENAME, FileMode.Create, FileAccess.Write);
                XmlSerializer xsDoc = new XmlSerializer(typeof(PersistentSettingsFile));
                xsDoc.Serialize(fs, m_SettingsFile);
                success = true;


            }
            catch
            {
                // Every exception is swallowed; callers only see false.
                success = false;
            }
            finally
            {
                if (fs != null)
                    fs.Close();
            }
            return success;
        }

        /// <summary>
        /// Load settings file for test harness
        /// </summary>
        /// <returns>
        /// True if load successfully
        /// </returns>
        public bool LoadSettings()
        {
            bool success = false;
            string directory = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
            FileStream fs = null;
            try
            {

                // A missing or unreadable file returns false and keeps the current settings.
                fs = new FileStream(directory + @"\" + SETTINGS_FILENAME, FileMode.Open, FileAccess.Read);
                XmlSerializer xsDoc = new XmlSerializer(typeof(PersistentSettingsFile));
                PersistentSettingsFile file = (PersistentSettingsFile)xsDoc.Deserialize(fs);
                if (file != null)
                {
                    m_SettingsFile = file;
                    success = true;
                }
            }
            catch
            {
                success = false;
            }
            finally
            {
                if (fs != null)
                    fs.Close();
            }

            return success;
        }

        /// <summary>
        /// To save a project file
        /// </summary>
        /// <param name="saveDirectory">
        /// Path of save directory
        /// </param>
        /// <param name="projectName">
        /// Name of project
        /// </param>
        /// <returns>
        /// True if save successfully
        /// </returns>
        public bool SaveProject(string saveDirectory, string projectName)
        {
            return SaveProject(saveDirectory, projectName, null);
        }

        /// <summary>
        /// To save a project file
        /// </summary>
        /// <param name="saveDirectory">
        /// Path of save directory
        /// </param>
        /// <param name="projectName">
        /// Name of project
        /// </param>
        /// <param name="reportDirectory">
        /// Directory of report file
        /// </param>
        /// <returns>
        /// True if save successfully
        /// </returns>
        public bool SaveProject(string saveDirectory, string projectName, string reportDirectory)
        {
            return SaveProject(saveDirectory,projectName, reportDirectory, null);
        }

        /// <summary>
        /// To save a project file
        /// </summary>
        /// <param name="saveDirectory">
        /// Path of save directory
        /// </param>
        /// <param name="projectName">
        /// Name of project
        /// </param>
        /// <param name="reportDirectory">
        /// Directory of report file
        /// </param>
        /// <param name="maskDirectory">
        /// Dictory of mask file
        /// </param>
        /// <returns>
        /// True if save successfully
        /// </returns>
        public bool SaveProject(string saveDirectory, string projectName, string reportDirectory, string maskDirectory)
        {
            bool success = false;
            // The project is a folder named after the project inside saveDirectory. It holds
            // "<projectName>.prj", results.dat and optional report and mask subfolders.
            String projectPath = saveDirectory + "\\" + projectName;
            String oldPath = null;
            FileIOPermission permission = new FileIOPermission(FileIOPermissionAccess.AllAccess, projectPath);
            try
            {
                if (Directory.Exists(projectPath))
                {
                    // An existing project is renamed to "<name>.old" as a backup that the catch
                    // block restores. If a "<name>.old" folder already exists, the move throws
                    // before anything changes.
                    Directory.Move(projectPath, projectPath + ".old");
                    oldPath = projectPath + ".old";
                }
                Directory.CreateDirectory(projectPath);

                string projFileName = projectName + PROJECT_FILE_EXTENSION;
                // The folder was just created, so CreateNew meets no earlier file.
                FileStream fs = new FileStream(projectPath + "\\" + projFileName, FileMode.CreateNew, FileAccess.Write);
                try
                {
                    XmlSerializer xsDoc = new XmlSerializer(typeof(ProjectFile));
                    xsDoc.Serialize(fs, m_ProjectFile);
                }
                finally
                {
                    fs.Close();
                }

                try
                {
                    fs = new FileStream(projectPath + "\\" + TABLE_FILENAME, FileMode.CreateNew, FileAccess.Write);
                    BinaryFormatter bfx = new BinaryFormatter();
                    // Results are written without a binder; only reading restricts the types.
                    bfx.Serialize(fs, m_VariableResult);

                }
                finally
                {
                    fs.Close();
                }
                // These are set before the report and mask copies, so they already name this
                // project even if a later copy fails and false is returned.
                m_LastLoadDirectory = saveDirectory;
                m_LastLoadProjectName = projectName;

                if (!String.IsNullOrEmpty(reportDirectory))
                {
                    // The subfolder takes the last part of reportDirectory without its extension:
                    // "C:\out\Report.v2" becomes "Report". Only top-level files are copied, and a
                    // missing reportDirectory throws.
                    string reportDir = projectPath + "\\" + Path.GetFileNameWithoutExtension(reportDirectory);
                    Directory.CreateDirectory(reportDir);
                    foreach (string file in Directory.GetFiles(reportDirectory))
                    {
                        File.Copy(file, reportDir + "\\" + Path.GetFileName(file));
                    }
                }

                if (!String.IsNullOrEmpty(maskDirectory))
                {
                    string maskDir = projectPath + "\\" + Path.GetFileNameWithoutExtension(maskDirectory);
                    Directory.CreateDirectory(maskDir);

                    // A missing mask folder leaves an empty subfolder rather than failing the
                    // save.
                    if (Directory.Exists(maskDirectory))
                    {
                        foreach (string file in Directory.GetFiles(maskDirectory))
                        {
                            File.Copy(file, maskDir + "\\" + Path.GetFileName(file));
                        }
                    }
                }
                // Success is set before the backup is removed, so a failure while deleting it
                // skips the rollback. The new project stays, but false is returned.
                success = true;
                if (oldPath != null)
                {
                    string[] files = Directory.GetFiles(oldPath, "*.*",SearchOption.AllDirectories);
                    foreach (string file in files)
                    {
                        // Clearing the attributes lets read-only files be deleted.
                        File.SetAttributes(file, FileAttributes.Normal);
                        File.Delete(file);
                    }
                    Directory.Delete(oldPath, true);
                }
            }
            catch
            {
                // The rollback deletes the partly written folder and moves the backup back.
                // Without a backup nothing is undone. An exception here leaves the catch block and
                // reaches the caller.
                if (!success && oldPath != null)
                {
                    if (Directory.Exists(projectPath))
                        Directory.Delete(projectPath, true);
                    Directory.Move(oldPath, projectPath);
                }
                success = false;
            }
            return success;
        }
        #endregion

        #region Private method

        /// <summary>
        /// To load a project file
        /// </summary>
        /// <param name="loadDirectory">
        /// Path of load directory
        /// </param>
        /// <param name="filename">
        /// Name of project
        /// </param>
        /// <returns>
        /// True if load successfully
        /// </returns>
        public bool LoadProject(string loadDirectory, string filename)
        {
            return LoadProject(loadDirectory, filename, null);
        }

        /// <summary>
        /// To load a project file
        /// </summary>
        /// <param name="loadDirectory">
        /// Path of load directory
        /// </param>
        /// <param name="filename">
        /// Name of project
        /// </param>
        /// <param name="reportDirectory">
        /// Directory of report file to be loaded
        /// </param>
        /// <returns>
        /// True if load successfully
        /// </returns>
        public bool LoadProject(string loadDirectory, string filename, string reportDirectory)
        {
            return LoadProject(loadDirectory, filename, reportDirectory,null);
        }

        /// <summary>
        /// To load a project file
        /// </summary>
        /// <param name="loadDirectory">
        /// Path of load directory
        /// </param>
        /// <param name="filename">
        /// Name of project
        /// </param>
        /// <param name="reportDirectory">
        /// Directory of report file to be loaded
        /// </param>
        /// <param name="maskDirectory">
        ///  Directary of mask file to be loaded
        /// </param>
        /// <returns>
        /// True if load successfully
        /// </returns>
        /// <exception cref="IOException">Cannot open project file</exception>
        public bool LoadProject(string loadDirectory, string filename, string reportDirectory, string maskDirectory)
        {
            bool success = false;
            // loadDirectory is the project folder itself, one level below the saveDirectory that
            // SaveProject takes. A missing file throws here instead of returning false.
            FileStream fs = new FileStream(loadDirectory + "\\" + filename + PROJECT_FILE_EXTENSION, FileMode.Open, FileAccess.Read);
            XmlSerializer xsDoc = new XmlSerializer(typeof(ProjectFile));
            ProjectFile file;
            try
            {
                file = (ProjectFile)xsDoc.Deserialize(fs);
            }
            finally
            {
                fs.Close();
            }
            // A project from a different application returns false before any state changes.
            if (CheckFileValidity(file.Header))
            {
                try
                {
                    fs = new FileStream(loadDirectory + "\\" + TABLE_FILENAME, FileMode.Open, FileAccess.Read);
                    BinaryFormatter bfx = new BinaryFormatter();
                    // The binder limits which types results.dat may create.
                    bfx.Binder = new TablesBinder();
                    Tables tables = (Tables)bfx.Deserialize(fs);
                    // A root object that is not Tables makes the cast throw; a null root keeps the
                    // current tables.
                    if (tables != null)
                    {
                        m_VariableResult = tables;
                    }
                }
                finally
                {
                    fs.Close();
                }
                // This is set only after results.dat has loaded, so an exception there leaves both
                // the project file and the tables unchanged.
                m_ProjectFile = file;
                DirectoryInfo parentDir = Directory.GetParent(loadDirectory);
                // The parent folder and the name match the arguments SaveProject takes, so saving
                // with them writes back to the same folder.
                m_LastLoadDirectory = parentDir.FullName;
                m_LastLoadProjectName = filename; 

                if (!String.IsNullOrEmpty(reportDirectory))
                {
                    // The saved copy uses the same folder name that SaveProject gave it.
                    // reportDirectory is deleted and rebuilt only when that copy exists, so its
                    // old files are replaced, not merged.
                    string reportDir = loadDirectory + "\\" + Path.GetFileNameWithoutExtension(reportDirectory);
                    if (Directory.Exists(reportDir))
                    {
                        if (Directory.Exists(reportDirectory))
                        {
                            Directory.Delete(reportDirectory, true);
                        }
                        Directory.CreateDirectory(reportDirectory);
                        foreach (string curFile in Directory.GetFiles(reportDir))
                        {
                            File.Copy(curFile, reportDirectory + "\\" + Path.GetFileName(curFile), true);
                        }
                    }
                }

                if (!String.IsNullOrEmpty(maskDirectory))
                {
                    string maskDir = loadDirectory + "\\" + Path.GetFileNameWithoutExtension(maskDirectory);
                    if (Directory.Exists(maskDir))
                    {
                        if (Directory.Exists(maskDirectory))
                        {
                            foreach (string curFile in Directory.GetFiles(maskDirectory))
                            {
                                // Top-level files are made writable so the recursive delete can
                                // remove them.
                                File.SetAttributes(curFile, FileAttributes.Normal);
                                File.Delete(curFile);
                            }
                            Directory.Delete(maskDirectory, true);
                        }
                        Directory.CreateDirectory(maskDirectory);
                        foreach (string curFile in Directory.GetFiles(maskDir))
                        {
                            File.Copy(curFile, maskDirectory + "\\" + Path.GetFileName(curFile), true);
                        }
                    }
                }
                success = true;
            }
            else
            {
                success = false;
            }
            return success;
        }

        /// <summary>
        /// Check the file is valid
        /// </summary>
        /// <param name="header">
        /// The project file header
        /// </param>
        /// <returns>
        /// true if the file is valid
        /// </returns>
        private bool CheckFileValidity(ProjectFileHeader header)
        {
            // A header is valid only when its AppName equals the current project file's, compared
            // case-sensitively.
            if (header != null)
            {
                if (header.AppName == m_ProjectFile.Header.AppName)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            else
            {
                return false;
            }
        }
        #endregion
    }
}
