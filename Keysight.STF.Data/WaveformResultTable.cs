using System;
using System.Collections;
using System.Collections.Generic;
using Keysight.STF.Type;

namespace Keysight.STF.Data
{
    /// <summary>
    /// waveform table used in test harness
    /// </summary>
    [Serializable]
    public class WaveformResultTable
    {
        /// <summary>
        /// Structure for test tag and its corresponding waveform result
        /// </summary>
        [Serializable]
        private class TestWaveformResult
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
            /// waveform result list
            /// </summary>
            public List<WaveformResult> WaveformList;
            /// <summary>
            /// Consturctor
            /// </summary>
            public TestWaveformResult()
            {
                WaveformList = new List<WaveformResult>();
            }
        }

        /// <summary>
        /// hashtable used in waveform result table
        /// </summary>
        private Hashtable m_ResultTable;
        /// <summary>
        /// Consturctor
        /// </summary>
        public WaveformResultTable()
        {
            // Holds waveform results grouped by test tag, one entry per tag. It is written to the
            // results file, so the nested entry type must stay listed by name in ProjectManager's
            // binder.
            m_ResultTable = new Hashtable();
        }

        /// <summary>
        /// To add waveform test results to table
        /// </summary>
        /// <param name="testTag">
        /// test tag
        /// </param>
        /// <param name="results">
        /// List of waveform test results
        /// </param>
        public void AddWaveformResults(string testTag, WaveformResult[] results)
        {
            AddWaveformResults(testTag, results, null);
        }

        /// <summary>
        /// To add waveform test results into the table
        /// </summary>
        /// <param name="testTag">
        /// Tag name
        /// </param>
        /// <param name="results">
        /// Waveform result list
        /// </param>
        /// <param name="testName">
        /// test name
        /// </param>
        public void AddWaveformResults(string testTag, WaveformResult[] results, string testName)
        {
            // Hashtable throws ArgumentNullException for a null tag here.
            if (m_ResultTable.Contains(testTag))
            {
                TestWaveformResult test = (TestWaveformResult)m_ResultTable[testTag];
                // The entry is taken out and added back after the merge. The test name from the
                // first add is kept, and testName is ignored.
                m_ResultTable.Remove(testTag);
                for (int i = 0; i < results.Length; i++)
                {
                    WaveformResult result = results[i];
                    bool found = false;
                    for (int j = 0; j < test.WaveformList.Count; j++)
                    {
                        // A result replaces every stored waveform with the same name at its
                        // position, and new names are appended. Example: stored [A, B], incoming
                        // [B2, C] gives [A, B2, C].
                        if (test.WaveformList[j].Name == result.Name)
                        {
                            test.WaveformList.RemoveAt(j);
                            test.WaveformList.Insert(j, result);
                            found = true;
                        }
                    }
                    if (!found)
                        test.WaveformList.Add(result);
                }
                m_ResultTable.Add(testTag, test);
            }
            else
            {
                TestWaveformResult test = new TestWaveformResult();
                // On the first add the array is copied as given, including repeated names. A null
                // array throws here, and on later adds when Length is read.
                test.WaveformList.AddRange(results);
                test.TestName = testName;
                test.TestTag = testTag;
                m_ResultTable.Add(testTag, test);
            }
        }

        /// <summary>
        /// To retrieve waveform results for a specified tag
        /// </summary>
        /// <param name="testTag">
        /// test tag
        /// </param>
        /// <returns>
        /// Series of waveform results
        /// </returns>
        public WaveformResult[] GetWaveformResults(string testTag)
        {
            if (m_ResultTable.Contains(testTag))
            {
                TestWaveformResult test = (TestWaveformResult)m_ResultTable[testTag];
                // Each call builds a new array, so changing it does not change the stored list.
                return test.WaveformList.ToArray();
            }
            return null;
        }

        /// <summary>
        /// to clear all the waveform results 
        /// </summary>
        /// <param name="testTag">
        /// test tag
        /// </param>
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
