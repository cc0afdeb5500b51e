/*
 * Pairs a display-configuration name with a list of per-test UI items, exposed as TestsInvolved;
 * the list starts empty and the name null.
 */
using System;
using System.Collections.Generic;

namespace Keysight.STF.Type
{
	[Serializable]
	public class ProjectFileUIConfigs
	{
        List<ProjectFileUISettingsItem> m_UIItems;
		string m_UIDisplayConfigName;

		public List<ProjectFileUISettingsItem> TestsInvolved
		{
			get { return m_UIItems; }
			set { m_UIItems = value; }
		}
		
		public string UIDisplayConfigName
		{
			get { return m_UIDisplayConfigName; }
			set { m_UIDisplayConfigName = value; }
		}

		public ProjectFileUIConfigs()
		{
            m_UIItems = new List<ProjectFileUISettingsItem>();
		}
	}//endclass	
}//namespace
