/*
 * Abstract base for named add-ins, with the name written as the XML attribute "name"; subclasses
 * must show themselves from any values given and hand out a control object.
 */
using System;
using System.Xml;
using System.Xml.Serialization;

namespace Keysight.STF.Type
{
    public abstract class ConfigsAddin
    {
        private string m_Name = null;
        
        [XmlAttribute("name")]
        public string Name 
        { 
            get { return m_Name; } 
            set { m_Name = value; } 
        }
        
        public abstract void DisplayAddin(params object[] values);
        public abstract object GetAddinControl();
    }
}
