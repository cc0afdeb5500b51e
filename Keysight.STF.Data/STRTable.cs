/*
 * Keeps named strings in the VariableTable base, each boxed with a flag marking it configurable,
 * as the numeric table does. TableManager saves only flagged entries and writes loaded values back
 * through UpdateValue.
 */
using System;

namespace Keysight.STF.Data
{
    [Serializable]
    public class STRTable: VariableTable
    {
		[Serializable]
        private struct STRFormat
        {
            public string Data;
            public bool IsConfig;
        }

        public bool IsValueConfig(string key)
        {
            STRFormat format = (STRFormat) base.GetValue(key);
            return format.IsConfig;
        }

        public string GetValue(string key)
        {
            STRFormat format = (STRFormat) base.GetValue(key);
            return format.Data;
        }

        /// <summary>
        ///  Stores string data to variable table
        /// </summary>
        /// <param name="key">Index</param>
        /// <param name="value">String variable</param>
        public bool SetValue(string key, string value, bool isConfig)
        {
            // A null value stores nothing and still returns true, so a null never replaces an
            // earlier string.
            if (value != null)
            {
                // An existing key keeps the flag from its first insert; only the text changes.
                if (Table.ContainsKey(key))
                {
                    return UpdateValue(key, value);
                }
                else
                {
                    STRFormat format = new STRFormat();
                    format.Data = value;
                    format.IsConfig = isConfig;
                    return base.SetValue(key, format);
                }
            }
            return true;
        }

        /// <summary>
        ///  Updates value to the variable table
        /// </summary>
        /// <param name="key"></param>
        /// <param name="value"></param>
        public bool UpdateValue(string key, string value)
        {
            // Unboxing copies the struct, so the edited copy must be passed back to the base to
            // take effect.
            STRFormat format = (STRFormat) base.GetValue(key);
            format.Data = value;
            return base.UpdateValue(key, format);
        }
    }
}
