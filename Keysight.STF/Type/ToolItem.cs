/*
 * Names an external tool with its path, tooltip and argument array; ToolTipText starts empty while
 * the other fields start null, and Args is serialized as an Args element with one Arg child per
 * string.
 */
using System;

namespace Keysight.STF.Type
{
	/// <summary>
	/// plugins to App
	/// </summary>
	public class ToolItem
	{
		string m_ToolName;
		string m_ToolPath;
		string m_ToolTipText = "";
		string[] m_ToolExeArg;

		public string Name
		{
			get { return m_ToolName; }  
			set { m_ToolName = value; }  
		}

		public string Path
		{
			get { return m_ToolPath; }  
			set { m_ToolPath = value; 	} 
		}

		public string ToolTipText
		{
			get { return m_ToolTipText; }  
			set { m_ToolTipText = value; 	} 
		}

		[System.Xml.Serialization.XmlArray("Args")]
		[System.Xml.Serialization.XmlArrayItem("Arg")]
		public string[]		Args
		{
			get { return m_ToolExeArg; }  
			set { m_ToolExeArg = value; 	} 
		}

	} // endclass
} // namespace
