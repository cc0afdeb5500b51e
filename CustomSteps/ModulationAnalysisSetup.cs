/*
 * Sets up an oscilloscope for a power-supply response capture, once per run, on the first test
 * only. The public string fields hold expression text, which PerformStep resolves through DataAPI
 * into channel names, text options and numbers. The Instrument value ("Panther" or anything else)
 * and the TypeOfResponse value ("LoadChange", "StartUp" or anything else) pick one of six blocks
 * of instrument commands. Each block arms or digitizes an acquisition, or prompts the operator. It
 * then checks that the measured maximum voltage passes a threshold that depends on the voltage
 * probe attenuation, and calls CancelTests when it does not. The method returns true on every
 * path.
 */
using System;
using System.Windows.Forms;
using System.Threading;
using Keysight.STF.Type;
using Keysight.STF.Utilities;


namespace CustomSteps
{

    /// <summary>
    /// A test-sequence step whose only work is in PerformStep; the fields below are its configured
    /// inputs, read again on each call.
    /// </summary>
    public class ModulationAnalysisSetup : Step
    {
        /// <summary>
        /// Channel names, such as the text spliced into ":&lt;chan&gt;:SCALE", stay text after
        /// substitution and go straight into command strings.
        /// </summary>
        public string VoltageChan = "";
        public string TriggerChan = "";
        /// <summary>
        /// Attenuations are evaluated to numbers; VoltProbeAtt also picks the VMAX threshold, 5
        /// when above 100 and 1.5 otherwise.
        /// </summary>
        public string VoltProbeAtt = "";
        public string CurrProbeAtt = "";
        /// <summary>
        /// Compared exactly with "Panther" after substitution; any other text, including an empty
        /// one, takes the second command family.
        /// </summary>
        public string Instrument = "";
        /// <summary>
        /// Exact matches "LoadChange" and "StartUp" pick the fixed-trigger branches; any other
        /// value picks the dynamic-range branch.
        /// </summary>
        public string TypeOfResponse = "";
        /// <summary>
        /// SignalAmplitude and TriggerLevel are numbers used to size the vertical scales, and
        /// TriggerLevel is also sent as the trigger level in the fixed-trigger branches.
        /// </summary>
        public string SignalAmplitude = "";
        public string TriggerLevel = "";
        public string TriggerSlope = "";
        /// <summary>
        /// Evaluated to seconds of time range; in the non-Panther dynamic-range branch it also sets
        /// the memory depth requested.
        /// </summary>
        public string Duration= "";

        /// <summary>
        /// Resolves the fields into locals, sends the command sequence for the chosen instrument
        /// and response type, prompts the operator where needed, then checks VMAX. A failed check
        /// shows an error, calls CancelTests and returns at once, skipping any commands that come
        /// after it.
        /// </summary>
        public override bool PerformStep()
        {
            // The current test index is total minus remaining; with 5 total and 4 remaining it is
            // 1, and only then is the scope configured.
            int iRemainingTests = TestAPI.GetRemainingTestToRun();
            int iTotalTests = TestAPI.GetTotalTestToRun();
            int iCurrentTest = iTotalTests - iRemainingTests;
            // Every later test in the run skips the whole setup and just returns true.
            if (iCurrentTest == 1)
            {
                // These locals hide the fields of the same names, so everything below uses the
                // resolved values, not the raw expressions.
                string VoltageChan = DataAPI.SubsituteExpression(this.VoltageChan);
                string TriggerChan = DataAPI.SubsituteExpression(this.TriggerChan);
                Double VoltProbeAtt = DataAPI.EvaluateExpression(this.VoltProbeAtt);
                Double CurrProbeAtt = DataAPI.EvaluateExpression(this.CurrProbeAtt);

                string Instrument = DataAPI.SubsituteExpression(this.Instrument);
                string TypeOfResponse = DataAPI.SubsituteExpression(this.TypeOfResponse);
                Double SignalAmplitude = DataAPI.EvaluateExpression(this.SignalAmplitude);
                Double TriggerLevel = DataAPI.EvaluateExpression(this.TriggerLevel);
                string TriggerSlope = DataAPI.SubsituteExpression(this.TriggerSlope);
                Double Duration = DataAPI.EvaluateExpression(this.Duration);

                // Panther blocks use ":PROBE <value>" and ":TRIG:EDGE:LEVEL"; the other family
                // uses ":PROBE <value>,RAT", ":INPUT DC" and ":TRIG:LEVEL <chan>,<value>".
                if (Instrument == "Panther")
                {
                    if (TypeOfResponse == "LoadChange")
                    {
                        // Voltage and current probe attenuations go to their channels first, then
                        // the trigger channel is switched to amps, so its scale and trigger level
                        // below are in current.
                        DeviceAPI.SendCommandToDevice(":" + VoltageChan + ":PROBE " + VoltProbeAtt);
                        DeviceAPI.SendCommandToDevice(":" + TriggerChan + ":PROBE " + CurrProbeAtt);
                        DeviceAPI.SendCommandToDevice(":" + TriggerChan + ":UNITS AMP");
                        // Scale is amplitude over 7 and offset amplitude over 2; a 14 V amplitude
                        // gives 2 per division centred at 7.
                        double Vscale1_step = SignalAmplitude / 7;
                        DeviceAPI.SendCommandToDevice(":" + VoltageChan + ":SCALE " + Vscale1_step);
                        DeviceAPI.SendCommandToDevice(":" + VoltageChan + ":OFFSET " + (SignalAmplitude / 2));
                        // Two SCALE commands go to the trigger channel in turn; the later one,
                        // TriggerLevel over 2, is the last value sent, so a 4 A level ends at 2.
                        DeviceAPI.SendCommandToDevice(":" + TriggerChan + ":SCALE " + (TriggerLevel / 6));
                        DeviceAPI.SendCommandToDevice(":" + TriggerChan + ":SCALE " + (TriggerLevel / 2));

                        DeviceAPI.SendCommandToDevice(":ACQ:TYPE HRES");
                        // Triggering is on the current channel, so the capture starts when the
                        // load step crosses TriggerLevel in the given slope.
                        DeviceAPI.SendCommandToDevice(":TRIG:EDGE:SOURCE " + TriggerChan);
                        DeviceAPI.SendCommandToDevice(":TRIG:SWEEP NORMAL");
                        DeviceAPI.SendCommandToDevice(":TRIG:EDGE:SLOPE " + TriggerSlope);
                        DeviceAPI.SendCommandToDevice(":TRIG:EDGE:LEVEL " + TriggerLevel);
                        // Position 0 with the reference at the left edge puts the trigger at the
                        // left of the screen, so the full Duration after the trigger is shown.
                        DeviceAPI.SendCommandToDevice(":TIM:RANG " + Duration);
                        DeviceAPI.SendCommandToDevice(":TIM:POS 0.0");
                        DeviceAPI.SendCommandToDevice(":TIM:REF LEFT");
                        // CHAN1 is turned off before the wanted channels are turned on, so if
                        // either is CHAN1 it ends up displayed.
                        DeviceAPI.SendCommandToDevice(":CHAN1:DISP OFF");
                        DeviceAPI.SendCommandToDevice(":" + TriggerChan + ":DISP ON");
                        DeviceAPI.SendCommandToDevice(":" + VoltageChan + ":DISP ON");

                        // The single acquisition is armed before the prompt, so the load change
                        // the operator makes is what triggers it.
                        DeviceAPI.SendCommandToDevice(":SINGLE");
                        
                        UserMsg.Tell("Please change load current.", "Test Instruction", UserMsg.EMsgType.Info);

                        double VMax = System.Convert.ToDouble(DeviceAPI.QueryDevice(":MEAS:VMAX? " + VoltageChan));
                        // With attenuation 10 a reading of 1.2 fails the 1.5 limit; with
                        // attenuation 1000 a reading of 4 fails the 5 limit. Readings above
                        // 9999999 fail in both cases.
                        if (VoltProbeAtt > 100)
                        {
                            if (VMax < 5 || VMax > 9999999)
                            {
                                UserMsg.Tell("No signal on " + VoltageChan + " detected or signal amplitude is too low. Measured VMAX = " + VMax.ToString()  + "V.\nVerify the test configuration including the voltage channel and the probe attenuation.\nAlso verify that the power supply is turned on.", "Incorrect Signal Detected", UserMsg.EMsgType.Error);
                                // CancelTests stops the rest of the run, while the step itself
                                // still reports true.
                                CancelTests();
                                return true;
                            }
                        }
                        else
                        {
                            if (VMax < 1.5 || VMax > 9999999)
                            {
                                UserMsg.Tell("No signal on " + VoltageChan + " detected or signal amplitude is too low. Measured VMAX = " + VMax.ToString()  + "V.\nVerify the test configuration including the voltage channel and the probe attenuation.\nAlso verify that the power supply is turned on.", "Incorrect Signal Detected", UserMsg.EMsgType.Error);
                                CancelTests();
                                return true;
                            }
                        }
                    }
                    else if (TypeOfResponse == "StartUp")
                    {
                        // Start-up only uses the voltage probe; the trigger channel gets a
                        // bandwidth limit instead of an amp unit setting.
                        DeviceAPI.SendCommandToDevice(":" + VoltageChan + ":PROBE " + VoltProbeAtt);
                        double Vscale1_step = SignalAmplitude / 7;
                        DeviceAPI.SendCommandToDevice(":" + VoltageChan + ":SCALE " + Vscale1_step);
                        DeviceAPI.SendCommandToDevice(":" + VoltageChan + ":OFFSET " + (SignalAmplitude / 2));
                        DeviceAPI.SendCommandToDevice(":" + TriggerChan + ":SCALE " + (TriggerLevel / 6));
                        DeviceAPI.SendCommandToDevice(":" + TriggerChan + ":SCALE " + (TriggerLevel / 2));
                        DeviceAPI.SendCommandToDevice(":" + TriggerChan + ":BWLIMIT ON");
                        DeviceAPI.SendCommandToDevice(":ACQ:TYPE HRES");
                        DeviceAPI.SendCommandToDevice(":TRIG:EDGE:SOURCE " + TriggerChan);
                        DeviceAPI.SendCommandToDevice(":TRIG:SWEEP NORMAL");
                        DeviceAPI.SendCommandToDevice(":TRIG:EDGE:SLOPE " + TriggerSlope);
                        DeviceAPI.SendCommandToDevice(":TRIG:EDGE:LEVEL " + TriggerLevel);
                        DeviceAPI.SendCommandToDevice(":TIM:RANG " + Duration);
                        DeviceAPI.SendCommandToDevice(":TIM:POS 0.0");
                        DeviceAPI.SendCommandToDevice(":TIM:REF LEFT");
                        DeviceAPI.SendCommandToDevice(":CHAN1:DISP OFF");
                        DeviceAPI.SendCommandToDevice(":" + VoltageChan + ":DISP ON");

                        DeviceAPI.SendCommandToDevice(":SINGLE");
                        
                        // The operator powers the supply on after SINGLE is armed, so the turn-on
                        // edge is captured.
                        UserMsg.Tell("Please power on the power supply.", "Test Instruction", UserMsg.EMsgType.Info);

                        double VMax = System.Convert.ToDouble(DeviceAPI.QueryDevice(":MEAS:VMAX? " + VoltageChan));
                        if (VoltProbeAtt > 100)
                        {
                            if (VMax < 5 || VMax > 9999999)
                            {
                                UserMsg.Tell("No signal on " + VoltageChan + " detected or signal amplitude is too low. Measured VMAX = " + VMax.ToString()  + "V.\nVerify the test configuration including the voltage channel and the probe attenuation.\nAlso verify that the power supply is turned on.", "Incorrect Signal Detected", UserMsg.EMsgType.Error);
                                CancelTests();
                                return true;
                            }
                        }
                        else
                        {
                            if (VMax < 1.5 || VMax > 9999999)
                            {
                                UserMsg.Tell("No signal on " + VoltageChan + " detected or signal amplitude is too low. Measured VMAX = " + VMax.ToString()  + "V.\nVerify the test configuration including the voltage channel and the probe attenuation.\nAlso verify that the power supply is turned on.", "Incorrect Signal Detected", UserMsg.EMsgType.Error);
                                CancelTests();
                                return true;
                            }
                        }
                    }
                    else
                    {
                        // Autoscale must run before FindDynamicRange, which fills m_dMax and
                        // m_dMin; those two values drive both the signal check and the trigger
                        // level.
                        DeviceAPI.SendCommandToDevice(":" + VoltageChan + ":PROBE " + VoltProbeAtt);
                        EnhanceDynamicRange DynamicRange = new EnhanceDynamicRange();
                        DynamicRange.Autoscale(VoltageChan, DeviceAPI, Duration);
                        DynamicRange.FindDynamicRange(VoltageChan, DeviceAPI);
                        double sAmpMax = DynamicRange.m_dMax;
                        double sAmpMin = DynamicRange.m_dMin;
                        double sOffset = DynamicRange.m_dOffset;
                        double sScale = DynamicRange.m_dScale;
                        double sPeriod = DynamicRange.m_dPeriod;

                        // The signal check runs before trigger setup, so a missing signal cancels
                        // the run without arming a capture.
                        if (VoltProbeAtt > 100)
                        {
                            if (sAmpMax < 5 || sAmpMax > 9999999)
                            {
                                UserMsg.Tell("No signal on " + VoltageChan + " detected or signal amplitude is too low. Measured VMAX = " + sAmpMax.ToString() + "V.\nVerify the test configuration including the voltage channel and the probe attenuation.\nAlso verify that the power supply is turned on.", "Incorrect Signal Detected", UserMsg.EMsgType.Error);
                                CancelTests();
                                return true;
                            }
                        }
                        else
                        {
                            if (sAmpMax < 1.5 || sAmpMax > 9999999)
                            {
                                UserMsg.Tell("No signal on " + VoltageChan + " detected or signal amplitude is too low. Measured VMAX = " + sAmpMax.ToString() + "V.\nVerify the test configuration including the voltage channel and the probe attenuation.\nAlso verify that the power supply is turned on.", "Incorrect Signal Detected", UserMsg.EMsgType.Error);
                                CancelTests();
                                return true;
                            }
                        }

                        DeviceAPI.SendCommandToDevice(":ACQ:TYPE HRES");
                        // This branch triggers on the voltage channel itself, with no separate
                        // trigger channel or slope.
                        DeviceAPI.SendCommandToDevice(":TRIG:EDGE:SOURCE " + VoltageChan);
                        DeviceAPI.SendCommandToDevice(":TRIG:SWEEP NORMAL");

                        // The trigger sits 30% of the way from min to max; min 0 and max 12 give
                        // 3.6.
                        double sTriggerLevel = sAmpMin + (sAmpMax - sAmpMin) * 0.3;

                        DeviceAPI.SendCommandToDevice(":TRIG:EDGE:LEVEL " + sTriggerLevel);
                        DeviceAPI.SendCommandToDevice(":TIM:RANG " + Duration);
                        DeviceAPI.SendCommandToDevice(":TIM:POS 0.0");
                        DeviceAPI.SendCommandToDevice(":TIM:REF LEFT");
                        DeviceAPI.SendCommandToDevice(":CHAN1:DISP OFF");
                        DeviceAPI.SendCommandToDevice(":" + VoltageChan + ":DISP ON");

                        // DIG takes the acquisition right away; no operator prompt follows in this
                        // branch.
                        DeviceAPI.SendCommandToDevice(":DIG");
                    }
                }
                else if (TypeOfResponse == "LoadChange")
                {
                    // Both channels are set to DC input before their probe ratios, and the ratio
                    // form ",RAT" is used here.
                    DeviceAPI.SendCommandToDevice(":" + VoltageChan + ":INPUT DC");
                    DeviceAPI.SendCommandToDevice(":" + TriggerChan + ":INPUT DC");
                    DeviceAPI.SendCommandToDevice(":" + VoltageChan + ":PROBE " + VoltProbeAtt + ",RAT");
                    DeviceAPI.SendCommandToDevice(":" + TriggerChan + ":PROBE " + CurrProbeAtt + ",RAT");
                    DeviceAPI.SendCommandToDevice(":" + TriggerChan + ":UNITS AMP");
                    double Vscale1_step = SignalAmplitude / 7;
                    DeviceAPI.SendCommandToDevice(":" + VoltageChan + ":SCALE " + Vscale1_step);
                    DeviceAPI.SendCommandToDevice(":" + VoltageChan + ":OFFSET " + (SignalAmplitude / 2));
                    DeviceAPI.SendCommandToDevice(":" + TriggerChan + ":SCALE " + (TriggerLevel / 6));
                    DeviceAPI.SendCommandToDevice(":" + TriggerChan + ":SCALE " + (TriggerLevel / 2));

                    DeviceAPI.SendCommandToDevice(":ACQ:TYPE HRES");
                    DeviceAPI.SendCommandToDevice(":TRIG:EDGE:SOURCE " + TriggerChan);
                    // The sweep is set to SINGLE and acquisition starts with RUN rather than a
                    // SINGLE command, then the operator is asked to change the load.
                    DeviceAPI.SendCommandToDevice(":TRIG:SWEEP SINGLE");
                    DeviceAPI.SendCommandToDevice(":TRIG:EDGE:SLOPE " + TriggerSlope);
                    DeviceAPI.SendCommandToDevice(":TRIG:LEVEL " + TriggerChan + "," + TriggerLevel);
                    DeviceAPI.SendCommandToDevice(":TIM:RANG " + Duration);
                    DeviceAPI.SendCommandToDevice(":TIM:POS 0.0");
                    DeviceAPI.SendCommandToDevice(":TIM:REF LEFT");
                    DeviceAPI.SendCommandToDevice(":CHAN1:DISP OFF");
                    DeviceAPI.SendCommandToDevice(":" + TriggerChan + ":DISP ON");
                    DeviceAPI.SendCommandToDevice(":" + VoltageChan + ":DISP ON");

                    DeviceAPI.SendCommandToDevice(":RUN");
                    
                    UserMsg.Tell("Please change load current.", "Test Instruction", UserMsg.EMsgType.Info);

                    // Same threshold rule as the Panther blocks: 5 above attenuation 100,
                    // otherwise 1.5, and above 9999999 always fails.
                    double VMax = System.Convert.ToDouble(DeviceAPI.QueryDevice(":MEAS:VMAX? " + VoltageChan));
                    if (VoltProbeAtt > 100)
                    {
                        if (VMax < 5 || VMax > 9999999)
                        {
                            UserMsg.Tell("No signal on " + VoltageChan + " detected or signal amplitude is too low. Measured VMAX = " + VMax.ToString() + "V.\nVerify the test configuration including the voltage channel and the probe attenuation.\nAlso verify that the power supply is turned on.", "Incorrect Signal Detected", UserMsg.EMsgType.Error);
                            CancelTests();
                            return true;
                        }
                    }
                    else
                    {
                        if (VMax < 1.5 || VMax > 9999999)
                        {
                            UserMsg.Tell("No signal on " + VoltageChan + " detected or signal amplitude is too low. Measured VMAX = " + VMax.ToString() + "V.\nVerify the test configuration including the voltage channel and the probe attenuation.\nAlso verify that the power supply is turned on.", "Incorrect Signal Detected", UserMsg.EMsgType.Error);
                            CancelTests();
                            return true;
                        }
                    }
                }
                else if (TypeOfResponse == "StartUp")
                {
                    // The voltage channel gets DC input and its ratio; the trigger channel gets
                    // only scale and bandwidth limit.
                    DeviceAPI.SendCommandToDevice(":" + VoltageChan + ":INPUT DC");
                    DeviceAPI.SendCommandToDevice(":" + VoltageChan + ":PROBE " + VoltProbeAtt + ",RAT");
                    double Vscale1_step = SignalAmplitude / 7;
                    DeviceAPI.SendCommandToDevice(":" + VoltageChan + ":SCALE " + Vscale1_step);
                    DeviceAPI.SendCommandToDevice(":" + VoltageChan + ":OFFSET " + (SignalAmplitude / 2));
                    DeviceAPI.SendCommandToDevice(":" + TriggerChan + ":SCALE " + (TriggerLevel / 6));
                    DeviceAPI.SendCommandToDevice(":" + TriggerChan + ":SCALE " + (TriggerLevel / 2));
                    DeviceAPI.SendCommandToDevice(":" + TriggerChan + ":BWLIMIT ON");
                    DeviceAPI.SendCommandToDevice(":ACQ:TYPE HRES");
                    DeviceAPI.SendCommandToDevice(":TRIG:EDGE:SOURCE " + TriggerChan);
                    DeviceAPI.SendCommandToDevice(":TRIG:SWEEP SINGLE");
                    DeviceAPI.SendCommandToDevice(":TRIG:EDGE:SLOPE " + TriggerSlope);
                    DeviceAPI.SendCommandToDevice(":TRIG:LEVEL " + TriggerChan + "," + TriggerLevel);
                    DeviceAPI.SendCommandToDevice(":TIM:RANG " + Duration);
                    DeviceAPI.SendCommandToDevice(":TIM:POS 0.0");
                    DeviceAPI.SendCommandToDevice(":TIM:REF LEFT");
                    DeviceAPI.SendCommandToDevice(":CHAN1:DISP OFF");
                    DeviceAPI.SendCommandToDevice(":" + VoltageChan + ":DISP ON");

                    DeviceAPI.SendCommandToDevice(":RUN");
                    
                    // The supply is powered on while the single sweep is running, so the start-up
                    // edge is caught.
                    UserMsg.Tell("Please power on the power supply.", "Test Instruction", UserMsg.EMsgType.Info);

                    double VMax = System.Convert.ToDouble(DeviceAPI.QueryDevice(":MEAS:VMAX? " + VoltageChan));
                    if (VoltProbeAtt > 100)
                    {
                        if (VMax < 5 || VMax > 9999999)
                        {
                            UserMsg.Tell("No signal on " + VoltageChan + " detected or signal amplitude is too low. Measured VMAX = " + VMax.ToString() + "V.\nVerify the test configuration including the voltage channel and the probe attenuation.\nAlso verify that the power supply is turned on.", "Incorrect Signal Detected", UserMsg.EMsgType.Error);
                            CancelTests();
                            return true;
                        }
                    }
                    else
                    {
                        if (VMax < 1.5 || VMax > 9999999)
                        {
                            UserMsg.Tell("No signal on " + VoltageChan + " detected or signal amplitude is too low. Measured VMAX = " + VMax.ToString() + "V.\nVerify the test configuration including the voltage channel and the probe attenuation.\nAlso verify that the power supply is turned on.", "Incorrect Signal Detected", UserMsg.EMsgType.Error);
                            CancelTests();
                            return true;
                        }
                    }
                    // Only after a passing VMAX check does this branch send DIG; a failed check
                    // returns before it.
                    DeviceAPI.SendCommandToDevice(":DIG");
                }
                else
                {
                    // External probe is turned off and the ratio forced to 1 before autoscaling;
                    // the real attenuation is passed to FindDynamicRange instead of being set on
                    // the channel.
                    DeviceAPI.SendCommandToDevice(":" + VoltageChan + ":INPUT DC");
                    DeviceAPI.SendCommandToDevice(":" + VoltageChan + ":PROBE:EXT OFF");
                    DeviceAPI.SendCommandToDevice(":" + VoltageChan + ":PROBE 1" + ",RAT");
                    // A 500 ms pause separates these probe settings from the autoscale that
                    // follows.
                    System.Threading.Thread.Sleep(500);
                    EnhanceDynamicRange DynamicRange = new EnhanceDynamicRange();
                    DynamicRange.Autoscale(VoltageChan, DeviceAPI, Duration);
                    // Unlike the Panther call, this one takes the attenuation and a false flag
                    // along with the channel and DeviceAPI.
                    DynamicRange.FindDynamicRange(VoltageChan, DeviceAPI, VoltProbeAtt, false);
                    double sAmpMax = DynamicRange.m_dMax;
                    double sAmpMin = DynamicRange.m_dMin;
                    double sOffset = DynamicRange.m_dOffset;
                    double sScale = DynamicRange.m_dScale;
                    double sPeriod = DynamicRange.m_dPeriod;

                    if (VoltProbeAtt > 100)
                    {
                        if (sAmpMax < 5 || sAmpMax > 9999999)
                        {
                            UserMsg.Tell("No signal on " + VoltageChan + " detected or signal amplitude is too low. Measured VMAX = " + sAmpMax.ToString() + "V.\nVerify the test configuration including the voltage channel and the probe attenuation.\nAlso verify that the power supply is turned on.", "Incorrect Signal Detected", UserMsg.EMsgType.Error);
                            CancelTests();
                            return true;
                        }
                    }
                    else
                    {
                        if (sAmpMax < 1.5 || sAmpMax > 9999999)
                        {
                            UserMsg.Tell("No signal on " + VoltageChan + " detected or signal amplitude is too low. Measured VMAX = " + sAmpMax.ToString() + "V.\nVerify the test configuration including the voltage channel and the probe attenuation.\nAlso verify that the power supply is turned on.", "Incorrect Signal Detected", UserMsg.EMsgType.Error);
                            CancelTests();
                            return true;
                        }
                    }

                    DeviceAPI.SendCommandToDevice(":ACQ:TYPE HRES");
                    DeviceAPI.SendCommandToDevice(":TRIG:EDGE:SOURCE " + VoltageChan);
                    DeviceAPI.SendCommandToDevice(":TRIG:SWEEP NORMAL");

                    // Same 30% rule as the Panther branch, but sent in the combined channel,level
                    // form.
                    double sTriggerLevel = sAmpMin + (sAmpMax - sAmpMin) * 0.3;

                    DeviceAPI.SendCommandToDevice(":TRIG:LEVEL " + VoltageChan + "," + sTriggerLevel);
                    DeviceAPI.SendCommandToDevice(":TIM:RANG " + Duration);
                    DeviceAPI.SendCommandToDevice(":TIM:POS 0.0");
                    DeviceAPI.SendCommandToDevice(":TIM:REF LEFT");
                    // A fixed 200 MSa/s rate needs Duration times 2e8 points; 0.01 s gives
                    // 2,000,000 points.
                    DeviceAPI.SendCommandToDevice(":ACQ:SRATE 200E+6");
                    double MinMemDepth = Math.Round(Duration * 200000000);
                    // At 0.05 s the need is 10,000,000, over 4,000,000, so the rate goes to AUTO
                    // and the request is capped at 4,000,000.
                    if (MinMemDepth > 4000000)
                    {
                        DeviceAPI.SendCommandToDevice(":ACQ:SRATE AUTO");
                        MinMemDepth = 4000000;
                    }
                    DeviceAPI.SendCommandToDevice(":ACQ:POINTS " + MinMemDepth); 
                    // After STOP the scope is asked for the depth it actually took; if that is
                    // below the request a warning is shown, but setup continues.
                    DeviceAPI.SendCommandToDevice(":STOP");
                    double MemDepth = System.Convert.ToDouble(DeviceAPI.QueryDevice(":ACQ:POINTS?"));
                    if (MemDepth < MinMemDepth)
                    {
                        UserMsg.Tell("Minimum memory depth required for this measurement is " + MinMemDepth + ".The memory depth has been set to its maximum (" + MemDepth + " pts). This may affect the quality of the test results.", "Insufficient Memory Depth", UserMsg.EMsgType.Warning);
                    }
                    DeviceAPI.SendCommandToDevice(":CHAN1:DISP OFF");
                    DeviceAPI.SendCommandToDevice(":" + VoltageChan + ":DISP ON");

                    // DIG takes the acquisition with the depth, rate and trigger set above.
                    DeviceAPI.SendCommandToDevice(":DIG");

                }
            }
            // Reached when no check failed or when this is not the first test; true is returned in
            // both cases.
            return true;
        }
    }
}
