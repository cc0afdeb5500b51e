/*
 * Prepares the scope for input-line measurement during the first test of a run only. It resets the
 * scope, applies probe settings and sizes the voltage and current channels with
 * EnhanceDynamicRange. Missing or out-of-range readings show an error and cancel the tests.
 * Otherwise it sets a trigger 30% up the voltage span and a time range of Cycle + 1 signal
 * periods, then starts a digitize. The Panther branch and the other branch differ in probe,
 * trigger and acquisition commands, and every path returns true.
 */
using System;
using Keysight.STF.Type;
using Keysight.STF.Utilities;
using Keysight.PowerMeas;

namespace CustomSteps
{
    public class InputLineSetup : Step
    {
        /// <summary>
        /// Each field holds an expression that DataAPI substitutes or evaluates when the step runs,
        /// so channel names and numbers can refer to variables.
        /// </summary>
        public string VoltageChan = "";
        public string CurrentChan = "";
        public string VoltProbeAtt = "";
        public string CurrProbeAtt = "";
        public string NoOfCycle = "";
        public string LineFreq = "";
        public string Instrument = "";

        public override bool PerformStep()
        {
            // Total minus remaining equals 1 only while the first test runs, e.g. 5 total and 4
            // remaining. Later tests skip the whole setup and just return true.
            int nRemaining = TestAPI.GetRemainingTestToRun();
            int nTotal = TestAPI.GetTotalTestToRun();
            //only perform setup for the first test
            if (nTotal - nRemaining == 1)
            {
                string VoltCh = DataAPI.SubsituteExpression(VoltageChan);
                string CurrCh = DataAPI.SubsituteExpression(CurrentChan);
                double VoltProbe = DataAPI.EvaluateExpression(VoltProbeAtt);
                double CurrProbe = DataAPI.EvaluateExpression(CurrProbeAtt);
                double Cycle = DataAPI.EvaluateExpression(NoOfCycle);
                double Freq = DataAPI.EvaluateExpression(LineFreq);
                string sInstrument = DataAPI.SubsituteExpression(Instrument);
                // The reset comes first, so every setting below starts from the scope's default
                // state.
                DeviceAPI.SendCommandToDevice("*RST");

                ScopeDeskew mySkew = new ScopeDeskew();
                mySkew.ReadSkewFactors(DeviceAPI);

                // The branch follows the Instrument text, not the device's reported series, which
                // EnhanceDynamicRange checks on its own.
                if (sInstrument == "Panther")
                {
                    //Panther full scale range
                    DeviceAPI.SendCommandToDevice(":" + VoltCh + ":PROBE " + VoltProbe);
                    DeviceAPI.SendCommandToDevice(":" + CurrCh + ":PROBE " + CurrProbe);
                    DeviceAPI.SendCommandToDevice(":" + CurrCh + ":UNITS AMP");
                    EnhanceDynamicRange enhancedr = new EnhanceDynamicRange();
                    // Autoscale must run first because only it sets m_dPeriod. FindDynamicRange
                    // leaves that field alone, so reading it after the voltage pass still gives
                    // the autoscale period.
                    enhancedr.Autoscale(VoltCh, CurrCh, DeviceAPI, Freq);
                    enhancedr.FindDynamicRange(VoltCh, DeviceAPI);
                    double dMax_Voltage = enhancedr.m_dMax;
                    double dMin_Voltage = enhancedr.m_dMin;
                    double dOffset_Voltage = enhancedr.m_dOffset;
                    double dScale_Voltage = enhancedr.m_dScale;
                    double dSignalPeriod = enhancedr.m_dPeriod;
                    // This call overwrites the shared fields, so the voltage results have to be
                    // copied out before it.
                    enhancedr.FindDynamicRange(CurrCh, DeviceAPI);
                    double dMax_Current = enhancedr.m_dMax;
                    double dMin_Current = enhancedr.m_dMin;
                    double dOffset_Current = enhancedr.m_dOffset;
                    double dScale_Current = enhancedr.m_dScale;

                    //detection message for low signal amplitude
                    if (VoltProbe > 100)
                    {
                        // With probe attenuation above 100 the peak must reach 5 V; otherwise 1.5
                        // V is enough. Readings above 9999999 fail in both cases.
                        if (dMax_Voltage < 5 || dMax_Voltage > 9999999)
                        {
                            UserMsg.Tell("No signal on " + VoltCh + " detected or signal amplitude is too low. Measured VMAX = " + dMax_Voltage + "V.\nVerify the test configuration including the voltage channel and the probe attenuation.\nAlso verify that the power supply is turned on.", "Incorrect Signal Detected", UserMsg.EMsgType.Error);
                            // Even after the tests are cancelled, the step returns true.
                            CancelTests();
                            return true;
                        }
                    }
                    else
                    {
                        if (dMax_Voltage < 1.5 || dMax_Voltage > 9999999)
                        {
                            UserMsg.Tell("No signal on " + VoltCh + " detected or signal amplitude is too low. Measured VMAX = " + dMax_Voltage + "V.\nVerify the test configuration including the voltage channel and the probe attenuation.\nAlso verify that the power supply is turned on.", "Incorrect Signal Detected", UserMsg.EMsgType.Error);
                            CancelTests();
                            return true;
                        }
                    }
                    // Only an oversized current reading is rejected; current has no lower bound
                    // here.
                    if (dMax_Current > 999999)
                    {
                        UserMsg.Tell("No signal on " + CurrCh + " detected or signal amplitude is too low. Measured IMAX = " + dMax_Current + "A.\nVerify the test configuration including the current channel and the probe attenuation.\nAlso verify that the power supply is turned on.", "Incorrect Signal Detected", UserMsg.EMsgType.Error);
                        CancelTests();
                        return true;
                    }
                    //send Panther Scope commands to configure the scope
                    DeviceAPI.SendCommandToDevice(":ACQ:TYPE HRES");
                    DeviceAPI.SendCommandToDevice(":TRIG:EDGE:SOURCE " + VoltCh);
                    DeviceAPI.SendCommandToDevice(":TRIG:SWEEP NORMAL");
                    // The trigger sits 30% up from the minimum, e.g. min -10 V and max 10 V give
                    // -10 + 20 × 0.3 = -4 V.
                    double TriggerLevel = dMin_Voltage + (dMax_Voltage - dMin_Voltage) * 0.30;
                    DeviceAPI.SendCommandToDevice(":TRIG:EDGE:LEVEL " + TriggerLevel);

                    // The capture holds one cycle more than requested, e.g. a 0.02 s period and 10
                    // cycles give 0.22 s.
                    double TIM_Range = dSignalPeriod * (Cycle + 1);
                    DeviceAPI.SendCommandToDevice(":TIM:REF LEFT");
                    DeviceAPI.SendCommandToDevice(":TIM:RANG " + TIM_Range);
                    DeviceAPI.SendCommandToDevice(":TIM:POS 0.0");

                    // Channel 1 is switched off before the two measurement channels are switched
                    // on, so if either of them is CHAN1 it still ends up displayed.
                    DeviceAPI.SendCommandToDevice(":CHAN1:DISP OFF");
                    DeviceAPI.SendCommandToDevice(":" + CurrCh + ":DISP ON");
                    DeviceAPI.SendCommandToDevice(":" + VoltCh + ":DISP ON");
                    // Digitize starts the acquisition with all the settings above.
                    DeviceAPI.SendCommandToDevice(":DIG");
                }
                else
                {
                    //81200 or 86100 series full scale range
                    DeviceAPI.SendCommandToDevice(":" + VoltCh + ":INPUT DC");
                    DeviceAPI.SendCommandToDevice(":" + CurrCh + ":INPUT DC");
                    DeviceAPI.SendCommandToDevice(":" + VoltCh + ":PROBE:EXT OFF");
                    // With the probe ratios set to 1, the attenuation overload of FindDynamicRange
                    // takes its ratio-1 path and multiplies each scale by its probe factor,
                    // provided the scope reports that ratio first.
                    DeviceAPI.SendCommandToDevice(":" + CurrCh + ":PROBE:EXT:GAIN 1,RAT");
                    DeviceAPI.SendCommandToDevice(":" + VoltCh + ":PROBE 1,RAT");
                    DeviceAPI.SendCommandToDevice(":" + CurrCh + ":PROBE 1,RAT");
                    DeviceAPI.SendCommandToDevice(":" + CurrCh + ":UNITS AMP");
                    System.Threading.Thread.Sleep(500);
                    EnhanceDynamicRange enhancedr = new EnhanceDynamicRange();
                    enhancedr.Autoscale(VoltCh, CurrCh, DeviceAPI, Freq);
                    // Autoscale is passed as false because Autoscale has just run on the scope.
                    enhancedr.FindDynamicRange(VoltCh, DeviceAPI, VoltProbe, false);
                    double dMax_Voltage = enhancedr.m_dMax;
                    double dMin_Voltage = enhancedr.m_dMin;
                    double dOffset_Voltage = enhancedr.m_dOffset;
                    double dScale_Voltage = enhancedr.m_dScale;
                    double dSignalPeriod = enhancedr.m_dPeriod;
                    enhancedr.FindDynamicRange(CurrCh, DeviceAPI, CurrProbe, false);
                    double dMax_Current = enhancedr.m_dMax;
                    double dMin_Current = enhancedr.m_dMin;
                    double dOffset_Current = enhancedr.m_dOffset;
                    double dScale_Current = enhancedr.m_dScale;

                    //detection message for low signal amplitude
                    if (VoltProbe > 100)
                    {
                        if (dMax_Voltage < 5 || dMax_Voltage > 9999999)
                        {
                            UserMsg.Tell("No signal on " + VoltCh + " detected or signal amplitude is too low. Measured VMAX = " + dMax_Voltage + "V.\nVerify the test configuration including the voltage channel and the probe attenuation.\nAlso verify that the power supply is turned on.", "Incorrect Signal Detected", UserMsg.EMsgType.Error);
                            CancelTests();
                            return true;
                        }
                    }
                    else
                    {
                        if (dMax_Voltage < 1.5 || dMax_Voltage > 9999999)
                        {
                            UserMsg.Tell("No signal on " + VoltCh + " detected or signal amplitude is too low. Measured VMAX = " + dMax_Voltage + "V.\nVerify the test configuration including the voltage channel and the probe attenuation.\nAlso verify that the power supply is turned on.", "Incorrect Signal Detected", UserMsg.EMsgType.Error);
                            CancelTests();
                            return true;
                        }
                    }
                    if (dMax_Current > 999999)
                    {
                        UserMsg.Tell("No signal on " + CurrCh + " detected or signal amplitude is too low. Measured IMAX = " + dMax_Current + "A.\nVerify the test configuration including the current channel and the probe attenuation.\nAlso verify that the power supply is turned on.", "Incorrect Signal Detected", UserMsg.EMsgType.Error);
                        CancelTests();
                        return true;
                    }

                    DeviceAPI.SendCommandToDevice(":TRIG:EDGE:SOURCE " + VoltCh);
                    DeviceAPI.SendCommandToDevice(":TRIG:SWEEP TRIG");
                    double TriggerLevel = dMin_Voltage + (dMax_Voltage - dMin_Voltage) * 0.30;
                    DeviceAPI.SendCommandToDevice(":TRIG:LEVEL " + VoltCh + "," + TriggerLevel);

                    double TIM_Range = dSignalPeriod * (Cycle + 1);
                    DeviceAPI.SendCommandToDevice(":TIM:REF LEFT");
                    DeviceAPI.SendCommandToDevice(":TIM:RANG " + TIM_Range);
                    DeviceAPI.SendCommandToDevice(":TIM:POS 0.0");

                    DeviceAPI.SendCommandToDevice(":ACQ:MODE HRES");
                    DeviceAPI.SendCommandToDevice(":ACQ:SRATE 1e+6");
                    // At the fixed 1 MSa/s rate the point count is the time range × 1e6, e.g. 0.22
                    // s needs 220000 points. Above 4000000 the sample rate goes to auto and the
                    // depth is capped at that value.
                    double nMemdepth = Math.Round(TIM_Range * 1000000.0);
                    if (nMemdepth > 4000000)
                    {
                        DeviceAPI.SendCommandToDevice(":ACQ:SRATE AUTO");
                        nMemdepth = 4000000;

                    }

                    DeviceAPI.SendCommandToDevice(":ACQ:POINTS " + nMemdepth);
                    // After stopping, the scope's actual point count is read back. If it is below
                    // the requested depth, only a warning is shown and setup continues.
                    DeviceAPI.SendCommandToDevice(":STOP");
                    double nMaxMem = Convert.ToDouble(DeviceAPI.QueryDevice(":ACQ:POINTS?"));
                    if (nMaxMem < nMemdepth)
                    {
                        UserMsg.Tell("Minimum memory depth required for this measurement is " + nMemdepth + ".The memory depth has been set to its maximum (" + nMaxMem + " pts). This may affect the quality of the test results."
                            , "Insufficient Memory Depth"
                            , UserMsg.EMsgType.Warning);
                    }
                    DeviceAPI.SendCommandToDevice(":CHAN1:DISP OFF");
                    DeviceAPI.SendCommandToDevice(":" + CurrCh + ":DISP ON");
                    DeviceAPI.SendCommandToDevice(":" + VoltCh + ":DISP ON");
                    DeviceAPI.SendCommandToDevice(":DIG");
                }

            }
            // Tests after the first reach this line directly without touching the scope.
            return true;
        }
    }
}
