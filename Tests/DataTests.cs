/*
 * Tests of DataManager covering typed variable tables, text assignment and substitution, the
 * result cache, project and app-settings round trips, special variable defaults and the mask
 * folder cleanup. xUnit builds a new instance for every test, so each test gets its own
 * DataManager and its own temp folder, which Dispose deletes with everything saved into it. Saving
 * and loading are checked through a second DataManager, so a value only passes if it came back
 * from disk and not from memory.
 */
using System;
using System.Collections;
using System.IO;
using System.Reflection;
using System.Runtime.Serialization;
using Keysight.STF.Data;
using Keysight.STF.Type;
using Xunit;

namespace Tests
{
    public class DataTests : IDisposable
    {
        /// <summary>
        /// The "N" format gives the Guid as 32 hex digits without hyphens, so tests running in
        /// parallel never share a folder.
        /// </summary>
        private readonly string m_Dir = Path.Combine(Path.GetTempPath(), "stf-data-" + Guid.NewGuid().ToString("N"));
        private readonly DataManager m_Data = new DataManager("unused");

        public DataTests()
        {
            Directory.CreateDirectory(m_Dir);
        }

        public void Dispose()
        {
            Directory.Delete(m_Dir, true);
        }

        /// <summary>
        /// Only AppName is set; the tests below show that a load succeeds only when this name
        /// matches the name the project was saved with.
        /// </summary>
        private static ProjectFileHeader Header(string appName)
        {
            ProjectFileHeader header = new ProjectFileHeader();
            header.AppName = appName;
            return header;
        }

        [Fact]
        public void VariablesAreStoredByTypeAndListedInTheirTables()
        {
            m_Data.SetVar("Vin", 230.0, true);
            m_Data.SetVar("Mode", "AC", false);
            m_Data.SetWavVar("Wave", new double[] { 1, 0, 2, 1 });

            Assert.Equal(230.0, m_Data.GetNumVar("Vin"));
            Assert.Equal("AC", m_Data.GetStrVar("Mode"));
            Assert.Equal(new double[] { 1, 0, 2, 1 }, m_Data.GetWavVar("Wave"));
            Assert.True(m_Data.GetNumTable().ContainsKey("Vin"));
            Assert.True(m_Data.GetStrTable().ContainsKey("Mode"));
            Assert.True(m_Data.GetWavTable().ContainsKey("Wave"));
        }

        [Fact]
        public void AssignmentAndSubstitutionUseTheVariableTables()
        {
            // Spaces around the equals sign are accepted, as the second assignment shows with
            // none.
            m_Data.SetAssignmentVar("%NUM:x% = 1.5");
            m_Data.SetAssignmentVar("%STR:name%=Vout");

            Assert.Equal(1.5, m_Data.GetNumVar("x"));
            Assert.Equal("x=1.5 of Vout", m_Data.SubsituteString("x=%NUM:x% of %STR:name%"));
            // streq is evaluated after substitution: "Vout" against "Vout " still counts as equal
            // and gives 1.0, while a against b gives 0.0; each result is wrapped in parentheses.
            Assert.Equal("(1.0)+(0.0)", m_Data.SubsituteString("streq(%STR:name%,Vout )+streq(a,b)"));
            // Waveform variables can't be substituted into text or assigned from text; both paths
            // throw DataException.
            Assert.Throws<DataException>(() => m_Data.SubsituteString("%WAV:x%"));
            Assert.Throws<DataException>(() => m_Data.SetAssignmentVar("%WAV:x%=1"));
        }

        [Fact]
        public void CachedResultsReachTheTestOnlyWhenFlushed()
        {
            // Cached results stay apart from the test's results until FlushResultsCache, so before
            // the flush the getter may return null, hence the ?? fallback to an empty array.
            m_Data.AddCacheAttributeResult("t.xml#A", new AttributeResult("Vrms", AttributeResult.AttributeResultTable.Primary, "1 V"));
            m_Data.AddCachePassFailResult("t.xml#A", new PassFailResult("< 2 V", "1 V", 50, PassFailResult.PassFailState.Pass));

            Assert.Empty(m_Data.GetAttributeResult("t.xml#A") ?? new AttributeResult[0]);
            m_Data.FlushResultsCache();

            Assert.Equal("Vrms", Assert.Single(m_Data.GetAttributeResult("t.xml#A")).Name);
            Assert.Single(m_Data.GetPassFailResult("t.xml#A"));
            // A second flush with an empty cache neither duplicates nor clears what the first
            // flush moved in.
            m_Data.FlushResultsCache();
            Assert.Single(m_Data.GetAttributeResult("t.xml#A"));
        }

        [Fact]
        public void ProjectSavesAndLoadsSettingsResultsAndReport()
        {
            string report = Path.Combine(m_Dir, "htmlreport");
            Directory.CreateDirectory(report);
            File.WriteAllText(Path.Combine(report, "report.html"), "<html/>");
            m_Data.SetNumVar("Vin", 230.5, true);
            m_Data.AddAttributeResult("t.xml#A", new AttributeResult("Vrms", AttributeResult.AttributeResultTable.Primary, "1 V"));
            m_Data.AddWaveformResult("t.xml#A", new WaveformResult("Wave", "wave.png"));
            m_Data.AddMaskTestResult("t.xml#A", new MaskTestResult(new double[] { 1, 1 }, new double[0], new double[] { 0, 0, 2, 2 }, 0, 2, 0, 2, "V", "A", 0, "Linear"));
            m_Data.AddPassFailResult("t.xml#A", new PassFailResult("< 2 V", "1 V", 50, PassFailResult.PassFailState.Pass));
            m_Data.AddBarGraphResult("t.xml#A", new BarGraphResult("Bars", new double[] { 2 }, new double[] { 1 }));

            // saved on a PC with comma decimals, loaded on one with dots
            CommaPC.Run(() => Assert.True(m_Data.SaveProject(m_Dir, "P1", report, Header("PowerApp"))));
            // SaveProject makes a folder named after the project under the given directory,
            // holding the .prj file, results.dat and a copy of the report folder.
            string project = Path.Combine(m_Dir, "P1");
            Assert.True(File.Exists(Path.Combine(project, "P1.prj")));
            Assert.True(File.Exists(Path.Combine(project, "results.dat")));
            Assert.True(File.Exists(Path.Combine(project, "htmlreport", "report.html")));
            // a save over it that fails (its report folder is gone) keeps the project saved before
            m_Data.SetNumVar("Vin", 100, true);
            // Vin is changed first so that the load below, returning 230.5, proves the failed save
            // left the earlier files untouched.
            Assert.False(m_Data.SaveProject(m_Dir, "P1", Path.Combine(m_Dir, "gone"), Header("PowerApp")));

            DataManager other = new DataManager("unused");
            // Presetting Vin to 100 shows that loading overwrites existing variables and doesn't
            // just fill in missing ones.
            other.SetNumVar("Vin", 100, true);
            ProjectFileHeader header = Header("PowerApp");
            Assert.True(other.LoadProject(project, "P1", report, ref header));

            Assert.Equal(230.5, other.GetNumVar("Vin"));
            Assert.True(File.Exists(Path.Combine(project, "htmlreport", "report.html")));
            Assert.Equal("1 V", Assert.Single(other.GetAttributeResult("t.xml#A")).Value);
            Assert.Equal("Wave", Assert.Single(other.GetWaveformResult("t.xml#A")).Name);
            Assert.Equal("A", other.GetMaskTestResult("t.xml#A").YUnit);
            Assert.Equal(PassFailResult.PassFailState.Pass, Assert.Single(other.GetPassFailResult("t.xml#A")).PassFail);
            Assert.Equal(new double[] { 1 }, other.GetBarGraphResult("t.xml#A").Actual);
            // The directory reported is the parent passed to SaveProject, not the project's own
            // subfolder.
            Assert.Equal(m_Dir, other.GetLastLoadedProjectDirectory());
            Assert.Equal("P1", other.GetLastLoadedProjectName());
        }

        [Fact]
        public void ProjectResultsHoldingATypeTheTablesDoNotStoreAreRefused()
        {
            // Reflection reaches the private hashtable behind the attribute results to plant a
            // System.Version, a type the tables don't store; saving still succeeds, but loading it
            // back throws SerializationException.
            object table = typeof(DataManager).GetField("m_AttrResult", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(m_Data);
            Hashtable results = (Hashtable)typeof(AttributeResultTable).GetField("m_ResultTable", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(table);
            results["t.xml#A"] = new Version(1, 0);
            Assert.True(m_Data.SaveProject(m_Dir, "P1", null, Header("PowerApp")));
            ProjectFileHeader header = Header("PowerApp");

            Assert.Throws<SerializationException>(() => new DataManager("unused").LoadProject(Path.Combine(m_Dir, "P1"), "P1", null, ref header));
        }

        [Fact]
        public void ProjectOfAnotherApplicationIsNotLoaded()
        {
            Assert.True(m_Data.SaveProject(m_Dir, "P1", null, Header("OtherApp")));
            ProjectFileHeader header = Header("PowerApp");

            // A header naming another application makes LoadProject return false rather than
            // throw.
            Assert.False(new DataManager("unused").LoadProject(Path.Combine(m_Dir, "P1"), "P1", null, ref header));
        }

        [Fact]
        public void AppSettingsKeepConfigVariablesAndPreferences()
        {
            m_Data.SetNumVar("Vin", 120, true);
            Assert.True(m_Data.SaveAppSettings(Header("PowerApp"), new[] { new GlobalAppPreference("Theme", "Dark") }));

            DataManager other = new DataManager("unused");
            other.SetNumVar("Vin", 1, true);
            // Both are null going in; LoadAppSettings fills them through ref from the saved
            // settings.
            ProjectFileHeader header = null;
            GlobalAppPreference[] preferences = null;
            Assert.True(other.LoadAppSettings(ref header, ref preferences));

            Assert.Equal("PowerApp", header.AppName);
            Assert.Equal("Dark", Assert.Single(preferences).Value);
            // Vin was set to 1 beforehand, so 120 can only have come from the saved settings.
            Assert.Equal(120, other.GetNumVar("Vin"));
        }

        [Fact]
        public void SpecialVariablesGetTheirDefaultsAndABadTypeIsRefused()
        {
            // the script's defaults have dot decimals, whatever the PC's culture
            CommaPC.Run(() => m_Data.SetSpecialVariables(new[]
            {
                new SpecialVarActions { VarName = "Count", DefaultValue = "3", TableType = "num" },
                new SpecialVarActions { VarName = "Label", DefaultValue = "x", TableType = "STR" },
                new SpecialVarActions { VarName = "Ratio", DefaultValue = "0.5", TableType = "NUM" },
            }));

            // The lower-case "num" is accepted, so the table type is matched without regard to
            // case, and "0.5" is read as one half even under comma decimals.
            Assert.Equal(3, m_Data.GetNumVar("Count"));
            Assert.Equal(0.5, m_Data.GetNumVar("Ratio"));
            Assert.Equal("x", m_Data.GetStrVar("Label"));
            // A non-numeric default for a NUM variable and the WAV table type are both refused
            // with STFException.
            Assert.Throws<STFException>(() => m_Data.SetSpecialVariables(new[] { new SpecialVarActions { VarName = "N", DefaultValue = "x", TableType = "NUM" } }));
            Assert.Throws<STFException>(() => m_Data.SetSpecialVariables(new[] { new SpecialVarActions { VarName = "N", DefaultValue = "1", TableType = "WAV" } }));
        }

        [Fact]
        public void NewDataManagerClearsTheMaskFolderButTheDefaultMask()
        {
            // The Mask folder sits beside the assembly that holds DataManager; constructing a
            // DataManager deletes every file there except Mask.msk.
            string maskDir = Path.Combine(Path.GetDirectoryName(typeof(DataManager).Assembly.Location), "Mask");
            Directory.CreateDirectory(maskDir);
            File.WriteAllText(Path.Combine(maskDir, "Mask.msk"), "0,1");
            File.WriteAllText(Path.Combine(maskDir, "old.msk"), "0,1");

            new DataManager("unused");

            Assert.Equal(new[] { "Mask.msk" }, Array.ConvertAll(Directory.GetFiles(maskDir), Path.GetFileName));
        }
    }
}
