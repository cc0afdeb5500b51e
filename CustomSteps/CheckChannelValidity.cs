/*
 * Checks each channel in the comma-separated Channels list against a channel count read from the
 * instrument's *IDN? reply, and cancels the tests with an error message when one is too high. The
 * count is stored as NumOfChan before any channel is checked.
 */
using System;
using System.Windows.Forms;
using System.Xml.Serialization;
using Keysight.STF.Type;
using Keysight.STF.Utilities;

namespace CustomSteps
{
    public class CheckChannelValidity : Step
    {   
        public string Channels = "";

        public override bool PerformStep()
        {
            try
            {
                var chan = Channels.Split(',');

                var id = DeviceAPI.QueryDevice("*IDN?");
                var model = id.Split(',');
                // The count is the second-to-last character of the model field, so "XYZ1024A"
                // gives "4".
                var maxChan = model[1].Substring(model[1].Length - 2, 1);

                DataAPI.SetVar("NumOfChan", maxChan);

                var strChan = "";
                foreach (var ch in chan)
                {
                    // Only the last character of each expanded entry is read as the channel
                    // number, so "CHAN3" gives 3.
                    strChan = DataAPI.SubsituteExpression(ch);

                    // For models starting with "548", a count of "0" or "3" sets a limit of 2, and
                    // any other count skips the check.
                    if (model[1].Substring(0, 3) == "548")
                    {
                        if (maxChan == "0" || maxChan == "3")
                        {
                            if (Convert.ToInt32(strChan.Substring(strChan.Length - 1, 1)) > 2)
                            {
                                UserMsg.Tell("Channel number selected is larger than number of available channels on the oscilloscope! \nPlease select a lower channel number.", "Invalid Channel Selected", UserMsg.EMsgType.Error);
                                CancelTests();
                                return true; //CPR-35001: Let's it pass to the syntax check, and then cancel rather than cancel the remaining test. Otherwise it will show syntax check.
                            }
                        }
                    }
                    else
                    {
                        // For other models the count itself is the limit: with "4", channel 5
                        // fails and channel 4 passes.
                        if (Convert.ToInt32(strChan.Substring(strChan.Length - 1, 1)) > Convert.ToInt32(maxChan))
                        {
                            UserMsg.Tell("Channel number selected is larger than number of available channels on the oscilloscope! \nPlease select a lower channel number.", "Invalid Channel Selected", UserMsg.EMsgType.Error);
                            CancelTests();
                            return true;
                        }
                    }
                }
            }
            catch (STFException ex)
            {
                UserMsg.Tell("Error performing ChechChannelValidity.cs", UserMsg.EMsgType.Error);
                // The error is shown to the user, then rethrown wrapped.
                throw new STFException("Error performing Channel Validity Check customstep", ex);

            }
            return true;
        }
    }
}
