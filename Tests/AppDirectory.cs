using System;
using System.IO;

namespace Tests
{
    /// <summary>
    /// Test helper: an app directory in the temp folder laid out as MainCore reads it: tests/ with
    /// the encrypted script files, libs/ with the standard step library, an empty License/, and
    /// report/ with the report template.
    /// </summary>
    public sealed class AppDirectory : IDisposable
    {
        public const string XSI = "xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\"";
        public readonly string Root = Path.Combine(Path.GetTempPath(), "stf-app-" + Guid.NewGuid().ToString("N"));

        /// <param name="tests">The Test elements of tests.xml; the test group lists "tests.xml#T1" to "#T4".</param>
        public AppDirectory(string tests)
        {
            foreach (string folder in new[] { "tests", "libs", "License", "report" })
            {
                Directory.CreateDirectory(Path.Combine(Root, folder));
            }
            File.Copy(Path.Combine(AppContext.BaseDirectory, "libs", "StdStepsLibrary.dll"), Path.Combine(Root, "libs", "StdStepsLibrary.dll"));
            File.Copy(Path.Combine(AppContext.BaseDirectory, "app", "report", "report.xslt"), Path.Combine(Root, "report", "report.xslt"));
            Write("app.dat", "<AppInfo><Name>PowerApp</Name><AppVersion>1.2.0.0</AppVersion><DefaultDeviceName>DUT</DefaultDeviceName>"
                + "<InfiniiumRequiredOptions>PWR</InfiniiumRequiredOptions><InfiniiumRequiredFeatureString>PWR</InfiniiumRequiredFeatureString><ToolItems/></AppInfo>");
            Write("testgroup.xml", "<TestGroup><Name>All</Name><Tests><Tag>tests.xml#T1</Tag><Tag>tests.xml#T2</Tag>"
                + "<Tag>tests.xml#T3</Tag><Tag>tests.xml#T4</Tag></Tests><SubGroups/></TestGroup>");
            Write("userconfig.xml", "<UserConfigs " + XSI + "><Configs><ConfigsControl xsi:type=\"NumericConfigsControl\"><Name>Rload</Name><Default>50</Default></ConfigsControl></Configs></UserConfigs>");
            Write("uiconfig.xml", "<UIConfigs><Configs/></UIConfigs>");
            Write("tests.xml", "<ArrayOfTest " + XSI + ">" + tests + "</ArrayOfTest>");
        }

        public void Write(string name, string xml)
        {
            ScriptFiles.WriteEncrypted(Path.Combine(Root, "tests", name), xml);
        }

        public void Dispose()
        {
            Directory.Delete(Root, true);
        }
    }
}
