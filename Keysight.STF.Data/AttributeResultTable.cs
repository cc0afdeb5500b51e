using System;
using System.Collections;
using System.Collections.Generic;
using Keysight.STF.Type;

namespace Keysight.STF.Data
{
    /// <summary>
    /// Holds attribute results grouped by test tag, one entry per tag. It is written to the results
    /// file by binary serialization, and loading accepts only the types listed in ProjectManager's
    /// binder, which finds the nested entry type below by its name.
    /// </summary>
    [Serializable]
    public class AttributeResultTable
    {
        /// <summary>
        /// Structure to store test tag and its corresponding attribute result
        /// </summary>
        [Serializable]
        private class TestAttributeResult
        {
            /// <summary>
            /// attribute name
            /// </summary>
            public string TestName;
            /// <summary>
            /// test tag
            /// </summary>
            public string TestTag;
            /// <summary>
            /// Attribute result list
            /// </summary>
            public List<AttributeResult> AttributeList;

            /// <summary>
            /// constructor
            /// </summary>
            public TestAttributeResult()
            {
                AttributeList = new List<AttributeResult>();
            }
        }

        /// <summary>
        /// hashtable used in attribute result table
        /// </summary>
        private Hashtable m_ResultTable;

        /// <summary>
        /// Constructor
        /// </summary>
        public AttributeResultTable()
        {
            m_ResultTable = new Hashtable();
        }

        /// <summary>
        /// To add test results for a specific tag
        /// </summary>
        /// <param name="testTag">
        /// Tag name
        /// </param>
        /// <param name="results">
        /// Attribute result list
        /// </param>
        public void AddAttributeResults(string testTag , AttributeResult[] results)
        {
            AddAttributeResults(testTag, results, null);
        }

        /// <summary>
        /// To add test results for a specific tag
        /// </summary>
        /// <param name="testTag">
        /// Tag name
        /// </param>
        /// <param name="results">
        /// Attribute result list
        /// </param>
        /// <param name="testName">
        /// attribute name
        /// </param>
        public void AddAttributeResults(string testTag, AttributeResult[] results, string testName)
        {            
            // Hashtable throws ArgumentNullException for a null tag here.
            if (m_ResultTable.Contains(testTag))
            {
                //found to update
                TestAttributeResult test = (TestAttributeResult)m_ResultTable[testTag];
                // The entry is taken out and added back under the same tag after the merge. The
                // test name from the first add is kept, and testName is ignored.
                m_ResultTable.Remove(testTag);
                //update variable in the test struct
                for (int i = 0; i < results.Length; i++)
                {
                    AttributeResult result = results[i];
                    bool found = false;
                    for (int j = 0; j < test.AttributeList.Count; j++)
                    {
                        // A result replaces every stored result with the same name at its
                        // position, so order is kept, and new names are appended. Example: stored
                        // [A, B], incoming [B2, C] gives [A, B2, C].
                        if (test.AttributeList[j].Name == result.Name)
                        {
                            test.AttributeList.RemoveAt(j);
                            test.AttributeList.Insert(j, result);
                            found = true;
                        }
                    }
                    if (!found)
                        test.AttributeList.Add(result);
                }
                m_ResultTable.Add(testTag, test);
            }
            else
            {
                TestAttributeResult test = new TestAttributeResult();
                // On the first add the array is copied as given, including repeated names; the
                // name merge applies only to later adds. A null array throws here, and on later
                // adds when Length is read.
                test.AttributeList.AddRange(results);
                test.TestName = testName;
                test.TestTag = testTag;
                m_ResultTable.Add(testTag, test);
            }
        }

        /// <summary>
        /// To retrieve attribute results for a specified tag
        /// </summary>
        /// <param name="testTag">
        /// tag name
        /// </param>
        /// <returns>
        /// Attribute results, null if the tag does not exist
        /// </returns>
        public AttributeResult[] GetAttributeResults(string testTag)
        {            
            if (m_ResultTable.Contains(testTag))
            {
                TestAttributeResult test = (TestAttributeResult)m_ResultTable[testTag];
                // Each call builds a new array, so changing it does not change the stored list.
                return test.AttributeList.ToArray();
            }
            return null;
        }

        /// <summary>
        /// To clear all the test results by tag
        /// </summary>
        public void ClearAllResults(string testTag)
        {
            // An unknown tag is ignored.
            if (m_ResultTable.Contains(testTag))
            {
                m_ResultTable.Remove(testTag);
            }
        }
    }
}
