/*
 * Checks a captured voltage and current waveform against an SOA mask and reports the outcome. It
 * reads the mask file path from the "SOAMask" variable and loads its points. It needs the static
 * Waveform voltage, current and time arrays, which must be filled before this step runs. The
 * arrays and mask go to PowerMeas.SOA for the violation check, and XYRef gives the display
 * scaling. The step then adds two waveform results, a violation count and one I-V mask result,
 * plus two violation waveforms when the first logged percentage is nonzero.
 */
using System;
using Keysight.STF.Type;
using Keysight.STF.Utilities;
using Keysight.PowerMeas;
using System.Drawing;

namespace CustomSteps
{
    /// <summary>
    /// Loads the SOA mask, checks captured voltage against current, and reports the waveforms and
    /// any violations.
    /// </summary>
    public class SOA : Step
    {

        /// <summary>
        /// One PowerMeas instance per step object, used for both the SOA call and the three XYRef
        /// calls.
        /// </summary>
        private PowerMeas pm = new PowerMeas();
        /// <summary>
        /// Expression text that is substituted at run time and passed as the mask unit argument of
        /// both AddMaskResult overloads.
        /// </summary>
        public string Scale = "";
        public override bool PerformStep()
        {
            try
            {
                // If GetVar returns null, ToString throws a NullReferenceException, which the
                // STFException handler below does not catch.
                string fileMask = DataAPI.GetVar("SOAMask", typeof(string)).ToString();
                string strUnitOfMask = DataAPI.SubsituteExpression(Scale);

                // Stays null until LoadMask fills it through ref; if it is still null afterwards,
                // the Length read below throws.
                PointF[] arPointList = null;
                // Mask points go into X and Y arrays in file order for the MATLAB call.
                MaskFile.LoadMask(fileMask, ref arPointList);
                double[] xarray = new double[arPointList.Length];
                double[] yarray = new double[arPointList.Length];

                for (int i = 0; i < arPointList.Length; i++)
                {
                    PointF maskPoint = (PointF)arPointList.GetValue(i);
                    xarray.SetValue(maskPoint.X, i);
                    yarray.SetValue(maskPoint.Y, i);
                }

                // Waveforms come from static fields filled by an earlier step; either missing
                // cancels the run.
                if (Waveform.m_arVoltWaveform == null)
                {

                    UserMsg.Tell("No input voltage signal to analyse.", "Incorrect Signal Detected", UserMsg.EMsgType.Error);
                    CancelTests();
                    // Returns true after cancelling, so this step itself ends without error while
                    // the test run stops.
                    return true;
                }
                if (Waveform.m_arCurrWaveform == null)
                {

                    UserMsg.Tell("No input current signal to analyse.", "Incorrect Signal Detected", UserMsg.EMsgType.Error);
                    CancelTests();
                    return true;
                }



                // Ten outputs: 0 violation count, 1-3 error logs, 4-5 plotted mask, 6-9 mask
                // limits.
                MathWorks.MATLAB.NET.Arrays.MWArray[] result = pm.SOA(10, Waveform.m_arVoltWaveform, Waveform.m_arCurrWaveform, Waveform.m_arWaveformTime, xarray, yarray);


                // Two-dimensional arrays; only row 0 is read when dPlotMask is built.
                Array arX = ((MathWorks.MATLAB.NET.Arrays.MWNumericArray)result[4]).ToArray(MathWorks.MATLAB.NET.Arrays.MWArrayComponent.Real); //arX
                Array arY = ((MathWorks.MATLAB.NET.Arrays.MWNumericArray)result[5]).ToArray(MathWorks.MATLAB.NET.Arrays.MWArrayComponent.Real); //arY
                double MaskMaxX = ((MathWorks.MATLAB.NET.Arrays.MWNumericArray)result[6]).ToScalarDouble();
                double MaskMinX = ((MathWorks.MATLAB.NET.Arrays.MWNumericArray)result[7]).ToScalarDouble();
                double MaskMaxY = ((MathWorks.MATLAB.NET.Arrays.MWNumericArray)result[8]).ToScalarDouble();
                double MaskMinY = ((MathWorks.MATLAB.NET.Arrays.MWNumericArray)result[9]).ToScalarDouble();


                // The time array gives the X scale, offset and reference shared by every waveform
                // result this step adds.
                MathWorks.MATLAB.NET.Arrays.MWArray[] ref_x = pm.XYRef(3, "X", Waveform.m_arWaveformTime);
                double XScale = ((MathWorks.MATLAB.NET.Arrays.MWNumericArray)ref_x[0]).ToScalarDouble();
                double XOffset = ((MathWorks.MATLAB.NET.Arrays.MWNumericArray)ref_x[1]).ToScalarDouble();
                double XReference = ((MathWorks.MATLAB.NET.Arrays.MWNumericArray)ref_x[2]).ToScalarDouble();
                MathWorks.MATLAB.NET.Arrays.MWArray[] ref_y_voltage = pm.XYRef(3, "Y", Waveform.m_arVoltWaveform);
                ((MathWorks.MATLAB.NET.Arrays.MWNumericArray)ref_y_voltage[0]).ToScalarDouble();
                // Output 1 is the Y offset and output 2 the maximum, and the scale is computed
                // from them on the next line.
                double voltage_YOffSet = ((MathWorks.MATLAB.NET.Arrays.MWNumericArray)ref_y_voltage[1]).ToScalarDouble();
                double voltage_ymax = ((MathWorks.MATLAB.NET.Arrays.MWNumericArray)ref_y_voltage[2]).ToScalarDouble();
                // The middle of the span from offset (the minimum) to max.
                double voltage_YScale = (voltage_ymax + voltage_YOffSet) / 2;
                MathWorks.MATLAB.NET.Arrays.MWArray[] ref_y_current = pm.XYRef(3, "Y", Waveform.m_arCurrWaveform);
                ((MathWorks.MATLAB.NET.Arrays.MWNumericArray)ref_y_current[0]).ToScalarDouble();
                double current_YOffSet = ((MathWorks.MATLAB.NET.Arrays.MWNumericArray)ref_y_current[1]).ToScalarDouble();
                double current_ymax = ((MathWorks.MATLAB.NET.Arrays.MWNumericArray)ref_y_current[2]).ToScalarDouble();

                // Same midpoint rule as for voltage, e.g. offset 0 and max 4 give 2.
                double current_YScale = (current_ymax + current_YOffSet) / 2;
                // Voltage and current share the time-axis values, so both plots line up against
                // the same X scale.
                ReportAPI.AddWaveformResult("Voltage", Waveform.m_strVoltChan, Waveform.m_arVoltWaveform, XOffset, XReference, 0, XScale, voltage_YOffSet, voltage_ymax, voltage_YScale, 0, "V", 10000);
                ReportAPI.AddWaveformResult("Current", Waveform.m_strCurrentChan, Waveform.m_arCurrWaveform, XOffset, XReference, 0, XScale, current_YOffSet, current_ymax, current_YScale, 0, "A", 10000);
                // Output 0 of the SOA call is reported as the primary attribute in "Points".
                double totalPoint = ((MathWorks.MATLAB.NET.Arrays.MWNumericArray)result[0]).ToScalarDouble();
                ReportAPI.AddAttributeResult("Total violations", AttributeResult.AttributeResultTable.Primary, totalPoint, "Points");

                // The error logs come back as column arrays, so each one is read with the index
                // pair (i, 0).
                Array errorLogX = ((MathWorks.MATLAB.NET.Arrays.MWNumericArray)result[1]).ToArray(MathWorks.MATLAB.NET.Arrays.MWArrayComponent.Real); //ErrorLogX
                Array errorLogY = ((MathWorks.MATLAB.NET.Arrays.MWNumericArray)result[2]).ToArray(MathWorks.MATLAB.NET.Arrays.MWArrayComponent.Real); //ErrorLogY
                Array errorLogPercentage = ((MathWorks.MATLAB.NET.Arrays.MWNumericArray)result[3]).ToArray(MathWorks.MATLAB.NET.Arrays.MWArrayComponent.Real); //ErrorLogPercentage

                // Step keeps the plot near 50000 pairs, e.g. 120000 samples gives step 3 and 40000
                // pairs.
                double div_result = (Waveform.m_arCurrWaveform.Length) / (50000.0);
                // Ceiling keeps the step at 1 or more for any non-empty waveform, so short
                // captures keep every sample.
                double dRoundDiv_result = Math.Ceiling(div_result);
                // The pair count is ceil(length/step), so the last index (pairs-1)*step is always
                // below length, e.g. 100001 samples, step 3, 33334 pairs, last index 99999.
                double[] arMask = new double[(int)Math.Ceiling(Waveform.m_arCurrWaveform.Length / dRoundDiv_result) * 2];
                for (int i = 0; i < arMask.Length; i = i + 2)
                {
                    // The voltage array is read at the same indices as current, so it must be at
                    // least as long as the current waveform.
                    double dVolt = (double)Waveform.m_arVoltWaveform.GetValue((i / 2) * (int)dRoundDiv_result);
                    double dCurr = (double)Waveform.m_arCurrWaveform.GetValue((i / 2) * (int)dRoundDiv_result);
                    // Pairs where voltage or current is not positive stay 0,0 in the plot array.
                    if (dVolt > 0 && dCurr > 0)
                    {
                        arMask.SetValue(dVolt, i);
                        arMask.SetValue(dCurr, i + 1);
                    }
                }


                // Flattens the percentage column into the one-dimensional array that the mask
                // report overload takes.
                double[] arPercentage = new double[errorLogPercentage.Length];
                for (int i = 0; i < errorLogPercentage.Length; i++)
                {
                    arPercentage.SetValue(errorLogPercentage.GetValue(i, 0), i);
                }

                double[] dErrorX = new double[errorLogX.Length];
                double[] dErrorY = new double[errorLogY.Length];
                // Both logs are indexed up to errorLogX.Length, so errorLogY must hold at least as
                // many rows.
                for (int i = 0; i < errorLogX.Length; i++)
                {
                    dErrorX.SetValue(errorLogX.GetValue(i, 0), i);
                    dErrorY.SetValue(errorLogY.GetValue(i, 0), i);

                }

                // Sized from the loaded mask; arX and arY need at least that many columns.
                double[] dPlotMask = new double[xarray.Length * 2];
                for (int i = 0; i < dPlotMask.Length; i = i + 2)
                {
                    // Interleaves X,Y pairs taken from row 0 of the mask returned by the SOA call,
                    // not from the mask file points.
                    dPlotMask.SetValue(arX.GetValue(0, i / 2), i);
                    dPlotMask.SetValue(arY.GetValue(0, i / 2), i + 1);
                }

                //if Mask violated, add mask result
                if (Convert.ToDouble(errorLogPercentage.GetValue(0, 0)) != 0)
                {
                    // This overload also takes the per-violation percentages.
                    ReportAPI.AddMaskResult("I-V", arMask, arPercentage, dPlotMask, MaskMinX, MaskMaxX, MaskMinY, MaskMaxY, "V", "A", strUnitOfMask);
                    // Voltage violation plots dErrorY, current plots dErrorX, matching the Y and X
                    // logs.
                    ReportAPI.AddWaveformResult("Voltage Violation", "Violation", dErrorY, XOffset, XReference, 0, XScale, voltage_YOffSet, voltage_ymax, voltage_YScale, 0, "V", 10000, new string[] { "Voltage" });
                    // Both violation plots reuse the time-axis values and the matching signal's Y
                    // scaling, so they overlay their source waveforms.
                    ReportAPI.AddWaveformResult("Current Violation", "Violation", dErrorX, XOffset, XReference, 0, XScale, current_YOffSet, current_ymax, current_YScale, 0, "A", 10000, new string[] { "Current" });

                }
                else
                {
                    // With no violation, the mask result is added without percentages and no
                    // violation waveforms are added.
                    ReportAPI.AddMaskResult("I-V", arMask, dPlotMask, MaskMinX, MaskMaxX, MaskMinY, MaskMaxY, "V", "A", strUnitOfMask);
                }
             



            }
            catch (STFException ex)
            {
                // The user is told of the error and it is then rethrown wrapped, so the calling
                // framework still sees the failure.
                UserMsg.Tell("Error performing SOA.cs", UserMsg.EMsgType.Error);
                throw new STFException("Error performing SOA customstep", ex);
            }

            // Reached after any run that throws no exception, whether or not the mask was
            // violated.
            return true;
        }
    }
}
