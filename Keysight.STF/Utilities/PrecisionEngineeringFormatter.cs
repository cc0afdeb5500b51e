/*
 * Formats numbers in engineering notation, with exponents that are multiples of three, when used
 * as the provider in string.Format-style calls. Format reads letters and a number from the format
 * text. M or m add an exponent suffix, A and S add an SI prefix letter or word, and P reads the
 * number as the power of ten of the last digit kept; an added t selects the compact form. The
 * value is rounded through the standard E format, the rounded text is parsed back, the decimal
 * separator is shifted to reach a multiple-of-three exponent, and the suffix is appended. A static
 * table shared by all instances maps prefix letters to exponents for callers' lookups.
 */
using System;
using System.Text;
using System.Collections;
using System.Globalization;

namespace Keysight.STF.Utilities
{
    public class PrecisionEngineeringFormatter : ICustomFormatter, IFormatProvider
    {
        /// <summary>
        /// Digit count used when the format text holds no number, so "A" behaves as "A4".
        /// </summary>
        private const int s_defaultSignificantDigits = 4;
        static private PrecisionEngineeringFormatter s_defaultEngFormatter;

        #region Constructors and Destructors

        public PrecisionEngineeringFormatter()
        {

            // mSiPrefixes is static: the first instance (sStaticFormatter, made when the class is
            // first used) fills the shared table and later ones leave it as it is; 'µ' and 'u'
            // both map to -6.
            if (mSiPrefixes.Count > 0)
            {
                return;
            }
            mSiPrefixes.Clear();
            mSiPrefixes.Add('y', new SiPrefix('y', -24));
            mSiPrefixes.Add('z', new SiPrefix('z', -21));
            mSiPrefixes.Add('a', new SiPrefix('a', -18));
            mSiPrefixes.Add('f', new SiPrefix('f', -15));
            mSiPrefixes.Add('p', new SiPrefix('p', -12));
            mSiPrefixes.Add('n', new SiPrefix('n', -9));
            mSiPrefixes.Add('µ', new SiPrefix('µ', -6));
            mSiPrefixes.Add('u', new SiPrefix('u', -6));
            mSiPrefixes.Add('m', new SiPrefix('m', -3));
            mSiPrefixes.Add('E', new SiPrefix('E', 18));
            mSiPrefixes.Add('Z', new SiPrefix('Z', 21));
            mSiPrefixes.Add('Y', new SiPrefix('Y', 24));
            mSiPrefixes.Add('P', new SiPrefix('P', 15));
            mSiPrefixes.Add('T', new SiPrefix('T', 12));
            mSiPrefixes.Add('G', new SiPrefix('G', 9));
            mSiPrefixes.Add('M', new SiPrefix('M', 6));
            mSiPrefixes.Add('k', new SiPrefix('k', 3));

        }

        #endregion

        #region Implementation of ICustomFormatter
        /// <summary>
        /// Reached through string.Format with this object as the provider; format is the text after
        /// the colon of a placeholder. For example, string.Format(Default, "{0:A4}", 12345.6)
        /// yields "12.35 k".
        /// </summary>
        string ICustomFormatter.Format(string format, object arg, IFormatProvider formatProvider)
        {
            if (arg == null)
            {
                throw new ArgumentNullException("arg");
            }
            if ((format == null) || (format.Length == 0))
            {
                return string.Format("{0}", arg);
            }
            // Letter patterns outside the accepted set go to the argument's own formatting, where
            // a null provider means the current culture.
            if (IsValidFormat(format) == false)
            {
                if (arg is IFormattable)
                {
                    return ((IFormattable)arg).ToString(format, null);
                }
                return arg.ToString();
            }
            bool precisionIsLarge;
            int exponent, tickerModStart;

            int significantDigitsInFormatString = GetSignificantDigits(format);
            // A zero digit count is rejected except under P, where 0 is a valid place: the ones
            // digit.
            if ((format[0] != 'P') && (significantDigitsInFormatString == 0))
            {
                throw new FormatException("Significant Digits out of range");
            }
            double valueToFormat = Convert.ToDouble(arg);
            if (double.IsNaN(valueToFormat) || double.IsInfinity(valueToFormat))
            {
                return valueToFormat.ToString();
            }
            // The case of the exponent letter carries into the output, because the suffix is later
            // cut from this formatted text.
            char exponentChar = (format[0] == 'm') ? 'e' : 'E';

            // In P mode the format number is a decimal place. magnitude is floor(log10|v|), and
            // the digit count becomes magnitude - place + 1, clamped to 1..7. For example, 12.5
            // with "P-2" gives 1 + 2 + 1 = 4 digits, kept to hundredths.
            if (format[0] == 'P')
            {
                int magnitude = 0;
                if (valueToFormat == 0)
                {
                    magnitude = 0;
                }
                else
                {
                    double logVal = Math.Log10(Math.Abs(valueToFormat));
                    if (logVal >= 0.0)
                        magnitude = (int)logVal;
                    else
                        magnitude = (int)Math.Floor(logVal);
                }
                significantDigitsInFormatString = magnitude - significantDigitsInFormatString + 1;
                significantDigitsInFormatString = Math.Max(1, significantDigitsInFormatString);
                significantDigitsInFormatString = Math.Min(7, significantDigitsInFormatString);
            }

            // Builds a standard format such as "{0:E3}" for 4 digits: one digit before the point
            // and digits - 1 after it.
            string fStr = string.Format("{{0:{0}{1}}}", exponentChar, significantDigitsInFormatString - 1);
            string numberText = string.Format(fStr, valueToFormat);

            // The E format pads the exponent to three digits, so the last five characters are the
            // letter, the sign and the digits; this keeps the first two, for example "E+" from
            // "1.235E+003".
            string expDir = numberText.Substring(numberText.Length - 5, 2);
            double parsedOutput = valueToFormat;
            try
            {
                // Parsing the rounded text decides the exponent. For example, 999.96 at 4 digits
                // formats as "1.000E+003" and is treated as 1000, giving "1.000 k", not "100.0".
                // If the text fails to parse, the unrounded input is used instead.
                parsedOutput = double.Parse(numberText);
            }
            catch
            {
            }
            // Having rounded the number, there may be MORE SignificantDigitsInFormatString
            // to the left of the decimal point than intended.
            // E.g. if the format string requests 5 sig digits, 99999.9 will be rounded to
            // 100000 whereas we really want 1e5 (100.000e3)
            // So, turn tickerModStart up so instead of e.g. 123456 @ 2dp
            // (4 sig digits < 5 so tickerModStart = 0) give:  123.456e3  (5 sig digits)
            if (parsedOutput == 0)
            {
                precisionIsLarge = true;
                exponent = 0;
                tickerModStart = 0;
            }
            else //we have something different from 0
            {
                // Large values use exponent = floor(log10) and shift right by exponent % 3: 12350
                // gives exponent 4 and shift 1.
                double exponentTemp = Math.Log10(Math.Abs(parsedOutput));
                if (exponentTemp >= 0.0)
                {
                    precisionIsLarge = true;
                    exponent = (int)exponentTemp;
                    tickerModStart = exponent % 3;
                }
                else
                {
                    // Small values keep the exponent as a positive count and shift to reach the
                    // next multiple of three: 0.0123 gives floor(-1.91) = -2, so exponent 2 and
                    // shift 3 - 2 = 1.
                    precisionIsLarge = false;
                    exponent = (int)Math.Abs(Math.Floor(exponentTemp));
                    int smaller = exponent % 3;
                    tickerModStart = (smaller == 0) ? 0 : 3 - smaller;
                }
            }
            // Drops the five exponent characters. The separator index comes from numberText, but
            // it is valid for sb because sb starts with the same text; both use the current
            // culture's separator, as string.Format did.
            StringBuilder sb = new StringBuilder(numberText.Substring(0, numberText.Length - 5));
            string numberDecimalSeparator = NumberFormatInfo.CurrentInfo.NumberDecimalSeparator;
            int decimalSeparatorIndex = numberText.IndexOf(numberDecimalSeparator);
            if (decimalSeparatorIndex != -1)
            {
                // Moves the separator right by the shift: "1.235" with shift 1 becomes "12.35".
                int newIndex = decimalSeparatorIndex + tickerModStart;
                sb.Remove(decimalSeparatorIndex, numberDecimalSeparator.Length);
                // When the shift reaches the end of the digits, the separator is left out, so
                // "1.2" shifted by 2 becomes "12" and not "12.".
                if (newIndex < sb.Length)
                {
                    sb.Insert(newIndex, numberDecimalSeparator);
                }
            }
            //padding, pad with zeroes between significant digits
            int paddingNumber = Math.Max(0, tickerModStart - significantDigitsInFormatString + 1);
            if (paddingNumber > 0)
            {
                sb.Append(new string('0', paddingNumber));
            }
            // The exponent is stored without its sign, so large values subtract the shift and
            // small ones add it; both land on a multiple of three, such as 5 - 2 = 3 or 2 + 1 = 3.
            if (precisionIsLarge)
            {
                exponent -= tickerModStart;
            }
            else
            {
                exponent += tickerModStart;
            }

            string siString = string.Empty;
            int exponentPower = exponent * ((precisionIsLarge) ? 1 : -1);
            string fmtChars = GetFormatChars(format);
            // A and P use the one-letter prefix and S uses the full word. A lone format letter
            // gets a space before the prefix, while the t forms join it directly: "12.35 k"
            // against "12.35k".
            if ((fmtChars[0] == 'A' || fmtChars[0] == 'P') && ExponentInSiRange(exponentPower))
            {
                //add separator for single char formatter
                if (fmtChars.Length == 1)
                    siString = " ";
                siString += GetSiPrefixAbbreviation(exponentPower);
            }
            else if (fmtChars[0] == 'S' && ExponentInSiRange(exponentPower))
            {
                if (fmtChars.Length == 1)
                    siString = " ";
                siString += GetSiPrefix(exponentPower);
            }
            else if (fmtChars.Length == 2)
            {
                if (precisionIsLarge)
                    expDir = expDir.Substring(0, 1);
                siString = string.Format("{0}{1}", expDir, exponent);
            }
            else
            {



                siString = string.Format("{0}{1:000}", expDir, exponent);
            }
            sb.Append(siString);
            return sb.ToString();
        }

        /// <summary>
        /// Exponents reaching this point are already multiples of three, so each value in -24..24
        /// has a case in both prefix tables.
        /// </summary>
        private bool ExponentInSiRange(int exponent)
        {
            if (exponent > 24 || exponent < -24)
                return false;
            return true;
        }
        /// <summary>
        /// Keeps only letters, in order: "A4" gives "A" and "M3t" gives "Mt".
        /// </summary>
        private string GetFormatChars(string format)
        {
            StringBuilder formatOut = new StringBuilder();
            foreach (char part in format)
            {
                if (char.IsLetter(part))
                    formatOut.Append(part);
            }
            return formatOut.ToString();
        }
        /// <summary>
        /// Collects digits and signs from anywhere in the format and parses them as one integer, so
        /// "P-3" gives -3. If there are none, the default is returned. A sign with no digits, as in
        /// "M-", makes int.Parse throw.
        /// </summary>
        private int GetSignificantDigits(string format)
        {
            StringBuilder sigDigs = new StringBuilder();
            foreach (char part in format)
            {
                if (char.IsDigit(part) || part == '-' || part == '+')
                    sigDigs.Append(part);
            }
            string sigDigsString = sigDigs.ToString();
            if (sigDigsString.Length > 0)
                return int.Parse(sigDigsString);
            return s_defaultSignificantDigits;
        }
        #endregion

        #region Static Functions
        static public string GetSiPrefix(int exponent)
        {
            switch (exponent)
            {
                case -24:
                    return "yocto";
                case -21:
                    return "zepto";
                case -18:
                    return "atto";
                case -15:
                    return "femto";
                case -12:
                    return "pico";
                case -9:
                    return "nano";
                case -6:
                    return "micro";
                case -3:
                    return "milli";
                case 0:
                    return string.Empty;
                case 3:
                    return "kilo";
                case 6:
                    return "mega";
                case 9:
                    return "giga";
                case 12:
                    return "tera";
                case 15:
                    return "peta";
                case 18:
                    return "exa";
                case 21:
                    return "zetta";
                case 24:
                    return "yotta";
                default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// Shared by every instance and keyed by boxed char, mapping each prefix letter to its
        /// SiPrefix entry.
        /// </summary>
        static private Hashtable mSiPrefixes = new Hashtable();

        public static bool IsSiPrefix(char chr)
        {
            return (mSiPrefixes[chr] != null);
        }

        /// <summary>
        /// Accepts both 'µ' and 'u' for micro and returns 0 for any other char, so an unknown char
        /// reads the same as having no prefix.
        /// </summary>
        public static int GetExponent(char chr)
        {
            SiPrefix p = mSiPrefixes[chr] as SiPrefix;
            if (p == null)
            {
                return 0;
            }
            return p.Exponent;
        }

        /// <summary>
        /// Emits 'µ' for micro, never 'u', though the lookup table accepts both.
        /// </summary>
        public string GetSiPrefixAbbreviation(int exponent)
        {
            switch (exponent)
            {
                case -24:
                    return "y";
                case -21:
                    return "z";
                case -18:
                    return "a";
                case -15:
                    return "f";
                case -12:
                    return "p";
                case -9:
                    return "n";
                case -6:
                    return "µ";
                case -3:
                    return "m";
                case 0:
                    return string.Empty;
                case 3:
                    return "k";
                case 6:
                    return "M";
                case 9:
                    return "G";
                case 12:
                    return "T";
                case 15:
                    return "P";
                case 18:
                    return "E";
                case 21:
                    return "Z";
                case 24:
                    return "Y";
                default:
                    return string.Empty;
            }
        }
        #endregion

        #region General Utility Functions
        /// <summary>
        /// string.IsInterned returns null for text not in the intern pool. Every accepted name is a
        /// literal in this switch, so a matching text returns that literal, while null falls to
        /// default.
        /// </summary>
        private bool IsValidFormat(string format)
        {
            bool isValidFormat = false;
            switch (string.IsInterned(GetFormatChars(format)))
            {
                case "M":
                case "m":
                case "Mt":
                case "mt":
                case "A":
                case "S":
                case "At":
                case "St":
                case "P":
                case "Pt":
                    isValidFormat = true;
                    break;
                default:
                    break;
            }
            return isValidFormat;
        }
        #endregion

        #region Static Factory Methods

        /// <summary>
        /// Declared after mSiPrefixes, so static initialization creates the empty table before this
        /// constructor fills it; the constructor's Count check relies on that order.
        /// </summary>
        static private PrecisionEngineeringFormatter sStaticFormatter =
            new PrecisionEngineeringFormatter();

        #endregion

        /// <summary>
        /// Builds one shared instance on first use. The null check is repeated inside the lock so
        /// that two racing threads create only one; its constructor finds the table already filled.
        /// </summary>
        public static PrecisionEngineeringFormatter Default
        {
            get
            {
                if (s_defaultEngFormatter == null)
                {
                    lock (typeof(PrecisionEngineeringFormatter))
                    {
                        if (s_defaultEngFormatter == null)
                            s_defaultEngFormatter = new PrecisionEngineeringFormatter();
                    }
                }
                return s_defaultEngFormatter;
            }
        }

        #region Implementation of IFormatProvider
        /// <summary>
        /// Returns itself only when asked for ICustomFormatter, which is how string.Format finds
        /// the Format method; any other request gets null.
        /// </summary>
        object IFormatProvider.GetFormat(System.Type formatType)
        {
            if (formatType == typeof(ICustomFormatter))
            {
                return this;
            }
            return null;
        }
        #endregion

        #region SiPrefix
        /// <summary>
        /// Pairs a prefix letter with its power of ten for the lookup table.
        /// </summary>
        private class SiPrefix
        {
            public char Prefix;
            public int Exponent;

            public SiPrefix(char prefix, int exponent)
            {
                Prefix = prefix;
                Exponent = exponent;
            }
        }
        #endregion
    }
}
