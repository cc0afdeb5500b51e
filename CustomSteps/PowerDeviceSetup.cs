/*
 * Prepares the oscilloscope for one power-device capture: after a reset and reading skew factors,
 * it sets probe and unit options, autoscales with EnhanceDynamicRange, reads back the voltage and
 * current extremes and the signal period, and cancels the tests if the voltage reading is
 * implausible or the current reading overflows. It then triggers on the current channel and sets a
 * left-referenced timebase covering the requested cycles before starting one acquisition with
 * :DIG. The instrument named "Panther" and all others get separate command sets, and only the
 * second also fixes sample rate and memory depth. Every cancel path returns true, so the step
 * itself never reports failure.
 */
using System;
using System.Windows.Forms;
using System.Xml.Serialization;
using Keysight.STF.Utilities;
using Keysight.STF.Type;
using System.Threading;

namespace CustomSteps
{
    /// <summary>
    /// Step that resets the oscilloscope, sets up probes, trigger, timebase and memory, checks
    /// signal levels, then starts one acquisition.
    /// </summary>
    public class PowerDeviceSetup : Step
    {
        /// <summary>
        /// Channel name after substitution, used as a command header node, so a value such as
        /// "CHAN2" produces commands like ":CHAN2:PROBE 10".
        /// </summary>
        public string VoltageChan = "";

        public string CurrentChan = "";

        /// <summary>
        /// Evaluated to a number; above 100 it raises the minimum accepted voltage maximum from 1.5
        /// to 5.
        /// </summary>
        public string VoltProbeAtt = "";

        public string CurrProbeAtt = "";

        /// <summary>
        /// Evaluated cycle count; it sets how many signal periods the timebase window holds.
        /// </summary>
        public string NoOfCycle = "";

        /// <summary>
        /// Evaluated and passed only to Autoscale.
        /// </summary>
        public string SwitchingFreq = "";

        /// <summary>
        /// Substituted, then compared case-sensitively with "Panther" to pick the command set.
        /// </summary>
        public string Instrument = "";

        public override bool PerformStep()
        {
            try
            {
                // Only run the custom step if it's on the 2nd test
                int remainingTest = base.TestAPI.GetRemainingTestToRun();
                int totalTest = base.TestAPI.GetTotalTestToRun();

                // With 5 tests in total and 4 remaining the difference is 1 and setup runs; for
                // any other pair the whole block is skipped and the step still returns true.
                if (totalTest - remainingTest == 1)
                {
                    var vChan = DataAPI.SubsituteExpression(VoltageChan);
                    var cChan = DataAPI.SubsituteExpression(CurrentChan);
                    // These evaluated values are used numerically later: attenuation is compared
                    // with 100 and the cycle count has 0.5 added.
                    var vAtt = DataAPI.EvaluateExpression(VoltProbeAtt);
                    var cAtt = DataAPI.EvaluateExpression(CurrProbeAtt);
                    var cycles = DataAPI.EvaluateExpression(NoOfCycle);
                    var switchingFreq = DataAPI.EvaluateExpression(SwitchingFreq);
                    var instru = DataAPI.SubsituteExpression(Instrument);

                    // The reset must come before reading skew factors and before any setting, or
                    // those settings would be lost.
                    DeviceAPI.SendCommandToDevice("*RST");
                    ScopeDeskew sDeskew = new ScopeDeskew();
                    sDeskew.ReadSkewFactors(DeviceAPI);

                    // Only the exact string "Panther" selects this branch; any other instrument
                    // value is driven with the DSO 90000 command set.
                    if (instru == "Panther")
                    {
                        //Panther Scope
                        DeviceAPI.SendCommandToDevice(":" + vChan + ":PROBE " + vAtt);
                        // In this branch the attenuation is written to the scope itself, whereas
                        // the other branch sets ratio 1 and hands the attenuation to
                        // FindDynamicRange.
                        DeviceAPI.SendCommandToDevice(":" + cChan + ":PROBE " + cAtt);
                        DeviceAPI.SendCommandToDevice(":" + cChan + ":UNITS AMP");

                        EnhanceDynamicRange edr = new EnhanceDynamicRange();
                        edr.Autoscale(vChan, cChan, DeviceAPI, switchingFreq);

                        // FindDynamicRange leaves its results in fields of edr, so the voltage
                        // values must be copied out before the current call overwrites them.
                        edr.FindDynamicRange(vChan, DeviceAPI); //for voltage
                        var vMax = edr.m_dMax;
                        var vMin = edr.m_dMin;
                        var vOffset = edr.m_dOffset;
                        var vScale = edr.m_dScale;
                        var period = edr.m_dPeriod;

                        edr.FindDynamicRange(cChan, DeviceAPI); //for current
                        var cMax = edr.m_dMax;
                        var cMin = edr.m_dMin;
                        var cOffset = edr.m_dOffset;
                        var cScale = edr.m_dScale;

                        //perform safety check
                        if (vAtt > 100)
                        {
                            // A reading of 9.999999E+06 or more counts as no valid signal; for
                            // example vAtt 1000 with vMax 3 cancels, while vAtt 10 with vMax 3
                            // passes.
                            if (vMax < 5 || vMax > 9.999999E+06)
                            {
                                UserMsg.Tell("No signal on " + vChan + " detected or signal amplitude is too low. Measured VMAX = " + vMax + "V.\nVerify the test configuration including the voltage channel and the probe attenuation.\nAlso verify that the power supply is turned on.", "Incorrect Signal Detected", UserMsg.EMsgType.Error);
                                CancelTests();
                                return true;
                            }
                        }
                        else
                        {
                            if (vMax < 1.5 || vMax > 9999999)
                            {
                                UserMsg.Tell("No signal on " + vChan + " detected or signal amplitude is too low. Measured VMAX = " + vMax + "V.\nVerify the test configuration including the voltage channel and the probe attenuation.\nAlso verify that the power supply is turned on.", "Incorrect Signal Detected", UserMsg.EMsgType.Error);
                                CancelTests();
                                return true;
                            }
                        }

                        // Only an overflow reading is rejected for current; a low current
                        // amplitude is not checked.
                        if (cMax > 999999)
                        {
                            UserMsg.Tell("No signal on " + cChan + " detected or signal amplitude is too low. Measured IMAX = " + cMax + "A.\nVerify the test configuration including the current channel and the probe attenuation.\nAlso verify that the power supply is turned on.", "Incorrect Signal Detected", UserMsg.EMsgType.Error);
                            CancelTests();
                            return true;
                        }

                        // Acquisition type is set before trigger and timebase, all before the :DIG
                        // that uses them.
                        DeviceAPI.SendCommandToDevice(":ACQ:TYPE HRES");

                        DeviceAPI.SendCommandToDevice(":TRIG:EDGE:SOURCE " + cChan);
                        DeviceAPI.SendCommandToDevice(":TRIG:SWEEP NORMAL");
                        // Trigger at 30% of the current swing: cMin 0 A and cMax 10 A give 3 A.
                        var trigLevel = cMin + (cMax - cMin) * 0.3;
                        DeviceAPI.SendCommandToDevice(":TRIG:EDGE:LEVEL " + trigLevel);

                        // Half an extra period of margin: 10 µs period and 5 cycles give a 55 µs
                        // window.
                        var timeRange = period * (cycles + 0.5);

                        // Reference LEFT with position 0 puts the trigger point at the left edge,
                        // so the window shows the cycles that follow the trigger.
                        DeviceAPI.SendCommandToDevice(":TIM:REF LEFT");
                        DeviceAPI.SendCommandToDevice(":TIM:RANG " + timeRange);
                        DeviceAPI.SendCommandToDevice(":TIM:POS 0.0");

                        //Show both-> Vds and Id
                        DeviceAPI.SendCommandToDevice(":CHAN1:DISP OFF");
                        DeviceAPI.SendCommandToDevice(":" + cChan + ":DISP ON");
                        DeviceAPI.SendCommandToDevice(":" + vChan + ":DISP ON");

                        // Starts a single acquisition that the capture steps read afterwards.
                        DeviceAPI.SendCommandToDevice(":DIG");
                    }
                    else
                    {
                        //----------------------------------------------------
                        //DSO 90000
                        //----------------------------------------------------

                        //Configure Vref
                        DeviceAPI.SendCommandToDevice(":" + vChan + ":INPUT DC");

                        //Configure Current probe configuration
                        DeviceAPI.SendCommandToDevice(":" + cChan + ":INPUT DC");
                        // External probe is turned off for the voltage channel, while the current
                        // channel keeps an external gain of ratio 1.
                        DeviceAPI.SendCommandToDevice(":" + vChan + ":PROBE:EXT OFF");

                        DeviceAPI.SendCommandToDevice(":" + cChan + ":PROBE:EXT:GAIN 1,RAT");
                        DeviceAPI.SendCommandToDevice(":" + vChan + ":PROBE 1,RAT");
                        DeviceAPI.SendCommandToDevice(":" + cChan + ":PROBE 1,RAT");
                        DeviceAPI.SendCommandToDevice(":" + cChan + ":UNITS AMP");

                        // Gives the probe settings time to settle before autoscaling.
                        System.Threading.Thread.Sleep(500);
                        EnhanceDynamicRange edr = new EnhanceDynamicRange();
                        edr.Autoscale(vChan, cChan, DeviceAPI, switchingFreq);

                        // Here the attenuation is passed in with false, instead of being set on
                        // the channel as in the other branch.
                        edr.FindDynamicRange(vChan, DeviceAPI, vAtt, false); //for voltage
                        var vMax = edr.m_dMax;
                        var vMin = edr.m_dMin;
                        var vOffset = edr.m_dOffset;
                        var vScale = edr.m_dScale;
                        var period = edr.m_dPeriod;

                        edr.FindDynamicRange(cChan, DeviceAPI, cAtt, false);  //for current
                        var cMax = edr.m_dMax;
                        var cMin = edr.m_dMin;
                        var cOffset = edr.m_dOffset;
                        var cScale = edr.m_dScale;

                        if (vAtt > 100)
                        {
                            // The same voltage and current plausibility limits as in the other
                            // branch apply, with vMin, offsets and scales read but not used
                            // afterwards.
                            if (vMax < 5 || vMax > 9.999999E+06)
                            {
                                UserMsg.Tell("No signal on " + vChan + " detected or signal amplitude is too low. Measured VMAX = " + vMax + "V.\nVerify the test configuration including the voltage channel and the probe attenuation.\nAlso verify that the power supply is turned on.", "Incorrect Signal Detected", UserMsg.EMsgType.Error);
                                CancelTests();
                                return true;
                            }
                        }
                        else
                        {
                            if (vMax < 1.5 || vMax > 9999999)
                            {
                                UserMsg.Tell("No signal on " + vChan + " detected or signal amplitude is too low. Measured VMAX = " + vMax + "V.\nVerify the test configuration including the voltage channel and the probe attenuation.\nAlso verify that the power supply is turned on.", "Incorrect Signal Detected", UserMsg.EMsgType.Error);
                                CancelTests();
                                return true;
                            }
                        }

                        if (cMax > 999999)
                        {
                            UserMsg.Tell("No signal on " + cChan + " detected or signal amplitude is too low. Measured IMAX = " + cMax + "A.\nVerify the test configuration including the current channel and the probe attenuation.\nAlso verify that the power supply is turned on.", "Incorrect Signal Detected", UserMsg.EMsgType.Error);
                            CancelTests();
                            return true;
                        }

                        //Configure trigger condition
                        DeviceAPI.SendCommandToDevice(":TRIG:EDGE:SOURCE " + cChan);
                        // This command set uses TRIG sweep and a level command that names the
                        // channel, in place of NORMAL and :TRIG:EDGE:LEVEL.
                        DeviceAPI.SendCommandToDevice(":TRIG:SWEEP TRIG");
                        var trigLevel = cMin + (cMax - cMin) * 0.3;
                        DeviceAPI.SendCommandToDevice(":TRIG:LEVEL " + cChan + "," + trigLevel);

                        //Compute time range
                        var timeRange = period * (cycles + 0.5);

                        //Configure TIME settings
                        DeviceAPI.SendCommandToDevice(":TIM:REF LEFT");
                        DeviceAPI.SendCommandToDevice(":TIM:RANG " + timeRange);
                        DeviceAPI.SendCommandToDevice(":TIM:POS 0.0");

                        // This branch uses :ACQ:MODE for high resolution, where the other uses
                        // :ACQ:TYPE.
                        DeviceAPI.SendCommandToDevice(":ACQ:MODE HRES");

                        //Configure memory depth and sample rate
                        DeviceAPI.SendCommandToDevice(":ACQ:SRATE 250E+6");

                        //Compute for number of points
                        var points = Math.Round(timeRange * 250000000);
                        if (points > 4000000)
                        {
                            DeviceAPI.SendCommandToDevice(":ACQ:SRATE AUTO");
                            points = 4000000;
                        }

                        // The depth is requested after the sample rate, so an AUTO rate set just
                        // before applies to the capped point count.
                        DeviceAPI.SendCommandToDevice(":ACQ:POINTS " + points);
                        // Acquisition is stopped before reading back the depth the scope actually
                        // accepted.
                        DeviceAPI.SendCommandToDevice(":STOP");

                        // The reply to the points query is parsed as a double and compared with
                        // the requested count.
                        var maxPtsSetOnScope = Convert.ToDouble(DeviceAPI.QueryDevice(":ACQ:POINTS?"));

                        // A smaller accepted depth only warns; the test continues.
                        if (maxPtsSetOnScope < points)
                        {
                            UserMsg.Tell("Minimum memory depth required for this measurement is " + points + ".The memory depth has been set to its maximum (" + maxPtsSetOnScope + " pts). This may affect the quality of the test results.", "Insufficient Memory Depth", UserMsg.EMsgType.Warning);
                        }

                        //Show both-> Vds and Id
                        DeviceAPI.SendCommandToDevice(":CHAN1:DISP OFF");
                        // CHAN1 is turned off first, so if either chosen channel is CHAN1 the
                        // following ON commands leave it displayed.
                        DeviceAPI.SendCommandToDevice(":" + cChan + ":DISP ON");
                        DeviceAPI.SendCommandToDevice(":" + vChan + ":DISP ON");

                        // Started only after every check has passed, so a cancelled run never
                        // acquires.
                        DeviceAPI.SendCommandToDevice(":DIG");
                    }
                }
            }
            catch (STFException ex)
            {
                // The user is told first, then the STFException is rethrown wrapped with the
                // original as inner exception; other exception types bypass this block.
                UserMsg.Tell("Error performing PowerDeviceSetup.cs", UserMsg.EMsgType.Error);
                throw new STFException("Error performing PowerDeviceSetup customstep", ex);
            }
            // Reached both after a full setup and when the setup block was skipped by the
            // test-count check.
            return true;
        }
    }
}
