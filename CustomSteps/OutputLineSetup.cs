/*
 * Sets up the oscilloscope for a single voltage capture and leaves it digitizing. The Instrument
 * text selects one of two command sequences. For "Panther", the vertical scale is sized from a
 * measured peak-to-peak value; otherwise EnhanceDynamicRange is used, and sample rate and memory
 * depth are derived from Duration. Both paths run, wait two seconds, stop, and cancel the tests if
 * no trigger was seen. The second path also cancels when the sample rate is too low for the
 * requested filter.
 */
using System;
using System.Windows.Forms;
using Keysight.STF.Type;
using Keysight.STF.Utilities;


namespace CustomSteps
{
	public class OutputLineSetup : Step
	{

		public string VoltageChan = "";

		/// <summary>
		/// All settings are expression strings. VoltageChan and Instrument are substituted as text;
		/// the others are evaluated to numbers.
		/// </summary>
		public string VoltProbeAtt = "";
        
        public string Duration = "";

        public string LowPassFilter = "";

        public string Instrument = "";

        public override bool PerformStep()
		{
			try
			{
				bool flagBreak = false;

                string voltChan = DataAPI.SubsituteExpression(VoltageChan);
                double voltProbeAtt = DataAPI.EvaluateExpression(VoltProbeAtt);
                double duration = DataAPI.EvaluateExpression(Duration);
                string instrument = DataAPI.SubsituteExpression(Instrument);
                // This value is evaluated on both paths but checked only on the non-Panther path.
                double lowPassFilter = DataAPI.EvaluateExpression(LowPassFilter);

                // This is an exact, case-sensitive match; any other instrument text takes the
                // second command set.
                if (instrument == "Panther")
                {
                    //Scope Setup 
                    DeviceAPI.SendCommandToDevice("*RST");
                    DeviceAPI.SendCommandToDevice(":" + voltChan + ":PROBE " + voltProbeAtt);
                    DeviceAPI.SendCommandToDevice(":AUTOSCALE");
                    DeviceAPI.SendCommandToDevice(":TIM:RANGE 1.0e-3");
                    DeviceAPI.SendCommandToDevice(":" + voltChan + ":COUPLING AC");
                    DeviceAPI.SendCommandToDevice(":" + voltChan + ":OFFSET 0.0");

                    double p2p = Convert.ToDouble(DeviceAPI.QueryDevice(":MEAS:VPP? " + voltChan));
                    double start = 0.2;     //scale starting point for loop
                    double scale = 0.0;

                    // p2p is queried once, so both passes see the same value. Below 9999, the
                    // scale becomes p2p / 7 on the first pass (3.5 V gives 0.5) and the loop
                    // stops. Otherwise the scale is set to 0.4 and then 0.8.
                    for (int i = 0; i < 2; ++i)
                    {
                        if (p2p < 9999)
                        {
                            scale = p2p / 7;
                            DeviceAPI.SendCommandToDevice(":" + voltChan + ":SCALE " + scale.ToString());
                            break;
                        }
                        else
                        {
                            start = start * 2;
                            DeviceAPI.SendCommandToDevice(":" + voltChan + ":SCALE " + start.ToString());
                        }
                    }

                    // The edge trigger sits on the measured channel at 0 V. Duration then replaces
                    // the fixed 1 ms horizontal range used during scaling.
                    DeviceAPI.SendCommandToDevice(":TRIG:EDGE:SOURCE " + voltChan);
                    DeviceAPI.SendCommandToDevice(":TRIG:SWEEP NORMAL");
                    DeviceAPI.SendCommandToDevice(":TRIG:EDGE:LEVEL 0.0");
                    DeviceAPI.SendCommandToDevice(":TIM:RANG " + duration);
                    DeviceAPI.SendCommandToDevice(":ACQ:TYPE HRES");
                    // CHAN1 is hidden before voltChan is shown, so if voltChan is CHAN1 it still
                    // ends up displayed.
                    DeviceAPI.SendCommandToDevice(":CHAN1:DISP OFF");
                    DeviceAPI.SendCommandToDevice(":" + voltChan + ":DISP ON");
                    DeviceAPI.SendCommandToDevice("*CLS");
                    DeviceAPI.SendCommandToDevice(":RUN");

                    // The scope runs for a fixed two seconds, whatever Duration is.
                    System.Threading.Thread.Sleep(2000);

                    DeviceAPI.SendCommandToDevice(":STOP");

                    // A zero from :TER? means no trigger was seen. The step then cancels and
                    // returns true through flagBreak.
                    int ter = Convert.ToInt32(DeviceAPI.QueryDevice(":TER?"));

                    if (ter == 0)
                    {
                        UserMsg.Tell("Did not detect scope trigger! No measurement will be made.", "Error!", UserMsg.EMsgType.Error);
                        CancelTests();
                        flagBreak = true;
                        return flagBreak;
                    }

                    DeviceAPI.SendCommandToDevice(":DIG");
                }

                else
                {
                    //Scope Setup 
                    DeviceAPI.SendCommandToDevice("*RST");
                    DeviceAPI.SendCommandToDevice(":" + voltChan + ":PROBE " + voltProbeAtt + ",RAT");
                    DeviceAPI.SendCommandToDevice(":" + voltChan + ":INPUT AC");

                    EnhanceDynamicRange EDR = new EnhanceDynamicRange();
                    // Both calls act through DeviceAPI on voltChan before the trigger and
                    // acquisition settings below are sent.
                    EDR.Autoscale(voltChan, DeviceAPI, 0.001);
                    EDR.FindDynamicRange(voltChan, DeviceAPI);

                    double maxValue = EDR.m_dMax;
                    double minValue = EDR.m_dMin;
                    double offset = EDR.m_dOffset;
                    double scale = EDR.m_dScale;
                    double period = EDR.m_dPeriod;

                    DeviceAPI.SendCommandToDevice(":TRIG:EDGE:SOURCE " + voltChan);
                    DeviceAPI.SendCommandToDevice(":TRIG:SWEEP TRIG");
                    DeviceAPI.SendCommandToDevice(":TRIG:LEVEL " + voltChan + ",0.0");
                    DeviceAPI.SendCommandToDevice(":TIM:RANG " + duration);
                    DeviceAPI.SendCommandToDevice(":ACQ:MODE HRES");
                    DeviceAPI.SendCommandToDevice(":ACQ:SRATE 125e+6");

                    // This is the number of points needed at 125e6 samples per second. A Duration
                    // of 0.01 s needs 1,250,000 points, within the 4e6 cap. A Duration of 0.1 s
                    // needs 12,500,000, so the rate is set to AUTO and the depth is capped at 4e6.
                    double depth = Math.Round(duration * 125e+6);
                    if (depth > 4 * Math.Pow(10,6))
                    {
						DeviceAPI.SendCommandToDevice(":ACQ:SRATE AUTO");
                        depth = 4e+06;
                    }
                    DeviceAPI.SendCommandToDevice(":ACQ:POINTS " + depth);
		
		    
		    // The scope may grant fewer points than requested. That only raises a warning, and the
		    // capture goes on.
		    double actual_points = Convert.ToDouble(DeviceAPI.QueryDevice(":ACQ:POINTS?"));

		   if (actual_points < depth)
		    {
			 UserMsg.Tell("Minimum memory depth required for this measurement is "+depth+
			".The memory depth has been set to its maximum ("+actual_points+" pts). This may affect the quality of the test results.", 
				"Insufficient Memory Depth", UserMsg.EMsgType.Warning);
		    }
		

                    DeviceAPI.SendCommandToDevice(":CHAN1:DISP OFF");
                    DeviceAPI.SendCommandToDevice(":" + voltChan + ":DISP ON");
                    DeviceAPI.SendCommandToDevice("*CLS");
                    DeviceAPI.SendCommandToDevice(":RUN");

                    System.Threading.Thread.Sleep(2000);

                    DeviceAPI.SendCommandToDevice(":STOP");

                    int ter = Convert.ToInt32(DeviceAPI.QueryDevice(":TER?"));

                    if (ter == 0)
                    {
                        UserMsg.Tell("Did not detect scope trigger! No measurement will be made.", "Error!", UserMsg.EMsgType.Error);
                        CancelTests();
                        flagBreak = true;
                        return flagBreak;
                    }

                    // With a reported rate of 125e6, the limit is 62.5e6, so a LowPassFilter of
                    // 62.5e6 or more cancels the tests.
                    double sampleRate = Convert.ToDouble(DeviceAPI.QueryDevice(":ACQ:SRATE?"));

                    if (sampleRate/2 <= lowPassFilter)
                    {
                        UserMsg.Tell("Sampling interval of waveform is too low. Cut off frequency for filter should be < " + 
							(sampleRate/2).ToString() + "Hz. Try selecting a lower cut-off frequency for the low/high pass filter.",
							"Insufficient Sampling Rate", UserMsg.EMsgType.Error);
                        CancelTests();
                        flagBreak = true;
                        return flagBreak;
                    }

                    // :DIG is sent only after both checks have passed.
                    DeviceAPI.SendCommandToDevice(":DIG");
                }
					
				return true;
			}
			catch (STFException ex)
			{
				// The STFException is reported to the user and rethrown wrapped. Other exceptions
				// propagate unchanged, and no cancel is issued.
				UserMsg.Tell("Error performing OutputLineSetup.cs", UserMsg.EMsgType.Error);
				throw new STFException( "Error performing OutputLineSetup customstep", ex);
			}
		}
	}
}
