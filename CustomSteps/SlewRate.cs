/*
 * Measures rising and falling slew rates on either the captured voltage or the captured current,
 * chosen by the InputType expression. The chosen samples first go to PowerMeas Period for a cutoff
 * value, which is passed to PowerMeas SR with the same samples and time axis. SR's 21 outputs feed
 * three summary rows per edge direction, one row per detected edge, and a math trace labelled
 * dV/dt or dI/dt plotted beside the source. The source arrays are static fields of Waveform filled
 * before this step runs. A missing one warns, calls CancelTests and returns true.
 */
namespace CustomSteps
{
    using System;
    using System.Windows.Forms;
    using Keysight.STF.Type;
    using static Keysight.STF.Type.AttributeResult;
    using Keysight.STF.Utilities;
    using Keysight;
    using Keysight.PowerMeas;

    /// <summary>
    /// STF Step that measures the rising and falling slew rates of the captured voltage or current waveform.
    /// </summary>
    public class SlewRate : Step
    {
        /// <summary>
        /// Type of waveform - Voltage/Current
        /// </summary>
        public string InputType = "";
        
        /// <summary>
        /// One PowerMeas instance per step serves the Period, SR and XYRef calls.
        /// </summary>
        PowerMeas pm = new PowerMeas();
        /// <summary>
        /// This is the main function of the Step.
        /// </summary>
        /// <returns>Return true for pass otherwise false.</returns>
        public override bool PerformStep()
        {
            // The result is compared as text, and only the exact, case-sensitive string Voltage
            // selects voltage. Every other result, an empty one included, takes the current
            // branch.
            string InputType_Expr = this.DataAPI.SubsituteExpression(InputType);
            // These are declared before the try with empty defaults. Each branch sets both arrays,
            // the unit stem, the row-name prefix and the method label before anything reads them.
            MathWorks.MATLAB.NET.Arrays.MWArray[] results_period = null;
            MathWorks.MATLAB.NET.Arrays.MWArray[] results = null;
            string slewrateUnit = "";
            string paramName = "";
            string method = "";
            try
            {
                double cutoff;
                // Used only to thin the math trace after all rows are written.
                Waveform wfm = new Waveform();
                // Voltage/Current
                if (InputType_Expr == "Voltage")
                {
                    // Checked before Period, so a missing voltage array ends the step with no
                    // report rows.
                    if (Waveform.m_arVoltWaveform == null)
                    {
                        UserMsg.Tell("No input voltage signal to analyse.", "Incorrect Signal Detected", UserMsg.EMsgType.Warning);
                        base.CancelTests();
                        return true;
                    }
                    //Get Rising Edges
                    results_period = pm.Period(4, Waveform.m_arVoltWaveform, Waveform.m_arWaveformTime, 15.0, "RISING");
                    cutoff = (results_period[3] as MathWorks.MATLAB.NET.Arrays.MWNumericArray).ToScalarDouble();
                    // The 21 outputs are indexed as follows. 0 and 1 are per-edge rising and
                    // falling rates, 2 to 5 are rising and falling start and end times, 6 is the
                    // math trace, and 7 and 8 are per-edge unit characters. 9 to 14 are the rising
                    // maximum, minimum, average and their units, and 15 to 20 are the same for
                    // falling edges.
                    results = pm.SR(21, Waveform.m_arVoltWaveform,
                                        Waveform.m_arWaveformTime,
                                        cutoff);
                    // The stem is completed later with SR's unit text and a trailing s, so V/ plus
                    // u plus s reads V/us.
                    slewrateUnit = "V/";
                    paramName = "Vds";
                    method = "dV/dt";
                }
                else
                {
                    if (Waveform.m_arCurrWaveform == null)
                    {
                        UserMsg.Tell("No input current signal to analyse.", "Incorrect Signal Detected", UserMsg.EMsgType.Warning);
                        base.CancelTests();
                        return true;
                    }
                    //Get Rising Edges
                    results_period = pm.Period(4, Waveform.m_arCurrWaveform, Waveform.m_arWaveformTime, 15.0, "RISING");
                    // The cutoff comes from rising edges only, yet the single SR call also yields
                    // the falling results.
                    cutoff = (results_period[3] as MathWorks.MATLAB.NET.Arrays.MWNumericArray).ToScalarDouble();
                    results = pm.SR(21, Waveform.m_arCurrWaveform,
                                        Waveform.m_arWaveformTime,
                                        cutoff);
                    slewrateUnit = "A/";
                    paramName = "Id";
                    method = "dI/dt";
                }
                double maxRisingSlewRate = (results[9] as MathWorks.MATLAB.NET.Arrays.MWNumericArray).ToScalarDouble();
                double minRisingSlewRate = (results[10] as MathWorks.MATLAB.NET.Arrays.MWNumericArray).ToScalarDouble();
                double avgRisingSlewRate = (results[11] as MathWorks.MATLAB.NET.Arrays.MWNumericArray).ToScalarDouble();
                string RisingSlewRateUnit = (results[12] as MathWorks.MATLAB.NET.Arrays.MWCharArray).ToString();
                string minRisingSRUnit = (results[13] as MathWorks.MATLAB.NET.Arrays.MWCharArray).ToString();
                string avgRisingSRUnit = (results[14] as MathWorks.MATLAB.NET.Arrays.MWCharArray).ToString();
                double maxFallingSlewRate = (results[15] as MathWorks.MATLAB.NET.Arrays.MWNumericArray).ToScalarDouble();
                double minFallingSlewRate = (results[16] as MathWorks.MATLAB.NET.Arrays.MWNumericArray).ToScalarDouble();
                double avgFallingSlewRate = (results[17] as MathWorks.MATLAB.NET.Arrays.MWNumericArray).ToScalarDouble();
                string FallingSlewRateUnit = (results[18] as MathWorks.MATLAB.NET.Arrays.MWCharArray).ToString();
                string minFallingSRUnit = (results[19] as MathWorks.MATLAB.NET.Arrays.MWCharArray).ToString();
                string avgFallingSRUnit = (results[20] as MathWorks.MATLAB.NET.Arrays.MWCharArray).ToString();
                //report max/min/avg slewrate
                if (maxRisingSlewRate != 9999)
                {
                    // Only the maximum is compared with 9999. When it differs, all three rising
                    // rows are written, each with its own unit, and minimum and average are not
                    // checked separately.
                    ReportAPI.AddAttributeResult("Maximum Rising Slew Rate", AttributeResult.AttributeResultTable.Primary, maxRisingSlewRate, slewrateUnit + RisingSlewRateUnit + "s");
                    ReportAPI.AddAttributeResult("Minimum Rising Slew Rate", AttributeResult.AttributeResultTable.Primary, minRisingSlewRate, slewrateUnit + minRisingSRUnit + "s");
                    ReportAPI.AddAttributeResult("Average Rising Slew Rate", AttributeResult.AttributeResultTable.Primary, avgRisingSlewRate, slewrateUnit + avgRisingSRUnit + "s");
                }
                else
                {
                    // These rows keep the same names but carry the text N/A and no unit.
                    ReportAPI.AddAttributeResult("Maximum Rising Slew Rate", AttributeResult.AttributeResultTable.Primary, "N/A");
                    ReportAPI.AddAttributeResult("Minimum Rising Slew Rate", AttributeResult.AttributeResultTable.Primary, "N/A");
                    ReportAPI.AddAttributeResult("Average Rising Slew Rate", AttributeResult.AttributeResultTable.Primary, "N/A");                    
                }
                if (maxFallingSlewRate != 9999)
                {
                    // Falling rows follow the same rule independently, so numeric rising rows can
                    // appear beside falling N/A rows, or the reverse.
                    ReportAPI.AddAttributeResult("Maximum Falling Slew Rate", AttributeResult.AttributeResultTable.Primary, maxFallingSlewRate, slewrateUnit + FallingSlewRateUnit + "s");
                    ReportAPI.AddAttributeResult("Minimum Falling Slew Rate", AttributeResult.AttributeResultTable.Primary, minFallingSlewRate, slewrateUnit + minFallingSRUnit + "s");
                    ReportAPI.AddAttributeResult("Average Falling Slew Rate", AttributeResult.AttributeResultTable.Primary, avgFallingSlewRate, slewrateUnit + avgFallingSRUnit + "s");
                }
                else
                {
                    ReportAPI.AddAttributeResult("Maximum Falling Slew Rate", AttributeResult.AttributeResultTable.Primary, "N/A");
                    ReportAPI.AddAttributeResult("Minimum Falling Slew Rate", AttributeResult.AttributeResultTable.Primary, "N/A");
                    ReportAPI.AddAttributeResult("Average Falling Slew Rate", AttributeResult.AttributeResultTable.Primary, "N/A");                    
                }

                // These arrays are read as row 0, column i, so edge i's rate, unit, start and end
                // come from the same column of five arrays.
                Array risingEdgeStart = (results[2] as MathWorks.MATLAB.NET.Arrays.MWNumericArray).ToArray(MathWorks.MATLAB.NET.Arrays.MWArrayComponent.Real);
                Array risingEdgeEnd = (results[3] as MathWorks.MATLAB.NET.Arrays.MWNumericArray).ToArray(MathWorks.MATLAB.NET.Arrays.MWArrayComponent.Real);
                // MWCharArray.ToArray gives a character array, and each edge contributes the one
                // character in its column, placed between the stem and the trailing s.
                Array risingEdgeSRUnit = (results[7] as MathWorks.MATLAB.NET.Arrays.MWCharArray).ToArray();
                Array fallingEdgeStart = (results[4] as MathWorks.MATLAB.NET.Arrays.MWNumericArray).ToArray(MathWorks.MATLAB.NET.Arrays.MWArrayComponent.Real);
                Array fallingEdgeEnd = (results[5] as MathWorks.MATLAB.NET.Arrays.MWNumericArray).ToArray(MathWorks.MATLAB.NET.Arrays.MWArrayComponent.Real);
                Array fallingEdgeSRUnit = (results[8] as MathWorks.MATLAB.NET.Arrays.MWCharArray).ToArray();
                // Only the first start time is tested for 9999; when it holds that value, a
                // single N/A row replaces every per-edge row.
                if (Convert.ToDouble(risingEdgeStart.GetValue(0, 0)) != 9999)
                {
                    // The row count comes from the rate array's length, so the time and unit
                    // arrays must hold at least as many columns.
                    Array edge=(results[0] as MathWorks.MATLAB.NET.Arrays.MWNumericArray).ToArray(MathWorks.MATLAB.NET.Arrays.MWArrayComponent.Real);
                    for (int i=0; i<edge.Length; i++)
                    {
                        // Each edge gets its own numbered row, starting at 1, with its own unit
                        // prefix, its start and end times and the method label.
                        this.ReportAPI.AddAttributeResult(paramName + "_Rising Slew Rate, Edge #"+ (i+1).ToString(), AttributeResult.AttributeResultTable.Primary,
                        Convert.ToDouble(edge.GetValue(0, i)),
                        slewrateUnit + risingEdgeSRUnit.GetValue(0, i) + "s",
                        Convert.ToString(risingEdgeStart.GetValue(0, i)),
                        Convert.ToString(risingEdgeEnd.GetValue(0, i)),
                        method);
                    }
                    
                }
                else
                {
                    // The N/A row has no edge number in its name.
                    ReportAPI.AddAttributeResult(paramName + "_Rising Slew Rate", AttributeResult.AttributeResultTable.Primary, "N/A");
                }
                if (Convert.ToDouble(fallingEdgeStart.GetValue(0, 0)) != 9999)
                {
                    Array edge=(results[1] as MathWorks.MATLAB.NET.Arrays.MWNumericArray).ToArray(MathWorks.MATLAB.NET.Arrays.MWArrayComponent.Real);
                    for (int i=0; i<edge.Length; i++)
                    {
                        // Falling rows are numbered from 1 again, independently of the rising
                        // count.
                        this.ReportAPI.AddAttributeResult(paramName + "_Falling Slew Rate, Edge #" + (i+1).ToString(), AttributeResult.AttributeResultTable.Primary, 
                        Convert.ToDouble(edge.GetValue(0, i)), 
                        slewrateUnit + fallingEdgeSRUnit.GetValue(0, i) + "s", 
                        Convert.ToString(fallingEdgeStart.GetValue(0, i)), 
                        Convert.ToString(fallingEdgeEnd.GetValue(0, i)), 
                        method);
                    }
                    
                }   
                else
                {
                    ReportAPI.AddAttributeResult(paramName + "_Falling Slew Rate", AttributeResult.AttributeResultTable.Primary, "N/A");
                }
                //Create math waveforms                
                Array raw_Waveform = (results[6] as MathWorks.MATLAB.NET.Arrays.MWNumericArray).ToArray(MathWorks.MATLAB.NET.Arrays.MWArrayComponent.Real);
                // Output 6 is thinned by Waveform's method before plotting; the source waveform is
                // plotted as captured.
                double[] clientBuffer_Math = wfm.downsampleWaveform(raw_Waveform);
                // The same test as at the start picks the plot branch, so the plotted source is
                // the one measured.
                if (InputType_Expr == "Voltage")
                {
                    // Both plots in this branch take the X increment, origin and reference from
                    // the shared time axis, so the thinned math trace sits on the raw time axis.
                    MathWorks.MATLAB.NET.Arrays.MWArray[] xScale = pm.XYRef(3, "X", Waveform.m_arWaveformTime);
                    double xIncr = (xScale[0] as MathWorks.MATLAB.NET.Arrays.MWNumericArray).ToScalarDouble();
                    double xOrg = (xScale[1] as MathWorks.MATLAB.NET.Arrays.MWNumericArray).ToScalarDouble();
                    double xRef = (xScale[2] as MathWorks.MATLAB.NET.Arrays.MWNumericArray).ToScalarDouble();
                    // Y scales are taken separately for the source and the math trace, each giving
                    // increment, minimum and maximum.
                    MathWorks.MATLAB.NET.Arrays.MWArray[] yScale = pm.XYRef(3, "Y", Waveform.m_arVoltWaveform);
                    double yIncr = (yScale[0] as MathWorks.MATLAB.NET.Arrays.MWNumericArray).ToScalarDouble();
                    double yMin = (yScale[1] as MathWorks.MATLAB.NET.Arrays.MWNumericArray).ToScalarDouble();
                    double yMax = (yScale[2] as MathWorks.MATLAB.NET.Arrays.MWNumericArray).ToScalarDouble();
                    // The Y origin is the middle of the span: yMin 2 and yMax 10 give 6.
                    double yOrg = (yMax + yMin) / 2;
                    MathWorks.MATLAB.NET.Arrays.MWArray[] yScale_M = pm.XYRef(3, "Y", clientBuffer_Math);
                    double yIncr_M = (yScale_M[0] as MathWorks.MATLAB.NET.Arrays.MWNumericArray).ToScalarDouble();
                    double yMin_M = (yScale_M[1] as MathWorks.MATLAB.NET.Arrays.MWNumericArray).ToScalarDouble();
                    double yMax_M = (yScale_M[2] as MathWorks.MATLAB.NET.Arrays.MWNumericArray).ToScalarDouble();
                    double yOrg_M = (yMax_M + yMin_M) / 2;
                    base.ReportAPI.AddWaveformResult("Voltage", Waveform.m_strVoltChan, Waveform.m_arVoltWaveform, xOrg, xRef, 0, xIncr, yMin, yMax, yOrg, 0, "V", 10000);
                    // The math trace is named by the method label, dV/dt in this branch.
                    base.ReportAPI.AddWaveformResult(method, "Math", clientBuffer_Math, xOrg, xRef, 0, xIncr, yMin_M, yMax_M, yOrg_M, 0, "V/s", 10000);
                }
                else
                {
                    // Mirrors the voltage branch with the current array and channel, amps, and A/s
                    // for the math trace.
                    MathWorks.MATLAB.NET.Arrays.MWArray[] xScale = pm.XYRef(3, "X", Waveform.m_arWaveformTime);
                    double xIncr = (xScale[0] as MathWorks.MATLAB.NET.Arrays.MWNumericArray).ToScalarDouble();
                    double xOrg = (xScale[1] as MathWorks.MATLAB.NET.Arrays.MWNumericArray).ToScalarDouble();
                    double xRef = (xScale[2] as MathWorks.MATLAB.NET.Arrays.MWNumericArray).ToScalarDouble();
                    MathWorks.MATLAB.NET.Arrays.MWArray[] yScale = pm.XYRef(3, "Y", Waveform.m_arCurrWaveform);
                    double yIncr = (yScale[0] as MathWorks.MATLAB.NET.Arrays.MWNumericArray).ToScalarDouble();
                    double yMin = (yScale[1] as MathWorks.MATLAB.NET.Arrays.MWNumericArray).ToScalarDouble();
                    double yMax = (yScale[2] as MathWorks.MATLAB.NET.Arrays.MWNumericArray).ToScalarDouble();
                    double yOrg = (yMax + yMin) / 2;
                    MathWorks.MATLAB.NET.Arrays.MWArray[] yScale_M = pm.XYRef(3, "Y", clientBuffer_Math);
                    double yIncr_M = (yScale_M[0] as MathWorks.MATLAB.NET.Arrays.MWNumericArray).ToScalarDouble();
                    double yMin_M = (yScale_M[1] as MathWorks.MATLAB.NET.Arrays.MWNumericArray).ToScalarDouble();
                    double yMax_M = (yScale_M[2] as MathWorks.MATLAB.NET.Arrays.MWNumericArray).ToScalarDouble();
                    double yOrg_M = (yMax_M + yMin_M) / 2;
                    base.ReportAPI.AddWaveformResult("Current", Waveform.m_strCurrentChan, Waveform.m_arCurrWaveform, xOrg, xRef, 0, xIncr, yMin, yMax, yOrg, 0, "A", 10000);
                    base.ReportAPI.AddWaveformResult(method, "Math", clientBuffer_Math, xOrg, xRef, 0, xIncr, yMin_M, yMax_M, yOrg_M, 0, "A/s", 10000);
                }
                // Returns true whatever rates were measured; the step checks no limits.
                return true;
            }
            catch (STFException e)
            {
                // Only STFException is caught; it is shown to the user and rethrown wrapped with
                // the step name, and other exceptions propagate as thrown.
                UserMsg.Tell("Error performing " + "SlewRate.cs", UserMsg.EMsgType.Error);
                throw new STFException("Error performing " + "SlewRate customstep", e);
            }
        }        
    }
}
