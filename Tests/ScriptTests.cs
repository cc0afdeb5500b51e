/*
 * Each test writes encrypted script files into a fresh temporary root: app info, a test group
 * tree, the tests, user configs and special variables. It also copies the standard step library
 * into libs, then loads everything through ScriptManager. The checks cover tests listed in group
 * order without duplicates, tests outside every group still found by "file#tag", and steps typed
 * through xsi:type from the library. A missing file or library, or an unknown tag, raises
 * ScriptException. Extracter wraps a file it cannot decrypt in ScriptException and does not hold
 * that file open.
 */
using System;
using System.IO;
using System.Linq;
using Keysight.STF.Script;
using Keysight.STF.Type;
using Xunit;

namespace Tests
{
    public class ScriptTests : IDisposable
    {
        /// <summary>
        /// The xsi namespace is declared on each root that uses xsi:type, so Step and
        /// ConfigsControl elements deserialize into their derived types.
        /// </summary>
        private const string XSI = "xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\"";
        private readonly string m_Root = Path.Combine(Path.GetTempPath(), "stf-script-" + Guid.NewGuid().ToString("N"));

        public ScriptTests()
        {
            Directory.CreateDirectory(Path.Combine(m_Root, "tests"));
            Directory.CreateDirectory(Path.Combine(m_Root, "libs"));
        }

        public void Dispose()
        {
            Directory.Delete(m_Root, true);
        }

        /// <summary>
        /// Script files go through ScriptFiles.WriteEncrypted because the readers decrypt them;
        /// plain XML makes Extracter throw, as the last test shows.
        /// </summary>
        private void Write(string name, string xml)
        {
            ScriptFiles.WriteEncrypted(Path.Combine(m_Root, "tests", name), xml);
        }

        private void WriteApp()
        {
            Write("app.dat", "<AppInfo><Name>PowerApp</Name><AppVersion>1.2.0.0</AppVersion></AppInfo>");
            // T1 sits at the top level and again in Sub after T2. GetTests yields First, then
            // Second, so each test appears once, in the order it is first met.
            Write("testgroup.xml", "<TestGroup><Name>All</Name><Tests><Tag>tests.xml#T1</Tag></Tests>"
                + "<SubGroups><TestGroup><Name>Sub</Name><Tests><Tag>tests.xml#T2</Tag><Tag>tests.xml#T1</Tag></Tests><SubGroups/></TestGroup></SubGroups></TestGroup>");
            // T3 is defined in tests.xml but belongs to no group, so GetTests omits it while
            // GetSpecificTest still finds it.
            Write("tests.xml", "<ArrayOfTest " + XSI + ">"
                + "<Test><Header><Tag>T1</Tag><Name>First</Name></Header><InitSteps><OfflineSteps/></InitSteps>"
                + "<AnalyzeSteps><Step xsi:type=\"ComputeStep\" action=\"%NUM:x%=1\"/></AnalyzeSteps><ReportSteps/></Test>"
                + "<Test><Header><Tag>T2</Tag><Name>Second</Name></Header><AnalyzeSteps/><ReportSteps/></Test>"
                + "<Test><Header><Tag>T3</Tag><Name>Outside the groups</Name></Header><AnalyzeSteps/><ReportSteps/></Test></ArrayOfTest>");
            Write("userconfig.xml", "<UserConfigs " + XSI + "><Configs><ConfigsControl xsi:type=\"NumericConfigsControl\"><Name>Vin</Name><Default>230</Default></ConfigsControl></Configs></UserConfigs>");
            Write("specialvars.xml", "<ArrayOfSpecialVarActions><SpecialVarActions><VarName>Count</VarName><DefaultValue>1</DefaultValue><TableType>NUM</TableType></SpecialVarActions></ArrayOfSpecialVarActions>");
            // The step library comes from the test output's libs folder; with libs removed, the
            // ScriptManager constructor throws.
            File.Copy(Path.Combine(AppContext.BaseDirectory, "libs", "StdStepsLibrary.dll"), Path.Combine(m_Root, "libs", "StdStepsLibrary.dll"));
        }

        [Fact]
        public void ScriptManagerReadsTheEncryptedScriptAndTheStepLibraries()
        {
            WriteApp();

            ScriptManager script = new ScriptManager(m_Root);

            Assert.Equal("PowerApp", script.GetAppInfo().Name);
            Assert.False(script.IsBeta);
            Assert.Equal(new[] { "First", "Second" }, script.GetTests().Select(t => t.Header.Name));
            Assert.Equal("Outside the groups", script.GetSpecificTest("tests.xml#T3").Header.Name);
            Test first = script.GetSpecificTest("tests.xml#T1");
            // Filename is not written in the XML header; it is filled with the file the test was
            // read from, the part before '#' in the tag.
            Assert.Equal("tests.xml", first.Header.Filename);
            Step step = Assert.Single(first.AnalyzeSteps);
            // The runtime type name shows that the step was built from the library's ComputeStep
            // class named by xsi:type.
            Assert.Equal("ComputeStep", step.GetType().Name);
            Assert.Equal("%NUM:x%=1", step.Action);
            Assert.Equal("Vin", Assert.Single(script.GetUserConfigs().Configs).Name);
            Assert.Equal("Count", Assert.Single(script.GetSpecialVars()).VarName);
            // No UI config file was written, and GetUIConfigs gives null for it rather than
            // throwing.
            Assert.Null(script.GetUIConfigs());
        }

        [Fact]
        public void ScriptManagerRefusesAnAppWithoutItsFilesOrLibraries()
        {
            // The first construction runs against an empty tests folder. The second has every
            // script file but no libs folder, and both must fail.
            Assert.Throws<ScriptException>(() => new ScriptManager(m_Root));

            WriteApp();
            Directory.Delete(Path.Combine(m_Root, "libs"), true);
            Assert.Throws<ScriptException>(() => new ScriptManager(m_Root));
        }

        [Fact]
        public void UnknownTestTagIsAScriptError()
        {
            WriteApp();
            ScriptManager script = new ScriptManager(m_Root);

            Assert.Throws<ScriptException>(() => script.GetSpecificTest("tests.xml#T9"));
            // A bare tag without its "tests.xml#" prefix is not found, even though T1 exists.
            Assert.Throws<ScriptException>(() => script.GetSpecificTest("T1"));
        }

        [Fact]
        public void ExtracterWrapsAFileItCannotReadInAScriptException()
        {
            // Plain, unencrypted XML that cannot be decrypted gives the failure case for the first
            // read.
            File.WriteAllText(Path.Combine(m_Root, "tests", "app.dat"), "<AppInfo/>");
            Extracter extracter = new Extracter(Path.Combine(m_Root, "tests"));

            Assert.Throws<ScriptException>(() => extracter.GetObjectFromFile(true, "app.dat", typeof(AppInfo)));
            // the file is not held open, so it can be replaced and read
            Write("app.dat", "<AppInfo><Name>PowerApp</Name></AppInfo>");
            // The same Extracter instance reads the replaced file correctly, so the failed read
            // leaves nothing behind that breaks later reads.
            Assert.Equal("PowerApp", ((AppInfo)extracter.GetObjectFromFile(true, "app.dat", typeof(AppInfo))).Name);
        }
    }
}
