/*
 * Keeps the report header as an ordered list of named groups, each holding name/value items, and
 * serializes it to XML as HeaderGroups/HeaderGroup elements. AddHeader works as an upsert. It
 * looks for the first group with a matching name, then either updates the first item with a
 * matching name or appends a new item to that group. When no group matches, it appends a new group
 * holding just that item. Groups and items stay in the order they were first added.
 */
using System.Collections.Generic;

namespace Keysight.STF.Report
{
    /// <summary>
    /// Combine the ReportHeaderItem
    /// </summary>
    public class ReportHeader
    {
        private List<ReportHeaderGroup> m_ReportHeaderGroups = null;

        [System.Xml.Serialization.XmlArray("HeaderGroups")]
        [System.Xml.Serialization.XmlArrayItem("HeaderGroup") ]
        public List<ReportHeaderGroup> ReportHeaderGroups
        {
            get
            {
                return m_ReportHeaderGroups;
            }
            set
            {
                m_ReportHeaderGroups = value;
            }
        }
        
        /// <summary>
        /// Starts with an empty group list, so AddHeader can be called straight away.
        /// </summary>
        public ReportHeader()
        {
            m_ReportHeaderGroups = new List<ReportHeaderGroup>();
        }

        /// <summary>
        /// Add header to report data.
        /// </summary>
        /// <param name="name">Item name</param>
        /// <param name="value">Item value</param>
        public void AddHeader(string name, string value)
        {
            // Items added without a group name all go into one fixed default group.
            AddHeader("Test Session Details", name, value);
        }

        /// <summary>
        /// Example: ("A","x","1") then ("A","x","2") leaves one item x with value "2" in group A,
        /// while a following ("B","x","1") appends a separate group B.
        /// </summary>
        public void AddHeader(string groupName, string name, string value)
        {
            bool isGroupFound = false;
            bool isItemFound = false;
            
            foreach (ReportHeaderGroup headerGroup in ReportHeaderGroups)
            {
                if (headerGroup.GroupName == groupName)
                {
                    isGroupFound = true;
                    foreach (ReportHeaderItem headerItem in headerGroup.ReportHeaderItems)
                    {
                        if (headerItem.Name == name)
                        {
                            isItemFound = true;
                            headerItem.Value = value;
                            break;
                        }
                    }

                    // The name was not found in the matching group, so the item is appended at the
                    // end of that group's list.
                    if (!isItemFound)
                    {                        
                        headerGroup.ReportHeaderItems.Add(new ReportHeaderItem(name, value));
                        break;
                    }
                }
                if (isGroupFound)
                    break;
            }

            // Reached only when no existing group has this name, so a group name never appears
            // twice through this method.
            if (!isGroupFound)
            {
                ReportHeaderGroup headerGroup = new ReportHeaderGroup();
                headerGroup.GroupName = groupName;
                headerGroup.ReportHeaderItems.Add(new ReportHeaderItem(name, value));
                ReportHeaderGroups.Add(headerGroup);
            }

        }
    }

    /// <summary>
    /// Create reportheaditem
    /// </summary>
    public class ReportHeaderItem
    {
        private string m_Name = null;
        private string m_Value = null;

        public string Name
        {
            get
            {
                return m_Name;
            }
            set
            {
                m_Name = value;
            }
        }

        public string Value
        {
            get
            {
                return m_Value;
            }
            set
            {
                m_Value = value;
            }
        }

        /// <summary>
        /// XmlSerializer needs a public parameterless constructor to rebuild items from XML.
        /// </summary>
        public ReportHeaderItem()
        {            
        }

        public ReportHeaderItem(string name, string value)
        {
            m_Name = name;
            m_Value = value;
        }
    }

}
