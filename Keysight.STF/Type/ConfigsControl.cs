/*
 * Defines the common shape of a user-configurable GUI control read from XML: name, label,
 * description, unit, group, connection mode, report display style, value type and an add-in. Each
 * subclass adds its own fields and implements the abstract PossibleAcceptableValues. The
 * XmlInclude list lets XmlSerializer write and read a subclass in place of the abstract base
 * through its xsi:type. ComboFileSelectorConfigsControl describes a file picker over a search
 * folder with optional action buttons.
 */
using System;
using System.Xml.Serialization;

namespace Keysight.STF.Type
{
    /// <summary>
    /// Each concrete subclass has to be listed here, or XmlSerializer rejects it when serializing a
    /// ConfigsControl-typed member.
    /// </summary>
    [XmlInclude(typeof(ComboBoxConfigsControl))]
    [XmlInclude(typeof(InputBoxConfigsControl))]
    [XmlInclude(typeof(CheckBoxConfigsControl))]
    [XmlInclude(typeof(NumericConfigsControl))]
    [XmlInclude(typeof(ComboFileConfigsControl))]
    [XmlInclude(typeof(FileBrowserConfigsControl))]
    [XmlInclude(typeof(ComboFileSelectorConfigsControl))]
    public abstract class ConfigsControl
    {
        /// <summary>
        /// Marker that subclasses place in PossibleAcceptableValues results to say free user input
        /// is accepted besides the listed values.
        /// </summary>
        protected const string ACCEPT_USER_INPUT_STR = "(Accepts user-defined value)";

        // variables
        protected string m_Name;
        protected string m_Description;
        protected string m_Label;
        protected bool m_DebugOnly;
        /// <summary>
        /// Defaults kept when the XML omits these elements: Both, None, Unknown and an empty unit.
        /// </summary>
        protected ConnectionMode m_ConnectionMode = ConnectionMode.Both;
        protected ReportDisplayStyle m_ReportDisplay = ReportDisplayStyle.None;
        protected ConfigsControlVarType m_Type = ConfigsControlVarType.Unknown;
        protected string m_Unit = "";
        protected string m_Group;
        protected ConfigsAddin m_Addin;

        protected ConfigsControl() { }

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

        public string Label
        {
            get { return m_Label; }
            set { m_Label = value; }
        }

        public bool DebugOnly
        {
            get { return m_DebugOnly; }
            set { m_DebugOnly = value; }
        }

        public ConnectionMode ConnectMode
        {
            get { return m_ConnectionMode; }
            set { m_ConnectionMode = value; }
        }

        public ReportDisplayStyle ReportDisplay
        {
            get { return m_ReportDisplay; }
            set { m_ReportDisplay = value; }
        }

        public ConfigsControlVarType Type
        {
            get { return m_Type; }
            set { m_Type = value; }
        }

        public string Unit
        {
            get { return m_Unit; }
            set { m_Unit = value; }
        }

        public string Group
        {
            get { return m_Group; }
            set { m_Group = value; }
        }

        public ConfigsAddin Addin  
        {
            get { return m_Addin; }
            set { m_Addin = value; }
        }

        public abstract string[] PossibleAcceptableValues();
    }

    public class ComboFileSelectorConfigsControl : ConfigsControl
    {
        /// <summary>
        /// One extra button for the file selector; its three public fields (name, application path,
        /// arguments) are serialized as child elements.
        /// </summary>
        public struct ActionButton
        {
            public string Name;
            public string Apppath;
            public string Args;
        }

        private bool m_HideExt = true;

        private string m_SearchFolder;
        private string m_FileExt;
        private string m_DefaultFileName = "";
        private ActionButton[] m_Buttons;

        public ComboFileSelectorConfigsControl()
        {
            // File selectors hold text, so the value type is set to Alpha instead of staying
            // Unknown.
            m_Type = ConfigsControlVarType.Alpha;
        }

        public bool HideExt
        {
            get { return m_HideExt; }
            set { m_HideExt = value; }
        }

        public string SearchFolder
        {
            get { return m_SearchFolder; }
            set { m_SearchFolder = value; }
        }

        public string FileExt
        {
            get { return m_FileExt; }
            set { m_FileExt = value; }
        }

        [XmlArray("Buttons"), XmlArrayItem("Button")]
        public ActionButton[] Buttons
        {
            get { return m_Buttons; }
            set { m_Buttons = value; }
        }

        public string DefaultFileName
        {
            get { return m_DefaultFileName; }
            set { m_DefaultFileName = value; }
        }

        public override string[] PossibleAcceptableValues()
        {
            // Always two entries: the user-input marker and DefaultFileName, which is an empty
            // string unless set.
            return new string[] { ACCEPT_USER_INPUT_STR, DefaultFileName };
        }
    }
}
