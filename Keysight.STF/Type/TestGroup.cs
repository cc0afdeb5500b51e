/*
 * Describes a named, possibly nested group of tests: member test tags under Tests, child groups
 * under SubGroups, and parameters exchanged as one comma-separated string. HasTimebase is
 * serialized as HasCursorMeasurement and starts true. The constructor creates only the parameter
 * list; Tag and SubGroups stay null until set.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Keysight.STF.Type
{
	public class TestGroup
	{
		string			m_Name;
		string			m_Description;
		bool			m_HasTimebase = true;
		bool			m_Hidden;
		List<string>	m_Tag;
		List<TestGroup> m_SubGroups;
		List<string>	m_Parameters;

		// default constructor
		public TestGroup()
		{
			m_Parameters = new List<string>();
		}

		public string Name
		{
			get { return m_Name; }
			set { m_Name = value; }
		}

		public string Description
		{
			get { return m_Description; }
			set { m_Description = value; }
		}

        [XmlElement("HasCursorMeasurement")]
        public bool HasTimebase
        {
            get { return m_HasTimebase; }
            set { m_HasTimebase = value; }
        }

        [XmlArray("Tests")]
        [XmlArrayItem("Tag", typeof(string))]
		public List<string> Tag
		{
			get { return m_Tag; }
			set { m_Tag = value; }
		}

        [XmlArray("SubGroups")]
        [XmlArrayItem("TestGroup", typeof(TestGroup))]
        public List<TestGroup> SubGroups
        {
            get { return m_SubGroups; }
            set { m_SubGroups = value; }
        }

		public string Params
		{
			get
			{
				// Adds a comma after every item, so ["a","b"] reads as "a,b," and an empty list
				// reads as "".
				string joined = string.Empty;
				foreach (string parameter in m_Parameters)
				{
					joined = joined + parameter + ",";
				}
				return joined;
			}

			set
			{
				// Appends to the existing list without clearing it, and Split keeps empty pieces,
				// so "a,b," adds "a", "b" and an empty string.
				foreach (string parameter in value.Split(','))
				{
					m_Parameters.Add(parameter);
				}
			}
		}

		// Used internally to be fast
        [XmlIgnore]
		public List<string> Parameters
		{
            // Hands out the live list, so changes to it show up in Params; XmlIgnore leaves Params
            // as the only serialized form.
            get { return m_Parameters; }
		}

		public bool Hidden
		{
            get { return m_Hidden; }
			set { m_Hidden = value; }
		}
	}//endclass
}//endnamespace
