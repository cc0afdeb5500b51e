/*
 * Turns doubles into display text and back. FormatString and the FormatSci overloads produce
 * engineering-style text, either through PrecisionEngineeringFormatter with a format string or by
 * hand from a regex-split scientific string whose exponent is moved to a multiple of three.
 * FormatEng appends a unit and rounds to three decimals, and ConvertToEngineering uses .NET custom
 * exponent formats. ConvertFormatted reads plain, scientific, prefixed or unit-suffixed text, with
 * ConvertDoubleFromEng applying the prefix scale.
 */
using System;
using System.Collections.Generic;
using Agilent.SA.Graph.DrawEngine;
using System.Text.RegularExpressions;

namespace Keysight.STF.Utilities
{
    public static class Formatter
    {
        /// <summary>
        /// Gives one leading digit, up to nine decimals and a signed two-digit exponent, e.g. 12345
        /// gives "1.2345e+04", the shape reSci expects.
        /// </summary>
        private const string STANDARDFORMAT = "{0:0.0########e+00}";
        private const string FORMAT = "{0:At4}";
        /// <summary>
        /// Prefix letters, in the order ConvertDoubleFromEng maps to 1e9, 1e6, 1e3, 1e-3, 1e-6,
        /// 1e-9 and 1e-12; the lookup is case-sensitive, so "M" scales by 1e6 and "m" by 1e-3.
        /// </summary>
        private static string ENGINEERING_NOTATION = "GMkmunp";

        /// <summary>
        /// Groups are sign, integer part, fraction and signed exponent, and only the exponent group
        /// is read; a '.' decimal point and a lowercase 'e' are required, otherwise FormatSci
        /// throws.
        /// </summary>
        private static Regex reSci = new Regex(@"^([\+\-]*)([0-9]+)\.([0-9]+)e([\+\-][0-9]+)$", RegexOptions.Compiled);
        public static string FormatString(double Value, bool UseValue)
        {
            return FormatString(Value, UseValue, true);
        }

        public static string FormatString(double Value, bool UseValue, bool UseEngineering)
        {
            if (!UseValue)
            {
                return "";
            }
            // double.MaxValue and double.MinValue act as unbounded markers and print as "Infinity"
            // and "-Infinity" instead of numbers.
            if (Value == double.MaxValue)
            {
                return "Infinity";
            }
            if (Value == double.MinValue)
            {
                return "-Infinity";
            }

            if (UseEngineering)
                return FormatSci(Value);
            else
                return string.Format("{0:#,##0.000}", Value);
        }

        /// <summary> This function is to convert a double to a formated string with engineering's format.</summary>
        /// <param name="value">The double value need to be converted.</param>
        public static string FormatSci(double value)
        {
            return string.Format(new PrecisionEngineeringFormatter(), FORMAT, value);
        }

        //How many number of significant figure to display.
        public static string FormatSci(double value, int NumSigFigs)
        {
            return FormatSci(true, value, NumSigFigs);
        }

        public static string FormatSci(double value, string PrecisionDigits)
        {
            return FormatSci(true, value, GetPrecisionDigits(PrecisionDigits));
        }

        /// <summary>
        /// Returns the integer part of log10 of the parsed magnitude, truncated toward zero: "250"
        /// gives 2, "0.001" gives -3, "0.05" gives -1, "0" gives 0, and null or empty gives -3.
        /// </summary>
        public static int GetPrecisionDigits(string str)
        {
            int digits = -3;

            if (str != null && str != "")
            {
                double value = double.Parse(str);
                if (value == 0)
                {
                    digits = 0;
                }
                else
                {
                    digits = (int)Math.Log10(Math.Abs(value));
                }
            }

            return digits;
        }

        public static string FormatSci(bool UseEngineering, double value, int NumSigFigs)
        {
            if (UseEngineering)
            {
                // Builds, for example, "{0:Pt3}" for three figures, which
                // PrecisionEngineeringFormatter then interprets.
                string format = "{0:Pt" + NumSigFigs + "}";
                return string.Format(new PrecisionEngineeringFormatter(), format, value);
            }

            string str = string.Format(STANDARDFORMAT, value);
            Match m = reSci.Match(str);
            if (!m.Success)
            {
                throw new Exception("invalid scientific format " + value + "\n");
            }
            string exponent = m.Groups[4].Value;
            int exp = int.Parse(exponent);
            // C# % keeps the dividend's sign, so the offset is the non-positive shift down to a
            // multiple of three: exponent 4 gives remainder 1, offset -1, new exponent 3; exponent
            // -4 gives remainder -1, offset -2, new exponent -6.
            int tempOffset = exp % 3;
            int offset;
            if (tempOffset < 0)
            {
                offset = -3 - tempOffset;
            }
            else
            {
                offset = -tempOffset;
            }

            int newExp = exp + offset;
            // An exponent of 0 skips rescaling and prints the value with one to four decimals.
            if (exp == 0)
            {
                str = value.ToString("0.0###");
            }
            else
            {
                // Rescales the mantissa by the same shift: 12345 becomes 12.345, printed
                // "12.345E+3"; 0.00012345 becomes 123.45, printed "123.450E-6", the minus coming
                // from newExp itself.
                double newNum = value * Math.Pow(10, -exp - offset);
                if (newExp == 0)
                {
                    // if the new exponent is 0, skip the "e+000"
                    str = string.Format("{0:n3}", newNum);
                }
                else
                {
                    str = string.Format("{0:n3}", newNum) + "E" + (exp > 0 ? "+" : "") + newExp.ToString("#####0");
                }
            }

            return str;
        }

        /// <summary>
        /// This function is to convert a double to a formated string with engineering's format and unit.
        /// </summary>
        /// <param name="value">The double value need to be converted.</param>
        /// <param name="unit">The physical unit of the value.</param>
        public static string FormatEng(double value, string unit)
        {
            string newValue = TraceUtil.FormatY(value, " ").Trim();

            if (unit != "" || unit != null || unit != String.Empty)
            {
                // The unit follows a trailing letter such as a prefix directly, and anything else
                // after a space.
                if (Char.IsLetter(newValue[newValue.Length - 1]))
                {
                    newValue += unit;
                }
                else newValue = newValue + " " + unit;
            }

            //round the value to 3 digits after the decimal point
            if (!string.IsNullOrEmpty(newValue))
            {
                // Only the first two space-separated tokens are kept: the number rounded to three
                // decimals, or "0.00" if that rounds to 0, and the prefix-and-unit text; with an
                // empty unit the split drops the trailing space.
                string[] value_unit = newValue.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                double rounded = Math.Round(double.Parse(value_unit[0]),3);
                if (rounded == 0)
                    newValue = ("0.00");
                else newValue = rounded.ToString();

                if (value_unit.Length > 1)
                    newValue = newValue + " " + value_unit[1];

                // Every 'u' in the result becomes 'µ', including any inside the unit text.
                newValue = newValue.Replace('u', 'µ');
            }
            return newValue;
        }

        /// <summary>
        /// This function is to format a double to engineering style based on the precision.
        /// </summary>
        /// <param name="d">double value that want to be formated.</param>
        /// <returns>Formated string</returns>
        public static string ConvertToEngineering(double d)
        {
            string format = "#.##E0";

            if (d == 0)
            {
                return d.ToString(format);
            }
            //It is counting for the exponent.
            int logValue = (int)Math.Floor(Math.Log10(Math.Abs(d)));
            // Picks the number of integer placeholders from the decimal exponent modulo 3: 12345
            // (exponent 4, remainder 1) and 0.05 (exponent -2, remainder -2) both use "##.##E0",
            // while remainders 0 and other cases keep "#.##E0".
            switch (logValue % 3)
            {
                case -2:
                case 1:
                    format = "##.##E0";
                    break;
                case -1:
                case 2:
                    format = "###.##E0";
                    break;
                default:
                    break;
            }
            string retString = d.ToString(format).Trim();

            // A result containing "E0" loses its last two characters, so a value formatted with a
            // zero exponent ends without the "E0" suffix.
            if(retString.IndexOf("E0") != -1)//The index is started from 0. So, must compare with -1
            {
                retString = retString.Remove(retString.Length-2,2);
            }

            return retString;
        }

        /// <summary>
        /// This function determines if a string need to be converted before saving into XML file as configuration
        /// setting.
        /// </summary>
        /// <param name="value">The format string.</param>
        /// <returns>The converted double. If the return is 0, meaning it fail to convert.</returns>
        public static double ConvertFormatted(string value)
        {
            double returnValue = 0;
            bool convert = false;
            //Convert for scientific notation.
            if (value.Contains("E"))
            {
                // Text containing "E" is first read as scientific notation followed by one unit
                // character, which is cut off: "1.5E+03V" gives 1500.
                try
                {
                    returnValue = double.Parse(value.Remove(value.Length - 1).Trim());
                    convert = true;
                }
                catch
                {
                    convert = false;
                }
            }
            //non scientific notation
            if(!convert)
            { 
                // Failing that, the first prefix letter whose preceding text parses sets the
                // scale: "10mV" stops at 'm', parses "10" and gives 0.01; letters that are not
                // prefixes are skipped.
                for(int i = 0; i < value.Length; i++)
                {
                 
                    if(char.IsLetter(value[i]))
                    {
                        if (ENGINEERING_NOTATION.Contains(value[i].ToString()))
                        {
                            try
                            {
                                returnValue = double.Parse(value.Remove(i).Trim());
                                returnValue = ConvertDoubleFromEng(returnValue, value[i].ToString());
                                convert = true;
                            }
                            catch
                            {
                                convert = false;
                            }
                        }
                    }
                    if(convert)
                    {
                        break;
                    }
                }
            }

            if(!convert)//Physical Unit notation.
            {
                // Text still unconverted that ends in a letter is read without that last
                // character, so "5V" gives 5.
                if (value.Trim().Length > 0 && char.IsLetter(value[value.Trim().Length - 1]))
                {
                    try
                    {
                        returnValue = double.Parse(value.Remove(value.Trim().Length - 1));
                        convert = true;
                    }
                    catch
                    {
                        convert = false;
                    }
                }
            }

            //convert but no manipulation is needed
            try
            {
                // The whole string is parsed last; success replaces any earlier result and failure
                // keeps it, so "1.5E+03V" still returns 1500, and 0 comes back when every attempt
                // fails.
                returnValue = double.Parse(value);
                convert = true;
            }
            catch
            {
                convert = false;
            }

            return returnValue;
        }

        /// <summary>
        /// Multiplies by the factor for the prefix letter; any other letter returns the value
        /// unchanged.
        /// </summary>
        private static double ConvertDoubleFromEng(double value, string engUnit)
        {
            if (engUnit == ENGINEERING_NOTATION[0].ToString())
            {
                value = value * 1e9;
            }
            else if (engUnit == ENGINEERING_NOTATION[1].ToString())
            {
                value = value * 1e6;
            }
            else if (engUnit == ENGINEERING_NOTATION[2].ToString())
            {
                value = value * 1e3;
            }
            else if (engUnit == ENGINEERING_NOTATION[3].ToString())
            {
                value = value * 1e-3;
            }
            else if (engUnit == ENGINEERING_NOTATION[4].ToString())
            {
                value = value * 1e-6;
            }
            else if (engUnit == ENGINEERING_NOTATION[5].ToString())
            {
                value = value * 1e-9;
            }
            else if (engUnit == ENGINEERING_NOTATION[6].ToString())
            {
                value = value * 1e-12;
            }
        
            return value;
        }
    }
}
