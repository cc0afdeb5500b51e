///////////////////////////////////////////////////////////////////////////////
//  STF Source file
///////////////////////////////////////////////////////////////////////////////
using Keysight.STF.Type;
using System.Xml.Serialization;

namespace StdStepsLibrary
{
    /// <summary>
    /// Attaches a waveform image to the report by handing Caption, Filename and DeleteOriginal to
    /// the report API; this step opens no file itself.
    /// </summary>
    public class ReportImageStep : Step
    {
        /// <summary>
        /// Defaults to true, so the original file is deleted unless the step says otherwise.
        /// </summary>
        bool m_DeleteOriginal = true;

        /// <summary>
        /// Delete original file or not
        /// </summary>
        public bool DeleteOriginal
        {
            get { return m_DeleteOriginal; }
            set { m_DeleteOriginal = value; }
        }

        string m_Filename;

        /// <summary>
        /// Gets/sets filename to attach
        /// </summary>
        public string Filename
        {
            get { return m_Filename; }
            set { m_Filename = value; }
        }

        string m_Caption;

        public string Caption
        {
            get { return m_Caption; }
            set { m_Caption = value; }
        }

        public override bool PerformStep()
        {
            bool retVal = true;

            try
            {
                // Caption and Filename are passed as set, with no SubsituteExpression call, unlike
                // most other steps here.
                ReportAPI.AddWaveformImage(Caption, Filename, DeleteOriginal);
            }
            catch
            {
                throw;
            }

            return retVal;
        }

    }
}
