/*
 * Keeps named doubles in the VariableTable base, each boxed with a flag marking it configurable;
 * TableManager writes only flagged entries to saved settings.
 */
using System;

namespace Keysight.STF.Data
{
    [Serializable]
    public class NUMTable: VariableTable
    {
		[Serializable]
        private struct NUMFormat
        {
            public double Data;
            public bool IsConfig;
        }

        public bool IsValueConfig(string key)
        {
            NUMFormat format = (NUMFormat) base.GetValue(key);
            return format.IsConfig;
        }

        /// <summary>
        /// An existing key keeps its first flag: SetValue("x", 1, true) then SetValue("x", 2,
        /// false) leaves 2, still flagged.
        /// </summary>
        public bool SetValue(string key, double value, bool isConfig)
        {
            if (Table.ContainsKey(key))
            {
                return UpdateValue(key, value);
            }
            else
            {
                NUMFormat format = new NUMFormat();
                format.Data = value;
                format.IsConfig = isConfig;

                return base.SetValue(key, format);
            }
        }

        public double GetValue(string key)
        {
            NUMFormat format = (NUMFormat) base.GetValue(key);
            return format.Data;
        }

        /// <summary>
        ///  Updates value to the variable table
        /// </summary>
        /// <param name="key"></param>
        /// <param name="value"></param>
        public bool UpdateValue(string key, double value)
        {
            // Unboxing copies the struct, so the edited copy must be handed back to the base to
            // take effect.
            NUMFormat format = (NUMFormat) base.GetValue(key);
            format.Data = value;
            return base.UpdateValue(key, format);
        }
    }
}
