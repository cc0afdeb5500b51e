/*
 * Builds a queue of Test objects in the order of a list of tags, matching each tag to the Test
 * whose header filename and tag, joined by '#', equal it exactly.
 */
using System.Collections.Generic;
using Keysight.STF.Type;

namespace Keysight.STF.Core
{
    public class TestList
    {
        string[] m_TestTags;
        Test[] m_Tests;

        public TestList(string[] testTags, Test[] tests)
        {
            m_TestTags = testTags;
            m_Tests = tests;
        }

        // get testtag
        // find in Test[]'s header
        // add to sequence

        public Queue<Test> GetTestsSequence()
        {
            Queue<Test> sequence = new Queue<Test>();
            Test test;

            foreach(string testTag in m_TestTags)
            {
                test = FindTestObj(testTag);
                // Tags with no matching Test are skipped, not queued as null.
                if (test != null)
                {
                    sequence.Enqueue(test);
                }
            }

            return sequence;
        }

        private Test FindTestObj(string testTag)
        {
            Test found = null;

            foreach (Test test in m_Tests)
            {
                // The loop does not stop at a match, so if several tests match, the last one in
                // the array is returned.
                if (testTag == test.Header.Filename + "#" + test.Header.Tag)
                {
                    found = test;
                }
            }
            return found;
        }

    }
}
