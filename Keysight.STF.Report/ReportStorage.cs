/*
 * Manages two folders: a prerequisite folder whose files are copied into a temporary folder, and
 * the temporary folder, where report output and images are written. Both directory properties must
 * be set before InitializeTempReportFolder is called. That method empties the temporary folder,
 * creates either folder if it is missing, and then copies every top-level prerequisite file into
 * it. Subfolders are neither cleared nor copied.
 */
using System.Xml.Serialization;
using System.IO;
using System.Drawing;
using System.Drawing.Imaging;


namespace Keysight.STF.Report
{
    /// <summary>
    /// Report
    /// </summary>
    /// <remarks>
    /// Temporary folder is cleared during startup since it is only for report purposes and it's existance means for us that application has previously crashed/stalled. (easy way to clean up instead of directory changes during runtime).
    /// </remarks>
    public class ReportStorage
    {

        public string ReportPrereqDirectory
        {
            get
            {
                return m_ReportPrereqDirectory;
            }
            set
            {
                m_ReportPrereqDirectory = value;

                // If the folder does not exist yet, only the path is stored; it is created later
                // by InitializeTempReportFolder.
                if (!Directory.Exists(m_ReportPrereqDirectory))
                    return;

                // Make all items normal.

                string[] files = Directory.GetFiles(m_ReportPrereqDirectory);

                foreach (string f in files)
                {
                    File.SetAttributes(f, FileAttributes.Normal);
                }
            }
        }
        public string ReportTemporaryDirectory
        {
            get
            {
                return m_TempReportDirectory;
            }
            set
            {
                m_TempReportDirectory = value;
            }
        }

        private string m_ReportPrereqDirectory = null;
        private string m_TempReportDirectory = null;

        /// <summary>
        /// Only top-level files are deleted, so any subfolders and their contents remain.
        /// </summary>
        public void ClearTempReportFolder()
        {
            if (!Directory.Exists(ReportTemporaryDirectory))
            {
                Directory.CreateDirectory(ReportTemporaryDirectory);
            }

            string[] files = Directory.GetFiles(ReportTemporaryDirectory);

            foreach (string f in files)
            {
                // File.Delete fails on a read-only file, so the attributes are reset first.
                File.SetAttributes(f, FileAttributes.Normal);
                File.Delete(f);
            }
        }

        public void InitializeTempReportFolder()
        {
            ClearTempReportFolder();
            if (!Directory.Exists(ReportPrereqDirectory))
            {
                Directory.CreateDirectory(ReportPrereqDirectory);
            }


            string[] files = Directory.GetFiles(ReportPrereqDirectory);

            foreach (string f in files)
            {
                // Overwriting lets each prerequisite file replace a same-named file left in the
                // temporary folder.
                File.Copy(f, ReportTemporaryDirectory + "/" + Path.GetFileName(f), true);
            }

        }

       
 
        /// <summary>
        /// Returns false if any exception occurs, including on a null image or folder path. On
        /// success the image has been disposed, so the caller must not use it afterwards.
        /// </summary>
        public bool SaveImageToReport(string name, Image image)
        {
            bool done = false;

            try
            {
                if (File.Exists(m_TempReportDirectory + "\\" + name))
                    File.Delete(m_TempReportDirectory + "\\" + name);

                // Backslashes in both the folder path and the name are turned into the platform
                // separator before saving as PNG.
                image.Save((m_TempReportDirectory + "\\" + name).Replace('\\', Path.DirectorySeparatorChar), ImageFormat.Png);
                image.Dispose();
                done = true;
            }
            catch
            {
                done = false;
            }

            return done;
        }
    }

}
