/*
 * A configuration control whose value is a file, picked from a list of named choices or typed in
 * by the user. The Choices list is serialized to XML as a "Choices" element holding "Choice"
 * items. PossibleAcceptableValues lists the accepted values: first the user-input marker, then
 * each choice's value in list order.
 */
namespace Keysight.STF.Type
{
    using System;
    using System.Collections.Generic;
    using System.Xml.Serialization;

    using Keysight.STF.Utilities;

    public class ComboFileConfigsControl : ConfigsControl
    {
        private List<Choice> m_Choices;

        // comboFile control can show either all acceptable value without limitations, or just for TCNumber 1
        private ComboFileConfigsControlShow m_ShowType;

        public ComboFileConfigsControlShow ShowType
        {
            get { return m_ShowType; }
            set { m_ShowType = value; }
        }

        private string m_FileTypeExt;

        public string FileTypeExt
        {
            get { return m_FileTypeExt; }
            set { m_FileTypeExt = value; }
        }

        private string m_FileTypeName;

        public string FileTypeName
        {
            get { return m_FileTypeName; }
            set { m_FileTypeName = value; }
        }

        /// <summary>
        /// List type containing all remaining choices
        /// </summary>
        [XmlArray("Choices")]
        [XmlArrayItem("Choice", typeof(Choice))]
        public List<Choice> Choices
        {
            get { return m_Choices; }
            set { m_Choices = value; }
        }

        public ComboFileConfigsControl()
        {
            // The constructor starts with an empty list, so PossibleAcceptableValues still works
            // before any choices are added or deserialized.
            m_Choices = new List<Choice>();
            m_Type = ConfigsControlVarType.Alpha;
        }

        public override String[] PossibleAcceptableValues()
        {
            List<String> result = new List<String>();
            // The marker goes first, so the result always has at least one entry. With choices "A"
            // and "B" the result is the marker, "A", "B", and duplicate choice values are kept.
            result.Add(ConfigsControl.ACCEPT_USER_INPUT_STR);
            foreach (Choice choice in Choices)
            {
                result.Add(choice.Value);
            }
            return result.ToArray();
        }
    }   
}
