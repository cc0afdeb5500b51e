/*
 * Computes power-quality figures for input voltage and current directly from the static Waveform
 * arrays, without downsampling. After checking that both signals exist, PerformStep makes one
 * pm.PowerQuality call and reports eight values to the Primary table. It stores the rounded power
 * factor and the real power through DataAPI.SetVar, then plots both waveforms using X and Y ranges
 * from pm.XYRef.
 */
using System;
using Keysight.STF.Type;
using Keysight.STF.Utilities;
using static Keysight.STF.Type.AttributeResult;
using Keysight.PowerMeas;

namespace CustomSteps
{
    public class PowerQuality : Step
    {
        PowerMeas pm = new PowerMeas();

        public override bool PerformStep()
        {
            try
            {
                // A missing voltage or current shows a warning, cancels the tests and returns
                // true, with nothing reported or stored.
                if (Waveform.m_arVoltWaveform == null)
                {
                    UserMsg.Tell("No input voltage signal to analyse.", "Incorrect Signal Detected", UserMsg.EMsgType.Warning);
                    CancelTests(); return true;
                }
                if (Waveform.m_arCurrWaveform == null)
                {
                    UserMsg.Tell("No input current signal to analyse.", "Incorrect Signal Detected", UserMsg.EMsgType.Warning);
                    CancelTests(); return true;
                }

                // 8 is the number of outputs requested. The order differs from OverallLoss: index
                // 4 is the power factor and index 5 the reactive power.
                var outputs = pm.PowerQuality(8, Waveform.m_arVoltWaveform, Waveform.m_arCurrWaveform, Waveform.m_arWaveformTime);

                double dVRMS = (outputs[0] as MathWorks.MATLAB.NET.Arrays.MWNumericArray).ToScalarDouble();
                double dIRMS = (outputs[1] as MathWorks.MATLAB.NET.Arrays.MWNumericArray).ToScalarDouble();
                double dRPow = (outputs[2] as MathWorks.MATLAB.NET.Arrays.MWNumericArray).ToScalarDouble();
                double dAPow = (outputs[3] as MathWorks.MATLAB.NET.Arrays.MWNumericArray).ToScalarDouble();
                double dPF = (outputs[4] as MathWorks.MATLAB.NET.Arrays.MWNumericArray).ToScalarDouble();
                double dQPow = (outputs[5] as MathWorks.MATLAB.NET.Arrays.MWNumericArray).ToScalarDouble();
                double dVCrest = (outputs[6] as MathWorks.MATLAB.NET.Arrays.MWNumericArray).ToScalarDouble();
                double dICrest = (outputs[7] as MathWorks.MATLAB.NET.Arrays.MWNumericArray).ToScalarDouble();

                /* Customer Addition Start */
                dPF = Math.Round(dPF, 3);
                // The power factor and both crest factors are rounded to three decimals and
                // reported as culture-formatted strings without units; the RMS and power values
                // keep full precision.
                dVCrest = Math.Round(dVCrest, 3);
                dICrest = Math.Round(dICrest, 3);

                ReportAPI.AddAttributeResult("VRMS", AttributeResultTable.Primary, dVRMS, "V");
                ReportAPI.AddAttributeResult("IRMS", AttributeResultTable.Primary, dIRMS, "A");
                ReportAPI.AddAttributeResult("Real Power", AttributeResultTable.Primary, dRPow, "W");
                ReportAPI.AddAttributeResult("Apparent Power", AttributeResultTable.Primary, dAPow, "VA");
                ReportAPI.AddAttributeResult("Reactive Power", AttributeResultTable.Primary, dQPow, "VAR");
                ReportAPI.AddAttributeResult("Power Factor", AttributeResultTable.Primary, Convert.ToString(dPF));
                ReportAPI.AddAttributeResult("V Crest Factor", AttributeResultTable.Primary, Convert.ToString(dVCrest));
                ReportAPI.AddAttributeResult("I Crest Factor", AttributeResultTable.Primary, Convert.ToString(dICrest));

                // The value stored under PowerFactor is the rounded one, so 0.98765 is stored as
                // 0.988, while TruePower holds the unrounded real power.
                DataAPI.SetVar("PowerFactor", dPF);
                DataAPI.SetVar("TruePower", dRPow);

                // Same index layout as in OverallLoss: "X" gives the start at 0, the point count
                // at 1 and the step at 2, and "Y" gives the minimum at 1 and the maximum at 2.
                // Here the time axis is the full-resolution array.
                var outputRefX = pm.XYRef(3, "X", Waveform.m_arWaveformTime);
                double dxminRef = (outputRefX[0] as MathWorks.MATLAB.NET.Arrays.MWNumericArray).ToScalarDouble();
                double dxstepRef = (outputRefX[2] as MathWorks.MATLAB.NET.Arrays.MWNumericArray).ToScalarDouble();
                double dxpointsRef = (outputRefX[1] as MathWorks.MATLAB.NET.Arrays.MWNumericArray).ToScalarDouble();

                var outputRefVY = pm.XYRef(3, "Y", Waveform.m_arVoltWaveform);
                double dyminRefVolt = (outputRefVY[1] as MathWorks.MATLAB.NET.Arrays.MWNumericArray).ToScalarDouble();
                double dymaxRefVolt = (outputRefVY[2] as MathWorks.MATLAB.NET.Arrays.MWNumericArray).ToScalarDouble();
                double dyrefRefVolt = (outputRefVY[0] as MathWorks.MATLAB.NET.Arrays.MWNumericArray).ToScalarDouble();
                // The middle of the span, e.g. min -10 V and max 30 V give 10 V.
                double dyscaleRefVolt = (dymaxRefVolt + dyminRefVolt) / 2;

                var outputRefIY = pm.XYRef(3, "Y", Waveform.m_arCurrWaveform);
                double dyminRefCurr = (outputRefIY[1] as MathWorks.MATLAB.NET.Arrays.MWNumericArray).ToScalarDouble();
                double dymaxRefCurr = (outputRefIY[2] as MathWorks.MATLAB.NET.Arrays.MWNumericArray).ToScalarDouble();
                double dyrefRefCurr = (outputRefIY[0] as MathWorks.MATLAB.NET.Arrays.MWNumericArray).ToScalarDouble();
                double dyscaleRefCurr = (dymaxRefCurr + dyminRefCurr) / 2;

                // Both plots share one X reference and pass the full-resolution arrays with the
                // same trailing 10000.
                ReportAPI.AddWaveformResult("Voltage", Waveform.m_strVoltChan, Waveform.m_arVoltWaveform, dxpointsRef, dxstepRef, 0.0, dxminRef, dyminRefVolt, dymaxRefVolt, dyscaleRefVolt, 0, "V", 10000);
                ReportAPI.AddWaveformResult("Current", Waveform.m_strCurrentChan, Waveform.m_arCurrWaveform, dxpointsRef, dxstepRef, 0.0, dxminRef, dyminRefCurr, dymaxRefCurr, dyscaleRefCurr, 0, "A", 10000);
                /* Customer Addition End */

                return true;
            }
            catch (STFException Ex)
            {
                // Only STFException is wrapped and rethrown after the message; any other exception
                // passes through unchanged.
                UserMsg.Tell("Error performing PowerQuality.cs", UserMsg.EMsgType.Error);
                throw new STFException("Error performing PowerQuality customstep", Ex);
            }
        }

    }
}
