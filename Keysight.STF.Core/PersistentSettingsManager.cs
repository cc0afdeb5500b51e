using System;
using System.Collections.Generic;
using Keysight.STF.Type;

namespace Keysight.STF.Core
{
    /// <summary>
    /// Persistent settings manager for access all STF preferences there.
    /// </summary>
    public class PersistentSettingsManager
    {
        /// <summary>
        /// Holds name and value pairs; lookups scan the list by exact, case-sensitive name.
        /// </summary>
        private List<GlobalAppPreference> m_PrefList;

        /// <summary>
        /// Initializes this object instance and initializes preference.
        /// </summary>
        public PersistentSettingsManager()
        {
            m_PrefList = new List<GlobalAppPreference>();
            FillPreferences();
        }

        /// <summary>
        /// Loads the preferences from specified preference list.
        /// </summary>
        /// <param name="preferences"></param>
        public void LoadSettings(List<GlobalAppPreference> preferences)
        {
            m_PrefList.Clear();
            // Replaces the defaults entirely, so preferences missing from the loaded list are no
            // longer there.
            m_PrefList.AddRange(preferences);
        }

        /// <summary>
        /// Returns the current list of preferences for save.
        /// </summary>
        /// <returns></returns>
        public List<GlobalAppPreference> SaveSettings()
        {
            // Returns the live list, not a copy, so changes made by the caller affect these
            // settings.
            return m_PrefList;
        }

        /// <summary>
        /// Sets preference values.
        /// </summary>
        /// <param name="name">preference name</param>
        /// <param name="value">preference value</param>
        public void SetValue(string name, string value)
        {
            // Names that are not in the list are ignored, not added; every entry with a matching
            // name is updated.
            if (!String.IsNullOrEmpty(name))
            {
                foreach (GlobalAppPreference pref in m_PrefList)
                {
                    if (pref.Name == name)
                    {
                        pref.Value = value;
                    }
                }
            }
        }
        /// <summary>
        /// Gets preference value.
        /// </summary>
        /// <param name="name">preference name</param>
        /// <returns></returns>
        public string GetValue(string name)
        {
            // Unknown, null or empty names give an empty string. If a name appears twice, the last
            // match wins.
            string retVal = String.Empty;
            if (!String.IsNullOrEmpty(name))
            {
                foreach (GlobalAppPreference pref in m_PrefList)
                {
                    if (pref.Name == name)
                    {
                        retVal = pref.Value;
                    }
                }
            }
            return retVal;
        }

        /// <summary>
        /// Fills in all the predefined preference.
        /// </summary>
        private void FillPreferences()
        {
            // This is the only default preference, and it exists only until LoadSettings replaces
            // the list.
            m_PrefList.Add(new GlobalAppPreference("Show connection dialog", "true"));
        }
    }
}
