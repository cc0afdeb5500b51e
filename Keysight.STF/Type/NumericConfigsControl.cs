/*
 * Describes a numeric config control with a range and a default; Min and Max start at the extremes
 * of double, so the range is open until the XML sets them, and Default is 0 unless set.
 */
using System;
using System.Xml.Serialization;

namespace Keysight.STF.Type
{
    public class NumericConfigsControl : ConfigsControl
    {
        /// <summary>
        /// Formatter.FormatString shows these two values as "-Infinity" and "Infinity".
        /// </summary>
        private double m_min = Double.MinValue;
        private double m_max = Double.MaxValue;
        private double m_default;

        public NumericConfigsControl()
        {
            m_Type = ConfigsControlVarType.Numeric;
        }

        public double Min
        {
            get { return m_min; }
            set { m_min = value; }
        }

        public double Max
        {
            get { return m_max; }
            set { m_max = value; }
        }

        public double Default
        {
            get { return m_default; }
            set { m_default = value; }
        }

        public override string[] PossibleAcceptableValues()
        {
            return new string[] {ACCEPT_USER_INPUT_STR, Default.ToString()};
        }
    }
}
