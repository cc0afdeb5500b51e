/*
 * Holds one saved configuration entry of a project file as three plain strings, its name, its
 * value and its table type, with no checks or conversion.
 */
using System;

namespace Keysight.STF.Type
{
    public class ProjectFileConfigs
    {
        private string m_Name;
        private string m_Value;
        private string m_TableType;

        public ProjectFileConfigs() { }

        public string Name
        {
            get { return m_Name; }
            set { m_Name = value; }
        }

        public string Value
        {
            get { return m_Value; }
            set { m_Value = value; }
        }

        public string TableType
        {
            get { return m_TableType; }
            set { m_TableType = value; }
        }
    }
}
