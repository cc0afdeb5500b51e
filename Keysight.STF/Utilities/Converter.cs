/*
 * Turns doubles into short display strings with an SI prefix chosen by magnitude, and converts
 * between integers and hex text. Each unit method picks a prefix band, scales the value, converts
 * it with Convert.ToString, and passes the text to TruncateNumberText, which cuts it to a fixed
 * number of decimals and drops an all-zero fraction. The class holds no state.
 */
using System;

namespace Keysight.STF.Utilities
{
	public class Converter
	{
		public Converter()
		{
		}


        /// <summary>
        /// Cuts the text to nFraction digits after the first '.', without rounding, then drops the
        /// point and fraction if every kept digit is 0. With 3: "1.23456" becomes "1.234", "2.0001"
        /// becomes "2", "1.2000" becomes "1.200", and "1.5" passes the length check unchanged. Text
        /// with no '.' (whole numbers, other decimal separators) is returned as is.
        /// </summary>
        private string TruncateNumberText(string strText, short nFraction)
        {
            // Cut off trailing digits that are zeroes
            //
            Int32 nPointOffset = strText.IndexOf(".");
            if (nPointOffset == -1
            || strText.Length - nPointOffset <= nFraction)
            {
                return strText;
            }

            strText = strText.Substring(0, nPointOffset + nFraction + 1);

            nPointOffset = strText.IndexOf(".");
            string strDigits = strText.Substring(nPointOffset + 1, strText.Length - nPointOffset - 1);
            for (int nLoop = 0; nLoop < strDigits.Length; nLoop++)
            {
                strDigits.Substring(nLoop, 1);
                if (strDigits.Substring(nLoop, 1) != "0")
                {
                    return strText;
                }
            }

            strText = strText.Substring(0, nPointOffset);

            return strText;
        }
		// Formatting functions
        public string ConvertDoubleToVoltageString(double nVoltage)
		{
            // Rounding to 12 decimals first sends anything under 0.5 pV to the zero branch; e.g.
            // 0.5 takes the mV branch and gives "500 mV", and 2.71828 gives "2.718 V".
            nVoltage = System.Math.Round(nVoltage, 12);
            if (Math.Abs(nVoltage) < (Math.Pow(10, -12)))
			{	// 0
				return "0 V";
			}
            else if (Math.Abs(nVoltage) >= 1)
			{	// V
                return TruncateNumberText(System.Convert.ToString(nVoltage), 3) + " V";
            }
            else if (Math.Abs(nVoltage) >= Math.Pow(10, -3))
			{	// mV
                return TruncateNumberText(System.Convert.ToString(nVoltage * 1000), 3) + " mV";
            }
            else if (Math.Abs(nVoltage) >= Math.Pow(10, -6))
			{	// uV
                return TruncateNumberText(System.Convert.ToString(nVoltage * 1000000), 3) + " uV";
            }
            else if (Math.Abs(nVoltage) >= Math.Pow(10, -9))
			{	// nV
                return TruncateNumberText(System.Convert.ToString(nVoltage * 1000000000), 3) + " nV";
            }
            else if (Math.Abs(nVoltage) >= Math.Pow(10, -12))
			{	// pV
                return TruncateNumberText(System.Convert.ToString(nVoltage * 1000000000000), 3) + " pV";
            }

            // Reached only for NaN, since every comparison with NaN is false.
            return "0 V";
		}

        public string ConvertDoubleToCurrentString(double nCurrent)
		{
            // Same band ladder as the voltage method; Math.Abs picks the band while the sign is
            // kept, so -0.5 gives "-500 mA".
            nCurrent = System.Math.Round(nCurrent, 12);
            if (Math.Abs(nCurrent) < (Math.Pow(10, -12)))
			{	// 0
				return "0 A";
			}
            else if (Math.Abs(nCurrent) >= 1)
			{	// A
                return TruncateNumberText( System.Convert.ToString(nCurrent), 3) + " A";
            }
            else if (Math.Abs(nCurrent) >= Math.Pow(10, -3))
			{	// mA
                return TruncateNumberText(System.Convert.ToString(nCurrent * 1000), 3) + " mA";
            }
            else if (Math.Abs(nCurrent) >= Math.Pow(10, -6))
			{	// uA
                return TruncateNumberText(System.Convert.ToString(nCurrent * 1000000), 3) + " uA";
            }
            else if (Math.Abs(nCurrent) >= Math.Pow(10, -9))
			{	// nA
                return TruncateNumberText(System.Convert.ToString(nCurrent * 1000000000), 3) + " nA";
            }
            else if (Math.Abs(nCurrent) >= Math.Pow(10, -12))
			{	// pA
                return TruncateNumberText(System.Convert.ToString(nCurrent * 1000000000000), 3) + " pA";
            }

            return "0 A";
		}

        public string ConvertDoubleToString(double nValue)
		{
            // Only the decimal cut, with no prefix: 3.14159 gives "3.141" and 2.0 gives "2".
            return TruncateNumberText(System.Convert.ToString(nValue), 3);
		}

        public string ConvertDoubleToString(double nValue, string strUnits)
		{
            // Same ladder, with the prefix letter placed before strUnits but no prior rounding, so
            // any magnitude under 1e-12 gives "0 " plus the unit; e.g. 0.25 with "W" gives "250
            // mW".
            if (Math.Abs(nValue) < (Math.Pow(10, -12)))
			{	// 0
				return "0 " + strUnits;
			}
            else if (Math.Abs(nValue) >= 1)
			{	// V
                return TruncateNumberText(System.Convert.ToString(nValue), 3) + " " + strUnits;
            }
            else if (Math.Abs(nValue) >= Math.Pow(10, -3))
			{	// mV
                return TruncateNumberText(System.Convert.ToString(nValue * 1000), 3) + " m" + strUnits;
            }
            else if (Math.Abs(nValue) >= Math.Pow(10, -6))
			{	// uV
                return TruncateNumberText(System.Convert.ToString(nValue * 1000000), 3) + " u" + strUnits;
            }
            else if (Math.Abs(nValue) >= Math.Pow(10, -9))
			{	// nV
                return TruncateNumberText(System.Convert.ToString(nValue * 1000000000), 3) + " n" + strUnits;
            }
            else if (Math.Abs(nValue) >= Math.Pow(10, -12))
			{	// pV
                return TruncateNumberText(System.Convert.ToString(nValue * 1000000000000), 3) + " p" + strUnits;
            }

            return "0 " + strUnits;
		}

        public string ConvertDoubleToTimeString(double nTime)
		{
            // Zero and NaN read "0 ns" rather than "0 s"; e.g. 0.5 gives "500 ms".
            nTime = System.Math.Round(nTime, 12);
            if (Math.Abs(nTime) < (Math.Pow(10, -12)))
			{	// 0
                return "0 ns";
			}
            else if (Math.Abs(nTime) >= 1)
			{	// sec
                return TruncateNumberText(System.Convert.ToString(nTime), 3) + " s";
            }
            else if (Math.Abs(nTime) >= Math.Pow(10, -3))
			{	// msec
                return TruncateNumberText(System.Convert.ToString(nTime * 1000), 3) + " ms";
            }
            else if (Math.Abs(nTime) >= Math.Pow(10, -6))
			{	// usec
                return TruncateNumberText(System.Convert.ToString(nTime * 1000000), 3) + " us";
            }
            else if (Math.Abs(nTime) >= Math.Pow(10, -9))
			{	// nsec
                return TruncateNumberText(System.Convert.ToString(nTime * 1000000000), 3) + " ns";
            }
            else if (Math.Abs(nTime) >= Math.Pow(10, -12))
			{	// psec
                return TruncateNumberText(System.Convert.ToString(nTime * 1000000000000), 3) + " ps";
            }

            return "0 ns";
		}

        public string ConvertDoubleToFrequencyString(double nFrequency)
		{
            // Rounds to one decimal, steps by 1000 and keeps two decimals, so 0.4 gives "0 Hz",
            // 2500000 gives "2.5 MHz", and 1234567 gives "1.23 MHz"; 1e9 and above falls through
            // to GHz.
            nFrequency = System.Math.Round(nFrequency, 1);
            if (Math.Abs(nFrequency) < 0.5)
			{	// 0
				return "0 Hz";
			}
            else if (Math.Abs(nFrequency) < 1000)
			{	// Hz
                return TruncateNumberText(System.Convert.ToString(nFrequency), 2) + " Hz";
            }
            else if (Math.Abs(nFrequency) < 1000000)
			{	// kHz
                return TruncateNumberText(System.Convert.ToString(nFrequency / 1000), 2) + " kHz";
            }
            else if (Math.Abs(nFrequency) < 1000000000)
			{	// MHz
                return TruncateNumberText(System.Convert.ToString(nFrequency / 1000000), 2) + " MHz";
			}
            return TruncateNumberText(System.Convert.ToString(nFrequency / 1000000000), 2) + " GHz";
		}

        public string ConvertDoubleToMagnitudeString(double nAmplitude)
        {
            // The int cast truncates toward zero: -3.7 gives "-3 db" and 9.99 gives "9 db".
            int nValue = (int)nAmplitude;

            return nValue.ToString() + " db";
        }

        public string ConvertIntToHexString(int nValue)
		{
			// Lowercase hex without padding; negative values show their 32-bit two's complement,
			// e.g. 255 gives "ff" and -1 gives "ffffffff".
			return Convert.ToString(nValue, 16);
		}

        public string ConvertByteToHexString(byte nValue)
        {
            // Only 0 to 15 map to a single uppercase digit, e.g. 11 gives "B"; any other byte
            // returns an empty string.
            switch (nValue)
            {
                case 0: return "0";
                case 1: return "1";
                case 2: return "2";
                case 3: return "3";
                case 4: return "4";
                case 5: return "5";
                case 6: return "6";
                case 7: return "7";
                case 8: return "8";
                case 9: return "9";
                case 10: return "A";
                case 11: return "B";
                case 12: return "C";
                case 13: return "D";
                case 14: return "E";
                case 15: return "F";
            }
            return "";
        }

        public long ConvertHexStringToLong(string strHex)
        {
            // "XX" reads as 0. Other text must be bare hex digits with no prefix or sign, or
            // Int64.Parse throws; "1A" gives 26, and "FFFFFFFFFFFFFFFF" gives -1 because sixteen
            // digits are read as a two's-complement long.
            if (strHex == "XX")
            {
                return 0;
            }
            else
            {
                return Int64.Parse(strHex, System.Globalization.NumberStyles.AllowHexSpecifier);
            }
        }
	} 
} 
