using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.IO;
using System.IO.Compression;
using System.Security;
using System.Net;
using System.Net.Mail;
using System.Net.Security;
using System.Reflection.Emit;
using System.Resources;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Lifetime;
using System.Text;
using System.Windows.Forms;
using Keysight.STF.Remote;
using Keysight.STF.Remote.Advanced;

namespace Keysight.STF.Remote
{
	/// <summary>
	/// Remote utilities class.  Used to create an instance of the Remote Server or an Event Sink.
	/// </summary>
	public sealed class RemoteStfUtilities
    {
        /// <summary>
        /// Utility to create an <see cref="IRemoteStf"/> instance.
        /// </summary>
        /// <param name="ipAddress">The ip address of the remote server.</param>
        /// <returns>Returns an <see cref="IRemoteStf"/> instance.</returns>
        [ActivatorMethod]
        public static IRemoteStf GetRemoteStf(string ipAddress)
        {
			// Activator.GetObject only builds a proxy for the fixed port 9888 and endpoint STFRM
			// and does not contact the server, so an unreachable address surfaces on the first
			// call made through the returned object.
			return (IRemoteStf)Activator.GetObject(
				typeof(IRemoteStf),
				"tcp://"+ ipAddress +":9888/STFRM");
        }

        /// <summary>
        /// Creates an STF Event Sink instance to subscribe to events.
        /// </summary>
        /// <param name="stfServer">A pointer to the remote STF server.</param>
        /// <param name="owner">The client interface form.</param>
        /// <param name="ipAddress">The STF remote server ip address.</param>
        /// <returns></returns>
        [EventSinkFactoryMethod]
        public static StfEventSink CreateStfEventSink(IRemoteStf stfServer, Form owner, string ipAddress)
        {
            // The sink keeps the server, owning form and address it is given; the form is the
            // client window that event handling is tied to.
            return new StfEventSink(stfServer, owner, ipAddress);
        }

        /// <summary>
        /// Gets the local IP addresses.
        /// </summary>
        /// <returns></returns>
        [Browsable(false)]
        public static string GetIPAddress()
        {
            System.Net.IPHostEntry ipEntry = System.Net.Dns.GetHostEntry(System.Net.Dns.GetHostName());
            StringBuilder addresses = new StringBuilder();

            addresses.Append(System.Net.Dns.GetHostName() + ": ");
            for (int i = 0; i < ipEntry.AddressList.Length; i++)
            {
                // The separator goes before every address but the first, so there is no trailing
                // ';', and a host with no addresses yields just "hostname: ".
                if (i > 0)
                    addresses.Append(";");
                addresses.Append(ipEntry.AddressList[i]);
            }
            return addresses.ToString();
        }
	}

	#region Message Event Args
	/// <summary>
	/// Parameters used for the Message event
	/// </summary>
	[Serializable]
	[Category("Advanced Remote Messaging")]
	[Browsable(true)]
	public class MessageEventArgs : EventArgs
	{
		/// <summary>
		/// Message and default constructor
		/// </summary>
		public MessageEventArgs() { ; }

		/// <summary>
		/// Message to display
		/// </summary>
		public string Message
		{
			get { return m_Message; }
			set { m_Message = value; }
		}

		/// Wrap Message (Default is true)
		public bool Wrap
		{
			get { return m_Wrap; }
			set { m_Wrap = value; }
		}

		/// <summary>
		/// Caption
		/// </summary>
		public string Caption
		{
			get { return m_Caption; }
			set { m_Caption = value; }
		}

		/// <summary>
		/// Buttons that will be active on the message box
		/// </summary>
		public MessageBoxButtons Buttons
		{
			get { return m_Buttons; }
			set { m_Buttons = value; }
		}

		/// <summary>
		/// Icon to display
		/// </summary>
		public MessageBoxIcon Icon
		{
			get { return m_Icon; }
			set { m_Icon = value; }
		}

		/// <summary>
		/// Default button for the message box
		/// </summary>
		public MessageBoxDefaultButton DefaultButton
		{
			get { return m_DefaultButton; }
			set { m_DefaultButton = value; }
		}

		/// <summary>
		/// results from the user interaction
		/// </summary>
		public DialogResult Response
		{
			get { return m_Response; }
			set { m_Response = value; }
		}

		/// <summary>
		/// Is additional data required
		/// </summary>
		[Browsable(false)]
		public bool DataRequired
		{
			get { return m_DataRequired; }
			set { m_DataRequired = value; }
		}

		/// <summary>
		/// Additional user response data
		/// </summary>
		public string Data
		{
			get { return m_Data; }
			set { m_Data = value; }
		}

		/// <summary>
		/// Url data
		/// </summary>
		public string Url
		{
			get { return m_Url; }
			set { m_Url = value; }
		}

		/// <summary>
		/// To String
		/// </summary>
		/// <returns></returns>
		public override string ToString()
		{
			// Wrap and Url are not part of this text.
			return "Message='" + Message + "' Caption='" + Caption + "' Buttons=" + Buttons +
				" Icon=" + Icon + " DefaultButton=" + DefaultButton + " Response=" + Response + " DataRequired=" + DataRequired + " Data=" + Data;
		}

		// fields
		private string m_Data;
		private bool m_DataRequired;
		private DialogResult m_Response;
		private string m_Message;
		private string m_Caption;
		private MessageBoxButtons m_Buttons;
		private MessageBoxDefaultButton m_DefaultButton;
		private MessageBoxIcon m_Icon;
		/// <summary>
		/// Wrap is the only option that starts as true. Every other field starts at its type's
		/// default.
		/// </summary>
		private bool m_Wrap = true;
		private string m_Url;
	}
    #endregion

	#region Email Information
    /// <summary>
    /// Contains the Email Information
    /// </summary>
    [Serializable]
    public class EmailInfo
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public EmailInfo()
        {
        }

        /// <summary>
        /// Copy constructor
        /// </summary>
        /// <param name="rhs"></param>
        public EmailInfo(EmailInfo rhs)
        {
            // This is a field-by-field copy. The strings are immutable, so the copy shares no
            // mutable state with rhs.
            Server = rhs.Server;
            From = rhs.From;
            To = rhs.To;
            Subject = rhs.Subject;
            Body = rhs.Body;
        }

        /// <summary>
        /// Email Server Name
        /// </summary>
		public string Server
        {
            get
            {
                return m_Server;
            }
            set
            {
                m_Server = value;
            }
        }

        /// <summary>
        /// From address
        /// </summary>
		public string From
        {
            get
            {
                return m_From;
            }
            set
            {
                m_From = value;
            }
        }

        /// <summary>
        /// Send to address(es)
        /// </summary>
		public string To
        {
            get
            {
                return m_To;
            }
            set
            {
                m_To = value;
            }
        }

        /// <summary>
        /// Subject
        /// </summary>
        [Browsable(false)]
        public string Subject
        {
            get
            {
                return m_Subject;
            }
            set
            {
                m_Subject = value;
            }
        }

        /// <summary>
        /// Body
        /// </summary>
        [Browsable(false)]
        public string Body
        {
            get
            {
                return m_Body;
            }
            set
            {
                m_Body = value;
            }
        }

        /// <summary>
        /// Validates the properties of the email SMTP server.
        /// </summary>
        [Browsable(false)]
        public void Validate()
        {
            // This check sends nothing. It only relies on MailAddress and
            // MailAddressCollection.Add throwing FormatException on a malformed From or To list,
            // and on SmtpClient rejecting the server name, so callers should treat an exception as
            // "invalid".
            MailMessage msg = new MailMessage();
            msg.From = new MailAddress(From);
            // To may hold several comma-separated addresses; Add parses the whole list.
            msg.To.Add(To);
            msg.Subject = string.Empty;
            msg.Body = string.Empty;
            SmtpClient smtp = new SmtpClient(Server);
        }

        /// <summary>
        /// Converts the string definition into a new instance of EmailInfo
        /// </summary>
        /// <param name="definition"></param>
        /// <returns></returns>
        [Browsable(false)]
        public static EmailInfo Parse(string definition)
        {
            return new EmailInfo();
        }

        /// <summary>
        /// Overridden to provide a simple string representation of the object.
        /// </summary>
        /// <returns>String defining this email object</returns>
        public override string ToString()
        {
            var str = string.Empty;
            // Subject and Body are left out on purpose, which keeps the text short, for example
            // "To=a@x;From=b@x;Server=smtp1".
            str += $"To={To}";
            str += $";From={From}";
            str += $";Server={Server}";
            return str;
        }

        // Fields from the format string
        private string m_Server = string.Empty;
        private string m_From = string.Empty;
        private string m_To = string.Empty;
        private string m_Subject = string.Empty;
        private string m_Body = string.Empty;
    }
    #endregion

    #region Result Containers
    [Serializable]
    public class ResultContainer
    {
        public string XmlResults => m_XmlResults;
        public string CsvResults => m_CsvResults;

        [Browsable(false)]
        public MeasurementResult[] m_WorstResults = new MeasurementResult[0];
        [Browsable(false)]
        public string m_XmlResults = string.Empty;
        [Browsable(false)]
        public string m_CsvResults = string.Empty;

        /// <summary>
        /// Results exposes the public field m_WorstResults. It is empty until something assigns
        /// it, and ToString iterates it.
        /// </summary>
        public MeasurementResult[] Results => m_WorstResults;

        public override string ToString()
        {
            string str = string.Empty;
            foreach (MeasurementResult mr in Results)
            {
                str += mr + "\n";
            }
            // The CSV block is printed before the XML block, each after a blank line. Both are
            // empty strings unless they were filled in.
            str += "\n" + CsvResults + "\n" + XmlResults ;
            return str;
        }
    }

    [Serializable]
    public class MeasurementResult
    {

        public string TestName => m_TestName;
        public string TestID => m_TestId;
        public InfoResult[] InfoResults => m_AttributeResults;
        public SpecResult[] SpecResults => m_PassFailResults;
        public string[] ImageFiles => m_ImageFiles;

        [Browsable(false)]
        public MeasurementResult()
        {
            // The parameterless constructor produces the same empty-but-non-null state as passing
            // nulls to the full constructor.
            this.m_TestId = string.Empty;
            this.m_TestName = string.Empty;
            this.m_AttributeResults = new List<InfoResult>().ToArray();
            this.m_PassFailResults = new List<SpecResult>().ToArray();
            this.m_ImageFiles = new List<string>().ToArray();
        }

        [Browsable(false)]
        public MeasurementResult(string testId,
                   string testName,
                   string[] imageFiles,
                   InfoResult[] infoRes,
                   SpecResult[] specRes)
        {
            this.m_TestName = testName;
            this.m_TestId = testId;
            // Null arrays are replaced with empty ones, so ImageFiles, InfoResults and SpecResults
            // never return null and callers can iterate them without checks.
            if (imageFiles != null)
                this.m_ImageFiles = imageFiles;
            else
                this.m_ImageFiles = new List<string>().ToArray();
            if (infoRes != null)
                this.m_AttributeResults = infoRes;
            else
                this.m_AttributeResults = new List<InfoResult>().ToArray();
            if (specRes != null)
                this.m_PassFailResults = specRes;
            else
                this.m_PassFailResults = new List<SpecResult>().ToArray();
        }

        public override string ToString()
        {
            return string.Empty;
        }
        private readonly string m_TestName;
        private readonly string m_TestId;
        private readonly string[] m_ImageFiles;
        private readonly InfoResult[] m_AttributeResults;
        private readonly SpecResult[] m_PassFailResults;
    }

    [Serializable]
    public class InfoResult
    {
        public string Attribute => m_Name;
        public string Value => m_Value;
        public string StartTime => m_StartTime;
        public string EndTime => m_EndTime;

        public InfoResult()
        {
            m_Name = string.Empty;
            m_Value = string.Empty;
            m_StartTime = string.Empty;
            m_EndTime = string.Empty;
        }

        public InfoResult(string attrName,
               string value,
               string stTime,
               string edTime)
        {
            this.m_Name = attrName;
            this.m_Value = value;
            this.m_StartTime = stTime;
            this.m_EndTime = edTime;
        }

        public override string ToString()
        {
            return string.Empty;
        }

        private readonly string m_Name;
        private readonly string m_Value;
        private readonly string m_StartTime;
        private readonly string m_EndTime;
    }

    [Serializable]
    public class SpecResult
    {
        public string Name => m_Name;
        public string TestLimit => m_SpecRange;
        public string ActualValue => m_ActualValue;
        public string Margin => m_Margin;
        /// <summary>
        /// This is tri-state: true passed, false failed, null not judged (only the four-argument
        /// constructor gives null).
        /// </summary>
        public bool? Passed => m_Passed;

        public SpecResult()
        {
            m_Name = string.Empty;
            m_SpecRange = string.Empty;
            m_ActualValue = string.Empty;
            m_Margin = string.Empty;
            // A default-constructed SpecResult reports Passed == false, not null.
            m_Passed = false;
        }

        public SpecResult(string name,
               string spec,
               string value,
               string margin,
               bool passed)
        {
            this.m_Name = name;
            this.m_SpecRange = spec;
            this.m_ActualValue = value;
            this.m_Margin = margin;
            this.m_Passed = passed;
        }

        /// <summary>
        /// This overload leaves m_Passed at its initializer null, meaning no pass/fail verdict,
        /// which differs from a failed one.
        /// </summary>
        public SpecResult(string name,
                      string spec,
                      string value,
                      string margin)
        {
            this.m_Name = name;
            this.m_SpecRange = spec;
            this.m_ActualValue = value;
            this.m_Margin = margin;
        }

        public override string ToString()
        {
            return string.Empty;
        }

        private readonly string m_Name;
        private readonly string m_SpecRange;
        private readonly string m_ActualValue;
        private readonly string m_Margin;
        private readonly bool? m_Passed = null;
    }

	#endregion

    #region Options
    /// <summary>
    /// Contains Results Options
    /// </summary>
    [Serializable]
    public class ResultOptions
    {
        /// <summary>
        /// Test array
        /// </summary>
		public string[] TestIds
        {
            get
            {
                return m_TestIds;
            }
            set
            {
                m_TestIds = value;
            }
        }

        /// <summary>
        /// Csv Data
        /// </summary>
		public bool IncludeCsvData
        {
            get
            {
                return m_IncludeCsvData;
            }
            set
            {
                m_IncludeCsvData = value;
            }
        }

        /// <summary>
        /// Indicates if Xml data is to be included in the result data
        /// </summary>
        public bool IncludeXmlData
        {
            get
            {
                return m_IncludeXmlData;
            }
            set
            {
                m_IncludeXmlData = value;
            }
        }

        /// <summary>
        /// Converts the string definition into a new instance of ResultOptions
        /// </summary>
        /// <param name="definition"></param>
        /// <returns></returns>
        [Browsable(false)]
        public static ResultOptions Parse(string definition)
        {
            return new ResultOptions();
        }

        /// <summary>
        /// toString
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            string str = "TestIds=";
            foreach (string s in m_TestIds)
            {
                str += s + ",";
            }
            // Trims the final comma of the list, for example {"T1","T2"} gives "TestIds=T1,T2". An
            // empty array gives "TestIds=".
            str = str.TrimEnd(',');

            str += ";IncludeCsvData=" + IncludeCsvData;
            str += ";IncludeXmlData=" + IncludeXmlData;
            return str;
        }

        /// <summary>
        /// The array starts empty, not null, because ToString iterates it.
        /// </summary>
        private string[] m_TestIds = new string[0];
        private bool m_IncludeXmlData;
        private bool m_IncludeCsvData;
    }

    /// <summary>
    /// Contains Save Project Options
    /// </summary>
    [Serializable]
    public class SaveProjectOptions
    {
        /// <summary>
        /// Project name
        /// </summary>
		public string Name
        {
            get
            {
                return m_Name;
            }
            set
            {
                // The suffix check is case-sensitive, so "Demo.prj" is stored as "Demo" but
                // "Demo.PRJ" is kept as given. Storing the bare name matters because FullPath
                // appends ".prj" itself.
                if (value.EndsWith(".prj"))
                    value = value.Substring(0, value.Length - 4);
                m_Name = value;
            }
        }

        /// <summary>
        /// Base directory
        /// </summary>
		public string BaseDirectory
        {
            get
            {
                return m_BaseDirectory;
            }
            set
            {
                m_BaseDirectory = value;
            }
        }

        /// <summary>
        /// Full path of the Project file including name.prj.
        /// </summary>
		public string FullPath
        {
            get
            {
                // The project sits in a folder named after itself, for example BaseDirectory
                // "D:\Work" with Name "Demo" gives "D:\Work\Demo\Demo.prj". With no base directory
                // the literal "(ProjectPath)" becomes the root, giving
                // "(ProjectPath)\Demo\Demo.prj".
                string path = string.IsNullOrEmpty(m_BaseDirectory) ?
                    "(ProjectPath)" : m_BaseDirectory;
                // If Name were rooted, Path.Combine would discard the base directory.
                var fullpath = Path.Combine(path, m_Name);
                fullpath = Path.Combine(fullpath, m_Name + ".prj");
                return fullpath;
            }
        }

        /// <summary>
        /// Indicates if existing data may be overwritten
        /// </summary>
		public bool OverwriteExisting
        {
            get
            {
                return m_OverwriteExisting;
            }
            set
            {
                m_OverwriteExisting = value;
            }
        }

        /// <summary>
        /// Converts the string definition into a new instance of SaveProjectOptions
        /// </summary>
        /// <param name="definition"></param>
        /// <returns></returns>
        [Browsable(false)]
        public static SaveProjectOptions Parse(string definition)
        {
            return new SaveProjectOptions();
        }

        /// <summary>
        /// toString
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            string str = string.Empty;
            str += "Name=" + Name;
            str += ";BaseDirectory=" + BaseDirectory;
            str += ";OverwriteExisting=" + OverwriteExisting;
            return str;
        }

        // fields
        private string m_Name = string.Empty;
        private string m_BaseDirectory = string.Empty;
        private bool m_OverwriteExisting;
    }

    /// <summary>
    /// Contains Open Project Options
    /// </summary>
    [Serializable]
    public class OpenProjectOptions
    {
        /// <summary>
        /// Full path of the Project file including name.prj.
        /// </summary>
		public string FullPath
        {
            get
            {
                return m_FullPathName;
            }
            set
            {
                // This check ignores case, so "C:\P\Demo.PRJ" is kept as given and "C:\P\Demo"
                // becomes "C:\P\Demo.prj". The path is never split or checked for existence.
                if (!value.EndsWith(".prj", true, null))
                    m_FullPathName = value + ".prj";
                else
                    m_FullPathName = value;
            }
        }

        /// <summary>
        /// Discard unsaved test data
        /// </summary>
		public bool DiscardUnsaved
        {
            get
            {
                return m_DiscardUnsaved;
            }
            set
            {
                m_DiscardUnsaved = value;
            }
        }

        /// <summary>
        /// Converts the string definition into a new instance of OpenProjectOptions
        /// </summary>
        /// <param name="definition"></param>
        /// <returns></returns>
        [Browsable(false)]
        public static OpenProjectOptions Parse(string definition)
        {
            return new OpenProjectOptions();
        }

        /// <summary>
        /// toString
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            string str = string.Empty;
            str += "FullPath=" + FullPath;
            str += ";DiscardUnsaved=" + DiscardUnsaved;
            return str;
        }

        private string m_FullPathName = string.Empty;
        private bool m_DiscardUnsaved;
    }
    #endregion

    #region Configuration support
    /// <summary>
    /// Contains Configuration Info
    /// </summary>
    [Serializable]
    public class ConfigInfo
    {
        private readonly bool m_DebugOnly;

        /// <summary>
        /// support object definition
        /// </summary>
        /// <param name="variable">Super set of device names.</param>
        /// <param name="values">allowable values of the identified variable</param>
        /// <param name="label">short display string of the configuration name, typically same as model/id/variable name depending on the type of illustration/config definition, </param>
        /// <param name="description">long form description of the configuration, used for things like tooltips or other help type hover features, can just default to the separate full text definition</param>		
        /// <param name="debugOnly">displayed only when debug mode is on.</param>
        /// <param name="mode">Supported connection mode for the configuration.</param>
        /// <param name="includeInRemoteDocs">Indicates if the configuration is to be include in the remote doc.</param>
        [Browsable(false)]
        public ConfigInfo
        (
            string variable,
            ReadOnlyCollection<string> values,
            string label,
            string description,
            bool debugOnly,
            ConfigConnectionMode mode,
            bool includeInRemoteDocs
            )
        {
            this.m_Variable = variable;
            // The caller's ReadOnlyCollection is stored as is. It is a view, so changes to the
            // list beneath it show through Values.
            this.m_Values = values;
            this.m_Label = label;
            this.m_Description = description;
            // Change Crlf to spaces to workaround an Xml encoding issue
            if (!string.IsNullOrEmpty(this.m_Description))
                this.m_Description = this.m_Description.Replace('\n', ' ');
            this.m_DebugOnly = debugOnly;
            this.m_ConnectionMode = mode;
            this.m_IncludeInRemoteDocs = includeInRemoteDocs;
        }

        /// <summary>
        /// Long form description of the configuration, used for things like tooltips or other help type hover features, can just default to the separate full text definition.
        /// </summary>
        public string Description
        {
            get { return m_Description; }
        }

        /// <summary>
        /// displayed only when debug mode is on
        /// </summary>
		public bool DebugOnly
        {
            get { return m_DebugOnly; }
        }

        /// <summary>
        /// short display string of the configuration name, typically 
        /// same as model/id/variable name depending on the type of illustration/config definition.
        /// </summary>
		public string Label
        {
            get { return m_Label; }
        }

        /// <summary>
        /// allowable values of the identified variable.
        /// </summary>
        public ReadOnlyCollection<string> Values
        {
            get { return m_Values; }
        }

        /// <summary>
        /// super set of device names.
        /// </summary>
        public string Variable
        {
            get { return m_Variable; }
        }

        public ConfigConnectionMode AvailableMode
        {
            get { return m_ConnectionMode; }
        }

        public override string ToString()
        {
            string str =
                " Label="
                + Label
                + " Variable="
                + Variable
                + " Values=";
            // ToString iterates Values, so it needs a non-null collection. An empty one prints
            // "Values=" with nothing after it.
            foreach (String s in Values)
            {
                str += s + ',';
            }
            // Removes the comma left after the last value, for example {"A","B"} gives
            // "Values=A,B".
            str = str.TrimEnd(',');
            str = str + " Description=" + Description;
            return str;
        }

        /// <summary>
        /// Indicates if the configuration is to be include in the remote doc
        /// </summary>
        [Browsable(false)]
        public bool IncludeInRemoteDocs
        {
            get { return m_IncludeInRemoteDocs; }
        }

        private readonly string m_GuiLocation;
        private readonly string m_Label;
        private readonly string m_Description;
        private readonly ReadOnlyCollection<string> m_Values;
        private readonly string m_Variable;
        private readonly ConfigConnectionMode m_ConnectionMode;
        private readonly bool m_IncludeInRemoteDocs;
    }
    #endregion

    #region Info Classes
    /// <summary>
    /// Describes a test
    /// </summary>
    [Serializable]
    public class TestInfo
    {
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="id">The identifier of the test</param>
        /// <param name="name">The common name of the test</param>
        /// <param name="description">A descriptive string of the test</param>
        [Browsable(false)]
        public TestInfo(string id, string name, string description)
        {
            this.m_ID = id;
            this.m_Description = description;
            this.m_Name = name;
            // Change Crlf to spaces to workaround an Xml encoding issue
            if (!string.IsNullOrEmpty(this.m_Description))
                this.m_Description = this.m_Description.Replace('\n', ' ');
        }
        /// <summary>
        /// Descriptive string of the test.  Use Env.WriteStatus() to update this string while
        /// the test is running.
        /// </summary>
        public string Description
        {
            get { return m_Description; }
        }
        /// <summary>
        /// The identifier (Guid) of the test.
        /// </summary>
        public string ID
        {
            get { return m_ID; }
        }
        /// <summary>
        /// The common name of the test.
        /// </summary>
        public string Name
        {
            get { return m_Name; }
        }
        private readonly string m_ID;
        private readonly string m_Description;
        private readonly string m_Name;
    }

    /// <summary>
    /// Describes a test group
    /// </summary>
    [Serializable]
    public class TestGroupInfo
    {
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="name">The common name of the test group</param>
        /// <param name="description">A descriptive string of the test group</param>
        [Browsable(false)]
        public TestGroupInfo(string name, string description)
        {
            this.m_Description = description;
            this.m_Name = name;
            // Change Crlf to spaces to workaround an Xml encoding issue
            if (!string.IsNullOrEmpty(this.m_Description))
                this.m_Description = this.m_Description.Replace('\n', ' ');
        }
        /// <summary>
        /// Descriptive string of the test group.  Use Env.WriteStatus() to update this string while 
        /// the test group is running.
        /// </summary>
        public string Description
        {
            get { return m_Description; }
        }
        /// <summary>
        /// The common name of the test group.
        /// </summary>
        public string Name
        {
            get { return m_Name; }
        }
        private readonly string m_Description;
        private readonly string m_Name;
    }
    #endregion

    #region Scope Info
    /// <summary>
    /// Describes a scope
    /// </summary>
    [Serializable]
    public class ScopeInfo
    {
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="modelName">The scope model</param>
        /// <param name="serialNo">The scope serial number</param>
        /// <param name="visaAddress">The scope Visa Address</param>
        /// <param name="interfaceType">The scope interface type</param>
        [Browsable(false)]
        public ScopeInfo(string modelName, string serialNo, string visaAddress, ScopeInfoInterfaceTypes interfaceType)
        {
            // The values are stored exactly as given, without checks. The VISA address is not
            // parsed or validated here.
            this.m_ModelName = modelName;
            this.m_SerialNo = serialNo;
            this.m_VisaAddress = visaAddress;
            this.m_InterfaceType = interfaceType;
        }
        /// <summary>
        /// Scope Model.
        /// </summary>
        public string Model
        {
            get { return m_ModelName; }
        }
        /// <summary>
        /// Scope Serial Number.
        /// </summary>
        public string SerialNo
        {
            get { return m_SerialNo; }
        }

        /// <summary>
        /// Scope VISA Address.
        /// </summary>
        public string VisaAddress
        {
            get { return m_VisaAddress; }
        }

        /// <summary>
        /// Scope Interface type.
        /// </summary>
        public ScopeInfoInterfaceTypes Interface
        {
            get { return m_InterfaceType; }
        }

        private readonly string m_ModelName;
        private readonly string m_SerialNo;
        private readonly string m_VisaAddress;
        private readonly ScopeInfoInterfaceTypes m_InterfaceType;
    }
    #endregion
}
