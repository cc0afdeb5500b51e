using System;
using Keysight.STF.Type;

namespace Keysight.STF.Data
{
    /// <summary>
    /// Variable table for storing waveform data arrays
    /// </summary>
    [Serializable]
    public class WAVTable : VariableTable
    {
        /// <summary>
        /// To set a waveform array to a hash key
        /// </summary>
        /// <param name="key">
        /// Hash key
        /// </param>
        /// <param name="value">
        /// Waveform array
        /// </param>
        /// <returns>
        /// True if succeed
        /// </returns>
        public bool SetValue(string key, double[] value)
        {
            // Only this overload limits values to double[]. The inherited SetValue(string, object)
            // still stores anything, and GetValue then throws InvalidCastException for that key.
            return base.SetValue(key, value);
        }

        /// <summary>
        /// To get a waveform array with a specific hash key
        /// </summary>
        /// <param name="key">
        /// Hash key
        /// </param>
        /// <returns>
        /// Waveform array of hash key
        /// </returns>
        /// <exception cref="DataException">Hash key does not exist</exception>
        public new double[] GetValue(string key)
        {
            // This hides the base method, so a caller holding a VariableTable reference gets the
            // object version without the cast.
            return (double[])base.GetValue(key);
        }

        /// <summary>
        /// To update the waveform array of hash key
        /// </summary>
        /// <param name="key">
        /// Hash key
        /// </param>
        /// <param name="value">
        /// Waveform array
        /// </param>
        /// <returns>
        /// True if success
        /// </returns>
        /// <exception cref="DataException">Hash key does not exist</exception>
        public bool UpdateValue(string key, double[] value)
        {
            // The inherited object overload still bypasses the double[] limit.
            return base.UpdateValue(key, value);
        }

        /// <summary>
        /// Constructor
        /// </summary>
        public WAVTable()
        {
        }
    }
}
