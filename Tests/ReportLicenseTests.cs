/*
 * Each test works in its own temporary root holding a report folder, which is deleted on dispose.
 * The first test fills a ReportManager with a header item, a saved image and one test result, then
 * generates the HTML report against the app's XSLT template. It checks the HTML text, the image
 * copied beside it, and the opening nodes of report.xml. The other tests show three things:
 * generating without the template throws ReportException, local licence checks are refused, and a
 * scope's option list grants the feature only through an exact token.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Text;
using System.Xml;
using Keysight.STF.License;
using Keysight.STF.Report;
using Keysight.STF.Type;
using Xunit;

namespace Tests
{
    public class ReportLicenseTests : IDisposable
    {
        /// <summary>
        /// A fresh GUID per test instance keeps concurrent runs out of each other's folders; the
        /// "N" format gives 32 hex digits with no hyphens.
        /// </summary>
        private readonly string m_Root = Path.Combine(Path.GetTempPath(), "stf-report-" + Guid.NewGuid().ToString("N"));

        public ReportLicenseTests()
        {
            Directory.CreateDirectory(Path.Combine(m_Root, "report"));
        }

        public void Dispose()
        {
            // The recursive delete also removes the htmlreport and License folders that the tests
            // create under the root.
            Directory.Delete(m_Root, true);
        }

        [Fact]
        public void ReportShowsHeaderResultsAndImagesFromTheAppTemplate()
        {
            // The template has to sit in root/report before GenerateHTMLReport runs; the second
            // test shows the call throws without it.
            File.Copy(Path.Combine(AppContext.BaseDirectory, "app", "report", "report.xslt"), Path.Combine(m_Root, "report", "report.xslt"));
            ReportManager report = new ReportManager(m_Root);
            report.AddReportHeaderItem("Device Details", "Model", "DSO9404A");
            // The image name saved here is the one the WaveformResult below refers to, and the one
            // expected in the generated page's img src.
            Assert.True(report.SaveReportImage("wave.png", new Bitmap(20, 10)));
            TestResult result = new TestResult("Power Quality", "tests.xml#PQ", "Line power");
            result.AttributeResults = new[] { new AttributeResult("Vrms", AttributeResult.AttributeResultTable.Primary, "230 V") };
            result.PassFailResults = new[] { new PassFailResult("< 1 A", "0.5 A", 50, PassFailResult.PassFailState.Fail, "Irms") };
            result.WaveformResults = new[] { new WaveformResult("Voltage", "wave.png") };

            // Output goes to root/htmlreport: the returned HTML path, report.xml, and a copy of
            // every saved report image.
            string htmlPath = report.GenerateHTMLReport(new List<TestResult> { result });

            Assert.True(File.Exists(Path.Combine(m_Root, "htmlreport", "wave.png")));
            // The page is read as UTF-16 (Encoding.Unicode); read with a different encoding, the
            // Contains checks would not find the texts.
            string html = File.ReadAllText(htmlPath, Encoding.Unicode);
            foreach (string text in new[] { "Device Details", "DSO9404A", "Power Quality", "Vrms", "230 V", "Irms", "Fail", "src=\"wave.png\"" })
                Assert.Contains(text, html);
            XmlDocument xml = new XmlDocument();
            xml.Load(Path.Combine(m_Root, "htmlreport", "report.xml"));
            Assert.IsType<XmlDeclaration>(xml.FirstChild);
            // report.xml must open with an XML declaration followed by a stylesheet instruction
            // naming report.xslt; the trailing space belongs to the expected Data value.
            Assert.Equal("type=\"text/xsl\" href=\"report.xslt\" ", ((XmlProcessingInstruction)xml.FirstChild.NextSibling).Data);
        }

        [Fact]
        public void ReportWithoutItsTemplateIsAReportError()
        {
            ReportManager report = new ReportManager(m_Root);

            // Nothing was copied into root/report, so even an empty result list leads to
            // ReportException.
            Assert.Throws<ReportException>(() => report.GenerateHTMLReport(new List<TestResult>()));
        }

        [Fact]
        public void LocalLicenceCheckOutIsRefused()
        {
            // The License folder is left empty, and both overloads below must return false for it.
            Directory.CreateDirectory(Path.Combine(m_Root, "License"));
            LicenseManager license = new LicenseManager();
            license.SetFeature("PWR");
            license.SetAppDirectory(Path.Combine(m_Root, "License"));

            Assert.False(license.CheckLocalLicense());
            Assert.False(license.CheckLocalLicense("PWR", Path.Combine(m_Root, "License")));
        }

        /// <summary>
        /// The feature is granted only when "PWR" stands as its own comma-separated token (a "(d)"
        /// suffix still counts) or when the list is "All". "A, PWR" is refused because the token
        /// keeps its leading space, and "0" holds no matching token.
        /// </summary>
        [Theory]
        [InlineData("A,PWR", true)]
        [InlineData("A,PWR(d)", true)]
        [InlineData("All", true)]
        [InlineData("0", false)]
        [InlineData("A, PWR", false)]
        public void ScopeOptionsGrantTheFeatureOnlyByItsExactToken(string options, bool granted)
        {
            LicenseManager license = new LicenseManager();
            license.SetFeature("PWR");

            Assert.Equal(granted, license.CheckRemoteLicense(options));
        }
    }
}
