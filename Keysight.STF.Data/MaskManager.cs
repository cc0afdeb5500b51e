using System;
using System.Collections.Generic;
using System.IO;

namespace Keysight.STF.Data
{
    /// <summary>
    /// 	Mask Manager handles all operations related to Mask files
    /// </summary>
    public class MaskManager
    {
        private const string DEFAULT_MASK_FILENAME = "Mask.msk";
        private const string MASK_FOLDER_NAME = "Mask";
        private string m_MaskFolderPath;

        /// <summary>
        /// 	Returns the mask directory
        /// </summary>
        public string MaskDirectory
        {
            get { return m_MaskFolderPath; }
        }


        /// <summary>
        /// 	Constructor for MaskManager
        /// </summary>
        /// <param name="workingDirectory"></param>
        public MaskManager(string workingDirectory)
        {
            // The mask folder sits under the given directory, for example "C:\\App" gives
            // "C:\\App\\Mask".
            m_MaskFolderPath = Path.Combine(workingDirectory, MASK_FOLDER_NAME);
            // Runs on every construction and deletes every file in the folder except the default
            // mask file.
            ClearAllFiles(new string[] {DEFAULT_MASK_FILENAME});
        }

        /// <summary>
        /// 	Clears all the mask files in the working directory
        /// </summary>
        /// <param name="exceptions"></param>
        private void ClearAllFiles(string[] exceptions)
        {
            List<string> exclusionList = new List<string>(exceptions);
            if (Directory.Exists(MaskDirectory))
            {
                string[] paths = Directory.GetFiles(MaskDirectory);
                foreach (string path in paths)
                {
                    // Matching is by exact file name only, so subfolders and the excepted file are
                    // left alone.
                    if (!exclusionList.Contains(Path.GetFileName(path)))
                    {
                        // Clearing the read-only attribute first stops File.Delete from failing on
                        // read-only mask files.
                        File.SetAttributes(path, FileAttributes.Normal);
                        File.Delete(path);
                    }
                }
            }
        }
    }
}
