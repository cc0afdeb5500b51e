/*
 * One selectable item of a combo box config: a display label, the value it stands for and whether
 * it is the default, each read from and written to XML as an attribute named label, value or
 * default.
 */
using System;
using System.Xml.Serialization;

namespace Keysight.STF.Type
{
    public class Choice
    {
        private string m_label;
        private string m_value;
        private bool m_default;

        public Choice() { }

        [XmlAttribute("label")]
        public string Label
        {
            get { return m_label; }
            set { m_label = value; }
        }

        [XmlAttribute("value")]
        public string Value
        {
            get { return m_value; }
            set { m_value = value; }
        }

        [XmlAttribute("default")]
        public bool Default
        {
            get { return m_default; }
            set { m_default = value; }
        }
    }
}
