/*
 * Runs a current harmonics analysis on the voltage and current waveforms held in Waveform's static
 * arrays. It reports THD, a pass or fail result per harmonic, and either a spectrum plot or a bar
 * graph. PerformStep resolves the string parameters through DataAPI and checks that both waveforms
 * exist. It then calls the MATLAB PowerMeas component: Harmonics yields the spectra for each unit,
 * XYRef yields axis scaling, and HarmonicLimits yields the limit per harmonic. The chosen unit
 * decides which Harmonics outputs feed both the plot and the limit comparison. Only STFException
 * is caught; it is reported as a warning and rethrown wrapped.
 */
using System;

using Keysight.STF.Type;
using Keysight.STF.Utilities;
using Keysight.PowerMeas;

using MathWorks.MATLAB.NET.Arrays;

namespace CustomSteps
{
    public class CurrentHarmonics : Step
    {
        #region Static parameters
        /// <summary>
        /// Each of these holds an expression resolved through DataAPI when PerformStep starts:
        /// LineFrequency, PowerFactor and TruePower are evaluated to numbers, and the rest are
        /// substituted as text.
        /// </summary>
        public string LineFrequency = "";
        public string Unit = "";
        public string Standard = "";
        public string PowerFactor = "";
        public string TruePower = "";
        public string View = "";
        public string Window = "";
        /// <summary>
        /// One MATLAB component instance per step object, reused for every call in PerformStep.
        /// </summary>
        private PowerMeas pm = new PowerMeas(); // instantiate MATLAB class
        #endregion

        public override bool PerformStep()
        {
            #region read external parameters
            try
            {
                double dLineFrequency = DataAPI.EvaluateExpression(LineFrequency);
                string strStandard = DataAPI.SubsituteExpression(Standard);
                double dPowerFactor = DataAPI.EvaluateExpression(PowerFactor);
                double dTruePower = DataAPI.EvaluateExpression(TruePower);
                string strView = DataAPI.SubsituteExpression(View);
                string strUnitIEC61000 = DataAPI.SubsituteExpression(Unit);
                string strWindow = DataAPI.SubsituteExpression(Window);

                // A standard string containing D(mA/W) overrides the Unit parameter and publishes
                // the unit as HarmonicUnit, so the unit branch below takes its mA/W path.
                if (strStandard.Contains("D(mA/W)"))
                {
                    DataAPI.SetVar("HarmonicUnit", "mA/W");
                    strUnitIEC61000 = "mA/W";
                }

                // A missing waveform cancels the run and returns true rather than throwing, so
                // this step adds no result.
                if (Waveform.m_arVoltWaveform == null)
                {
                    UserMsg.Tell("No input voltage signal to analyse.", "Incorrect Signal Detected", UserMsg.EMsgType.Error);
                    CancelTests();
                    return true;
                }
                if (Waveform.m_arCurrWaveform == null) 
                {
                    UserMsg.Tell("No input current signal to analyse.", "Incorrect Signal Detected", UserMsg.EMsgType.Error);
                    CancelTests();
                    return true;
                }
            #endregion

                // The leading integer asks for 11 outputs. Output 3 is read as THD and output 7 as
                // the FFT frequencies. Each unit then takes one spectrum and one
                // measured-per-harmonic array: A(rms) 5 and 1, dBuA 6 and 2, dBm 4 and 0,
                // otherwise 9 and 10. True power is passed here as its absolute value, but
                // HarmonicLimits later gets the signed value.
                MWArray[] results = pm.Harmonics(11, Waveform.m_arVoltWaveform, Waveform.m_arCurrWaveform, Waveform.m_arWaveformTime, dLineFrequency, strWindow, Math.Abs(dTruePower));
                double dTHD = (results[3] as MWNumericArray).ToScalarDouble();
                ReportAPI.AddAttributeResult("THD", AttributeResult.AttributeResultTable.Primary, dTHD, "");

                #region Harmonics arrange matrix
                Array maxHarmonic;
                Array limitInfo;

                // Matching is exact and case-sensitive; any unit other than these three strings,
                // not only mA/W, takes the last branch.
                if (strUnitIEC61000 == "A(rms)")
                {
                    maxHarmonic = (results[5] as MWNumericArray).ToArray(MWArrayComponent.Real);
                    limitInfo = (results[1] as MWNumericArray).ToArray(MWArrayComponent.Real);

                    UserInterfaceAPI.EnabledUIDisplayConfig("HarmonicsRMS", true);
                }
                else if (strUnitIEC61000 == "dBuA")
                {
                    maxHarmonic = (results[6] as MWNumericArray).ToArray(MWArrayComponent.Real);
                    limitInfo = (results[2] as MWNumericArray).ToArray(MWArrayComponent.Real);

                    UserInterfaceAPI.EnabledUIDisplayConfig("HarmonicsdBuA", true);
                }
                else if (strUnitIEC61000 == "dBm")
                {
                    maxHarmonic = (results[4] as MWNumericArray).ToArray(MWArrayComponent.Real);
                    limitInfo = (results[0] as MWNumericArray).ToArray(MWArrayComponent.Real);

                    UserInterfaceAPI.EnabledUIDisplayConfig("HarmonicsdBm", true);
                }
                else // mA/W
                {
                    maxHarmonic = (results[9] as MWNumericArray).ToArray(MWArrayComponent.Real);
                    limitInfo = (results[10] as MWNumericArray).ToArray(MWArrayComponent.Real);

                    UserInterfaceAPI.EnabledUIDisplayConfig("HarmonicsmAW", true);
                }

                Array fftFrequency = (results[7] as MWNumericArray).ToArray(MWArrayComponent.Real);

                // Interleaves frequency and magnitude into one flat array for the FFT plot: with
                // three harmonics it holds f0, m0, f1, m1, f2, m2. Both source arrays are read at
                // column 0, so they must be 2-D, and fftFrequency needs at least as many rows as
                // maxHarmonic has elements.
                double[] arResult = new double[maxHarmonic.Length * 2];
                for (int i = 0; i < arResult.Length; i = i + 2)
                {
                    arResult.SetValue(fftFrequency.GetValue(i / 2, 0), i);
                    arResult.SetValue(maxHarmonic.GetValue(i / 2, 0), i + 1);
                }
                #endregion

                // Obtain x-axis scaling factors for all waveforms
                MWArray[] accWaveformScaling = pm.XYRef(3, "X", Waveform.m_arWaveformTime);
                double xStart = (accWaveformScaling[0] as MWNumericArray).ToScalarDouble();
                double xEnd = (accWaveformScaling[1] as MWNumericArray).ToScalarDouble();
                double xMax = (accWaveformScaling[2] as MWNumericArray).ToScalarDouble();

                // Obtain y-axis scaling factors for voltage
                MWArray[] accVoltageRange = pm.XYRef(3, "Y", Waveform.m_arVoltWaveform);
                double voltageOffset = (accVoltageRange[0] as MWNumericArray).ToScalarDouble();
                double voltageMin = (accVoltageRange[1] as MWNumericArray).ToScalarDouble();
                double voltageMax = (accVoltageRange[2] as MWNumericArray).ToScalarDouble();
                // Midpoint of min and max, e.g. min -300 and max 300 give 0; it is passed with
                // them to AddWaveformResult.
                double voltageRange = (voltageMax + voltageMin) / 2;

                // Obtain y-axis scaling factors for current
                MWArray[] accCurrentRange = pm.XYRef(3, "Y", Waveform.m_arCurrWaveform);
                double currentOffset = (accCurrentRange[0] as MWNumericArray).ToScalarDouble();
                double currentMin = (accCurrentRange[1] as MWNumericArray).ToScalarDouble();
                double currentMax = (accCurrentRange[2] as MWNumericArray).ToScalarDouble();
                double currentRange = (currentMax + currentMin) / 2;

                // Obtain x-axis scaling factors for FFT
                MWArray[] accFrequencyScaling = pm.XYRef(3, "X", fftFrequency);
                double fftOffset = (accFrequencyScaling[0] as MWNumericArray).ToScalarDouble();
                double fftFrequencyStart = (accFrequencyScaling[1] as MWNumericArray).ToScalarDouble();
                double fftFrequencyEnd = (accFrequencyScaling[2] as MWNumericArray).ToScalarDouble();

                // Obtain y-axis scaling factors for FFT
                MWArray[] accFFTRange = pm.XYRef(3, "Y", maxHarmonic);
                // Only outputs 1 and 2 are read here; for the FFT view, min and max are raised
                // again further down.
                double fftMin = (accFFTRange[1] as MWNumericArray).ToScalarDouble();
                double fftMax = (accFFTRange[2] as MWNumericArray).ToScalarDouble();
                double fftRange = (fftMax + fftMin) / 2;

                // Voltage Waveform
                ReportAPI.AddWaveformResult("Voltage", Waveform.m_strVoltChan, Waveform.m_arVoltWaveform, xEnd, xMax, 0, xStart, voltageMin, voltageMax, voltageRange, 0, "V", 10000);

                // Current Waveform
                ReportAPI.AddWaveformResult("Current", Waveform.m_strCurrentChan, Waveform.m_arCurrWaveform, xEnd, xMax, 0, xStart, currentMin, currentMax, currentRange, 0, "A", 10000);

                // Harmonic Spectral Waveform
                MWArray[] harmonicResults;
                // On an exact match with V, the spectrum is recomputed with 8 outputs, and the
                // array for the current unit is passed as an extra argument to HarmonicLimits.
                // Every other standard passes only the standard string. Both HarmonicLimits calls
                // ask for 2 outputs, and only output 0, the limits, is read.
                if (strStandard == "V")
                {
                    harmonicResults = pm.Harmonics(8, Waveform.m_arVoltWaveform, Waveform.m_arCurrWaveform, Waveform.m_arWaveformTime, dLineFrequency, strWindow, Math.Abs(dTruePower));

                    Array changeUnit;
                    // Units other than A(rms) and dBuA, mA/W included, take output 0 here.
                    if (strUnitIEC61000 == "A(rms)")
                    {
                        changeUnit = (harmonicResults[1] as MWNumericArray).ToArray(MWArrayComponent.Real);

                        UserInterfaceAPI.EnabledUIDisplayConfig("HarmonicsRMS", true);
                    }
                    else if (strUnitIEC61000 == "dBuA")
                    {
                        changeUnit = (harmonicResults[2] as MWNumericArray).ToArray(MWArrayComponent.Real);

                        UserInterfaceAPI.EnabledUIDisplayConfig("HarmonicsdBuA", true);
                    }
                    else
                    {
                        changeUnit = (harmonicResults[0] as MWNumericArray).ToArray(MWArrayComponent.Real);

                        UserInterfaceAPI.EnabledUIDisplayConfig("HarmonicsdBm", true);
                    }
                    // This reuses harmonicResults, so from here on it holds the limits rather than
                    // the spectra.
                    harmonicResults = pm.HarmonicLimits(2, "V", dPowerFactor, dTruePower, limitInfo, strUnitIEC61000, changeUnit);
                }
                else
                {
                    harmonicResults = pm.HarmonicLimits(2, strStandard, dPowerFactor, dTruePower, limitInfo, strUnitIEC61000);
                }

                Array limitValue = (harmonicResults[0] as MWNumericArray).ToArray(MWArrayComponent.Real);

                double compare;
                // Limits are read along row 0 of limitValue and measurements down column 0 of
                // limitInfo. limitValue needs at least as many columns as limitInfo has elements,
                // or GetValue throws.
                double[] dLimit = new double[limitInfo.Length];
                double[] dMeasured = new double[limitInfo.Length];
                for (int i = 0; i < limitInfo.Length; i++)
                {
                    dLimit.SetValue(Convert.ToDouble(limitValue.GetValue(0, i)), i);
                    dMeasured.SetValue(Convert.ToDouble(limitInfo.GetValue(i, 0)), i);

                    // Percentage margin below the limit: limit 10 and measured 8 give 20, while
                    // measured 12 gives -20. A zero limit yields infinity or NaN in double
                    // arithmetic rather than an exception.
                    compare = ((dLimit[i] - dMeasured[i]) / (dLimit[i]) * 100);

                    // A limit of exactly 999 gets an N/A result with margin 0, and both values are
                    // zeroed so the bar graph shows nothing for that harmonic.
                    if (dLimit[i] == 999) // IEC61000 standards only
                    {
                        ReportAPI.AddPassFailResult("N/A", Formatter.FormatSci(false, dMeasured[i], 4), 0, PassFailResult.PassFailState.NA);
                        dLimit.SetValue(0, i);
                        dMeasured.SetValue(0, i);
                    }
                    else
                    {
                        // The comparison is strict: a measurement equal to its limit fails.
                        if (dMeasured[i] < dLimit[i])
                            ReportAPI.AddPassFailResult(Formatter.FormatSci(false, dLimit[i], 4), Formatter.FormatSci(false, dMeasured[i], 4), compare, PassFailResult.PassFailState.Pass);
                        else
                            ReportAPI.AddPassFailResult(Formatter.FormatSci(false, dLimit[i], 4), Formatter.FormatSci(false, dMeasured[i], 4), compare, PassFailResult.PassFailState.Fail);
                    }
                }

                // An exact match on FFT plots the interleaved spectrum; any other view plots
                // limits against measurements as bars.
                if (strView == "FFT")
                {
                    // Only the odd indexes hold magnitudes; each is scaled by the square root of
                    // 2, e.g. 1.0 becomes about 1.414, or raised by 3.01 dB in a dB unit, and so is
                    // the axis range.
                    bool bDecibel = strUnitIEC61000.StartsWith("dB");
                    Func<double, double> toPeak = value => bDecibel ? value + 10 * Math.Log10(2) : value * Math.Sqrt(2);
                    for (int i = 1; i < arResult.Length; i = i + 2)
                    {
                        arResult[i] = toPeak(arResult[i]);
                    }
                    fftMin = toPeak(fftMin);
                    fftMax = toPeak(fftMax);
                    fftRange = (fftMax + fftMin) / 2;
                    ReportAPI.AddWaveformResult("FFT", "Math", arResult, fftFrequencyStart, fftFrequencyEnd, 0, fftMin, fftMax, fftRange, "Hz", strUnitIEC61000);
                }
                else
                {
                    ReportAPI.AddBarGraphResult(dLimit, dMeasured);
                }
                return true;

            } catch (STFException e)
            {
                // Only STFException is handled; it is rethrown after the warning with the original
                // as inner exception, so the step still fails to its caller.
                UserMsg.Tell("Error performing CurrentHarmonics.cs", UserMsg.EMsgType.Warning);

                throw new STFException("Error performing CurrentHarmonics customstep", e);
            }
        }
    }
}
