/*
 * Collects pass/fail results per test tag in a Hashtable of private entries, each holding an
 * ordered list. Results for a tag build up across add calls until ClearAllResults drops the tag,
 * and reads return them as a new array.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Keysight.STF.Type;

namespace Keysight.STF.Data
{
    [Serializable]
    public class PassFailResultTable
    {
        private Hashtable m_ResultTable;

        public PassFailResultTable()
        {
            m_ResultTable = new Hashtable();
        }

        public void AddPassFailResults(string testTag, PassFailResult[] results)
        {
            AddPassFailResults(testTag, results, null);
        }

        /// <summary>
        /// For a known tag the results are appended after earlier ones and testName is ignored, so
        /// the name from the first add for that tag stays.
        /// </summary>
        public void AddPassFailResults(string testTag, PassFailResult[] results, string testName)
        {
            TestPassFailResult entry;
            if (m_ResultTable.Contains(testTag))
            {
                entry = (TestPassFailResult)m_ResultTable[testTag];
                m_ResultTable.Remove(testTag);
                entry.ResultList.AddRange(results);
                m_ResultTable.Add(testTag, entry);
                return;
            }

            TestPassFailResult newEntry = new TestPassFailResult();
            newEntry.ResultList.AddRange(results);
            newEntry.TestName = testName;
            newEntry.TestTag = testTag;
            m_ResultTable.Add(testTag, newEntry);
        }

        public void ClearAllResults(string testTag)
        {
            // Clearing an unknown tag does nothing.
            if (m_ResultTable.Contains(testTag))
            {
                m_ResultTable.Remove(testTag);
            }
        }

        public PassFailResult[] GetPassFailResults(string testTag)
        {
            if (m_ResultTable.Contains(testTag))
            {
                TestPassFailResult results = (TestPassFailResult)m_ResultTable[testTag];
                return results.ResultList.ToArray();
            }
            
            // An unknown or cleared tag gives null, not an empty array, so callers must check
            // before use.
            return null;
        }

        [Serializable]
        private class TestPassFailResult
        {
            public string TestName;
            public string TestTag;
            public List<PassFailResult> ResultList;

            public TestPassFailResult()
            {
                ResultList = new List<PassFailResult>();
            }
        }
    }
}
