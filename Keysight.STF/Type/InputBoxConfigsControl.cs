/*
 * Configures a text input box as an Alpha-typed ConfigsControl with a multi-line flag, a bracketed
 * placeholder and a default text.
 */
using System;
using System.Xml.Serialization;
using Keysight.STF.Utilities;

namespace Keysight.STF.Type
{
    public class InputBoxConfigsControl : ConfigsControl
    {
        private bool m_MultiLine = false;
        private string m_NoInputText = "[Click here to type]";
        private string m_DefaultText = string.Empty;

        public bool MultiLine
        {
            get { return m_MultiLine; }
            set { m_MultiLine = value; }
        }

        public string InitialText
        {
            get { return m_NoInputText; }
            // Setting wraps the value in brackets, so "Enter name" reads back as "[Enter name]",
            // and writing that back stores "[[Enter name]]".
            set { m_NoInputText = "[" + value + "]"; }
        }

        public string DefaultText
        {
            get { return m_DefaultText; }
            set { m_DefaultText = value; }
        }

        public InputBoxConfigsControl()
        {
            m_Type = ConfigsControlVarType.Alpha;
        }

        public override string[] PossibleAcceptableValues()
        {
            // Always two entries: the inherited user-input marker, then the current DefaultText,
            // which starts empty.
            string[] ret = new string[2];
            ret[0] = ACCEPT_USER_INPUT_STR;
            ret[1] = DefaultText;
            return ret;
        }
    }
}
