using System;
using System.Collections;
using Keysight.STF.Type;

namespace Keysight.STF.Data
{
    /// <summary>
    /// Holds one mask result per test tag; adding again for the same tag replaces the result. It is
    /// written to the results file, so the nested entry type must stay listed by name in
    /// ProjectManager's binder.
    /// </summary>
    [Serializable]
    public class MaskTestResultTable
    {        
        /// <summary>
        /// Structure to store test tag, test name and mask result
        /// </summary>
        [Serializable]
        private class TestMaskResultStruct
        {
            /// <summary>
            /// Name of the test
            /// </summary>
            public string TestName;

            /// <summary>
            /// tag of the test
            /// </summary>
            public string TestTag;

            /// <summary>
            /// Mask result
            /// </summary>
            public MaskTestResult MaskResult;
        }

        /// <summary>
        /// hashtable used in mask result table
        /// </summary>
        private Hashtable m_ResultTable;

        /// <summary>
        /// Constructor
        /// </summary>
        public MaskTestResultTable()
        {
            m_ResultTable = new Hashtable();
        }

        /// <summary>
        /// To add test result for a specific tag
        /// </summary>
        /// <param name="testTag">
        /// test tag
        /// </param>
        /// <param name="result">
        /// mask result
        /// </param>
        public void AddMaskTestResult(string testTag, MaskTestResult result)
        {
            AddMaskTestResult(testTag, result, null);
        }

        /// <summary>
        /// To add test result for a specific tag
        /// </summary>
        /// <param name="testTag">
        /// test tag
        /// </param>
        /// <param name="result">
        /// mask result
        /// </param>
        /// <param name="testName">
        /// test name
        /// </param>
        public void AddMaskTestResult(string testTag, MaskTestResult result, string testName)
        {
            // Hashtable throws ArgumentNullException for a null tag here.
            if (m_ResultTable.Contains(testTag))
            {
                TestMaskResultStruct test = (TestMaskResultStruct)m_ResultTable[testTag];
                // Only the result is replaced. The test name from the first add stays, and
                // testName is ignored.
                m_ResultTable.Remove(testTag);
                test.MaskResult = result;
                m_ResultTable.Add(testTag, test);
            }
            else
            {
                TestMaskResultStruct test = new TestMaskResultStruct();
                // A null result is stored, and GetMaskTestResult then returns null just as for an
                // unknown tag.
                test.MaskResult = result;
                test.TestName = testName;
                test.TestTag = testTag;
                m_ResultTable.Add(testTag, test);
            }
        }

        /// <summary>
        /// To retrieve mask test result for a specified test tag
        /// </summary>
        /// <param name="testTag">
        ///  test tag
        /// </param>
        /// <returns>
        /// mask result, null if the tag does not exist
        /// </returns>
        public MaskTestResult GetMaskTestResult(string testTag)
        {
            if (m_ResultTable.Contains(testTag))
            {
                TestMaskResultStruct test = (TestMaskResultStruct)m_ResultTable[testTag];
                return test.MaskResult;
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
