/*
 * Describes named UI display settings tied to a list of test tags, with a per-tag enabled flag
 * kept only in memory. Once the tags are loaded, InitUIDisplayConfig must run once to seed every
 * tag as disabled; SetConfig and IsConfigEnabled then act only on those seeded tags.
 * ResultTableDisplayConfig adds which result table it shows and that table's column titles.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.Collections;
namespace Keysight.STF.Type
{
    /// <summary>
    /// The class that represent the UI displaying attribute
    /// </summary>
    [XmlInclude(typeof(ResultTableDisplayConfig))]
    public class UIDisplayConfig
    {
        private string m_Name;
        private bool m_Enabled = true;
        private List<string> m_Tags;

        /// <summary>
        /// Maps tag to bool; as a private field it is not part of the XML, and it stays empty until
        /// InitUIDisplayConfig runs.
        /// </summary>
        private Hashtable m_TestEnabler;

        /// <summary>
        /// UIDisplayConfig constructor
        /// </summary>
        public UIDisplayConfig()
        {
            m_Tags = new List<string>();
            m_TestEnabler = new Hashtable();
        }

        public string Name
        {
            get { return m_Name; }
            set { m_Name = value; }
        }

        public bool Enabled
        {
            get { return m_Enabled; }
            set { m_Enabled = value; }
        }

        [XmlArray("TestTags"), XmlArrayItem("Tag")]
        public List<string> Tags
        {
            get { return m_Tags; }
            set { m_Tags = value; }
        }

        public void SetConfig(string testTag, bool enabled)
        {
            // Tags that InitUIDisplayConfig did not seed are ignored, not added.
            if (m_TestEnabler.ContainsKey(testTag))
            {
                m_TestEnabler[testTag] = enabled;
            }
        }

        public bool IsConfigEnabled(string testTag)
        {
            return (m_TestEnabler.ContainsKey(testTag) && (bool)m_TestEnabler[testTag]);
        }

        public void InitUIDisplayConfig()
        {
            foreach (string tag in m_Tags)
            {
                // Hashtable.Add throws ArgumentException on a repeated key, so a tag listed twice
                // or a second call of this method throws.
                m_TestEnabler.Add(tag, false);
            }
        }
    }

    /// <summary>
    /// The class that represent the resulttable displaying attribute
    /// </summary>
    public class ResultTableDisplayConfig : UIDisplayConfig
    {
        public enum ResultTableDisplayType
        {
            PrimaryAttribute,
            SecondaryAttribute,
            PassFail,
            None,
            FullResult
        }

         private List<string> m_ColumnNames; 
        /// <summary>
        /// Stays None until the XML sets a table.
        /// </summary>
        private ResultTableDisplayType m_TableName = ResultTableDisplayType.None;

        public ResultTableDisplayConfig()
        {
            m_ColumnNames = new List<string>();
        }

        public ResultTableDisplayType TableName
        {
            get { return m_TableName; }
            set { m_TableName = value; }
        }
         [XmlArray("Columns"), XmlArrayItem("Title")]
        public List<string> ColumnNames
        {
            get { return m_ColumnNames; }
            set { m_ColumnNames = value; }
        }
    }
 }
