/*
 * Holds one measured attribute for display: its name, its value already rendered as text, the
 * result table it belongs to (Primary, Secondary or NoTable), start and end times rendered in
 * seconds, and optionally the names of associated waveforms. Numeric values become text once, in
 * the constructors, either through Formatter.FormatEng or by plain ToString followed directly by
 * the unit. Every public setter throws through GeneralExceptionMsg, so after construction the
 * object can only be read, while XML serialization still sees read/write properties.
 */
using System;
using Keysight.STF.Utilities;
using System.Xml.Serialization;

namespace Keysight.STF.Type
{
    [Serializable]
    public class AttributeResult
    {
        public enum AttributeResultTable { Primary, Secondary, NoTable }

        private string m_Name;
        private string m_Value;
        private string m_StartTime;
        private string m_EndTime;
        private string[] m_AssociateWaveform;
        private AttributeResultTable m_ResultTable;


        /// <summary>
        /// Parameterless constructor for XML serialization; it leaves every field null and the
        /// table at Primary, the enum's first value.
        /// </summary>
        public AttributeResult() { }

        public AttributeResult(string attName, AttributeResultTable table, double value, string unit, bool convertSciFormat)
        {
            m_Name = attName;
            // With convertSciFormat false the unit is appended with no space, e.g. 0.5 and "V"
            // give "0.5V", using the current culture's decimal separator.
            if (convertSciFormat)
                m_Value = Formatter.FormatEng(value, unit);
            else m_Value = value.ToString()+ unit;
            m_ResultTable = table;
            m_StartTime = "N/A";
            m_EndTime = "N/A";
            m_AssociateWaveform = null;
        }

        public AttributeResult(string attName, AttributeResultTable table, double value, string unit, bool convertSciFormat, string startTime, string endTime)
        {
            m_Name = attName;
            if (convertSciFormat)
                m_Value = Formatter.FormatEng(value, unit);
            else m_Value = value.ToString()+ unit;
            m_ResultTable = table;
            // Times arrive as text and go through double.Parse, so each one must be numeric in the
            // current culture; a string such as "N/A" throws FormatException here.
            m_StartTime = Formatter.FormatEng(double.Parse(startTime), "s");
            m_EndTime = Formatter.FormatEng(double.Parse(endTime), "s");
        }

        public AttributeResult(string attName, AttributeResultTable table, double value, string unit,  bool convertSciFormat, string startTime, string endTime, string[] waveformName)
        {
            m_Name = attName;
            if (convertSciFormat)
                m_Value = Formatter.FormatEng(value, unit);
            else m_Value = value.ToString()+ unit;
            m_ResultTable = table;
            m_StartTime = Formatter.FormatEng(double.Parse(startTime), "s");
            m_EndTime = Formatter.FormatEng(double.Parse(endTime), "s");
            m_AssociateWaveform = waveformName;
        }

        /// <summary>
        /// Stores the value text exactly as given, with no formatting or unit added.
        /// </summary>
        public AttributeResult(string attName, AttributeResultTable table, string value)
        {
            m_Name = attName;
            m_Value = value;
            m_ResultTable = table;
            m_StartTime = "N/A";
            m_EndTime = "N/A";
            m_AssociateWaveform = null;
        }

        public string Name
        {
            get { return m_Name; }
            set { GeneralExceptionMsg.InvalidSetPropertyUsage(); }
        }

        public string Value
        {
            get { return m_Value; }
            set { GeneralExceptionMsg.InvalidSetPropertyUsage(); }
        }

        public AttributeResultTable ResultTableType
        {
            get { return m_ResultTable; }
            set { GeneralExceptionMsg.InvalidSetPropertyUsage(); }
        }

        public string StartTimeStamp
        {
            get { return m_StartTime; }
            set { GeneralExceptionMsg.InvalidSetPropertyUsage(); }
        }

        public string EndTimeStamp
        {
            get { return m_EndTime; }
            set { GeneralExceptionMsg.InvalidSetPropertyUsage(); }
        }

        [XmlArray("AssociateWaveforms"),XmlArrayItem("WaveformName")]
        public string[] AssociateWaveform
        {
            get { return m_AssociateWaveform; }
            set { GeneralExceptionMsg.InvalidSetPropertyUsage(); }
        }
    }
}
