/*
 * Holds one named group of header items, serialized as a HeaderItems element that contains
 * HeaderItem entries. The constructor creates an empty item list, so callers such as
 * ReportHeader.AddHeader can add items to a new group without setting the list first.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using System.Xml.Xsl;

namespace Keysight.STF.Report
{
    /// <summary>
    /// Create group.
    /// </summary>
    public class ReportHeaderGroup
    {
        private string m_GroupName = null;
        private List<ReportHeaderItem> m_ReportHeaderItems = null;

        public string GroupName
        {
            get
            {
                return m_GroupName;
            }
            set
            {
                m_GroupName = value;
            }
        }

        [XmlArray("HeaderItems")]
        [XmlArrayItem("HeaderItem")]
        public List<ReportHeaderItem> ReportHeaderItems
        {
            get
            {
                return m_ReportHeaderItems;
            }
            set
            {
                m_ReportHeaderItems = value;
            }
        }

        public ReportHeaderGroup()
        {
            m_ReportHeaderItems = new List<ReportHeaderItem>();
        }
    }

}
