using System.Collections.Generic;
using Keysight.STF.Type;

namespace Keysight.STF.Core
{
    public class TestList
    {
        string[] m_List;
        Test[] m_Tests;

        public TestList(string[] testlist, Test[] tests)
        {
            m_List = testlist;
            m_Tests = tests;
        }

        // get testtag
        // find in Test[]'s header
        // add to sequence

        public Queue<Test> GetTestsSequence()
        {
            Queue<Test> sequence = new Queue<Test>();
            Test obj = null;

            foreach(string testTag in m_List)
            {
                obj = FindTestObj(testTag);
                if (obj != null)
                {
                    sequence.Enqueue(obj);
                }
            }

            return sequence;
        }

        private Test FindTestObj(string testTag)
        {
            Test found = null;

            foreach (Test test in m_Tests)
            {
                if (testTag == test.Header.Filename + "#" + test.Header.Tag)
                {
                    found = test;
                }
            }
            return found;
        }

    }
}
