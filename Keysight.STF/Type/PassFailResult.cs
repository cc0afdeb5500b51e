/*
 * Holds one display-ready pass/fail line: name, spec range, measured value and margin as text,
 * plus a Pass, Fail or NA state. Every property setter calls
 * GeneralExceptionMsg.InvalidSetPropertyUsage instead of storing, so the four argument-taking
 * constructors are the only way to fill the fields. [Serializable] lets runtime serialization
 * carry the private fields.
 */
using System;
using Keysight.STF.Utilities;

namespace Keysight.STF.Type
{
    [Serializable]
    public class PassFailResult
    {
        string m_Name;
        string m_SpecRange;
        string m_ActualValue;
        string m_Margin;
        /// <summary>
        /// NA is what the parameterless constructor leaves, together with null strings.
        /// </summary>
        PassFailState m_State = PassFailState.NA;

        public enum PassFailState
        {
            Pass,
            Fail,
            NA
        };

        public string Name
        {
            get { return m_Name; }
            set { GeneralExceptionMsg.InvalidSetPropertyUsage(); }
        }

        public string SpecRange
        {
            get { return m_SpecRange; }
            set { GeneralExceptionMsg.InvalidSetPropertyUsage(); }
        }

        public string ActualValue
        {
            get { return m_ActualValue; }
            set { GeneralExceptionMsg.InvalidSetPropertyUsage(); }
        }

        public string Margin
        {
            get { return m_Margin; }
            set { GeneralExceptionMsg.InvalidSetPropertyUsage(); }
        }

        public PassFailState PassFail
        {
            get { return m_State; }
            set { GeneralExceptionMsg.InvalidSetPropertyUsage(); }
        }

        public PassFailResult()
        {
        }

        public PassFailResult(string spec, double actual, string unit, double margin, PassFailState passfail)
        {
            m_SpecRange = spec;
            m_State = passfail;
            // Numeric actual values become engineering-unit text through Formatter.FormatEng with
            // the given unit; the string overloads store the text unchanged.
            m_ActualValue = Formatter.FormatEng(actual, unit); 
            // Margin is rounded to two decimals and given a percent sign, e.g. 12.3456 becomes
            // "12.35%"; Convert.ToString uses the current culture, so the decimal separator can
            // vary.
            m_Margin = Convert.ToString( Math.Round(margin,2) ) + "%";
        }

        public PassFailResult(string spec, string actual, double margin, PassFailState passfail)
        {
            m_SpecRange = spec;
            m_State = passfail;
            m_ActualValue = actual;
            m_Margin = Convert.ToString(Math.Round(margin, 2)) + "%";
        }

        /// <summary>
        /// The name-taking overloads differ only by also setting Name; the others leave Name null.
        /// </summary>
        public PassFailResult(string spec, double actual, string unit, double margin, PassFailState passfail, string name)
        {
            m_SpecRange = spec;
            m_State = passfail;
            m_Name = name;
            m_ActualValue = Formatter.FormatEng(actual, unit);
            m_Margin = Convert.ToString(Math.Round(margin, 2)) + "%";
        }

        public PassFailResult(string spec, string actual, double margin, PassFailState passfail, string name)
        {
            m_SpecRange = spec;
            m_State = passfail;
            m_Name = name;
            m_ActualValue = actual;
            m_Margin = Convert.ToString(Math.Round(margin, 2)) + "%";
        }
    }
}
