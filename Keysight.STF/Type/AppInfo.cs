/*
 * Holds application-wide settings as read/write properties, each backed by one private field, with
 * XmlSerializer attributes that write the tool list as a ToolItems element of ToolItem children.
 * Only AppVersion and BetaVersion compute anything: AppVersion reformats the stored version text
 * on every read, and BetaVersion parses that formatted text again to look for a build part. No
 * field is initialized, so strings and the tool array start null and the booleans false until set.
 */
using System;
using System.Xml.Serialization;

namespace Keysight.STF.Type
{
	public class AppInfo
	{
		string m_Model;
		string m_AppName;
		string m_SplashScreenImage;
		string m_DefaultReportBaseDir;
		string	m_DefaultDeviceName;
		string	m_PantherRequiredOptions;
		string	m_InfiniiumRequiredOptions;
		string m_PantherRequiredFeatureString;
		string m_InfiniiumRequiredFeatureString;
		/// <summary>
		/// Raw version text exactly as set; it must parse with System.Version (two to four
		/// dot-separated numbers) before AppVersion or BetaVersion is read, since the Version
		/// constructor throws on null or malformed text.
		/// </summary>
		string m_AppVersion;
		string m_HelpFile;
        string m_PdfUserManual;
		/// <summary>
		/// Minimum version parts are kept as text; nothing in this class parses or compares them.
		/// </summary>
		string m_InfiniiumMinMajorVersion;
		string m_InfiniiumMinMinorVersion;
		string m_InfiniiumMinVersionFriendly;
		string m_PantherMinMajorVersion;
		string m_PantherMinMinorVersion;
		string m_PantherMinVersionFriendly;
		string m_RaptorMinVersionFriendly;
		bool   m_DisableSWVersionCheck;
		bool   m_CheckCapabilities;
		bool m_RestoreSetupOnExit;
		ToolItem[] m_ToolItems;

		public string Name
		{
			get { return m_AppName; }
			set { m_AppName = value; }
		}

		public string	Model
		{
			get { return m_Model; }
			set { m_Model = value; }
		}
		
		public string SplashScreenImage
		{
			get { return m_SplashScreenImage; }
			set { m_SplashScreenImage = value; }
		}
		                                                                                         
		public string	DefaultReportBaseDir
		{
			get { return m_DefaultReportBaseDir; }
			set { m_DefaultReportBaseDir = value; }
		}

		public string	DefaultDeviceName
		{
			get { return m_DefaultDeviceName; }
			set { m_DefaultDeviceName = value; }
		}

		public string	PantherRequiredOptions
		{
			get { return m_PantherRequiredOptions; }
			set { m_PantherRequiredOptions = value; }
		}

		public string	PantherRequiredFeatureString
		{
			get { return m_PantherRequiredFeatureString; }
			set { m_PantherRequiredFeatureString = value; }
		}

		public string	InfiniiumRequiredOptions
		{
			get { return m_InfiniiumRequiredOptions; }
			set { m_InfiniiumRequiredOptions = value; }
		}

		public string InfiniiumRequiredFeatureString
		{
			get { return m_InfiniiumRequiredFeatureString; }
			set { m_InfiniiumRequiredFeatureString = value; }
		}

		public string AppVersion
		{
			get { 
				// Minor is padded to two digits and Build, when present, to four: "2.1.37" reads
				// back as "2.01.0037", while "2.1" and "2.1.0" both read back as "2.01".
				// Reformatting "2.01.0037" gives the same text, so writing the read value back
				// keeps it stable.
				Version ver = new Version(m_AppVersion);
				string AppVersion = string.Format("{0}.{1:00}", ver.Major, ver.Minor);
				// Version.Build is -1 when the text had only two parts, so this test skips both a
				// missing build and a zero build.
				if (ver.Build > 0)
				{
					AppVersion += string.Format(".{0:0000}", ver.Build);
				}
				return AppVersion;
			}
			set { m_AppVersion = value; }
		}

		public string	HelpFile
		{
			get { return m_HelpFile; }
			set { m_HelpFile = value; }
		}

        public string PdfUserManual
        {
            get { return m_PdfUserManual; }
            set { m_PdfUserManual = value; }
        }

		public string InfiniiumMinMajorVersion
		{
			get { return m_InfiniiumMinMajorVersion; }
			set { m_InfiniiumMinMajorVersion = value; }
		}

		public string InfiniiumMinMinorVersion
		{
			get { return m_InfiniiumMinMinorVersion; }
			set { m_InfiniiumMinMinorVersion = value; }
		}

		public string InfiniiumMinVersionFriendly
		{
			get { return m_InfiniiumMinVersionFriendly; }
			set { m_InfiniiumMinVersionFriendly = value; }
		}

		public string PantherMinMajorVersion
		{
			get { return m_PantherMinMajorVersion; }
			set { m_PantherMinMajorVersion = value; }
		}

		public string PantherMinMinorVersion
		{
			get { return m_PantherMinMinorVersion; }
			set { m_PantherMinMinorVersion = value; }
		}

		public string PantherMinVersionFriendly
		{
			get { return m_PantherMinVersionFriendly; }
			set { m_PantherMinVersionFriendly = value; }
		}

		public string RaptorMinVersionFriendly
		{
			get { return m_RaptorMinVersionFriendly; }
			set { m_RaptorMinVersionFriendly = value; }
		}

		public bool DisableSWVersionCheck
		{
			get { return m_DisableSWVersionCheck; }
			set { m_DisableSWVersionCheck = value; }
		}

		public bool CheckCapabilities
		{
			get { return m_CheckCapabilities; }
			set { m_CheckCapabilities = value; }
		}

		public bool RestoreSetupOnExit
		{
			get { return m_RestoreSetupOnExit; }
			set { m_RestoreSetupOnExit = value; }
		}
	
        [XmlArray("ToolItems")]               
        [System.Xml.Serialization.XmlArrayItem("ToolItem")]
		public ToolItem[]	ToolItems
		{
			get { return m_ToolItems; }  
			set { m_ToolItems = value; 	} 
		}

// true if we have defined the build number
        public bool BetaVersion
        {
            get
            {
                // Parses the formatted AppVersion rather than the raw field, e.g. "2.01.0037"
                // gives Build 37 and true, and "2.01" gives -1 and false; having only a getter, it
                // is not written by XmlSerializer.
                Version ver = new Version(AppVersion);
                return (ver.Build > 0);
            }
        }

	}// class app info

} // namespace
