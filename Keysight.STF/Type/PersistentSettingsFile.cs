/*
 * Extends ProjectFile with a list of global name/value preferences, written as a GlobalSettings
 * element of GlobalSettingsItem children; the constructor starts the list empty rather than null.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Keysight.STF.Type
{
    public class PersistentSettingsFile : Keysight.STF.Type.ProjectFile
    {
		List<GlobalAppPreference> m_GlobalPref;

        [XmlArray("GlobalSettings")]
		[System.Xml.Serialization.XmlArrayItem("GlobalSettingsItem")]
		public List<GlobalAppPreference> GlobalPreference
        {
			get { return m_GlobalPref; }
			set { m_GlobalPref = value; }
        }

        public PersistentSettingsFile()
		{
			m_GlobalPref = new List<GlobalAppPreference>();
		}
    }
}
