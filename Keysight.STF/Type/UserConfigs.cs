using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Keysight.STF.Type
{
    /// <summary>
    /// Represents an all-in-one general user configs. This allows child classes to just subclass and 
    /// implement simple methods.
    /// A user Configurations consists of a collection of ConfigControls. A ConfigControl describes what
    /// we need to generate a certain GUI component. The three most commonly used config controls are
    /// 1. <see cref="ComboBoxConfigsControl">Combo Box Config Control</see>
    /// 2. <see cref="InputBoxConfigsControl">Input Box Config Control</see>
    /// 3. <see cref="CheckBoxConfigsControl">Check Box Config Control</see>
    /// </summary>
    /// <example>
    /// <para>The XML structure for a the user configs would look like this</para>
    /// <code>
    /// <code>
    /// <?xml version="1.0" encoding="utf-8?>
    /// <UserConfigs>
    ///   <Configs>
    ///     <ConfigControl xsi:type ="ComboBoxConfigsControl">
    ///       <ConnectivityMode><Choice>
    ///         <Label>Manual Mode</Label>  <Value>Manual</Value>
    ///       </Choice></ConnectivityMode>
    ///       <Name>ConnectivityMode</Name>
    ///       <Description>Change this to control device connectivity method.</Description>
    ///       <Label>Device Connection :</Label>
    ///     </ConfigControl>
    ///     <ConfigControl xsi:type="InputBoxConfigsControl">
    ///        <Name>FirstInputBox</Name>
    ///        <Label>Initial Value:</Label>
    ///        <Description>Sets the initial value for it by default</Description>
    ///        <DefaultValue>SetDefalutValue</DefaultValue>
    ///     </ConfigControl>
    ///   </Configs>
    /// </UserConfigs> 
    /// </code>
    /// </example>
    public class UserConfigs
    {
        /// <summary>
        /// Stays null until set or deserialized; each entry keeps its concrete type through the
        /// XmlInclude list on ConfigsControl.
        /// </summary>
        private List<ConfigsControl> m_Configs;

        /// <summary>
        /// A list of config control
        /// </summary>
        public List<ConfigsControl> Configs
        {
            get { return m_Configs; }
            set { m_Configs = value; }
        }
    }
}
