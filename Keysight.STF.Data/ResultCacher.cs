using System;
using System.Collections.Generic;
using System.Xml.Serialization;

using Keysight.STF.Type;

namespace Keysight.STF.Data
{
    /// <summary>
    /// Result cacher for cache of test harness test result
    /// </summary>
    public class ResultCacher
    {
        /// <summary>
        /// Result cache for attribute test
        /// </summary>
        private List<TestResultCache<AttributeResult>> m_AttributeCache;
        /// <summary>
        /// Result cache for bargraph test
        /// </summary>
        private List<TestResultCache<BarGraphResult>> m_BarGraphCache;
        /// <summary>
        /// Result cache for mask test
        /// </summary>
        private List<TestResultCache<MaskTestResult>> m_MaskCache;
        /// <summary>
        /// Result cache for passfail test
        /// </summary>
        private List<TestResultCache<PassFailResult>> m_PassFailCache;
        /// <summary>
        /// Result cache for waveform test
        /// </summary>
        private List<TestResultCache<WaveformResult>> m_WaveformCache;

        /// <summary>
        /// Constructor
        /// </summary>
        public ResultCacher()
        {
            // Each kind keeps its entries in arrival order. Unlike the result tables, nothing is
            // merged by tag, so the same tag added twice gives two entries. These lists are never
            // null.
            m_AttributeCache = new List<TestResultCache<AttributeResult>>();
            m_BarGraphCache = new List<TestResultCache<BarGraphResult>>();
            m_MaskCache = new List<TestResultCache<MaskTestResult>>();
            m_PassFailCache = new List<TestResultCache<PassFailResult>>();
            m_WaveformCache = new List<TestResultCache<WaveformResult>>();
        }

        /// <summary>
        /// To add test harness attribute result cache
        /// </summary>
        /// <param name="result">
        /// Attribute test result
        /// </param>
        /// <param name="testTag">
        /// Test harness tag
        /// </param>
        public void AddAttributeCache(AttributeResult result, string testTag)
        {
            // Null results and null tags are stored as given.
            m_AttributeCache.Add(new TestResultCache<AttributeResult>(result, testTag));
        }

        /// <summary>
        /// To add test harness bargraph result cache 
        /// </summary>
        /// <param name="result">
        /// Bargraph test result
        /// </param>
        /// <param name="testTag">
        /// Test harness tag
        /// </param>
        public void AddBarGraphCache(BarGraphResult result, string testTag)
        {
            m_BarGraphCache.Add(new TestResultCache<BarGraphResult>(result, testTag));
        }

        /// <summary>
        /// To add test harness mask result cache 
        /// </summary>
        /// <param name="result">
        /// Mask test result
        /// </param>
        /// <param name="testTag">
        /// Test harness tag
        /// </param>
        public void AddMaskResultCache(MaskTestResult result, string testTag)
        {
            m_MaskCache.Add(new TestResultCache<MaskTestResult>(result, testTag));
        }

        /// <summary>
        /// To add test harness passfail result cache
        /// </summary>
        /// <param name="result">
        /// Passfail test result
        /// </param>
        /// <param name="testTag">
        /// Test harness tag
        /// </param>
        public void AddPassFailCache(PassFailResult result, string testTag)
        {
            m_PassFailCache.Add(new TestResultCache<PassFailResult>(result, testTag));
        }

        /// <summary>
        /// To add test harness waveform result cache
        /// </summary>
        /// <param name="result">
        /// Waveform test result
        /// </param>
        /// <param name="testTag">
        /// Test harness tag
        /// </param>
        public void AddWaveformCache(WaveformResult result, string testTag)
        {
            m_WaveformCache.Add(new TestResultCache<WaveformResult>(result, testTag));
        }

        /// <summary>
        /// To clear test harness result cache
        /// </summary>
        public void ClearCache()
        {
            // All five kinds are cleared together; there is no per-kind or per-tag clear.
            m_WaveformCache.Clear();
            m_PassFailCache.Clear();
            m_MaskCache.Clear();
            m_BarGraphCache.Clear();
            m_AttributeCache.Clear();
        }

        /// <summary>
        /// To retrieve attribute result cache for level 1 test harness
        /// </summary>
        /// <param name="results">
        /// Attribute result list
        /// </param>
        /// <param name="testTags">
        /// Test tags for each attribte test
        /// </param>
        public void RetrieveAttributeCache(ref List<AttributeResult> results, ref List<string> testTags)
        {
            // Fresh lists are assigned, so whatever the caller passed in, even null, is replaced
            // rather than appended to. An empty cache gives two empty lists.
            results = new List<AttributeResult>();
            testTags = new List<string>();
            foreach (TestResultCache<AttributeResult> attr in m_AttributeCache)
            {
                // Both are added in the same step, so results[i] always belongs to testTags[i].
                results.Add(attr.Result);
                testTags.Add(attr.TestTag);
            }
        }

        /// <summary>
        /// To retrieve bargraph result cache for level 1 test harness
        /// </summary>
        /// <param name="results">
        /// Bargraph result list 
        /// </param>
        /// <param name="testTags">
        /// Test tags for each bargraph test
        /// </param>
        public void RetrieveBarGraphCache(ref List<BarGraphResult> results, ref List<string> testTags)
        {
            // This works like RetrieveAttributeCache: new lists, with results[i] paired with
            // testTags[i].
            results = new List<BarGraphResult>();
            testTags = new List<string>();
            foreach (TestResultCache<BarGraphResult> bar in m_BarGraphCache)
            {
                results.Add(bar.Result);
                testTags.Add(bar.TestTag);
            }
        }

        /// <summary>
        /// To retrieve mask result cache for level 1 test harness
        /// </summary>
        /// <param name="results">
        /// Mask result list
        /// </param>
        /// <param name="testTags">
        /// Test tags for each mask test
        /// </param>
        public void RetrieveMaskResultCache(ref List<MaskTestResult> results, ref List<string> testTags)
        {
            // This works like RetrieveAttributeCache: new lists, with results[i] paired with
            // testTags[i].
            results = new List<MaskTestResult>();
            testTags = new List<string>();
            foreach (TestResultCache<MaskTestResult> mask in m_MaskCache)
            {
                results.Add(mask.Result);
                testTags.Add(mask.TestTag);
            }
        }

        /// <summary>
        /// To retrieve passfail result cache for level 1 test harness
        /// </summary>
        /// <param name="results">
        /// passfail result list
        /// </param>
        /// <param name="testTags">
        /// Test tags for each passfail test
        /// </param>
        public void RetrievePassFailResultCache(ref List<PassFailResult> results, ref List<string> testTags)
        {
            // This works like RetrieveAttributeCache: new lists, with results[i] paired with
            // testTags[i].
            results = new List<PassFailResult>();
            testTags = new List<string>();
            foreach (TestResultCache<PassFailResult> passfail in m_PassFailCache)
            {
                results.Add(passfail.Result);
                testTags.Add(passfail.TestTag);
            }
        }

        /// <summary>
        /// To retrieve waveform result cache for level 1 test harness
        /// </summary>
        /// <param name="results">
        /// Waveform result list
        /// </param>
        /// <param name="testTags">
        /// Test tags for each waveform test
        /// </param>
        public void RetrieveWaveformCache(ref List<WaveformResult> results, ref List<string> testTags)
        {
            // This works like RetrieveAttributeCache: new lists, with results[i] paired with
            // testTags[i].
            results = new List<WaveformResult>();
            testTags = new List<string>();
            foreach (TestResultCache<WaveformResult> waveform in m_WaveformCache)
            {
                results.Add(waveform.Result);
                testTags.Add(waveform.TestTag);
            }
        }

        /// <summary>
        /// Nested class to define structure of test harness result cache
        /// </summary>
        /// <typeparam name="T">
        /// Type of test resut
        /// </typeparam>
        private class TestResultCache<T>
        {
            /// <summary>
            /// Test result
            /// </summary>
            public T Result;

            /// <summary>
            /// Test tag
            /// </summary>
            public string TestTag;

            /// <summary>
            /// Constructor
            /// </summary>
            /// <param name="result">
            /// The test result
            /// </param>
            /// <param name="tag">
            /// Test tag
            /// </param>
            public TestResultCache(T result, string tag)
            {
                Result = result;
                TestTag = tag;
            }
        }
    }
}
