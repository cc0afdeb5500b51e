/*
 * When the substituted Data value is "OnlineMode", sets the OnlineMode variable to "True" or
 * "False" from the test API's online state. Any other value does nothing, and the step always
 * returns true.
 */
using Keysight.STF.Type;
using Keysight.STF.Utilities;

namespace CustomSteps
{
    public class GetFWInfo : Step
    {
        public string Data = "";
         public override bool PerformStep()
        {
            switch (DataAPI.SubsituteExpression(Data))
            {
                case "OnlineMode":
                     if (TestAPI.IsOnlineMode() == true)
                    {
                        DataAPI.SetVar("OnlineMode", "True");
                    }
                     else
                    {
                        DataAPI.SetVar("OnlineMode", "False");
                    }
                     break;
            }
            return true;
        }
    }
}
