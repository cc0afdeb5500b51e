using System;
using System.Collections.Generic;
using System.Text;
using System.Xml;
using System.Xml.Serialization;
using Keysight.STF.Type;
using System.IO;
using System.Xml.Xsl;

namespace Keysight.STF.Report
{
    /// <summary>
    /// Reporter
    /// </summary>
    /// <remarks>
    /// 
    /// Has header information + test results, generates XML+ html file.
    /// 
    /// 
    /// </remarks>
    public class Reporter
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public Reporter()
        {
            // Both start empty so a new Reporter serializes even if nothing is set.
            m_TestResults = new List<TestResult>();
            m_ReportHeader = new ReportHeader();
        }


        #region Fields

        /// <summary>
        /// Reference to testcases listed in testsuite
        /// </summary>
        private List<TestResult> m_TestResults = null;
        private ReportHeader m_ReportHeader;

        #endregion

        #region Properties

        /// <summary>
        /// Reference to testcases listed in testsuite
        /// </summary>
        [XmlArray("TestResults")]
        [XmlArrayItem("Result")]
        public List<TestResult> ReportedTests
        {
            get
            {
                return m_TestResults;
            }
            set
            {

                m_TestResults = value;
            }
        }


        public ReportHeader Header
        {
            get
            {
                return m_ReportHeader;
            }
            set
            {
                m_ReportHeader = value;
            }
        }

        #endregion

        /// <summary>
        /// express HTML result
        /// </summary>
        /// <param name="xmlPath">XML file path</param>
        /// <param name="xslPath">XSL file path</param>
        /// <param name="htmlPath">HTML result file path</param>
        public void GenerateReport(string xmlPath, string xslPath, string htmlPath)
        {
            // Declared outside the try so the finally block can close whatever was opened before a
            // failure.
            StreamWriter xmlWriter = null;
            StreamReader xmlReader = null;
            XmlSerializer serializer = null;
            Stream xmlStream = null;
            XmlTextWriter htmlWriter = null;

            try
            {
                xmlStream = new MemoryStream();
                xmlWriter = new StreamWriter(xmlPath);
                serializer = new XmlSerializer(typeof(Reporter));

                // Serializing to memory first lets the same bytes go to the XML file and, after
                // rewinding, into the transform.
                serializer.Serialize(xmlStream, this);
                xmlStream.Seek(0, SeekOrigin.Begin);
                xmlReader = new StreamReader(xmlStream);

                string xmlStr = xmlReader.ReadToEnd();                

                // The stylesheet reference follows the XML declaration so the XML file opens
                // styled in a browser; only the file name is used, so the XSL must sit beside the
                // XML file.
                int declarationEnd = xmlStr.IndexOf("?>") + 2;
                xmlWriter.Write(xmlStr.Substring(0, declarationEnd) + Environment.NewLine + "<?xml-stylesheet type=\"text/xsl\" href=\"" + Path.GetFileName(xslPath) + "\" ?>" + xmlStr.Substring(declarationEnd));
                // Closed here so the XML file is complete before the transform runs; the second
                // Close in finally is then harmless.
                xmlWriter.Close();
                
                // Rewind again because ReadToEnd left the stream at its end.
                xmlStream.Seek(0, SeekOrigin.Begin);                
                XslCompiledTransform transform = new XslCompiledTransform();
                transform.Load(xslPath);
                // The HTML is written as UTF-16.
                htmlWriter = new XmlTextWriter(htmlPath, Encoding.Unicode);

                transform.Transform(XmlReader.Create(xmlStream) , htmlWriter);
                
            }
            catch (Exception e)
            {
                // Any failure, from file access, serialization or the stylesheet, is wrapped so
                // callers catch a single exception type.
                throw (new ReportException("Error in generating report.", e));
            }
            finally
            {
                if (xmlReader != null)
                    xmlReader.Close();
                if (xmlWriter != null)
                    xmlWriter.Close();
                if (htmlWriter != null)
                    htmlWriter.Close();
                if (xmlStream != null)
                    xmlStream.Close(); 
            }


            
        }

    }

}
