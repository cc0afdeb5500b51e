using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using Keysight.STF.Type;

namespace Keysight.STF.Data
{
    /// <summary>
    /// 	Table Manager class
    /// </summary>
    [Serializable]
    public class TableManager
    {
        #region Member Variables
        private WAVTable m_WavTable;
        private STRTable m_StrTable;
        private NUMTable m_NumTable;
        #endregion

        #region Constructor
        /// <summary>
        ///     Default constructor
        /// </summary>
        public TableManager()
        {
            m_NumTable = new NUMTable();
            m_StrTable = new STRTable();
            m_WavTable = new WAVTable();
        }
        #endregion

        #region Get Variable Methods

        /// <summary>
        /// 	Retrieves a string value from the string table.
        /// </summary>
        /// <param name="stringName">Name of the string.</param>
        /// <returns></returns>
        public string GetString(string stringName)
        {
            return m_StrTable.GetValue(stringName);
        }

        /// <summary>
        /// 	Retrieves a numeric value from the numeric table.
        /// </summary>
        /// <param name="numericName">Name of the numeric.</param>
        /// <returns></returns>
        public double GetNumeric(string numericName)
        {
            return m_NumTable.GetValue(numericName);
        }

        /// <summary>
        /// 	Retrieves a waveform value from the waveform table.
        /// </summary>
        /// <param name="waveformName">Name of the waveform.</param>
        /// <returns></returns>
        public double[] GetWaveform(string waveformName)
        {
            return m_WavTable.GetValue(waveformName);
        }
        #endregion

        #region Set Variable Methods

        /// <summary>
        /// 	Stores the string value to the string table.
        /// </summary>
        /// <param name="stringName">Name of the string.</param>
        /// <param name="stringValue">The string value.</param>
        /// <param name="isConfig"> Determines if the variable is a configurable variable. </param>
        public bool SetString(string stringName, string stringValue, bool isConfig)
        {
            return m_StrTable.SetValue(stringName, stringValue, isConfig);
        }

        /// <summary>
        /// 	Stores the numeric value to the numeric table.
        /// </summary>
        /// <param name="numericName">Name of the numeric.</param>
        /// <param name="numericValue">The numeric value.</param>
        /// <param name="isConfig"> Determines if the variable is a configurable variable. </param>
        public bool SetNumeric(string numericName, double numericValue, bool isConfig)
        {
            return m_NumTable.SetValue(numericName, numericValue, isConfig);
        }

        /// <summary>
        /// 	Stores the waveform value to the waveform table.
        /// </summary>
        /// <param name="waveformName">Name of the waveform.</param>
        /// <param name="waveform">The waveform.</param>
        public bool SetWaveform(string waveformName, double[] waveform)
        {
            return m_WavTable.SetValue(waveformName, waveform);
        }
        #endregion

        /// <summary>
        /// 	Gets the configuration settings.
        /// </summary>
        /// <returns></returns>
        public List<ProjectFileConfigs> GetConfigSettings()
        {
            List<ProjectFileConfigs> valueList = new List<ProjectFileConfigs>();

            // Only numeric and string variables marked configurable are gathered, and waveforms
            // are never saved as settings.
            Hashtable allVars = m_NumTable.GetEntireTable();
            foreach (object key in allVars.Keys)
            {
                if (m_NumTable.IsValueConfig(key.ToString()))
                {
                    // Create a ProjectFileConfigs                   
                    ProjectFileConfigs projectConfigs = new ProjectFileConfigs();
                    projectConfigs.Name = key.ToString();
                    // The number is written in full in the invariant culture, as it is read back.
                    projectConfigs.Value = m_NumTable.GetValue(key.ToString()).ToString("R", CultureInfo.InvariantCulture);
                    // The table tags "NUM" and "STR" must match the strings that SetConfigSettings
                    // checks.
                    projectConfigs.TableType = "NUM";

                    valueList.Add(projectConfigs);
                }
            }

            allVars = m_StrTable.GetEntireTable();
            foreach (object key in allVars.Keys)
            {
                if (m_StrTable.IsValueConfig(key.ToString()))
                {
                    // Create a ProjectFileConfigs                   
                    ProjectFileConfigs projectConfigs = new ProjectFileConfigs();
                    projectConfigs.Name = key.ToString();
                    projectConfigs.Value = m_StrTable.GetValue(key.ToString());
                    projectConfigs.TableType = "STR";

                    valueList.Add(projectConfigs);
                }
            }

            return valueList;
        }

        /// <summary>
        /// 	Sets the configuration settings to the tables.
        /// </summary>
        /// <param name="settings">The settings.</param>
        public void SetConfigSettings(List<ProjectFileConfigs> settings)
        {
            if (settings != null)
            {
                // Get the values from the files.
                foreach (ProjectFileConfigs eachSetting in settings)
                {
                    if (eachSetting != null)
                    {
                        if (eachSetting.TableType == "NUM")
                        {
                            if (m_NumTable.DoesContains(eachSetting.Name))
                            {
                                // A value that cannot be parsed throws here and stops any settings
                                // that come after it.
                                m_NumTable.UpdateValue(eachSetting.Name, Double.Parse(eachSetting.Value, CultureInfo.InvariantCulture));
                            }
                        }
                        else if (eachSetting.TableType == "STR")
                        {
                            if (m_StrTable.DoesContains(eachSetting.Name))
                            {
                                m_StrTable.UpdateValue(eachSetting.Name, eachSetting.Value);
                            }
                        }
                    }
                }
            }
        }


        /// <summary>
        /// 	Gets the entire table of Numeric variables.
        /// </summary>
        /// <returns></returns>
        public Hashtable GetEntireNumeric()
        {
            return m_NumTable.GetEntireTable();
        }

        /// <summary>
        ///  Gets the entire table of string variables.
        /// </summary>
        /// <returns></returns>
        public Hashtable GetEntireString()
        {
            return m_StrTable.GetEntireTable();
        }

        /// <summary>
        ///  Gets the entire table of waveform variables.
        /// </summary>
        /// <returns></returns>
        public Hashtable GetEntireWaveform()
        {
            return m_WavTable.GetEntireTable();
        }
    }
}
