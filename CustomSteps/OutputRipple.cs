/*
 * Measures ripple on the captured output voltage. The step reads the static arrays of Waveform and
 * checks the two filter cut-offs against each other and against the sample rate. It then passes
 * the samples to PowerMeas Ripple, whose scalar outputs become attribute rows. Three plots follow:
 * the raw output, the filtered trace thinned by downsampleWaveform, and an FFT spectrum thinned in
 * place, each scaled by separate XYRef calls. A failed check warns the user, calls CancelTests and
 * still returns true.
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
    /// STF Step that measures the filtered ripple of the captured output voltage waveform.
    /// </summary>
    public class OutputRipple : Step
    {
        /// <summary>
        /// Filter frequency
        /// </summary>
        public string LowPassFilter = "";
        /// <summary>
        /// Filter frequency
        /// </summary>
        public string HighPassFilter = "";
        
        /// <summary>
        /// One PowerMeas instance per step serves the Ripple call and every XYRef scale call below.
        /// </summary>
        PowerMeas pm = new PowerMeas();
        /// <summary>
        /// This is the main function of the Step.
        /// </summary>
        /// <returns>Return true for pass otherwise false.</returns>
        public override bool PerformStep()
        {
            try
            {
                double lp_Expr = this.DataAPI.EvaluateExpression(LowPassFilter);
                double hp_Expr = this.DataAPI.EvaluateExpression(HighPassFilter);
                // The output samples come from a static field, so they must be filled before this
                // step runs; a null array stops the step before the time array is touched.
                if (Waveform.m_arOutVoltWaveform == null)
                {
                    UserMsg.Tell("No output voltage signal to analyse.", "Incorrect Signal Detected", UserMsg.EMsgType.Warning);
                    base.CancelTests();
                    return true;
                }
                double endpoint;
                // The sample rate comes from the first interval only, so the time array needs at
                // least two entries: points 1 µs apart give 1,000,000 Hz.
                endpoint = 1 / (Waveform.m_arWaveformTime[1] - Waveform.m_arWaveformTime[0]);
                // Equal cut-offs pass; only a low-pass below the high-pass is refused.
                if (lp_Expr < hp_Expr) 
                {
                    UserMsg.Tell("Cut-off frequency for the high pass filter cannot be higher than cut-off frequency for the low pass filter. Please enter a lower cut-off frequency for the high pass filter or a higher cut-off frequency for the low pass filter.", "Incorrect cut-off frequency settings.", UserMsg.EMsgType.Warning);
                    base.CancelTests();
                    return true;
                }
                // Half the sample rate bounds the low-pass: at 1 µs spacing the limit is 500,000
                // Hz, and a low-pass at or above it is refused. The high-pass is already no higher
                // than the low-pass here, so it needs no separate test.
                if ((endpoint / 2) <= lp_Expr)
                {
                    UserMsg.Tell("Sampling interval of waveform is too low. Cut off frequency for filter should be < "+  (endpoint/2).ToString() +"Hz. Try selecting a lower cut-off frequency for the low/high pass filter.", "Insufficient Sampling Rate", UserMsg.EMsgType.Warning);
                    base.CancelTests();
                    return true;
                }
                Waveform wfm = new Waveform();
                // The first argument is the number of outputs requested, matching indices 0 to 8
                // read below: 0 peak-to-peak, 1 filtered samples, 2 FFT magnitudes, 3 FFT
                // frequencies, 4 and 5 maximum and minimum, 6 and 7 their positions, 8 the
                // reported frequency.
                MathWorks.MATLAB.NET.Arrays.MWArray[] results = pm.Ripple(9, Waveform.m_arOutVoltWaveform,
                                    Waveform.m_arWaveformTime,
                                    lp_Expr,
                                    hp_Expr);

                double pk_pk = (results[0] as MathWorks.MATLAB.NET.Arrays.MWNumericArray).ToScalarDouble();
                base.ReportAPI.AddAttributeResult("Peak-to-peak Ripple", AttributeResult.AttributeResultTable.Primary, pk_pk, "V");
                double vmax = (results[4] as MathWorks.MATLAB.NET.Arrays.MWNumericArray).ToScalarDouble();
                double vmax_x = (results[6] as MathWorks.MATLAB.NET.Arrays.MWNumericArray).ToScalarDouble();
                // The position of the extreme is passed as both start and end value of the row,
                // tied to the VOut waveform.
                base.ReportAPI.AddAttributeResult("VMax", AttributeResult.AttributeResultTable.Primary, vmax, "V", vmax_x.ToString(),vmax_x.ToString(), "VOut");
                double vmin = (results[5] as MathWorks.MATLAB.NET.Arrays.MWNumericArray).ToScalarDouble();
                double vmin_x = (results[7] as MathWorks.MATLAB.NET.Arrays.MWNumericArray).ToScalarDouble();
                base.ReportAPI.AddAttributeResult("VMin", AttributeResult.AttributeResultTable.Primary, vmin, "V", vmin_x.ToString(), vmin_x.ToString(), "VOut");
                double fft_result = (results[8] as MathWorks.MATLAB.NET.Arrays.MWNumericArray).ToScalarDouble();
                base.ReportAPI.AddAttributeResult("Frequency", AttributeResult.AttributeResultTable.Primary, fft_result, "Hz");

                Array fftMagnitude = (results[2] as MathWorks.MATLAB.NET.Arrays.MWNumericArray).ToArray(MathWorks.MATLAB.NET.Arrays.MWArrayComponent.Real);
                Array fftFrequency = (results[3] as MathWorks.MATLAB.NET.Arrays.MWNumericArray).ToArray(MathWorks.MATLAB.NET.Arrays.MWArrayComponent.Real);
                // The stride is the bin count over 50000, rounded up, which keeps at most 50000
                // bins: 120000 bins give 2.4, so stride 3 and 40000 kept bins.
                double length = fftMagnitude.Length / 50000.00;
                double rounding_up = Math.Ceiling(length);
                // Two slots per kept bin, since frequency and magnitude are interleaved; 40000
                // bins give 80000 slots.
                double[] downsample_buffer = new double[(int)Math.Ceiling(fftMagnitude.Length / rounding_up) * 2];
                for (int i = 0; i < downsample_buffer.Length; i = i + 2)
                {
                    // Slot i takes bin (i/2)·stride from the column vector: with stride 3, slots 0
                    // and 1 come from bin 0, and slots 2 and 3 from bin 3. Rounding the count up
                    // keeps the last bin read below the array length.
                    downsample_buffer.SetValue(fftFrequency.GetValue(((i / 2) * (int)rounding_up), 0), i);
                    downsample_buffer.SetValue(fftMagnitude.GetValue(((i / 2) * (int)rounding_up), 0), i + 1);
                }
                //Create math waveforms
                Array raw_Waveform = (results[1] as MathWorks.MATLAB.NET.Arrays.MWNumericArray).ToArray(MathWorks.MATLAB.NET.Arrays.MWArrayComponent.Real);
                double[] clientBuffer_Math = wfm.downsampleWaveform(raw_Waveform);

                // For X, XYRef yields increment, origin and reference; for Y it yields increment,
                // minimum and maximum, and the origin is their midpoint.
                MathWorks.MATLAB.NET.Arrays.MWArray[] xScale = pm.XYRef(3, "X", Waveform.m_arWaveformTime);
                double xIncr = (xScale[0] as MathWorks.MATLAB.NET.Arrays.MWNumericArray).ToScalarDouble();
                double xOrg = (xScale[1] as MathWorks.MATLAB.NET.Arrays.MWNumericArray).ToScalarDouble();
                double xRef = (xScale[2] as MathWorks.MATLAB.NET.Arrays.MWNumericArray).ToScalarDouble();
                MathWorks.MATLAB.NET.Arrays.MWArray[] yScale = pm.XYRef(3, "Y", Waveform.m_arOutVoltWaveform);
                double yIncr = (yScale[0] as MathWorks.MATLAB.NET.Arrays.MWNumericArray).ToScalarDouble();
                double yMin = (yScale[1] as MathWorks.MATLAB.NET.Arrays.MWNumericArray).ToScalarDouble();
                double yMax = (yScale[2] as MathWorks.MATLAB.NET.Arrays.MWNumericArray).ToScalarDouble();
                double yOrg = (yMax + yMin) / 2;
                MathWorks.MATLAB.NET.Arrays.MWArray[] yScale_M = pm.XYRef(3, "Y", clientBuffer_Math);
                double yIncr_M = (yScale_M[0] as MathWorks.MATLAB.NET.Arrays.MWNumericArray).ToScalarDouble();
                double yMin_M = (yScale_M[1] as MathWorks.MATLAB.NET.Arrays.MWNumericArray).ToScalarDouble();
                double yMax_M = (yScale_M[2] as MathWorks.MATLAB.NET.Arrays.MWNumericArray).ToScalarDouble();
                double yOrg_M = (yMax_M + yMin_M) / 2;

                // The FFT axes are scaled from the full spectrum arrays, not the thinned buffer.
                MathWorks.MATLAB.NET.Arrays.MWArray[] xScale_FFT = pm.XYRef(3, "X", fftFrequency);
                double xIncr_FFT = (xScale_FFT[0] as MathWorks.MATLAB.NET.Arrays.MWNumericArray).ToScalarDouble();
                double xOrg_FFT = (xScale_FFT[1] as MathWorks.MATLAB.NET.Arrays.MWNumericArray).ToScalarDouble();
                double xRef_FFT = (xScale_FFT[2] as MathWorks.MATLAB.NET.Arrays.MWNumericArray).ToScalarDouble();
                MathWorks.MATLAB.NET.Arrays.MWArray[] yScale_FFT = pm.XYRef(3, "Y", fftMagnitude);
                double yIncr_FFT = (yScale_FFT[0] as MathWorks.MATLAB.NET.Arrays.MWNumericArray).ToScalarDouble();
                double yMin_FFT = (yScale_FFT[1] as MathWorks.MATLAB.NET.Arrays.MWNumericArray).ToScalarDouble();
                double yMax_FFT = (yScale_FFT[2] as MathWorks.MATLAB.NET.Arrays.MWNumericArray).ToScalarDouble();
                double yOrg_FFT = (yMax_FFT + yMin_FFT) / 2;

                base.ReportAPI.AddWaveformResult("VOut", Waveform.m_strOutputVoltChan, Waveform.m_arOutVoltWaveform, xOrg, xRef, 0, xIncr, yMin, yMax, yOrg, 0, "V", 10000);
                // The filtered trace reuses the raw time axis but has its own Y range.
                base.ReportAPI.AddWaveformResult("VOut Filtered", "Math", clientBuffer_Math, xOrg, xRef, 0, xIncr, yMin_M, yMax_M, yOrg_M, 0, "V", 10000);
                // This overload gets the interleaved buffer without the X increment and trailing
                // 10000 passed to the other two plots.
                base.ReportAPI.AddWaveformResult("FFT (VRMS)", "Math", downsample_buffer, xOrg_FFT, xRef_FFT, 0, yMin_FFT, yMax_FFT, yOrg_FFT, "Hz", "V");
                
                return true;
            }
            catch (STFException e)
            {
                // Only STFException is caught, shown and rethrown wrapped with the step name;
                // other exceptions pass through unchanged.
                UserMsg.Tell("Error performing " + "OutputRipple.cs", UserMsg.EMsgType.Error);
                throw new STFException("Error performing " + "OutputRipple customstep", e);
            }
        }        
    }
}
