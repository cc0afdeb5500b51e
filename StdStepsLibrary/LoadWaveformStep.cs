/*
 * Stores a waveform into a data variable from one of two sources, chosen by the timebase
 * attribute: a timebase measurement read through the user-interface API, or a waveform file whose
 * path is held in the variable named by Action. Both paths take the target name from Waveform,
 * written as %scope:name%, and store under the name part only. In file mode, the path may end in
 * ",n" to pick the n-th waveform in the file, and every failure is rethrown as STFException.
 */
using System;
using System.Collections.Generic;
using Keysight.STF.Type;
using System.Xml.Serialization;
using System.IO;
using System.Text.RegularExpressions;
using System.Xml;

namespace StdStepsLibrary
{
    public class LoadWaveformStep : Keysight.STF.Type.Step
    {
        private string m_Waveform;
        private bool m_FromTimebaseCursor;
        private int m_WaveformNo = 1;

        [XmlAttribute("waveform")]
        public string Waveform
        {
            get { return m_Waveform; }
            set { m_Waveform = value; }
        }

        [XmlAttribute("timebase")]
        public bool Timebase
        {
            get { return m_FromTimebaseCursor; }
            set { m_FromTimebaseCursor = value; }
        }
        [XmlAttribute("waveformno")]
        public int WaveformNo
        {
            get { return m_WaveformNo; }
            set { m_WaveformNo = value; }
        }

        public override bool PerformStep()
        {
            if (Timebase)
            { return LoadFromResult(); }
            else
            {return LoadFromFile();}
        }
        /// <summary>
        /// The greedy first group runs to the last colon: "%local:wave1%" yields "wave1", and
        /// "%a:b:c%" yields "c". Only that last part is used as the variable name.
        /// </summary>
        static Regex m_AssignRegex = new Regex(@"^\s*%(.*):([^%]*)%$", RegexOptions.Compiled);

        private bool LoadFromResult()
        {
            Double[] valuePoints=null;
            Double[] timePoints=null;

            // Fills the values and times from the timebase measurement named by Action before the
            // target name is parsed, so a bad Waveform attribute fails only after the read.
            UserInterfaceAPI.GetTimebaseMeasWaveform(Action, ref valuePoints, ref timePoints); 

            // match aasigned variable
            Match match = m_AssignRegex.Match(Waveform);
            if (!match.Success)
            {
                throw new STFException("Unable to parse action attribute in LoadFromResult.");
            }
            string varName = match.Groups[2].Value;

            // Export
            DataAPI.SetVar(varName, Keysight.STF.Utilities.WaveformFile.MergerWaveformPoints(valuePoints,timePoints));

            return true;
        }        

        private bool LoadFromFile()
        {
            string sFileName = string.Empty;

            try
            {                
                // Action names a variable whose value is the file path, not the path itself.
                sFileName = DataAPI.GetVar(Action, typeof(string)).ToString();
                int iWaveformNum;
                int waveformNo = WaveformNo;

                if (sFileName == "" || sFileName == null)
                {
                    throw new Exception("No waveform file specificed.");
                }

                // A comma at index 0 is not treated as a separator. "wave.csv,2" gives file
                // "wave.csv" with waveform 2, and anything after a second comma is ignored.
                if (sFileName.IndexOf(',') > 0)
                {
                    string[] argumentsFile = sFileName.Split(new char[] { ',' });
                    sFileName = argumentsFile[0];
                    // A non-numeric index keeps the configured WaveformNo; a number given here
                    // holds for this run only.
                    if (int.TryParse(argumentsFile[1], out iWaveformNum))
                        waveformNo = iWaveformNum;
                }

                // In a file, so load them.
                if (System.IO.File.Exists(sFileName))
                {
                    List<double[]> points = Keysight.STF.Utilities.WaveformFile.LoadWaveforms(sFileName);
                    // The number is one-based, so a count of 3 accepts 1 to 3; zero or a negative
                    // value throws an index exception, which the catch below rewraps.
                    if (points.Count >= waveformNo && points[waveformNo - 1] != null)
                    {
                        // match aasigned variable
                        Match match = m_AssignRegex.Match(Waveform);
                        if (!match.Success)
                        {
                            // Thrown inside the try, so the catch below turns it into an
                            // STFException carrying the same message.
                            throw new Exception("Invalid waveform assigned variable name.");
                        }
                        string varName = match.Groups[2].Value;

                        // Export
                        DataAPI.SetVar(varName, points[waveformNo - 1]);
                    }
                    else
                    {
                        throw new Exception("Invalid waveform file.");
                    }
                }
                else
                {
                    throw new Exception("No waveform file found in directory.");
                }

                return true;
            }
            catch (Exception e)
            {
                // Every exception is rewrapped, STFException included. A non-empty message keeps
                // its text but drops the inner exception, and the file-name form is used only when
                // the message is empty.
                if (!String.IsNullOrEmpty(e.Message))
                {
                    throw new STFException(e.Message);
                }

                throw new STFException("Unable to load waveform file " + sFileName, e);
            }

        }
    }

}
