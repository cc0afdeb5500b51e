/*
 * Measures the load-transient response of the captured output voltage and current waveforms and
 * adds the results to the report. PerformStep turns the three text settings into numbers and
 * passes them, with the shared static arrays on Waveform, to PowerMeas.TransientResponse. It
 * reports overshoot and undershoot rows per event, then the load-change frequency, then the raw
 * and filtered traces. The Waveform arrays must be filled before this step runs.
 */
using System;
using Keysight.STF.Type;
using static Keysight.STF.Type.AttributeResult;
using Keysight.STF.Utilities;
using MathWorks.MATLAB.NET.Arrays;
using Keysight.PowerMeas;

namespace CustomSteps
{
    public class TransientResponse : Step
    {
        /// <summary>
        /// Expression text. Each run, this field, DCVoltage and LowPassFilter are turned into
        /// numbers by DataAPI.EvaluateExpression.
        /// </summary>
        public string Settle = "";
        public string DCVoltage = "";
        public string LowPassFilter = "";

        /// <summary>
        /// One PowerMeas instance per step object, reused by every call in PerformStep.
        /// </summary>
        private PowerMeas pm = new PowerMeas();
        public override bool PerformStep()
        {
            try
            {
                Waveform TransData = new Waveform();
                Double EvalLowPassFilter = DataAPI.EvaluateExpression(LowPassFilter);
                Double SettleTime = DataAPI.EvaluateExpression(Settle);
                Double DCLevel = DataAPI.EvaluateExpression(DCVoltage);
                // The first argument is the number of outputs requested from the compiled MATLAB
                // function. Ten outputs give indices 0 to 9: 0 to 7 are per-event arrays, 8 is
                // reported as the filtered trace and 9 is read as a scalar.
                MWArray[] TransientResults = pm.TransientResponse(10, (MWNumericArray)Waveform.m_arOutVoltWaveform, (MWNumericArray)Waveform.m_arCurrWaveform, (MWNumericArray)Waveform.m_arWaveformTime, SettleTime, DCLevel, EvalLowPassFilter);
                // Each result is read with GetValue(0, i), so row vectors are expected. Entry i of
                // the peak, both marker and recovery arrays describe the same event.
                System.Array OSValues = ((MWNumericArray)TransientResults[0]).ToArray(MWArrayComponent.Real);
                System.Array OSTime1s = ((MWNumericArray)TransientResults[1]).ToArray(MWArrayComponent.Real);
                System.Array OSTimes = ((MWNumericArray)TransientResults[2]).ToArray(MWArrayComponent.Real);
                System.Array OSRecovery = ((MWNumericArray)TransientResults[3]).ToArray(MWArrayComponent.Real);
                System.Array USValues = ((MWNumericArray)TransientResults[4]).ToArray(MWArrayComponent.Real);
                System.Array USTime1s = ((MWNumericArray)TransientResults[5]).ToArray(MWArrayComponent.Real);
                System.Array USTimes = ((MWNumericArray)TransientResults[6]).ToArray(MWArrayComponent.Real);
                System.Array USRecovery = ((MWNumericArray)TransientResults[7]).ToArray(MWArrayComponent.Real);
                Double LoadChangeTime = ((MWNumericArray)TransientResults[9]).ToScalarDouble();

                // A first entry of 9999 leads to single N/A rows instead of numbered ones. Only
                // the first entry is checked.
                if (Convert.ToDouble(OSValues.GetValue(0, 0)) != 9999)
                {
                    // With three overshoot events, the report gains rows #1 to #3 for peak and for
                    // recovery time. Each row carries its two marker values and links to the VOut
                    // and VOut Filtered traces added at the end.
                    for(int i = 0; i < OSValues.Length; i++)
                    {
                        ReportAPI.AddAttributeResult("Overshoot Peak, #" + (i+1).ToString(), AttributeResultTable.Primary, Convert.ToDouble(OSValues.GetValue(0, i)), "V", Convert.ToString(OSTime1s.GetValue(0, i)), Convert.ToString(OSTimes.GetValue(0, i)), new string[] { "VOut", "VOut Filtered"});
                        ReportAPI.AddAttributeResult("Overshoot Recovery Time, #" + (i+1).ToString(), AttributeResultTable.Primary, Convert.ToDouble(OSRecovery.GetValue(0, i)), "s", Convert.ToString(OSTime1s.GetValue(0, i)), Convert.ToString(OSTimes.GetValue(0, i)), new string[] { "VOut", "VOut Filtered" });
                    }
                }
                else
                {
                    ReportAPI.AddAttributeResult("Overshoot Peak", AttributeResultTable.Primary, "N/A");
                    ReportAPI.AddAttributeResult("Overshoot Recovery Time", AttributeResultTable.Primary, "N/A");
                }

                // Undershoots follow the same 9999 rule and numbering as overshoots.
                if (Convert.ToDouble(USValues.GetValue(0, 0)) != 9999)
                {
                    for (int j = 0; j < USValues.Length; j++)
                    {
                        ReportAPI.AddAttributeResult("Undershoot Peak, #" + (j + 1).ToString(), AttributeResultTable.Primary, Convert.ToDouble(USValues.GetValue(0, j)), "V", Convert.ToString(USTime1s.GetValue(0, j)), Convert.ToString(USTimes.GetValue(0, j)), new string[] { "VOut", "VOut Filtered" });
                        ReportAPI.AddAttributeResult("Undershoot Recovery Time, #" + (j + 1).ToString(), AttributeResultTable.Primary, Convert.ToDouble(USRecovery.GetValue(0, j)), "s", Convert.ToString(USTime1s.GetValue(0, j)), Convert.ToString(USTimes.GetValue(0, j)), new string[] { "VOut", "VOut Filtered" });
                    }
                }
                else
                {
                    ReportAPI.AddAttributeResult("Undershoot Peak", AttributeResultTable.Primary, "N/A");
                    ReportAPI.AddAttributeResult("Undershoot Recovery Time", AttributeResultTable.Primary, "N/A");
                }

                // Five outputs are requested from the current waveform, and only index 3 is used
                // as the frequency. A value of 9999 again gives N/A.
                MWArray[] FreqResults = pm.Frequency(5, (MWNumericArray)Waveform.m_arCurrWaveform, (MWNumericArray)Waveform.m_arWaveformTime, 20.0, "RISING", 5.0, "False");
                Double FoundFreq = ((MWNumericArray)FreqResults[3]).ToScalarDouble();

                if (FoundFreq != 9999)
                {
                    ReportAPI.AddAttributeResult("Frequency of load change", AttributeResultTable.Primary, FoundFreq, "Hz");
                }
                else
                {
                    ReportAPI.AddAttributeResult("Frequency of load change", AttributeResultTable.Primary, "N/A");
                }

                System.Array NewMathWaveform = ((MWNumericArray)TransientResults[8]).ToArray(MWArrayComponent.Real);

                // The downsampled array, not the full one, is used both for the range lookup and
                // for the reported trace.
                double[] NewMathWave = TransData.downsampleWaveform(NewMathWaveform);

                // XYRef with X returns step, start and stop of the time axis, and all three traces
                // share them.
                MWArray[] XRange = pm.XYRef(3, "X", (MWNumericArray)Waveform.m_arWaveformTime);
                double XStep = ((MWNumericArray)XRange[0]).ToScalarDouble();
                double XStart = ((MWNumericArray)XRange[1]).ToScalarDouble();
                double XStop = ((MWNumericArray)XRange[2]).ToScalarDouble();
                MWArray[] VoutYRange = pm.XYRef(3, "Y", (MWNumericArray)Waveform.m_arOutVoltWaveform);
                double YInter = ((MWNumericArray)VoutYRange[0]).ToScalarDouble();
                double YMin = ((MWNumericArray)VoutYRange[1]).ToScalarDouble();
                double YMax = ((MWNumericArray)VoutYRange[2]).ToScalarDouble();
                // The offset centres the trace between its minimum and maximum, e.g. 11.8 to 12.4
                // V gives 12.1 V.
                double OffsetVout = (YMax + YMin) / 2;

                MWArray[] CurrYRange = pm.XYRef(3, "Y", (MWNumericArray)Waveform.m_arCurrWaveform);
                double YInter2 = ((MWNumericArray)CurrYRange[0]).ToScalarDouble();
                double YMin2 = ((MWNumericArray)CurrYRange[1]).ToScalarDouble();
                double YMax2 = ((MWNumericArray)CurrYRange[2]).ToScalarDouble();
                double OffsetCurr = (YMax2 + YMin2) / 2;

                // The downsampled double array is cast to MWNumericArray so XYRef takes it like
                // the captured arrays.
                MWArray[] FilterYRange = pm.XYRef(3, "Y", (MWNumericArray)NewMathWave);
                double YInter3 = ((MWNumericArray)FilterYRange[0]).ToScalarDouble();
                double YMin3 = ((MWNumericArray)FilterYRange[1]).ToScalarDouble();
                double YMax3 = ((MWNumericArray)FilterYRange[2]).ToScalarDouble();
                double OffsetFilter = (YMax3 + YMin3) / 2;

                // VOut and VOut Filtered are the names the attribute rows above link to, so
                // renaming one means changing both places.
                ReportAPI.AddWaveformResult("VOut", Waveform.m_strOutputVoltChan, Waveform.m_arOutVoltWaveform, XStart, XStop, 0, XStep, YMin, YMax, OffsetVout, 0, "V", 100000);
                ReportAPI.AddWaveformResult("Current", Waveform.m_strCurrentChan, Waveform.m_arCurrWaveform, XStart, XStop, 0, XStep, YMin2, YMax2, OffsetCurr, 0, "A", 10000);
                ReportAPI.AddWaveformResult("VOut Filtered", "Math", NewMathWave, XStart, XStop, 0, XStep, YMin3, YMax3, OffsetFilter, 0, "V", 100000);

                return true;
            }
            catch(STFException ex)
            {
                UserMsg.Tell("Error performing TransientResponse.cs", UserMsg.EMsgType.Error);

                throw new STFException("Error performing TransientResponse customstep", ex);
            }
        }
    }
}
