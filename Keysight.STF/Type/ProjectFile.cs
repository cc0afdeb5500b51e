/*
 * Root object of a project file as laid out for XML serialization: a header, a Settings list
 * written as SettingsItem elements, and a UISettings list written as UISettingsItem elements.
 */
using System.Xml.Serialization;
using System;
using System.Collections.Generic;

namespace Keysight.STF.Type
{
    public class ProjectFile
    {
        private ProjectFileHeader m_ProjectFileHeader;
        private List<ProjectFileConfigs> m_ProjectFileConfigs;
        private List<ProjectFileUIConfigs> m_ProjectFileUIConfigs;
        
        public ProjectFileHeader Header 
        { 
            get { return m_ProjectFileHeader; } 
            set { m_ProjectFileHeader = value; }
        }

        [XmlArrayItem("SettingsItem")]
        [XmlArray("Settings")]
        public List<ProjectFileConfigs> Settings 
        { 
            get { return m_ProjectFileConfigs; } 
            set { m_ProjectFileConfigs = value; }
        }

        [XmlArray("UISettings")]
        [XmlArrayItem("UISettingsItem")]
        public List<ProjectFileUIConfigs> UISettings 
        { 
            get { return m_ProjectFileUIConfigs; } 
            set { m_ProjectFileUIConfigs = value; }
        }

        /// <summary>
        /// Both lists start empty rather than null, so callers can add entries at once without null
        /// checks; the header stays null until it is assigned.
        /// </summary>
        public ProjectFile()
        {
            m_ProjectFileConfigs = new List<ProjectFileConfigs>();
            m_ProjectFileUIConfigs = new List<ProjectFileUIConfigs>();
        }
    }
}
