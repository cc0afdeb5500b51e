using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Keysight.STF.Type
{
    /// <summary>
    /// <para>
    /// Describes a combo box config for connectivity important pages.
    /// This config will translate into a combo box and text box on the GUI.
    /// Combo box items can be defined with the Choices property exposed. 
    /// Code updates the text box with the corresponding value.
    /// A combo box config that returns value "Manual" will render the text box editable.
    /// </para>
    /// </summary>
    /// <remarks>
    /// <example>
    /// This example represents the XML structure needed.
    /// <code>
    /// Note only Name, Label, Description and Choices proerty is needed.
    /// <ComboBoxConfigsControl>
    ///     <ConnectivityMode>
    ///         <Choice>
    ///             <Label>Manual Mode</Label>
    ///             <Value>Manual</Value>
    ///         </Choice>
    ///         <Choice>
    ///             <Label>Simulation Mode</Label>
    ///             <Value>Simulate</Value>
    ///         </Choice>
    ///         <Choice>
    ///             <Label>Automatic Mode</Label>
    ///             <Value>Auto</Value>
    ///         </Choice>
    ///     </ConnectivityMode>
    ///     <Name>ConnectivityMode</Name>
    ///     <Description>Change this to control device connectivity method.</Description>
    ///     <Label>Device Connection :</Label>
    /// </ComboBoxConfigsControl>
    /// </code>
    /// </example>
    /// </remarks>
    public class ComboBoxConfigsControl : ConfigsControl
    {
        /// <summary>
        /// When set, the possible values also tell users they may enter their own text.
        /// </summary>
        private bool m_Editable = false;
        private List<Choice> m_Choices;

       public bool Editable
        {
            get { return m_Editable; }
            set { m_Editable = value; }
        }

        public ComboBoxConfigsControl()
        {
            // Created here so Choices can be filled by the XML deserializer or used right away.
            m_Choices = new List<Choice>();
        }

        [XmlArray("Choices"), XmlArrayItem("Choice", typeof(Choice))]
        public List<Choice> Choices
        {
            get { return m_Choices; }
            set { m_Choices = value; }
        }

        /// <summary>
        /// Lists the user-input marker first when the box is editable, then every choice's Value in
        /// order; labels are not included.
        /// </summary>
        public override string[] PossibleAcceptableValues()
        {
            List<string> vals = new List<string>();
            if (this.Editable)
            {
                vals.Add(ACCEPT_USER_INPUT_STR);
            }

            foreach (Choice c in this.Choices)
            {
                vals.Add(c.Value);
            }
            return vals.ToArray();
        }
    }
}
