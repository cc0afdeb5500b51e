/*
 * Wraps a single list of UI display settings, which stays null until it is assigned.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Keysight.STF.Type
{
    public class UIConfigs
    {
        private List<UIDisplayConfig> m_Configs = null;

        public List<UIDisplayConfig> Configs
        {
            get { return m_Configs; }
            set { m_Configs = value; }
        }
    }
}
