using System.Collections.Generic;
using Keysight.STF.Type;
using System.Xml.Serialization;
using System.Xml.Xsl;
using System.Xml.XPath;
using System.Drawing;

namespace Keysight.STF.Report
{
    /// <summary>
    /// Report
    /// </summary>
    /// <remarks>
    /// Handles report generation and storage.
    /// </remarks>
    public class ReportManager : IReport
    {

        private string m_WorkingDir = null;

        #region ReportFolder Prereq


        private const string XSLT_FILENAME = "report.xslt";
        private const string XML_FILENAME = "report.xml";
        private const string HTML_FILENAME = "report.html";

        /// <summary>
        /// Default internal name for report data folder.
        /// </summary>
        private const string BASE_REPORT_FOLDER_NAME = "report";
        /// <summary>
        /// Default internal name for temp folder.
        /// </summary>
        private const string TEMP_REPORT_FOLDER_NAME = "htmlreport";

        /// <summary>
        /// Handles temporary and permanent report structure storage.
        /// </summary>
        private ReportStorage m_ReportStorage = null;

        /// <summary>
        /// Header data that is always included in report.
        /// </summary>
        private ReportHeader m_ReportHeader = null;

        #endregion

        public ReportManager(string directory)
        {
            m_WorkingDir = directory;
            m_ReportHeader = new ReportHeader();
            m_ReportStorage = new ReportStorage();
            // Paths are joined with a backslash, so the directory should not end with one; e.g.
            // "C:\app" gives "C:\app\report".
            m_ReportStorage.ReportPrereqDirectory = System.IO.Path.Combine(m_WorkingDir, BASE_REPORT_FOLDER_NAME);
            m_ReportStorage.ReportTemporaryDirectory = System.IO.Path.Combine(m_WorkingDir, TEMP_REPORT_FOLDER_NAME);
            // Runs on construction, so every new manager wipes the temp folder and refills it from
            // the template folder.
            InitializeTempReportDirectory();
        }

        private void ChangeWorkingDirectory(string directory)
        {
            // The storage paths follow the new directory; the folders are not cleared or filled.
            m_WorkingDir = directory;
            m_ReportStorage.ReportPrereqDirectory = System.IO.Path.Combine(m_WorkingDir, BASE_REPORT_FOLDER_NAME);
            m_ReportStorage.ReportTemporaryDirectory = System.IO.Path.Combine(m_WorkingDir, TEMP_REPORT_FOLDER_NAME);
        }

        /// <summary>
        /// Change the temporary report folder to specified directory
        /// </summary>
        /// <param name="directory">Specified directory</param>
        private void ChangeReportTempDirectory(string directory)
        {
            // Takes effect for later saves and report generation; the new folder is not cleared or
            // filled until InitializeTempReportDirectory is called.
            m_ReportStorage.ReportTemporaryDirectory = directory;
        }

        public void SetAppDirectory(string directory)
        {
            ChangeWorkingDirectory(directory);
        }

        public void SetTempReportDirectory(string directory)
        {
            ChangeReportTempDirectory(directory);
        }

        public string GetTempReportDirectory()
        {
            return m_ReportStorage.ReportTemporaryDirectory;
        }

        /// <summary>
        /// Delete TemporaryReport and copy prerequisites back there.
        /// </summary>
        public void InitializeTempReportDirectory()
        {
            m_ReportStorage.InitializeTempReportFolder();
        }

        /// <summary>
        /// Save image to temp place
        /// </summary>
        /// <param name="filename"></param>
        /// <param name="image"></param>
        /// <returns></returns>
        public bool SaveReportImage(string filename, Image image)
        {
            return m_ReportStorage.SaveImageToReport(filename, image);
        }


        public void AddReportHeaderItem(string headerGroup, string itemName, string value)
        {
            m_ReportHeader.AddHeader(headerGroup, itemName, value);
        }

        public void ClearReportHeader()
        {
            // Replaced rather than emptied, so a ReportHeader handed to an earlier Reporter keeps
            // its items.
            m_ReportHeader = new ReportHeader();
        }

        /// <summary>
        /// Return filename of latest report
        /// </summary>
        /// <returns></returns>
        public string GetReportFilename()
        {
            return m_ReportStorage.ReportTemporaryDirectory + "\\" + HTML_FILENAME;
        }

        /// <summary>
        /// Generates HTML result from test results
        /// </summary>
        /// <param name="results"></param>
        /// <returns></returns>
        public string GenerateHTMLReport(List<TestResult> results)
        {
            Reporter theReporter = new Reporter();
            theReporter.Header = m_ReportHeader;
            theReporter.ReportedTests = results;
            // The XML, stylesheet and HTML all live in the temp folder, so the stylesheet must
            // have been copied there from the template folder by initialization.
            theReporter.GenerateReport(m_ReportStorage.ReportTemporaryDirectory + "//" + XML_FILENAME,
                m_ReportStorage.ReportTemporaryDirectory + "//" + XSLT_FILENAME,
                m_ReportStorage.ReportTemporaryDirectory + "//" + HTML_FILENAME);

            return GetReportFilename();
        }
    }

}
