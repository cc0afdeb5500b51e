/*
 * Records whether the test with a given tag is enabled, serialized as tag and enabled attributes
 * on its element.
 */
using System;
using System.Xml.Serialization;

namespace Keysight.STF.Type
{
	[Serializable]
	public class ProjectFileUISettingsItem
	{
		string m_TestTag;
		bool m_Enabled;

		[XmlAttribute("tag")]
		public string TestTag
		{
			get { return m_TestTag; }
			set { m_TestTag = value; }
		}

		[XmlAttribute("enabled")]
		public bool Enabled
		{
			get { return m_Enabled; }
			set { m_Enabled = value; }
		}

	} // endclass
} // namespace
