/*
 * Measures input and output power of a system from four captured waveforms held in static fields
 * on Waveform, and reports the results. PerformStep cancels the test run if any of the four
 * signals is missing. It then downsamples all four signals and the time axis to one size, chosen
 * from the sample rate. The input pair and then the output pair each go through pm.OverallLoss,
 * XYRef and PhaseMeasurement. Input results go to the Primary table and output results to the
 * Secondary table, six waveforms are plotted on one shared time axis, and efficiency is output
 * real power divided by input real power.
 */
using System;
using Keysight.STF.Type;
using Keysight.STF.Utilities;
using static Keysight.STF.Type.AttributeResult;
using Keysight.PowerMeas;

namespace CustomSteps
{
    /// <summary>
    /// A Step whose only state is pm, so every run recomputes everything from whatever the static
    /// Waveform arrays hold at that moment.
    /// </summary>
    public class OverallLoss : Step
    {
        /// <summary>
        /// One PowerMeas instance per step object, reused for every analysis call below; each call
        /// returns an array of outputs that are read by index and cast to MWNumericArray.
        /// </summary>
        PowerMeas pm = new PowerMeas();

        /// <summary>
        /// Returns true both after a full run and after cancelling for a missing signal. Only an
        /// STFException is caught, and it is rethrown wrapped after a message is shown.
        /// </summary>
        public override bool PerformStep()
        {
            try
            {

                /* Customer Edit Start */

                Waveform WaveManip = new Waveform();

                //Calculate Sampling Speed
                double timeDelta = Waveform.m_arWaveformTime[1] - Waveform.m_arWaveformTime[0];
                // Only the first two time stamps are used, so the time axis is taken to be evenly
                // spaced; e.g. stamps 0 and 1e-8 s give 1e8 samples per second.
                double sampleSpeed = 1 / timeDelta; //Solve for sampleSpeed

                // Each of the four checks below shows a warning, cancels the remaining tests and
                // returns true before anything is computed, so this step adds no partial results
                // to the report.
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
                if (Waveform.m_arLoadCurrWaveform == null)
                {
                    UserMsg.Tell("No load current signal to analyse.", "Incorrect Signal Detected", UserMsg.EMsgType.Warning);
                    CancelTests(); return true;
                }
                if (Waveform.m_arOutVoltWaveform == null)
                {
                    UserMsg.Tell("No input  dc output voltage signal to analyse.", "Incorrect Signal Detected", UserMsg.EMsgType.Warning);
                    CancelTests(); return true;
                }

                //Define Downsampling Size, only support 2,000,000 or 500,000
                int downsampleSize = 500000;
                // Slower captures get the larger size: 1e7 samples per second is below 2e7 and
                // gives 2,000,000, while 1e8 keeps 500,000, and exactly 2e7 also keeps 500,000.
                if (sampleSpeed < 2E7)
                {
                    downsampleSize = 2000000;
                }


                //Downsample Time-Domain Waveforms
                double[] m_arVoltWaveform = WaveManip.downsampleWaveform(Waveform.m_arVoltWaveform, downsampleSize); //Input/Voltage

                double[] m_arCurrWaveform = WaveManip.downsampleWaveform(Waveform.m_arCurrWaveform, downsampleSize);   //Input/Current

                double[] m_arOutVoltWaveform = WaveManip.downsampleWaveform(Waveform.m_arOutVoltWaveform, downsampleSize); //Output/Voltage

                double[] m_arLoadCurrWaveform = WaveManip.downsampleWaveform(Waveform.m_arLoadCurrWaveform, downsampleSize);   //Output/Current
                
                // The time axis goes through the same downsampling as the four signals, so every
                // later call can pair samples with it by index. These local arrays shadow the
                // static Waveform fields of the same names, which stay at full resolution.
                double[] m_arWaveformTime = WaveManip.downsampleWaveform(Waveform.m_arWaveformTime, downsampleSize);   //Time-Domain Voltage/Current Waveform Time


                //perform Power Loss Analysis, each voltage, current waveform is matched with the related downsampled array   
                var outputs = pm.OverallLoss(14, m_arVoltWaveform, m_arCurrWaveform, m_arWaveformTime);
                // The 14 passed to OverallLoss is the number of outputs requested: indices 0 to 11
                // are scalars read here, and 12 and 13 are whole arrays read after reporting. If
                // an output is not an MWNumericArray, `as` yields null and ToScalarDouble throws a
                // NullReferenceException, which the STFException catch does not handle.
                double dVRMS = (outputs[0] as MathWorks.MATLAB.NET.Arrays.MWNumericArray).ToScalarDouble();
                double dVMax = (outputs[1] as MathWorks.MATLAB.NET.Arrays.MWNumericArray).ToScalarDouble();
                double dVMin = (outputs[2] as MathWorks.MATLAB.NET.Arrays.MWNumericArray).ToScalarDouble();
                double dVpp = (outputs[3] as MathWorks.MATLAB.NET.Arrays.MWNumericArray).ToScalarDouble();
                double dIRMS = (outputs[4] as MathWorks.MATLAB.NET.Arrays.MWNumericArray).ToScalarDouble();
                double dIMax = (outputs[5] as MathWorks.MATLAB.NET.Arrays.MWNumericArray).ToScalarDouble();
                double dIMin = (outputs[6] as MathWorks.MATLAB.NET.Arrays.MWNumericArray).ToScalarDouble();
                double dIpp = (outputs[7] as MathWorks.MATLAB.NET.Arrays.MWNumericArray).ToScalarDouble();
                double dRPow = (outputs[8] as MathWorks.MATLAB.NET.Arrays.MWNumericArray).ToScalarDouble();
                double dAPow = (outputs[9] as MathWorks.MATLAB.NET.Arrays.MWNumericArray).ToScalarDouble();
                double dQPow = (outputs[10] as MathWorks.MATLAB.NET.Arrays.MWNumericArray).ToScalarDouble();
                double dPF = (outputs[11] as MathWorks.MATLAB.NET.Arrays.MWNumericArray).ToScalarDouble();
                // Only the power factor is rounded, to three decimals, so 0.98765 becomes 0.988;
                // Math.Round rounds exact halves to even by default.
                dPF = Math.Round(dPF, 3);

                /* Customer Edit End */

                ReportAPI.AddAttributeResult("Vin RMS", AttributeResultTable.Primary, dVRMS, "V");
                ReportAPI.AddAttributeResult("Vin Max", AttributeResultTable.Primary, dVMax, "V");
                ReportAPI.AddAttributeResult("Vin Min", AttributeResultTable.Primary, dVMin, "V");
                ReportAPI.AddAttributeResult("Vin Vpp", AttributeResultTable.Primary, dVpp, "V");
                ReportAPI.AddAttributeResult("Iin RMS", AttributeResultTable.Primary, dIRMS, "A");
                ReportAPI.AddAttributeResult("Iin Max", AttributeResultTable.Primary, dIMax, "A");
                ReportAPI.AddAttributeResult("Iin Min", AttributeResultTable.Primary, dIMin, "A");
                ReportAPI.AddAttributeResult("Iin Vpp", AttributeResultTable.Primary, dIpp, "A");
                ReportAPI.AddAttributeResult("Real Power (Input)", AttributeResultTable.Primary, dRPow, "W");
                ReportAPI.AddAttributeResult("Apparent Power (Input)", AttributeResultTable.Primary, dAPow, "VA");
                ReportAPI.AddAttributeResult("Reactive Power (Input)", AttributeResultTable.Primary, dQPow, "VAR");
                // The power factor is passed as a string with no unit, and Convert.ToString
                // formats it with the current culture, e.g. 0.988 or 0,988.
                ReportAPI.AddAttributeResult("Power Factor (Input)", AttributeResultTable.Primary, Convert.ToString(dPF));

                // Outputs 12 and 13 are whole arrays, and ToArray with the Real component keeps
                // only their real part. The resulting Array goes through the one-argument
                // downsampleWaveform overload, not through downsampleSize.
                var tmpReal = (outputs[12] as MathWorks.MATLAB.NET.Arrays.MWNumericArray).ToArray(MathWorks.MATLAB.NET.Arrays.MWArrayComponent.Real);
                double[] m_arRealPower = WaveManip.downsampleWaveform(tmpReal); //Input Power
                var tmpApparent = (outputs[13] as MathWorks.MATLAB.NET.Arrays.MWNumericArray).ToArray(MathWorks.MATLAB.NET.Arrays.MWArrayComponent.Real);
                double[] m_arApparentPower = WaveManip.downsampleWaveform(tmpApparent); //Input Apparent Power (not needed)

                // The 3 is the number of outputs requested. For the time axis, index 0 goes to
                // dxminRef, index 1 to dxpointsRef and index 2 to dxstepRef, and all six plots
                // below reuse these three values.
                var outputRefX = pm.XYRef(3, "X", m_arWaveformTime);
                double dxminRef = (outputRefX[0] as MathWorks.MATLAB.NET.Arrays.MWNumericArray).ToScalarDouble();
                double dxstepRef = (outputRefX[2] as MathWorks.MATLAB.NET.Arrays.MWNumericArray).ToScalarDouble();
                double dxpointsRef = (outputRefX[1] as MathWorks.MATLAB.NET.Arrays.MWNumericArray).ToScalarDouble();


                // For "Y" the index layout differs from "X": index 1 gives the minimum and index 2
                // the maximum used as the plot range.
                var outputRefVY = pm.XYRef(3, "Y", m_arVoltWaveform);
                double dyminRefVolt = (outputRefVY[1] as MathWorks.MATLAB.NET.Arrays.MWNumericArray).ToScalarDouble();
                double dymaxRefVolt = (outputRefVY[2] as MathWorks.MATLAB.NET.Arrays.MWNumericArray).ToScalarDouble();
                double dyrefRefVolt = (outputRefVY[0] as MathWorks.MATLAB.NET.Arrays.MWNumericArray).ToScalarDouble();
                // The middle of the span, e.g. a minimum of 10 V and a maximum of 400 V give
                // 205 V.
                double dyscaleRefVolt = (dymaxRefVolt + dyminRefVolt) / 2;

                var outputRefIY = pm.XYRef(3, "Y", m_arCurrWaveform);
                double dyminRefCurr = (outputRefIY[1] as MathWorks.MATLAB.NET.Arrays.MWNumericArray).ToScalarDouble();
                double dymaxRefCurr = (outputRefIY[2] as MathWorks.MATLAB.NET.Arrays.MWNumericArray).ToScalarDouble();
                double dyrefRefCurr = (outputRefIY[0] as MathWorks.MATLAB.NET.Arrays.MWNumericArray).ToScalarDouble();
                double dyscaleRefCurr = (dymaxRefCurr + dyminRefCurr) / 2;

                /* Customer Addition Start: Input Freq/Phase Measurement */

                var outputRefRPowY = pm.XYRef(3, "Y", tmpReal);
                // The Y range of the Input Power plot comes from tmpReal, the array before
                // downsampling, while the array that is plotted is m_arRealPower.
                double dyminRefRPow = (outputRefRPowY[1] as MathWorks.MATLAB.NET.Arrays.MWNumericArray).ToScalarDouble();
                double dymaxRefRPow = (outputRefRPowY[2] as MathWorks.MATLAB.NET.Arrays.MWNumericArray).ToScalarDouble();
                double dyrefRefRPow = (outputRefRPowY[0] as MathWorks.MATLAB.NET.Arrays.MWNumericArray).ToScalarDouble();
                double dyscaleRefRPow = (dymaxRefRPow + dyminRefRPow) / 2;

                var outputRefAPowY = pm.XYRef(3, "Y", tmpApparent);
                double dyrefRefAPow = (outputRefAPowY[0] as MathWorks.MATLAB.NET.Arrays.MWNumericArray).ToScalarDouble();
                double dyminRefAPow = (outputRefAPowY[1] as MathWorks.MATLAB.NET.Arrays.MWNumericArray).ToScalarDouble();
                double dymaxRefAPow = (outputRefAPowY[2] as MathWorks.MATLAB.NET.Arrays.MWNumericArray).ToScalarDouble();
                double dyscaleRefAPow = (dymaxRefAPow + dyminRefAPow) / 2;

                // PhaseMeasurement gets the same downsampled voltage, current and time arrays as
                // OverallLoss, with 4 outputs read into outPhase, outCos, outFreqVin and
                // outFreqIin.
                var outputPhaseData = pm.PhaseMeasurement(4, m_arVoltWaveform, m_arCurrWaveform, m_arWaveformTime);
                double outPhase = (outputPhaseData[0] as MathWorks.MATLAB.NET.Arrays.MWNumericArray).ToScalarDouble();
                double outCos = (outputPhaseData[1] as MathWorks.MATLAB.NET.Arrays.MWNumericArray).ToScalarDouble();
                double outFreqVin = (outputPhaseData[2] as MathWorks.MATLAB.NET.Arrays.MWNumericArray).ToScalarDouble();
                double outFreqIin = (outputPhaseData[3] as MathWorks.MATLAB.NET.Arrays.MWNumericArray).ToScalarDouble();

                // A phase of exactly 9999 makes all four entries be reported as the text N/A, so
                // the report always carries the same four names. In the other branch only phase
                // and cosine are rounded; the frequencies go out unrounded.
                if (outPhase != 9999)
                {
                    outPhase = Math.Round(outPhase, 3);
                    outCos = Math.Round(outCos, 3);

                    ReportAPI.AddAttributeResult("Vin Freq", AttributeResultTable.Primary, outFreqVin, "Hz");
                    ReportAPI.AddAttributeResult("Iin Freq", AttributeResultTable.Primary, outFreqIin, "Hz");
                    ReportAPI.AddAttributeResult("Input Phase (Voltage-Current)", AttributeResultTable.Primary, outPhase, "Degrees");
                    ReportAPI.AddAttributeResult("Input Cos Phi", AttributeResultTable.Primary, Convert.ToString(outCos));
                }
                else
                {
                    ReportAPI.AddAttributeResult("Vin Freq", AttributeResultTable.Primary, "N/A");
                    ReportAPI.AddAttributeResult("Iin Freq", AttributeResultTable.Primary, "N/A");
                    ReportAPI.AddAttributeResult("Input Phase (Voltage-Current)", AttributeResultTable.Primary, "N/A");
                    ReportAPI.AddAttributeResult("Input Cos Phi", AttributeResultTable.Primary, "N/A");
                }
                /* Customer Addition End: Input Freq/Phase Measurement */

    
                /* Customer Edit Start */

                //perform Power Loss Analysis, each voltage, current waveform is matched with the related downsampled array 
                var outputs2 = pm.OverallLoss(14, m_arOutVoltWaveform, m_arLoadCurrWaveform, m_arWaveformTime);
                // This uses the same 14-output layout as the input call, now for output voltage
                // and load current over the shared downsampled time axis. Its results go to the
                // Secondary table.
                double ddVRMS = (outputs2[0] as MathWorks.MATLAB.NET.Arrays.MWNumericArray).ToScalarDouble();
                double ddVMax = (outputs2[1] as MathWorks.MATLAB.NET.Arrays.MWNumericArray).ToScalarDouble();
                double ddVMin = (outputs2[2] as MathWorks.MATLAB.NET.Arrays.MWNumericArray).ToScalarDouble();
                double ddVpp = (outputs2[3] as MathWorks.MATLAB.NET.Arrays.MWNumericArray).ToScalarDouble();
                double ddIRMS = (outputs2[4] as MathWorks.MATLAB.NET.Arrays.MWNumericArray).ToScalarDouble();
                double ddIMax = (outputs2[5] as MathWorks.MATLAB.NET.Arrays.MWNumericArray).ToScalarDouble();
                double ddIMin = (outputs2[6] as MathWorks.MATLAB.NET.Arrays.MWNumericArray).ToScalarDouble();
                double ddIpp = (outputs2[7] as MathWorks.MATLAB.NET.Arrays.MWNumericArray).ToScalarDouble();
                double ddRPow = (outputs2[8] as MathWorks.MATLAB.NET.Arrays.MWNumericArray).ToScalarDouble();
                double ddAPow = (outputs2[9] as MathWorks.MATLAB.NET.Arrays.MWNumericArray).ToScalarDouble();
                double ddQPow = (outputs2[10] as MathWorks.MATLAB.NET.Arrays.MWNumericArray).ToScalarDouble();
                double ddPF = (outputs2[11] as MathWorks.MATLAB.NET.Arrays.MWNumericArray).ToScalarDouble();
                ddPF = Math.Round(ddPF, 3);

                ReportAPI.AddAttributeResult("Vout RMS", AttributeResultTable.Secondary, ddVRMS, "V");
                ReportAPI.AddAttributeResult("Vout Max", AttributeResultTable.Secondary, ddVMax, "V");
                ReportAPI.AddAttributeResult("Vout Min", AttributeResultTable.Secondary, ddVMin, "V");
                ReportAPI.AddAttributeResult("Vout Vpp", AttributeResultTable.Secondary, ddVpp, "V");
                ReportAPI.AddAttributeResult("Iout RMS", AttributeResultTable.Secondary, ddIRMS, "A");
                ReportAPI.AddAttributeResult("Iout Max", AttributeResultTable.Secondary, ddIMax, "A");
                ReportAPI.AddAttributeResult("Iout Min", AttributeResultTable.Secondary, ddIMin, "A");
                ReportAPI.AddAttributeResult("Iout Vpp", AttributeResultTable.Secondary, ddIpp, "A");
                ReportAPI.AddAttributeResult("Real Power (Output)", AttributeResultTable.Secondary, ddRPow, "W");
                ReportAPI.AddAttributeResult("Apparent Power (Output)", AttributeResultTable.Secondary, ddAPow, "VA");
                ReportAPI.AddAttributeResult("Reactive Power (Output)", AttributeResultTable.Secondary, ddQPow, "VAR");
                ReportAPI.AddAttributeResult("Power Factor (Output)", AttributeResultTable.Secondary, Convert.ToString(ddPF));

                // As on the input side, only the real part of outputs 12 and 13 is kept and
                // downsampled with the one-argument overload; m_arRealPower2 becomes the Output
                // Power plot.
                var tmpReal2 = (outputs2[12] as MathWorks.MATLAB.NET.Arrays.MWNumericArray).ToArray(MathWorks.MATLAB.NET.Arrays.MWArrayComponent.Real);
                double[] m_arRealPower2 = WaveManip.downsampleWaveform(tmpReal2); //Output Power
                var tmpApparent2 = (outputs2[13] as MathWorks.MATLAB.NET.Arrays.MWNumericArray).ToArray(MathWorks.MATLAB.NET.Arrays.MWArrayComponent.Real);
                double[] m_arApparentPower2 = WaveManip.downsampleWaveform(tmpApparent2); //Output Apparent Power (not needed)

                // The output waveforms get their own Y ranges but no X reference of their own.
                // They are plotted on the X reference taken from the downsampled m_arWaveformTime,
                // which was downsampled together with them.
                var outputRefVY2 = pm.XYRef(3, "Y", m_arOutVoltWaveform);
                double dyminRefVolt2 = (outputRefVY2[1] as MathWorks.MATLAB.NET.Arrays.MWNumericArray).ToScalarDouble();
                double dymaxRefVolt2 = (outputRefVY2[2] as MathWorks.MATLAB.NET.Arrays.MWNumericArray).ToScalarDouble();
                double dyrefRefVolt2 = (outputRefVY2[0] as MathWorks.MATLAB.NET.Arrays.MWNumericArray).ToScalarDouble();
                double dyscaleRefVolt2 = (dymaxRefVolt2 + dyminRefVolt2) / 2;

                var outputRefIY2 = pm.XYRef(3, "Y", m_arLoadCurrWaveform);
                double dyminRefCurr2 = (outputRefIY2[1] as MathWorks.MATLAB.NET.Arrays.MWNumericArray).ToScalarDouble();
                double dymaxRefCurr2 = (outputRefIY2[2] as MathWorks.MATLAB.NET.Arrays.MWNumericArray).ToScalarDouble();
                double dyrefRefCurr2 = (outputRefIY2[0] as MathWorks.MATLAB.NET.Arrays.MWNumericArray).ToScalarDouble();
                double dyscaleRefCurr2 = (dymaxRefCurr2 + dyminRefCurr2) / 2;

                /* Customer Edit End */


                /* Customer Addition Start: Output Freq/Phase Measurement */

                var outputRefRPowY2 = pm.XYRef(3, "Y", tmpReal2);
                // The Y range of the Output Power plot is again taken from the array before
                // downsampling.
                double dyminRefRPow2 = (outputRefRPowY2[1] as MathWorks.MATLAB.NET.Arrays.MWNumericArray).ToScalarDouble();
                double dymaxRefRPow2 = (outputRefRPowY2[2] as MathWorks.MATLAB.NET.Arrays.MWNumericArray).ToScalarDouble();
                double dyrefRefRPow2 = (outputRefRPowY2[0] as MathWorks.MATLAB.NET.Arrays.MWNumericArray).ToScalarDouble();
                double dyscaleRefRPow2 = (dymaxRefRPow2 + dyminRefRPow2) / 2;

                var outputRefAPowY2 = pm.XYRef(3, "Y", tmpApparent2);
                double dyrefRefAPow2 = (outputRefAPowY2[0] as MathWorks.MATLAB.NET.Arrays.MWNumericArray).ToScalarDouble();
                double dyminRefAPow2 = (outputRefAPowY2[1] as MathWorks.MATLAB.NET.Arrays.MWNumericArray).ToScalarDouble();
                double dymaxRefAPow2 = (outputRefAPowY2[2] as MathWorks.MATLAB.NET.Arrays.MWNumericArray).ToScalarDouble();
                double dyscaleRefAPow2 = (dymaxRefAPow2 + dyminRefAPow2) / 2;

                // This call runs on the output pair, so the 9999 check below depends only on this
                // call's phase result, not on the input side's.
                var outputPhaseData2 = pm.PhaseMeasurement(4, m_arOutVoltWaveform, m_arLoadCurrWaveform, m_arWaveformTime);
                double outPhase2 = (outputPhaseData2[0] as MathWorks.MATLAB.NET.Arrays.MWNumericArray).ToScalarDouble();
                double outCos2 = (outputPhaseData2[1] as MathWorks.MATLAB.NET.Arrays.MWNumericArray).ToScalarDouble();
                double outFreqVOut = (outputPhaseData2[2] as MathWorks.MATLAB.NET.Arrays.MWNumericArray).ToScalarDouble();
                double outFreqIOut = (outputPhaseData2[3] as MathWorks.MATLAB.NET.Arrays.MWNumericArray).ToScalarDouble();

                // Same N/A handling as the input side, but written to the Secondary table.
                if (outPhase2 != 9999)
                {
                    outPhase2 = Math.Round(outPhase2, 3);
                    outCos2 = Math.Round(outCos2, 3);

                    ReportAPI.AddAttributeResult("Vout Freq", AttributeResultTable.Secondary, outFreqVOut, "Hz");
                    ReportAPI.AddAttributeResult("Iout Freq", AttributeResultTable.Secondary, outFreqIOut, "Hz");
                    ReportAPI.AddAttributeResult("Output Phase (Voltage-Current)", AttributeResultTable.Secondary, outPhase2, "Degrees");
                    ReportAPI.AddAttributeResult("Output Cos Phi", AttributeResultTable.Secondary, Convert.ToString(outCos2));
                }
                else
                {
                    ReportAPI.AddAttributeResult("Vout Freq", AttributeResultTable.Secondary, "N/A");
                    ReportAPI.AddAttributeResult("Iout Freq", AttributeResultTable.Secondary, "N/A");
                    ReportAPI.AddAttributeResult("Output Phase (Voltage-Current)", AttributeResultTable.Secondary, "N/A");
                    ReportAPI.AddAttributeResult("Output Cos Phi", AttributeResultTable.Secondary, "N/A");
                }
                /* Customer Addition End: Output Freq/Phase Measurement */

                //Plot Time-Domain Waveforms
                ReportAPI.AddWaveformResult("Input Voltage", Waveform.m_strVoltChan, m_arVoltWaveform, dxpointsRef, dxstepRef, 0.0, dxminRef, dyminRefVolt, dymaxRefVolt, dyscaleRefVolt, 0, "V", 10000);
                // Each plot passes the shared X values along with fixed 0.0 and 0 arguments, then
                // its own Y minimum, maximum and midpoint. The input plots and Output Power pass a
                // trailing 10000, while Output Voltage and Load Current omit it.
                ReportAPI.AddWaveformResult("Input Current", Waveform.m_strCurrentChan, m_arCurrWaveform, dxpointsRef, dxstepRef, 0.0, dxminRef, dyminRefCurr, dymaxRefCurr, dyscaleRefCurr, 0, "A", 10000);
                // Channel names for the measured signals come from the static Waveform fields,
                // while both power plots use the fixed source name Math.
                ReportAPI.AddWaveformResult("Input Power", "Math", m_arRealPower, dxpointsRef, dxstepRef, 0.0, dxminRef, dyminRefRPow, dymaxRefRPow, dyscaleRefRPow, 0, "W", 10000);
                ReportAPI.AddWaveformResult("Output Voltage", Waveform.m_strOutputVoltChan, m_arOutVoltWaveform, dxpointsRef, dxstepRef, 0.0, dxminRef, dyminRefVolt2, dymaxRefVolt2, dyscaleRefVolt2, 0, "V");
                ReportAPI.AddWaveformResult("Load Current", Waveform.m_strLoadCurrentChan, m_arLoadCurrWaveform, dxpointsRef, dxstepRef, 0.0, dxminRef, dyminRefCurr2, dymaxRefCurr2, dyscaleRefCurr2, 0, "A");
                ReportAPI.AddWaveformResult("Output Power", "Math", m_arRealPower2, dxpointsRef, dxstepRef, 0.0, dxminRef, dyminRefRPow2, dymaxRefRPow2, dyscaleRefRPow2, 0 , "W", 10000);


                /* Customer Addition Start: Power Loss Calculation */

                double dEfficiency = (ddRPow / dRPow);
                // Efficiency is a plain ratio, e.g. 95 W out over 100 W in gives 0.95, rounded to
                // three decimals and reported as unitless text. An input real power of 0 gives
                // infinity or NaN under double division rather than an exception.
                dEfficiency = Math.Round(dEfficiency, 3);

                ReportAPI.AddAttributeResult("Overall System Efficiency", AttributeResultTable.Secondary, Convert.ToString(dEfficiency));
                /* Customer Addition End: Power Loss Calculation */

                return true;
            }
            catch (STFException Ex)
            {
                // The message box is shown first, then the exception is rethrown with Ex as its
                // inner exception, so the caller still sees the failure.
                UserMsg.Tell("Error performing DynamicOnResistance.cs", UserMsg.EMsgType.Error);
                throw new STFException("Error performing DynamicOnResistance customstep", Ex);
            }
        }

    }
}
