/*
 * Prepares an oscilloscope for an efficiency measurement on four channels: input voltage, input
 * current, output voltage and load current. After a reset it resolves the string fields through
 * DataAPI and sets probe attenuation and units. It can wait for an external trigger, then uses one
 * EnhanceDynamicRange object to autoscale and size each channel in turn. It then sets vertical
 * scale, trigger and timebase and starts an acquisition with :DIG. The Instrument value picks one
 * of two command sets; only the non-"Panther" path checks the measured amplitudes, cancels the run
 * when a signal is missing and sizes the record length.
 */
using System;
using System.Windows.Forms;

using Keysight.STF.Type;
using Keysight.STF.Utilities;


namespace CustomSteps
{
    /// <summary>
    /// Each public string field holds an expression set for the step and is empty by default;
    /// PerformStep resolves the fields only when it runs, so the values present at that moment are
    /// the ones used.
    /// </summary>
    public class EfficiencyAnalysisSetup : Step
    {
      
        /// <summary>
        /// Channel values go verbatim into SCPI headers, so a value such as CHAN2 produces commands
        /// like :CHAN2:PROBE followed by the attenuation.
        /// </summary>
        public string VoltageChan = "";
        public string CurrentChan = "";
        public string OutputVoltChan = "";
        public string LoadCurrChan = "";
        /// <summary>
        /// Attenuation fields are evaluated to numbers; on the non-Panther path they are also
        /// passed to FindDynamicRange, and the input-voltage one chooses which amplitude threshold
        /// applies.
        /// </summary>
        public string VoltProbeAtt = "";
        public string CurrProbeAtt = "";
        public string OutputVoltAtt = "";
        public string LoadCurrAtt = "";
        /// <summary>
        /// Evaluated to a number and multiplied by the measured input-voltage period to give the
        /// timebase range.
        /// </summary>
        public string NumOfCycle = "";
        /// <summary>
        /// Compared exactly, case included, with "External"; any other value, including empty,
        /// skips the trigger wait.
        /// </summary>
        public string TrigType = "";
        public string ExTrigSlop = "";
        public string ExTrigLevel = "";
        /// <summary>
        /// Compared exactly with "Panther" to choose the command set; every other value, including
        /// empty, takes the else path.
        /// </summary>
        public string Instrument = "";

        /// <summary>
        /// Returns true on every normal exit, including the early exits that cancel the run; only
        /// an STFException goes through the catch and is rethrown wrapped, while other exceptions,
        /// such as a FormatException from Convert, propagate unchanged.
        /// </summary>
        public override bool PerformStep()
        {
            bool fPass = false;
            try
            {
                /***************************************************/
                //Retrieve the Total no of Test to Test
                int iRemainTestToRun, iTotalTestToRun;
                // The device setup below runs only when the total count is greater than the
                // remaining count; when the two are equal, for example 5 and 5, nothing is sent to
                // the device and the step still returns true.
                iRemainTestToRun = TestAPI.GetRemainingTestToRun();
                iTotalTestToRun = TestAPI.GetTotalTestToRun();
                /***************************************************/

                if (iTotalTestToRun - iRemainTestToRun > 0)
                {
                    /***************************************/
                    //Reset the Device
                    DeviceAPI.SendCommandToDevice("*RST");   
                    /***************************************/ 
                    /***********************************************/
                    //Retrieve the Skew factors
                    //return values will be populated in skew object.    
                    ScopeDeskew skew = new ScopeDeskew();
                    skew.ReadSkewFactors(DeviceAPI);
                    /************************************************/

                    /********************************************/
                    //Retrieve the Input variables
                    string strVolt = DataAPI.SubsituteExpression(VoltageChan);
                    // SubsituteExpression yields text that is pasted into commands,
                    // EvaluateExpression yields a number; channels, trigger type, slope and
                    // instrument are text, while attenuations, cycle count and trigger level are
                    // numbers.
                    string strCurr = DataAPI.SubsituteExpression(CurrentChan);
                    string strOutputVolt = DataAPI.SubsituteExpression(OutputVoltChan);
                    string strLoadCurr = DataAPI.SubsituteExpression(LoadCurrChan);
                    double dVProbeAttn = DataAPI.EvaluateExpression(VoltProbeAtt);
                    double dCProbeAttn = DataAPI.EvaluateExpression(CurrProbeAtt);
                    double dOutputVProbeAttn = DataAPI.EvaluateExpression(OutputVoltAtt);
                    double dLoadCProbeAttn = DataAPI.EvaluateExpression(LoadCurrAtt);
                    double dCycle = DataAPI.EvaluateExpression(NumOfCycle);
                    string strTrigType = DataAPI.SubsituteExpression(TrigType);
                    string strExTrigSlop = DataAPI.SubsituteExpression(ExTrigSlop);
                    double dExTrigLevel = DataAPI.EvaluateExpression(ExTrigLevel);
                    string strInstrument = DataAPI.SubsituteExpression(Instrument);
                    /*********************************************/

                    if (strInstrument == "Panther")
                    {
                        // Panther path: the attenuation is written straight to each channel's
                        // probe setting, and both current channels are switched to amperes.
                        DeviceAPI.SendCommandToDevice(":" + strVolt + ":PROBE " + dVProbeAttn);
                        DeviceAPI.SendCommandToDevice(":" + strCurr + ":PROBE " + dCProbeAttn);
                        DeviceAPI.SendCommandToDevice(":" + strOutputVolt + ":PROBE " + dOutputVProbeAttn);
                        DeviceAPI.SendCommandToDevice(":" + strLoadCurr + ":PROBE " + dLoadCProbeAttn);
                        DeviceAPI.SendCommandToDevice(":" + strCurr + ":UNITS AMP");
                        DeviceAPI.SendCommandToDevice(":" + strLoadCurr + ":UNITS AMP");

                        //If it is external trigger, trigger on the EXT input and wait for it
                        if (strTrigType == "External")
                        {
                          // Edge trigger on the EXT input in normal sweep, so the scope acquires
                          // only when an edge at the given level and slope arrives.
                          DeviceAPI.SendCommandToDevice(":TRIG:EDGE:SOURCE EXT");
                          DeviceAPI.SendCommandToDevice(":TRIG:SWEEP NORMAL");
                          DeviceAPI.SendCommandToDevice(":TRIG:EDGE:LEVEL " + dExTrigLevel);
                          DeviceAPI.SendCommandToDevice(":TRIG:EDGE:SLOPE " + strExTrigSlop);
                          DeviceAPI.SendCommandToDevice(":CDIS");

                          // Clearing status before :RUN keeps an earlier trigger event from ending
                          // the wait below at once.
                          DeviceAPI.SendCommandToDevice("*CLS");
                          DeviceAPI.SendCommandToDevice(":RUN");

                          int iTER;
                          iTER = 0;

                          UserInterfaceAPI.ChangeDisplayStatus("Waiting for external trigger...", "Waiting for external trigger");
                          // Polls :TER? with no delay and no timeout until the reply converts to a
                          // nonzero integer, so the step blocks here until the scope reports a
                          // trigger.
                          while (iTER == 0)
                          {
                            iTER = Convert.ToInt32(DeviceAPI.QueryDevice(":TER?"));
                          }
                          // Restores the status display once the trigger has been seen.
                          UserInterfaceAPI.ChangeDisplayStatus("Resume test...", "");

                        }

                        // One EnhanceDynamicRange instance serves all four channels; each
                        // FindDynamicRange call overwrites its m_d fields, so every channel's
                        // values must be copied out before the next call.
                        EnhanceDynamicRange dr = new EnhanceDynamicRange();
                        /* Find Autoscale for VMAX */
                        dr.Autoscale(strVolt, DeviceAPI, 1);
                        /* Check input voltage range and calcualte the new offset */
                        dr.FindDynamicRange(strVolt, DeviceAPI);

                        /* return the Voltage max, min, offset and scale */
                        double dVMax = dr.m_dMax;
                        double dVMin = dr.m_dMin;
                        double dVOffset = dr.m_dOffset;
                        double dVScale = dr.m_dScale;
                        // This input-voltage period is the one that later sets the timebase range.
                        double dVPeriod = dr.m_dPeriod;

                        /* Check input current range and calcualte the new offset */
                        dr.FindDynamicRange(strCurr, DeviceAPI);

                        /* return the Current max, min, offset and scale */
                        double dIMax = dr.m_dMax;
                        double dIMin = dr.m_dMin;
                        double dIOffset = dr.m_dOffset;
                        double dIScale = dr.m_dScale;

                        /* Find Autoscale for Output VMAX */
                        dr.Autoscale(strOutputVolt, DeviceAPI, 1);
                        /* Check input voltage range and calcualte the new offset */
                        dr.FindDynamicRange(strOutputVolt, DeviceAPI);

                        /* return the Output Voltage max, min, offset and scale */
                        double dOutputVMax = dr.m_dMax;
                        double dOutputVMin = dr.m_dMin;
                        double dOutputVOffset = dr.m_dOffset;
                        double dOutputVScale = dr.m_dScale;
                        double dOutputVPeriod = dr.m_dPeriod;

                        /* Check input current range and calcualte the new offset */
                        dr.FindDynamicRange(strLoadCurr, DeviceAPI);

                        /* return the Load Current max, min, offset and scale */
                        double dLoadIMax = dr.m_dMax;
                        double dLoadIMin = dr.m_dMin;
                        double dLoadIOffset = dr.m_dOffset;
                        double dLoadIScale = dr.m_dScale;

                        /* Apply the channel output voltage settings on volt/div, current/div */
                        DeviceAPI.SendCommandToDevice(":" + strVolt + ":SCALE " + dVScale);
                        // Only the input voltage and input current channels get SCALE and OFFSET
                        // commands here; none is sent for the output voltage or load current
                        // channel.
                        DeviceAPI.SendCommandToDevice(":" + strVolt + ":OFFSET " + dVOffset);
                        DeviceAPI.SendCommandToDevice(":" + strCurr + ":SCALE " + dIScale);
                        DeviceAPI.SendCommandToDevice(":" + strCurr + ":OFFSET " + dIOffset);

                        /* Trigger setting */
                        DeviceAPI.SendCommandToDevice(":TRIG:EDGE:SOURCE " + strVolt);
                        // Sent after the external-trigger wait, so the trigger source ends up on
                        // the input voltage channel even when the wait used EXT.
                        DeviceAPI.SendCommandToDevice(":TRIG:SWEEP NORMAL");
                        // The level sits 30% of the way up from the measured minimum: VMin 0 V and
                        // VMax 10 V give 3 V; VMin -2 V and VMax 8 V give 1 V.
                        double trigLevel = dVMin + ((dVMax - dVMin) * 0.30);
                        DeviceAPI.SendCommandToDevice(":TRIG:EDGE:LEVEL " + trigLevel);

                        // The timebase spans NumOfCycle periods of the input voltage, with time
                        // zero at the left edge.
                        double dTimeRange = dCycle * dVPeriod;

                        // With NumOfCycle 5 and a measured period of 20 µs the range is 100 µs,
                        // all of it to the right of the trigger point.
                        DeviceAPI.SendCommandToDevice(":TIM:REF LEFT");
                        DeviceAPI.SendCommandToDevice(":TIM:RANG " + dTimeRange);
                        DeviceAPI.SendCommandToDevice(":TIM:POS 0.0");

                        /* Turn on the channel display */
                        DeviceAPI.SendCommandToDevice(":CHAN1:DISP OFF");
                        // CHAN1 is hidden first and the four chosen channels are shown after it,
                        // so if one of them is CHAN1 it still ends up displayed.
                        DeviceAPI.SendCommandToDevice(":" + strCurr + ":DISP ON");
                        DeviceAPI.SendCommandToDevice(":" + strVolt + ":DISP ON");
                        DeviceAPI.SendCommandToDevice(":" + strLoadCurr + ":DISP ON");
                        DeviceAPI.SendCommandToDevice(":" + strOutputVolt + ":DISP ON");

                        /*******************************************/

                        //Acquire
                        DeviceAPI.SendCommandToDevice(":DIG");
                    }
                    else
                    {
                        DeviceAPI.SendCommandToDevice(":" + strVolt + ":INPUT DC");    /* Since the Autoscale setup does not have this command, will need to send this command */
                        DeviceAPI.SendCommandToDevice(":" + strCurr + ":INPUT DC");
                        DeviceAPI.SendCommandToDevice(":" + strOutputVolt + ":INPUT DC");    
                        DeviceAPI.SendCommandToDevice(":" + strLoadCurr + ":INPUT DC");    
                        // Non-Panther path: every channel is set to a 1:1 probe ratio, with the
                        // external probe off on the voltage channels and an external gain of 1 on
                        // the current channels; the real attenuations go to FindDynamicRange
                        // instead.
                        DeviceAPI.SendCommandToDevice(":" + strVolt + ":PROBE:EXT OFF");
                        DeviceAPI.SendCommandToDevice(":" + strCurr + ":PROBE:EXT:GAIN 1,RAT");
                        DeviceAPI.SendCommandToDevice(":" + strOutputVolt + ":PROBE:EXT OFF");
                        DeviceAPI.SendCommandToDevice(":" + strLoadCurr + ":PROBE:EXT:GAIN 1,RAT");
                        DeviceAPI.SendCommandToDevice(":" + strVolt + ":PROBE 1,RAT");
                        DeviceAPI.SendCommandToDevice(":" + strCurr + ":PROBE 1,RAT");
                        DeviceAPI.SendCommandToDevice(":" + strOutputVolt + ":PROBE 1,RAT");
                        DeviceAPI.SendCommandToDevice(":" + strLoadCurr + ":PROBE 1,RAT");
                        DeviceAPI.SendCommandToDevice(":" + strCurr + ":UNITS AMP");
                        DeviceAPI.SendCommandToDevice(":" + strLoadCurr + ":UNITS AMP");
                        // Pauses 500 ms after the probe and unit commands, before the trigger
                        // setup and autoscale.
                        System.Threading.Thread.Sleep(500);

                        // Added to change the trigger source from VOLT to AUX if external trigger is being used
                        if (strTrigType == "External")
                        {
                          DeviceAPI.SendCommandToDevice(":TRIG:EDGE:SOURCE AUX");
                          // This path uses TRIG sweep and gives the level per source in the form
                          // AUX,<level>.
                          DeviceAPI.SendCommandToDevice(":TRIG:SWEEP TRIG");
                          DeviceAPI.SendCommandToDevice(":TRIG:LEVEL AUX," + dExTrigLevel);
                          DeviceAPI.SendCommandToDevice(":TRIG:EDGE:SLOPE " + strExTrigSlop);
                          DeviceAPI.SendCommandToDevice(":CDIS");

                          // Same clear-then-run wait as the Panther path, ending only when :TER?
                          // returns nonzero.
                          DeviceAPI.SendCommandToDevice("*CLS");
                          DeviceAPI.SendCommandToDevice(":RUN");

                          int iTER;
                          iTER = 0;

                          UserInterfaceAPI.ChangeDisplayStatus("Waiting for external trigger...", "Waiting for external trigger");
                          while (iTER == 0)
                          {
                            iTER = Convert.ToInt32(DeviceAPI.QueryDevice(":TER?"));
                          }
                          UserInterfaceAPI.ChangeDisplayStatus("Resume test...", "");

                        }

                        // Here FindDynamicRange also receives each channel's attenuation and
                        // false; values are again copied out after each call because the fields
                        // are shared.
                        EnhanceDynamicRange dr = new EnhanceDynamicRange();
                        /* Find Autoscale for VMAX */
                        dr.Autoscale(strVolt, DeviceAPI, 1);
                        /* Check input voltage range and calcualte the new offset */
                        dr.FindDynamicRange(strVolt, DeviceAPI, dVProbeAttn, false);

                        /* return the Voltage max, min, offset and scale */
                        double dVMax = dr.m_dMax;
                        double dVMin = dr.m_dMin;
                        double dVOffset = dr.m_dOffset;
                        double dVScale = dr.m_dScale;
                        double dVPeriod = dr.m_dPeriod;

                        /* Check input current range and calcualte the new offset */
                        dr.FindDynamicRange(strCurr, DeviceAPI, dCProbeAttn, false);

                        /* return the Current max, min, offset and scale */
                        double dIMax = dr.m_dMax;
                        double dIMin = dr.m_dMin;
                        double dIOffset = dr.m_dOffset;
                        double dIScale = dr.m_dScale;

                        /* Find Autoscale for Output VMAX */
                        dr.Autoscale(strOutputVolt, DeviceAPI, 1);
                        /* Check input voltage range and calcualte the new offset */
                        dr.FindDynamicRange(strOutputVolt, DeviceAPI, dOutputVProbeAttn, false);

                        /* return the Output Voltage max, min, offset and scale */
                        double dOutputVMax = dr.m_dMax;
                        double dOutputVMin = dr.m_dMin;
                        double dOutputVOffset = dr.m_dOffset;
                        double dOutputVScale = dr.m_dScale;

                        /* Check input current range and calcualte the new offset */
                        dr.FindDynamicRange(strLoadCurr, DeviceAPI, dLoadCProbeAttn, false);

                        /* return the Load Current max, min, offset and scale */
                        double dLoadIMax = dr.m_dMax;
                        double dLoadIMin = dr.m_dMin;
                        double dLoadIOffset = dr.m_dOffset;
                        double dLoadIScale = dr.m_dScale;

                        //Quit test if No signal detected
                        if (dVProbeAttn > 100) //high attenuation probes need a larger minimum amplitude
                        {
                            // Probes above 100:1 need a VMAX of at least 5 V: attenuation 1000
                            // with VMAX 3 V cancels here, while attenuation 10 with VMAX 3 V
                            // passes both checks.
                            if (dVMax < 5 || dVMax >  9999999)
                            {
                                UserMsg.Tell("No signal on " + strVolt + " detected or signal amplitude is too low. Measured VMAX = " + dVMax.ToString() + "V.\n" +
                                             "Verify the test configuration including the voltage channel and the probe attenuation.\n" +
                                             "Also verify that the power supply is turned on.",
                                              "Incorrect Signal Detected", UserMsg.EMsgType.Warning);
                                // A failed check cancels the run and returns true, so no scale,
                                // trigger or acquisition command is sent.
                                CancelTests();
                                fPass = true;
                                return fPass;
                            }
                        }
                        // Applies at every attenuation, so a high-attenuation probe must pass both
                        // checks; a VMAX below 1.5 or above 9999999 leads here.
                        if (dVMax < 1.5 || dVMax > 9999999)
                        {
                            UserMsg.Tell("No signal on " + strVolt + " detected or signal amplitude is too low. Measured VMAX = " + dVMax.ToString() + "V.\n" +
                                         "Verify the test configuration including the voltage channel and the probe attenuation.\n" +
                                         "Also verify that the power supply is turned on.",
                                          "Incorrect Signal Detected", UserMsg.EMsgType.Warning);
                            CancelTests();
                            fPass = true;
                            return fPass;
                        }


                        // Current has only an upper bound, so a small or zero IMAX passes.
                        if (dIMax > 999999)
                        {
                            UserMsg.Tell("No signal on " + strCurr + " detected or signal amplitude is too low. Measured IMAX = " + dIMax.ToString() + "A.\n" +
                                         "Verify the test configuration including the current channel and the probe attenuation.\n" +
                                         "Also verify that the power supply is turned on.",
                                          "Incorrect Signal Detected", UserMsg.EMsgType.Warning);
                            CancelTests();
                            fPass = true;
                            return fPass;
                        }

                        /* Apply the channel output voltage settings on volt/div, current/div */
                        DeviceAPI.SendCommandToDevice(":" + strVolt + ":SCALE " + dVScale);
                        DeviceAPI.SendCommandToDevice(":" + strVolt + ":OFFSET " + dVOffset);
                        DeviceAPI.SendCommandToDevice(":" + strCurr + ":SCALE " + dIScale);
                        DeviceAPI.SendCommandToDevice(":" + strCurr + ":OFFSET " + dIOffset);

                        /* Trigger setting */
                        DeviceAPI.SendCommandToDevice(":TRIG:EDGE:SOURCE " + strVolt);
                        DeviceAPI.SendCommandToDevice(":TRIG:SWEEP TRIG");
                        double trigLevel = dVMin + ((dVMax - dVMin) * 0.30);
                        // Same 30% level rule as the Panther path, sent in the per-source form
                        // <channel>,<level>.
                        DeviceAPI.SendCommandToDevice(":TRIG:LEVEL " + strVolt + "," + trigLevel);

                        double dTimeRange = dCycle * dVPeriod;

                        DeviceAPI.SendCommandToDevice(":TIM:REF LEFT");
                        DeviceAPI.SendCommandToDevice(":TIM:RANG " + dTimeRange);
                        DeviceAPI.SendCommandToDevice(":TIM:POS 0.0");

                        // A fixed 10 MSa/s rate makes the point count below simply range times
                        // 10e6: a 100 µs range needs 1000 points.
                        DeviceAPI.SendCommandToDevice(":ACQ:SRATE 10e+6");

                        // Calculate required Memory depth. 
                        // Sampled points = time duration * Scope sampling rate
                        double reqPnts = Math.Round(dTimeRange * 10000000);

                        // If the minimum requirement is more than 8M, set the rate to auto.
                        if (reqPnts > 8000000)
                        {
                          // Above 8,000,000 points, for example a 1 s range needing 10,000,000,
                          // the rate goes to AUTO and the request is capped at 8,000,000.
                          DeviceAPI.SendCommandToDevice(":ACQ:SRATE AUTO");
                          reqPnts = 8000000;
                        }

                        DeviceAPI.SendCommandToDevice(":ACQ:POINTS " + reqPnts); // Set the minimum memory depth required here.

                        // The record length is read back as a number after :STOP and compared with
                        // the requested points.
                        DeviceAPI.SendCommandToDevice(":STOP");

                        // Check the current record length
                        double actlRecLen = Convert.ToDouble(DeviceAPI.QueryDevice(":ACQ:POINTS?"));

                        // If the scope isn't able to support the required memory depth, tell the user.
                        if (actlRecLen < reqPnts)
                        {
                          // A shortfall only warns; the setup continues and the acquisition still
                          // runs.
                          UserMsg.Tell("Minimum memory depth required for this measurement is " + reqPnts +
                                       ".The memory depth has been set to its maximum (" + actlRecLen + " pts). This may affect the quality of the test results.", "Insufficient Memory Depth",
                                        UserMsg.EMsgType.Warning);
                        }
                      
                        /* Turn on the channel display */
                        
                        DeviceAPI.SendCommandToDevice(":CHAN1:DISP OFF");
                        // Same hide-then-show order as the Panther path.
                        DeviceAPI.SendCommandToDevice(":" + strCurr + ":DISP ON");
                        DeviceAPI.SendCommandToDevice(":" + strVolt + ":DISP ON");
                        DeviceAPI.SendCommandToDevice(":" + strLoadCurr + ":DISP ON");
                        DeviceAPI.SendCommandToDevice(":" + strOutputVolt + ":DISP ON");

                        /*******************************************/

                        //Acquire
                        DeviceAPI.SendCommandToDevice(":DIG");       
                    }
                }

                // Reached after either path, or directly when the setup was skipped.
                fPass = true;
                return fPass;
            }
            catch (STFException exp)
            {
                // The user sees an error message, and the STFException is rethrown wrapped, with
                // the original as the inner exception.
                UserMsg.Tell("Error performing PowerDeviceSetup.cs", UserMsg.EMsgType.Error);
                throw new STFException("Error performing PowerDeviceSetup customstep", exp);
            }
        }
    }
}
