/*
 * Holds four strings for one variable: its name, an action, a default value and a table type. They
 * are plain settable properties with no checks, and VarName is backed by m_Name.
 */
namespace Keysight.STF.Type
{
    using System;

    public class SpecialVarActions
    {
        private string m_Name;
        private string m_Action;
        private string m_DefaultValue;
        /// <summary>
        /// Starts null, like the other three fields, until its property is set.
        /// </summary>
        private string m_TableType;

        public string VarName
        {
            get { return this.m_Name; }
            set { this.m_Name = value; }
        }

        public string Action
        {
            get { return this.m_Action; }
            set { this.m_Action = value; }
        }

        public string DefaultValue
        {
            get { return this.m_DefaultValue; }
            set { this.m_DefaultValue = value; }
        }

        public string TableType
        {
            get { return this.m_TableType; }
            set { this.m_TableType = value; }
        }
    }
}
