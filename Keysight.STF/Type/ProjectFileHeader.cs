/*
 * Carries the header data stored with a project: framework and application versions, application
 * name, a save-format version, online and normal mode flags, the device connection, the last test
 * group and the names of the tests that were run.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Keysight.STF.Type
{
    [Serializable]
    public class ProjectFileHeader
    {
        private string m_FrameworkVersion;
        private string m_AppVersion;
        private string m_AppName;
        /// <summary>
        /// New headers start at save version 3 with online and normal mode both on.
        /// </summary>
        private int m_SaveVersion = 3;
        private bool m_OnlineMode = true;
        private bool m_NormalMode = true;
        private string m_LastTestGroup;
        private string m_DeviceConnection;
        private List<string> m_RanTest;

        public ProjectFileHeader()
        {
            m_RanTest = new List<string>();
        }

        public string FrameworkVersion
        {
            get { return m_FrameworkVersion; }
            set { m_FrameworkVersion = value; }
        }

        public string AppVersion
        {
            get { return m_AppVersion; }
            set { m_AppVersion = value; }
        }

        public string AppName
        {
            get { return m_AppName; }
            set { m_AppName = value; }
        }

        public int SaveVersion
        {
            get { return m_SaveVersion; }
            set { m_SaveVersion = value; }
        }

        public string Connection
        {
            get { return m_DeviceConnection; }
            set { m_DeviceConnection = value; }
        }

        public bool OnlineMode
        {
            get { return m_OnlineMode; }
            set { m_OnlineMode = value; }
        }

        public bool NormalMode
        {
            get { return m_NormalMode; }
            set { m_NormalMode = value; }
        }

        public string LastTestGroup
        {
            get { return m_LastTestGroup; }
            set { m_LastTestGroup = value; }
        }

        /// <summary>
        /// The getter returns a fresh array on each call, so changing it leaves the stored list
        /// alone; the setter replaces the whole list, and a null value makes AddRange throw
        /// ArgumentNullException.
        /// </summary>
        [XmlArray("Tests"),XmlArrayItem("Test")]
        public string[] RanTest
        {
            get { return m_RanTest.ToArray(); }  
            set { m_RanTest.Clear(); m_RanTest.AddRange(value); }
        }
    }
}
