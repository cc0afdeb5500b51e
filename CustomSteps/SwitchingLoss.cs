/*
 * Computes switching and total power and energy loss from the voltage, current and time arrays
 * held in static Waveform fields, then writes summary values, rows for each edge and each cycle,
 * frequency figures and four waveform plots to the report. The threshold expressions are resolved
 * first. Both waveforms must be present, and Period must run before PowerLoss because its cut-off
 * frequency and cycle index are PowerLoss inputs. Frequency and XYRef then add frequency and plot
 * scaling. All calls go through one PowerMeas instance, and every result comes back as an MWArray
 * array read by fixed output index.
 */
using System;
using System.Drawing.Design;
using System.Windows.Forms;
using Keysight.STF.Type;
using Keysight.STF.Utilities;
using MathWorks.MATLAB.NET.Arrays;
using MathWorks.MATLAB.NET.Utility;
using Keysight.PowerMeas;

namespace CustomSteps
{
    public class SwitchingLoss : Step
    {
        /// <summary>
        /// Expression text that DataAPI.EvaluateExpression turns into a number on each run; the
        /// result goes to PowerLoss as the voltage threshold.
        /// </summary>
        public String VoltageThreshold = "";
        public String CurrentThreshold = "";
        /// <summary>
        /// Unlike the two thresholds, this is only substituted as text, not evaluated to a number,
        /// and PowerLoss receives it as its last argument.
        /// </summary>
        public String IgnoreNegPower = "";

        /// <summary>
        /// Calculation wrapper whose Period, PowerLoss, Frequency and XYRef calls each take the
        /// number of outputs wanted as their first argument.
        /// </summary>
        private PowerMeas pm = new PowerMeas();
        /// <summary>
        /// Used only for downsampleWaveform; the waveform data itself is read from static Waveform
        /// fields, not from this instance.
        /// </summary>
        private Waveform wav = new Waveform();

        /// <summary>
        /// Each path that returns gives true, including the two early exits after CancelTests;
        /// anything else leaves through an exception.
        /// </summary>
        public override bool PerformStep()
        {
            // These run before the try block, so an STFException thrown while evaluating an
            // expression skips the error message shown in the handler below.
            double dVthres = DataAPI.EvaluateExpression(VoltageThreshold);
            double dIthres = DataAPI.EvaluateExpression(CurrentThreshold);
            String strIgnoreNegPw = DataAPI.SubsituteExpression(IgnoreNegPower);

            try
            {
                // Voltage is checked first, so when both waveforms are missing only the voltage
                // warning is shown.
                if (Waveform.m_arVoltWaveform == null)
                {
                    UserMsg.Tell("No input voltage signal to analyse.", "Incorrect Signal Detected", UserMsg.EMsgType.Warning);
                    // Cancels the test run and returns before any result for this step is added.
                    CancelTests();
                    return true;
                }

                if (Waveform.m_arCurrWaveform == null)
                {
                    UserMsg.Tell("No input current signal to analyse.", "Incorrect Signal Detected", UserMsg.EMsgType.Warning);
                    CancelTests();
                    return true;
                }

                // Five outputs are requested, so only indices 0 to 4 of PeriodResult exist. Index 3
                // feeds the cut-off frequency and index 4 feeds the array that PowerLoss takes.
                MWArray[] PeriodResult = pm.Period(5, Waveform.m_arVoltWaveform, Waveform.m_arWaveformTime, 15, "EITHER");

                // An as cast gives null when the element is not an MWNumericArray, and
                // ToScalarDouble on null then throws NullReferenceException, which the
                // STFException handler does not catch.
                double dCutOffFreq = (PeriodResult[3] as MWNumericArray).ToScalarDouble();

                // Only the real part is kept, and the System.Array is passed to PowerLoss
                // unchanged.
                System.Array arrCycleIndex = (PeriodResult[4] as MWNumericArray).ToArray(MWArrayComponent.Real);

                // The first argument is the number of outputs requested from the MATLAB routine,
                // so every ResValue index read below must stay under 22. The cut-off frequency and
                // arrCycleIndex come from the Period call, so that call must run first.
                MWArray[] ResValue = pm.PowerLoss(22,
                    Waveform.m_arVoltWaveform, Waveform.m_arCurrWaveform, Waveform.m_arWaveformTime, dVthres, dIthres, dCutOffFreq, arrCycleIndex, strIgnoreNegPw);

                // Output map: summary scalars sit at 1, 2, 4, 5, 9, 10, 12 and 13, with averages
                // at 18 to 21; arrays for each edge or cycle at 0, 3, 8 and 11; edge bounds at 6
                // and 7; cycle bounds at 14 and 15; plot data at 16 and 17.
                double MaxSwichPwrL = (ResValue[1] as MWNumericArray).ToScalarDouble();
                double MinSwichPwrL = (ResValue[2] as MWNumericArray).ToScalarDouble();
                double AvgSwichPwrL = (ResValue[18] as MWNumericArray).ToScalarDouble();
                double MaxSwichEnergyL = (ResValue[4] as MWNumericArray).ToScalarDouble();
                double MinSwichEnergyL = (ResValue[5] as MWNumericArray).ToScalarDouble();
                double AvgSwichEnergyL = (ResValue[19] as MWNumericArray).ToScalarDouble();
                double MaxTotalPwrL = (ResValue[9] as MWNumericArray).ToScalarDouble();
                double MinTotalPwrL = (ResValue[10] as MWNumericArray).ToScalarDouble();
                double AvgTotalPwrL = (ResValue[20] as MWNumericArray).ToScalarDouble();
                double MaxTotalEnergyL = (ResValue[12] as MWNumericArray).ToScalarDouble();
                double MinTotalEnergyL = (ResValue[13] as MWNumericArray).ToScalarDouble();
                double AvgTotalEnergyL = (ResValue[21] as MWNumericArray).ToScalarDouble();
               
                // Only MaxSwichPwrL is compared with 9999, and it decides all twelve summary rows;
                // if it equals 9999, all twelve are reported as N/A even when the other values are
                // ordinary numbers.
                if (MaxSwichPwrL != 9999)
                {
                    ReportAPI.AddAttributeResult("Maximum Switching Power Loss", AttributeResult.AttributeResultTable.Primary, MaxSwichPwrL, "W");
                    ReportAPI.AddAttributeResult("Minimum Switching Power Loss", AttributeResult.AttributeResultTable.Primary, MinSwichPwrL, "W");
                    ReportAPI.AddAttributeResult("Average Switching Power Loss", AttributeResult.AttributeResultTable.Primary, AvgSwichPwrL, "W");
                    ReportAPI.AddAttributeResult("Maximum Switching Energy Loss", AttributeResult.AttributeResultTable.Primary, MaxSwichEnergyL, "J");
                    ReportAPI.AddAttributeResult("Minimum Switching Energy Loss", AttributeResult.AttributeResultTable.Primary, MinSwichEnergyL, "J");
                    ReportAPI.AddAttributeResult("Average Switching Energy Loss", AttributeResult.AttributeResultTable.Primary, AvgSwichEnergyL, "J");
                    ReportAPI.AddAttributeResult("Maximum Total Power Loss", AttributeResult.AttributeResultTable.Primary, MaxTotalPwrL, "W");
                    ReportAPI.AddAttributeResult("Minimum Total Power Loss", AttributeResult.AttributeResultTable.Primary, MinTotalPwrL, "W");
                    ReportAPI.AddAttributeResult("Average Total Power Loss", AttributeResult.AttributeResultTable.Primary, AvgTotalPwrL, "W");
                    ReportAPI.AddAttributeResult("Maximum Total Energy Loss", AttributeResult.AttributeResultTable.Primary, MaxTotalEnergyL, "J");
                    ReportAPI.AddAttributeResult("Minimum Total Energy Loss", AttributeResult.AttributeResultTable.Primary, MinTotalEnergyL, "J");
                    ReportAPI.AddAttributeResult("Average Total Energy Loss", AttributeResult.AttributeResultTable.Primary, AvgTotalEnergyL, "J");
                }
                else
                {
                    ReportAPI.AddAttributeResult("Maximum Switching Power Loss", AttributeResult.AttributeResultTable.Primary, "N/A");
                    ReportAPI.AddAttributeResult("Minimum Switching Power Loss", AttributeResult.AttributeResultTable.Primary, "N/A");
                    ReportAPI.AddAttributeResult("Average Switching Power Loss", AttributeResult.AttributeResultTable.Primary, "N/A");
                    ReportAPI.AddAttributeResult("Maximum Switching Energy Loss", AttributeResult.AttributeResultTable.Primary, "N/A");
                    ReportAPI.AddAttributeResult("Minimum Switching Energy Loss", AttributeResult.AttributeResultTable.Primary, "N/A");
                    ReportAPI.AddAttributeResult("Average Switching Energy Loss", AttributeResult.AttributeResultTable.Primary, "N/A");
                    ReportAPI.AddAttributeResult("Maximum Total Power Loss", AttributeResult.AttributeResultTable.Primary, "N/A");
                    ReportAPI.AddAttributeResult("Minimum Total Power Loss", AttributeResult.AttributeResultTable.Primary, "N/A");
                    ReportAPI.AddAttributeResult("Average Total Power Loss", AttributeResult.AttributeResultTable.Primary, "N/A");
                    ReportAPI.AddAttributeResult("Maximum Total Energy Loss", AttributeResult.AttributeResultTable.Primary, "N/A");
                    ReportAPI.AddAttributeResult("Minimum Total Energy Loss", AttributeResult.AttributeResultTable.Primary, "N/A");
                    ReportAPI.AddAttributeResult("Average Total Energy Loss", AttributeResult.AttributeResultTable.Primary, "N/A");
                };

                // Instantaneous power and accumulated energy are downsampled before XYRef scales
                // them and AddWaveformResult plots them, while voltage and current are plotted as
                // stored.
                System.Array arrInstPowerColumn = (ResValue[16] as MWNumericArray).ToArray(MWArrayComponent.Real);
                double[] arrArrayInstPower = wav.downsampleWaveform(arrInstPowerColumn);

                System.Array arrAccmEnergyColumn = (ResValue[17] as MWNumericArray).ToArray(MWArrayComponent.Real);
                double[] arraccmEnergy = wav.downsampleWaveform(arrAccmEnergyColumn);

                // Edge bounds go to each row as string columns, so they are converted through
                // Convert.ToString.
                System.Array arrEdgeStart = (ResValue[6] as MWNumericArray).ToArray(MWArrayComponent.Real);
                System.Array arrEdgeEnd = (ResValue[7] as MWNumericArray).ToArray(MWArrayComponent.Real);

                System.Array arrCycleStart = (ResValue[14] as MWNumericArray).ToArray(MWArrayComponent.Real);
                System.Array arrCycleEnd = (ResValue[15] as MWNumericArray).ToArray(MWArrayComponent.Real);

                System.Array arrSwitchPwrLoss = (ResValue[0] as MWNumericArray).ToArray(MWArrayComponent.Real);
                // Only element [0,0] is tested; if it is 9999, one N/A row replaces the whole list
                // of rows for each edge.
                if (Convert.ToDouble(arrSwitchPwrLoss.GetValue(0, 0)) != 9999)
                {
                    // Length counts every element, so it equals the row count only for a
                    // single-column array; three edges give rows labelled "Switching Pwr Loss,
                    // Edge1" to "Edge3", without the # used by the other three lists.
                    for (int i = 0; i < arrSwitchPwrLoss.Length; i++)
                    {
                        // arrEdgeStart and arrEdgeEnd are read at the same index as
                        // arrSwitchPwrLoss, so they must hold at least as many rows as there are
                        // edges. GetValue(i, 0) expects a two-dimensional column array from ToArray.
                        ReportAPI.AddAttributeResult("Switching Pwr Loss, Edge" + (i + 1).ToString(), AttributeResult.AttributeResultTable.Primary, Convert.ToDouble(arrSwitchPwrLoss.GetValue(i, 0)), "W", Convert.ToString(arrEdgeStart.GetValue(i, 0)), Convert.ToString(arrEdgeEnd.GetValue(i, 0)), new String[] { "Voltage", "Current", "Instantaneous Power" });
                    }
                }
                else
                {
                    ReportAPI.AddAttributeResult("Switching Pwr Loss", AttributeResult.AttributeResultTable.Primary, "N/A");
                }
                // Same pattern as the power rows, but reading output 3 in joules, and labels take
                // the form "Edge #1".
                System.Array arrSwitchEngLoss = (ResValue[3] as MWNumericArray).ToArray(MWArrayComponent.Real);
                if (Convert.ToDouble(arrSwitchEngLoss.GetValue(0, 0)) != 9999)
                {
                    for (int i = 0; i < arrSwitchEngLoss.Length; i++)
                    {
                        // Energy rows for each edge reuse the same arrEdgeStart and arrEdgeEnd
                        // columns as the power rows, indexed by edge.
                        ReportAPI.AddAttributeResult("Switching Eng Loss, Edge #" + (i + 1).ToString(), AttributeResult.AttributeResultTable.Primary, Convert.ToDouble(arrSwitchEngLoss.GetValue(i, 0)), "J", Convert.ToString(arrEdgeStart.GetValue(i, 0)), Convert.ToString(arrEdgeEnd.GetValue(i, 0)), new String[] { "Voltage", "Current", "Instantaneous Power" });
                    }
                }
                else
                {
                    ReportAPI.AddAttributeResult("Switching Eng Loss", AttributeResult.AttributeResultTable.Primary, "N/A");
                }
                // Totals for each cycle come from output 8 and are bounded by the cycle columns
                // rather than the edge columns.
                System.Array arrTotalPwrLoss = (ResValue[8] as MWNumericArray).ToArray(MWArrayComponent.Real);
                if (Convert.ToDouble(arrTotalPwrLoss.GetValue(0, 0)) != 9999)
                {
                    for (int i = 0; i < arrTotalPwrLoss.Length; i++)
                    {
                        // Rows for each cycle take their extra columns from arrCycleStart and
                        // arrCycleEnd, which must match arrTotalPwrLoss in length.
                        ReportAPI.AddAttributeResult("Total Pwr Loss, Cycle #" + (i + 1).ToString(), AttributeResult.AttributeResultTable.Primary, Convert.ToDouble(arrTotalPwrLoss.GetValue(i, 0)), "W", Convert.ToString(arrCycleStart.GetValue(i, 0)), Convert.ToString(arrCycleEnd.GetValue(i, 0)), new String[] { "Voltage", "Current", "Instantaneous Power" });
                    }
                }
                else
                {
                    ReportAPI.AddAttributeResult("Total Pwr Loss", AttributeResult.AttributeResultTable.Primary, "N/A");
                }
                // The length of this array also gates the frequency rows further down.
                System.Array arrTotalEngLoss = (ResValue[11] as MWNumericArray).ToArray(MWArrayComponent.Real);
                if (Convert.ToDouble(arrTotalEngLoss.GetValue(0, 0)) != 9999)
                {
                    for (int i = 0; i < arrTotalEngLoss.Length; i++)
                    {
                        // Energy rows for each cycle share arrCycleStart and arrCycleEnd with the
                        // power rows and are indexed by cycle.
                        ReportAPI.AddAttributeResult("Total Eng Loss, Cycle #" + (i + 1).ToString(), AttributeResult.AttributeResultTable.Primary, Convert.ToDouble(arrTotalEngLoss.GetValue(i, 0)), "J", Convert.ToString(arrCycleStart.GetValue(i, 0)), Convert.ToString(arrCycleEnd.GetValue(i, 0)), new String[] { "Voltage", "Current", "Instantaneous Power" });
                    }
                }
                else
                {
                    ReportAPI.AddAttributeResult("Total Eng Loss", AttributeResult.AttributeResultTable.Primary, "N/A");
                }

                // Runs on the voltage waveform alone and does not use PowerLoss output; of the
                // five outputs, only indices 1 to 3 are read.
                MWArray[] Freqresult = pm.Frequency(5, Waveform.m_arVoltWaveform, Waveform.m_arWaveformTime, 20, "RISING", 0.0, "True");
                double MaxFreq = (Freqresult[1] as MWNumericArray).ToScalarDouble();
                double MinFreq = (Freqresult[2] as MWNumericArray).ToScalarDouble();
                double AvgFreq = (Freqresult[3] as MWNumericArray).ToScalarDouble();
                // Frequency is reported only when MaxFreq is not 9999 and more than one energy
                // value for each cycle exists; a capture giving one cycle, or a single 9999 entry
                // in arrTotalEngLoss, yields N/A even when the frequency itself is valid.
                if (MaxFreq != 9999 && arrTotalEngLoss.Length > 1)
                {                    
                    ReportAPI.AddAttributeResult("Maximum Frequency", AttributeResult.AttributeResultTable.Primary, MaxFreq, "Hz");
                    ReportAPI.AddAttributeResult("Minimum Frequency", AttributeResult.AttributeResultTable.Primary, MinFreq, "Hz");
                    ReportAPI.AddAttributeResult("Mean Frequency", AttributeResult.AttributeResultTable.Primary, AvgFreq, "Hz");
                }
                else
                {
                    ReportAPI.AddAttributeResult("Maximum Frequency", AttributeResult.AttributeResultTable.Primary, "N/A");
                    ReportAPI.AddAttributeResult("Minimum Frequency", AttributeResult.AttributeResultTable.Primary, "N/A");
                    ReportAPI.AddAttributeResult("Mean Frequency", AttributeResult.AttributeResultTable.Primary, "N/A");
                }

                // The X reference, maximum and minimum come from the time array, and all four
                // plots share them, so they use one time axis.
                MWArray[] XValues = pm.XYRef(3, "X", Waveform.m_arWaveformTime);
                double XRef = (XValues[0] as MWNumericArray).ToScalarDouble();
                double Xmax = (XValues[1] as MWNumericArray).ToScalarDouble();
                double Xmin = (XValues[2] as MWNumericArray).ToScalarDouble();

                // For each Y call, output 1 is the maximum and output 2 the minimum, and together
                // they set the vertical range of the matching plot.
                MWArray[] YVoltValues = pm.XYRef(3, "Y",Waveform.m_arVoltWaveform);

                (YVoltValues[0] as MWNumericArray).ToScalarDouble();
                double YVoltmax = (YVoltValues[1] as MWNumericArray).ToScalarDouble();
                double YVoltmin = (YVoltValues[2] as MWNumericArray).ToScalarDouble();

                // The reference is the middle of the span. For example, min -2 and max 8 give 3.
                double YVoltRef = (YVoltmin + YVoltmax) / 2;
                // Same scaling for current; a minimum of -1 and a maximum of 5 give a reference of
                // 2.
                MWArray[] YCurrentValues = pm.XYRef(3,"Y",Waveform.m_arCurrWaveform);

                (YCurrentValues[0] as MWNumericArray).ToScalarDouble();
                double YCurrentmax = (YCurrentValues[1] as MWNumericArray).ToScalarDouble();
                double YCurrentmin = (YCurrentValues[2] as MWNumericArray).ToScalarDouble();
                double YCurrentRef = (YCurrentmin + YCurrentmax) / 2;
                
                // The range comes from the downsampled array, so it matches the data actually
                // plotted.
                MWArray[] YInstPowerValues = pm.XYRef(3,"Y",arrArrayInstPower);

                (YInstPowerValues[0] as MWNumericArray).ToScalarDouble();
                double YInstPowermax = (YInstPowerValues[1] as MWNumericArray).ToScalarDouble();
                double YInstPowermin = (YInstPowerValues[2] as MWNumericArray).ToScalarDouble();
                double YInstPowerRef = (YInstPowermin + YInstPowermax) / 2;
               
                // Energy is scaled the same way from its downsampled array.
                MWArray[] YEnergyValues = pm.XYRef(3,"Y",arraccmEnergy);

                (YEnergyValues[0] as MWNumericArray).ToScalarDouble();
                double YEnergymax = (YEnergyValues[1] as MWNumericArray).ToScalarDouble();
                double YEnergymin = (YEnergyValues[2] as MWNumericArray).ToScalarDouble();
                double YEnergyRef = (YEnergymin + YEnergymax) / 2;

                // Voltage and current carry their channel names from Waveform, while the two
                // computed plots are labelled "Math"; the first three plot names match the column
                // names attached to each row for an edge or a cycle.
                ReportAPI.AddWaveformResult("Voltage", Waveform.m_strVoltChan, Waveform.m_arVoltWaveform, Xmax, Xmin, 0, XRef, YVoltmax, YVoltmin, YVoltRef, 0, "V", 10000);
                ReportAPI.AddWaveformResult("Current", Waveform.m_strCurrentChan, Waveform.m_arCurrWaveform, Xmax, Xmin, 0, XRef, YCurrentmax, YCurrentmin, YCurrentRef, 0, "A", 10000);
                ReportAPI.AddWaveformResult("Instantaneous Power", "Math", arrArrayInstPower, Xmax, Xmin, 0, XRef, YInstPowermax, YInstPowermin, YInstPowerRef, 0, "W", 10000);
                ReportAPI.AddWaveformResult("Accummulative Energy", "Math", arraccmEnergy, Xmax, Xmin, 0, XRef, YEnergymax, YEnergymin, YEnergyRef, 0, "J", 10000);

            }
            catch (STFException ex)
            {
                // Only STFException is handled: the user sees an error message, then the exception
                // is rethrown wrapped with the original as its inner exception, so the caller
                // still gets the failure.
                UserMsg.Tell("Error performing SwitchingLoss.cs", UserMsg.EMsgType.Error);
                throw new STFException("Error performing SwitchingLoss customstep", ex);
            }

            // Reached only when the try block completes without an exception.
            return true;
        }
    }
}
