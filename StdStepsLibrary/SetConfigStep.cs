/*
 * Sets one data variable from Action written as name = value, substituting the whole Action first
 * and then the value part again. With Type "NUM" the value is parsed as a double. Any other Type,
 * including lowercase "num", stores the string.
 */
using System;
using Keysight.STF.Type;
using System.Xml.Serialization;
using System.Text.RegularExpressions;

namespace StdStepsLibrary
{
    public class SetConfigStep : Step
    {
        private string m_Type = "STR";


        [XmlAttribute("type")]
        public string Type
        {
            get { return m_Type; }
            set { m_Type = value; }
        }

        /// <summary>
        /// Names are letters, digits and underscores only. For example, " gain = %x% " gives name
        /// "gain" and value "%x% ", with trailing spaces kept.
        /// </summary>
        Regex reAssignment = new Regex(@"^\s*([0-9A-Za-z_]+)\s*=\s*(.*)$",RegexOptions.Compiled);

        public SetConfigStep()
        {
        }

        public override bool PerformStep()
        {
            bool retVal = false;

            try
            {
                //substitude
                string expr = DataAPI.SubsituteExpression(Action);

                // expect a = b format
                Match matchVar = reAssignment.Match(expr);
                if (!matchVar.Success)
                {
                    throw new STFException("Invalid SetVariable expression in SetConfigStep.");
                }
                string varName = matchVar.Groups[1].Value;
                string varValue = matchVar.Groups[2].Value;

                // further subsitution in b
                varValue = DataAPI.SubsituteExpression(varValue);

                // change type if we are told to
                if (Type == "NUM" )
                {
                    // double.Parse throws on non-numeric text, and the catch below rethrows it
                    // unchanged.
                    DataAPI.SetVar(varName, double.Parse(varValue));
                } 
                else
                {
                    DataAPI.SetVar(varName, varValue);
                }

                retVal = true;
            }
            catch
            {
                throw;
            }

            return retVal;
        }
    }
}
