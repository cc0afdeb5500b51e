/*
 * Ends the whole test run through CancelTests and still reports the step itself as successful.
 */
using System.Windows.Forms;

using Keysight.STF.Type;
using Keysight.STF.Utilities;


namespace CustomSteps
{
    public class CancelTest : Step
    {

        public override bool PerformStep()
        {
            /* Cancels the test */
            CancelTests();
            return true;
        }


    }
}
