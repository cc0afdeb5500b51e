/*
 * Runs a test named by Action, written as file#tag after substitution, through the test API and
 * returns that call's result.
 */
using System;
using Keysight.STF.Type;
using System.Xml.Serialization;
using System.Text.RegularExpressions;

// XmlTestStep.cs - provies a truly generic "step engine"
//
// The syntax is:
//		<XmlTest location="path_to_file#TestTag" />
//
// For instance:
//
//		<XmlTest location="mask_tests.xml#SEM_1000" />
//

namespace StdStepsLibrary
{
    public class XmlTestStep : Step
    {
        #region constructors

        public XmlTestStep()
        {
        }

        #endregion

        #region Public Methods

        public override bool PerformStep()
        {
            return ComputeSubStep();
        }

        #endregion

        #region Private Methods

        public bool ComputeSubStep()
        {
             // substitute macros and variables
            string varRef = DataAPI.SubsituteExpression(Action);

            // Match name#steptag
            Regex xmlTest= new Regex(@"^(.*)#(.*)$", RegexOptions.None);
            // The greedy first group splits at the last '#'. The match only checks the form: the
            // groups are unused, and the whole substituted string goes to RunTest.
            Match matchXmlTest = xmlTest.Match(varRef);
            if (!matchXmlTest.Success)
            {
                throw new STFException("Invalid XML Test Tag in XmlTestStep. Expected format is filename.extension#testTag: " + varRef);
            }

            return TestAPI.RunTest(varRef);
        }

        #endregion

    }
}
