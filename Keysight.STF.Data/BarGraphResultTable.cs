using System;
using System.Collections;
using Keysight.STF.Type;

namespace Keysight.STF.Data
{
    /// <summary>
    /// Holds one bargraph result per test tag; adding again for the same tag replaces the result.
    /// It is written to the results file, so the nested entry type must stay listed by name in
    /// ProjectManager's binder.
    /// </summary>
    [Serializable]
    public class BarGraphResultTable
    {
        /// <summary>
        /// Structure to store test tag, test name and bargraph test result
        /// </summary>
        [Serializable]
        private class TestBarGraphResult
        {
            /// <summary>
            /// test name
            /// </summary>
            public string TestName;

            /// <summary>
            /// test tag
            /// </summary>
            public string TestTag;

            /// <summary>
            /// bargraph result
            /// </summary>
            public BarGraphResult BarResult;
        }

        /// <summary>
        /// hashtable used in bargraph result table
        /// </summary>
        private Hashtable m_ResultTable;

        /// <summary>
        /// Constructor
        /// </summary>
        public BarGraphResultTable()
        {
            m_ResultTable = new Hashtable();
        }

        /// <summary>
        /// To add test result for a specified tag
        /// </summary>
        /// <param name="testTag">
        /// Test tag
        /// </param>
        /// <param name="result">
        /// BarGraph result
        /// </param>
        public void AddBarGraphResult(string testTag, BarGraphResult result)
        {
            AddBarGraphResult(testTag, result, null);
        }

        /// <summary>
        /// To add test result for a specified tag
        /// </summary>
        /// <param name="testTag">
        /// Test tag
        /// </param>
        /// <param name="result">
        /// BarGraph result
        /// </param>
        /// <param name="testName">
        /// test name
        /// </param>
        public void AddBarGraphResult(string testTag, BarGraphResult result, string testName)
        {
            // Hashtable throws ArgumentNullException for a null tag here.
            if (m_ResultTable.Contains(testTag))
            {
                // Only the result is replaced. The test name from the first add stays, and
                // testName is ignored.
                TestBarGraphResult test = (TestBarGraphResult)m_ResultTable[testTag];
                m_ResultTable.Remove(testTag);
                test.BarResult = result;
                m_ResultTable.Add(testTag, test);
            }
            else
            {
                TestBarGraphResult test = new TestBarGraphResult();
                test.TestName = testName;
                test.TestTag = testTag;
                // A null result is stored like any other, and GetBarGraphResult then returns null
                // just as for an unknown tag.
                test.BarResult = result;
                m_ResultTable.Add(testTag, test);
            }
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

        /// <summary>
        /// To retrieve bargraph test result for a specified test tag
        /// </summary>
        /// <param name="testTag">
        /// test tag
        /// </param>
        /// <returns>
        /// bargraph result, null if the tag does not exist
        /// </returns>
        public BarGraphResult GetBarGraphResult(string testTag)
        {
            if (m_ResultTable.Contains(testTag))
            {
                TestBarGraphResult test = (TestBarGraphResult)m_ResultTable[testTag];
                return test.BarResult;
            }
            return null;
        }
    }
}
