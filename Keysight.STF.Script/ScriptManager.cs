using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using Keysight.STF.Type;
using System.Text.RegularExpressions;

namespace Keysight.STF.Script
{
    /// <summary>
    /// ScriptManager is the class that performs all actions of
    /// loading a test script 
    /// </summary>
    public class ScriptManager : IScript
    {
        private const string APP_DAT_FILENAME = "app.dat";
        private const string TESTGROUP_FILENAME = "testgroup.xml";
        private const string USERCONFIG_FILENAME = "userconfig.xml";
        private const string UICONFIG_FILENAME = "uiconfig.xml";
        private const string SPECIALVARS_FILENAME = "specialvars.xml";
        private const string TESTS_DIRECTORY = @"tests";
        private const string CUSTOM_LIB_DIRECTORY = @"libs";

        private Extracter m_Extract;        // Extracter to extract .xml files
        private AssemblyLoader m_AsmLoader; // AssemblyLoader to load .dll files
        private AppInfo m_Appinfo;          // AppInfo to store relative info
        private TestGroup m_TestGroups;     // TestGroup to store testgroup info

        private System.Type[] m_CustomStepType;    // Custom Step Types
        private bool m_IsBeta;              // True if app under betaversion
        private String m_WorkingDir;

        /// <summary>
        /// True if app under betaversion
        /// </summary>
        public bool IsBeta
        {
            get { return m_IsBeta; }
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="directory">App directory</param>
        public ScriptManager(String directory)
        {
            m_WorkingDir = directory;
            // Test data files live under "tests" and assemblies under "libs", both below the app
            // directory.
            m_Extract = new Extracter(directory + @"\" + TESTS_DIRECTORY);
            m_AsmLoader = new AssemblyLoader(Path.Combine(directory, CUSTOM_LIB_DIRECTORY));

            // app.dat is read first. Extracter returns null when the file is absent, and that is
            // turned into an error below.
            m_Appinfo = (AppInfo)m_Extract.GetObjectFromFile(true, APP_DAT_FILENAME, typeof(AppInfo));

            if (m_Appinfo == null)
            {
                throw new ScriptException("AppInfo is null");
            }

            m_IsBeta = m_Appinfo.BetaVersion;

            // Runs last so custom step types are loaded before any test file is deserialized with
            // them.
            InitializeManager();
        }
        /// <summary>
        /// Does mandatory initialization:
        ///    load assemblies and testgroups
        /// </summary>
        private void InitializeManager()
        {
            // Any assembly failure aborts construction with a ScriptException.
            m_AsmLoader.LoadAssemblies();
            // Captured once; later loads through m_AsmLoader do not update this array.
            m_CustomStepType = m_AsmLoader.CustomStepTypes;
            // This is null when testgroup.xml is absent, and GetTestGroup then returns that null.
            m_TestGroups = (TestGroup)m_Extract.GetObjectFromFile(true, TESTGROUP_FILENAME, typeof(TestGroup));
        }
        /// <summary>
        ///  Get Test objects from given Test Tags. This function parses
        ///  the string array for filenames and tags (i.e. MyFile#MyTag). 
        ///  It will then load the filename, and look for a test object matching
        ///  the given tag.
        /// </summary>
        /// <param name="tags">Tags in a string array. Format: filemame#tag</param>
        /// <returns>Tests in an array</returns>
        private Test[] GetTestObjects(string[] tags)
        {
            ArrayList tests = new ArrayList();
            Hashtable loadedFiles = new Hashtable();
            // The greedy first group splits at the last '#', so "a#b#c" gives file "a#b" and tag
            // "c". "file#" matches with an empty tag.
            Regex filenameTest = new Regex(@"^(.*)#(.*)$", RegexOptions.None);

            try
            {
                foreach (String tag in tags)
                {
                    Match match = filenameTest.Match(tag);

                    if (match.Success == false)
                    {
                        throw new ScriptException("Incorrect format of Test Tag: " + tag);
                    }
                    String filename = match.Groups[1].Value;

                    // Each file is decrypted and deserialized at most once per call, even when
                    // many tags point into it.
                    if (!loadedFiles.Contains(filename))
                    {
                        Test[] fileTests = (Test[])m_Extract.GetObjectFromFile(true, filename, typeof(Test[]), m_CustomStepType);
                        foreach (Test test in fileTests)
                        {
                            // A filename already stored in the file is kept; only missing ones are
                            // filled in.
                            if (test.Header.Filename == null)
                                test.Header.Filename = filename;
                        }
                        loadedFiles.Add(filename, fileTests);
                    }
                    // Only the test matching the tag is taken, once even when several groups list it.
                    foreach (Test test in (Test[])loadedFiles[filename])
                    {
                        // A tag with no matching test is skipped silently, unlike GetSingleTest,
                        // which throws.
                        if (test.Header.Tag == match.Groups[2].Value && !tests.Contains(test))
                            tests.Add(test);
                    }
                }
                // The order follows the tag list, then each file's own order.
                return (Test[])tests.ToArray(typeof(Test));
            }
            catch (Exception e)
            {
                // GetObjectFromFile wraps the real cause, so the inner message is usually the
                // informative one. Format errors thrown above are rewrapped here as well.
                String excepDetail = e.Message;
                if (e.InnerException != null)
                    excepDetail = e.InnerException.Message;

                throw new ScriptException("Unable to load test file!" + "\n"
                                         + "Error Detail : " + excepDetail, e);
            }   
        }
        
        /// <summary>
        /// Get Test Tags from given Testgroup objects. This funciton parses
        /// subgroup of Testgroup object and packs them into a string array
        /// and returns.
        /// </summary>
        /// <param name="group">Testgroup to traverse</param>
        /// <returns>Test tags in the given Testgroup</returns>
        private String[] GetTestTags(TestGroup group)
        {
            ArrayList testtags = new ArrayList();
            // Depth-first walk with an explicit stack. The Stack constructor pushes in order, so
            // the last subgroup is popped first: with SubGroups [A, B], the root's tags come
            // first, then B's subtree, then A's.
            Stack pendingGroups = new Stack(group.SubGroups);

            foreach (String tag in group.Tag)
            {
                testtags.Add(tag);
            }

            while (pendingGroups.Count != 0)
            {
                TestGroup subGroup = (TestGroup)pendingGroups.Pop();
                foreach (String tag in subGroup.Tag)
                {
                    testtags.Add(tag);
                }
                // Children are pushed in order, so the last child is visited next.
                foreach (TestGroup tg in subGroup.SubGroups)
                {
                    pendingGroups.Push(tg);
                }
            }
            // Duplicate tags are kept here; GetTestObjects drops repeated tests.
            return (String[])testtags.ToArray(typeof(String));
        }

        /// <summary>
        /// Change working directories for Extracter and AssemblyLoader
        /// </summary>
        /// <param name="directory">New working directory</param>
        private void ChangeWorkingDir(String directory)
        {
            // Only the paths change. Assemblies, custom types, AppInfo and test groups loaded in
            // the constructor are not reloaded.
            m_WorkingDir = directory;
            m_AsmLoader.Directory = Path.Combine(directory, CUSTOM_LIB_DIRECTORY);
            m_Extract.Path = directory + @"\" + TESTS_DIRECTORY;
        }

        /// <summary>
        /// Load a single test from a tag
        /// </summary>
        /// <param name="testTag">The tag to load from. Format: filemame#tag</param>
        /// <returns>A specific Test</returns>
        private Test GetSingleTest(String testTag)
        {
            Regex filenameTest = new Regex(@"^(.*)#(.*)$", RegexOptions.None);
            Match match = filenameTest.Match(testTag);

            if (match.Success)
            {
                String tag = match.Groups[2].Value;
                String filename = match.Groups[1].Value;
                // Reads the file on every call, with no cache shared with GetTestObjects.
                Test[] tests = (Test[])m_Extract.GetObjectFromFile(true, filename, typeof(Test[]), m_CustomStepType);
                Test foundTest = null;

                foreach (Test test in tests)
                {
                    // The first test carrying the tag wins.
                    if (test.Header.Tag == tag)
                    {
                        if (test.Header.Filename == null)
                            test.Header.Filename = filename;
                        foundTest = test;
                        break;
                    }
                }
                if (foundTest != null)
                {
                    return foundTest;
                }
                else
                {
                    throw new ScriptException("No " + tag + " test found in " + filename);
                }
            }
            else
            {
                throw new ScriptException("Incorrect format of Test Tag: " + testTag);
            }
        }
                
        #region IScript Members

        public void SetAppDirectory(String directory)
        {
            ChangeWorkingDir(directory);
        }

        public AppInfo GetAppInfo()
        {
            return m_Appinfo;
        }

        public Test[] GetTests()
        {
            return GetTestObjects(GetTestTags(m_TestGroups));
        }

        public TestGroup GetTestGroup()
        {
            return m_TestGroups;
        }

        public UserConfigs GetUserConfigs()
        {
            // Custom types are passed so that ConfigsAddin subclasses in user configs can be
            // deserialized; the UI config and special vars files are read without them. Each
            // getter rereads its file and returns null when the file is absent.
            return (UserConfigs)m_Extract.GetObjectFromFile(true, USERCONFIG_FILENAME, typeof(UserConfigs), m_CustomStepType);
        }

        public UIConfigs GetUIConfigs()
        {
            return (UIConfigs)m_Extract.GetObjectFromFile(true, UICONFIG_FILENAME, typeof(UIConfigs));
        }

        public SpecialVarActions[] GetSpecialVars()
        {
            return (SpecialVarActions[])m_Extract.GetObjectFromFile(true, SPECIALVARS_FILENAME, typeof(SpecialVarActions[]));
        }

        public Test GetSpecificTest(String testTag)
        {
            return GetSingleTest(testTag);
        }
        #endregion
    }
}
