/*
 * Measures turn-off time between the captured input and output voltage waveforms and reports it
 * with both traces. PerformStep first checks that both shared static arrays on Waveform are
 * present. It then passes them with the time array to PowerMeas.TurnOff, adds the result or N/A,
 * and adds both traces with axis ranges from XYRef.
 */
using System;
using Keysight.STF.Type;
using static Keysight.STF.Type.AttributeResult;
using Keysight.STF.Utilities;
using MathWorks.MATLAB.NET.Arrays;
using Keysight.PowerMeas;

namespace CustomSteps
{
    public class TurnOffTime : Step
    {
        private PowerMeas pm = new PowerMeas();

        public override bool PerformStep()
        {
            // A missing input or output array shows an error and cancels the remaining tests, and
            // the step still returns true. The time array is not checked.
            if (Waveform.m_arVoltWaveform == null)
            {
                UserMsg.Tell("No input voltage signal to analyse.", "Incorrect Signal Detected", UserMsg.EMsgType.Error);
                CancelTests();
                return true;
            }
            if (Waveform.m_arOutVoltWaveform == null)
            {
                UserMsg.Tell("No output voltage signal to analyse.", "Incorrect Signal Detected", UserMsg.EMsgType.Error);
                CancelTests();
                return true;
            }

            // Three outputs are requested: the time and two marker values. The markers are
            // attached as text to the result row, together with the names of the two traces
            // reported below.
            MWArray[] TotalOutput = pm.TurnOff(3, (MWNumericArray)Waveform.m_arVoltWaveform, (MWNumericArray)Waveform.m_arOutVoltWaveform, (MWNumericArray)Waveform.m_arWaveformTime);
            Double TurnOffTime = ((MWNumericArray)TotalOutput[0]).ToScalarDouble();
            Double TurnOffMarker1 = ((MWNumericArray)TotalOutput[1]).ToScalarDouble();
            Double TurnOffMarker2 = ((MWNumericArray)TotalOutput[2]).ToScalarDouble();
                
            // A value of 9999 from the analysis is reported as N/A, with no markers.
            if (TurnOffTime != 9999)
            {
                ReportAPI.AddAttributeResult("Turn Off Time", AttributeResultTable.Primary,
                    TurnOffTime, "s", TurnOffMarker1.ToString(), TurnOffMarker2.ToString(), new string[] { "VIn_TurnOff", "VOut_TurnOff" });
            }
            else
            {
                ReportAPI.AddAttributeResult("Turn Off Time", AttributeResultTable.Primary, "N/A");
            }

            // Both traces share this time range, and each gets its own vertical range from XYRef
            // on its own array.
            MWArray[] XRange = pm.XYRef(3, "X", (MWNumericArray)Waveform.m_arWaveformTime);
            double XStep = ((MWNumericArray)XRange[0]).ToScalarDouble();
            double XStart = ((MWNumericArray)XRange[1]).ToScalarDouble();
            double XStop = ((MWNumericArray)XRange[2]).ToScalarDouble();
            MWArray[] InYRange = pm.XYRef(3, "Y", (MWNumericArray)Waveform.m_arVoltWaveform);
            double InYInter = ((MWNumericArray)InYRange[0]).ToScalarDouble();
            double InYMin = ((MWNumericArray)InYRange[1]).ToScalarDouble();
            double InYMax = ((MWNumericArray)InYRange[2]).ToScalarDouble();
            // Offset is the middle of the span, e.g. a 2 to 12 V input gives 7 V.
            double OffsetVIn = (InYMax + InYMin) / 2;
            MWArray[] OutYRange = pm.XYRef(3, "Y", (MWNumericArray)Waveform.m_arOutVoltWaveform);
            double YInter = ((MWNumericArray)OutYRange[0]).ToScalarDouble();
            double YMin = ((MWNumericArray)OutYRange[1]).ToScalarDouble();
            double YMax = ((MWNumericArray)OutYRange[2]).ToScalarDouble();
            // Same centring as the input, applied to the output range.
            double OffsetVOut = (YMax + YMin) / 2;

            // The trace names here must match the names given to the Turn Off Time row.
            ReportAPI.AddWaveformResult("VIn_TurnOff", Waveform.m_strVoltChan, Waveform.m_arVoltWaveform, XStart, XStop, 0, XStep,
                InYMin, InYMax, OffsetVIn, 0, "V", 10000);

            ReportAPI.AddWaveformResult("VOut_TurnOff", Waveform.m_strOutputVoltChan, Waveform.m_arOutVoltWaveform, XStart,
                XStop, 0, XStep, YMin, YMax, OffsetVOut, 0, "V", 10000);

            return true;
        }
    }
}
