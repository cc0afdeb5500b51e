/*
 * One text name/value pair, with a parameterless constructor for XmlSerializer and a two-argument
 * one that sets both fields without checking them.
 */
using System;
using System.Xml.Serialization;

namespace Keysight.STF.Type
{
	public class GlobalAppPreference
	{
		string m_Name;
		string m_Value;

		public string Name
		{
			get { return m_Name; }
			set { m_Name = value; }
		}

		public string Value
		{
			get { return m_Value; }
			set { m_Value = value; }
		}

		public GlobalAppPreference()
		{
		}

		public GlobalAppPreference(string name, string value)
		{
			m_Name = name;
			m_Value = value;
		}
	}// endclass
}// namespace
