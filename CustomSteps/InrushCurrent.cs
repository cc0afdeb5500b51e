/*
 * Measures inrush on the captured waveforms. The MATLAB Inrush function returns peak current and
 * its time, total energy, average power, and two traces: instantaneous power and accumulated
 * energy. The scalars become report attributes and the two traces are downsampled. All four
 * traces, including the raw voltage and current, are then plotted against time, with y-axis
 * scaling taken from XYRef for each. Only the current waveform is checked before the call; if it
 * is missing, the run is cancelled.
 */
using System;

using Keysight.STF.Type;
using Keysight.STF.Utilities;
using Keysight.PowerMeas;

using MathWorks.MATLAB.NET.Arrays;

namespace CustomSteps
{
    public class InrushCurrent : Step
    {
        private PowerMeas pm = new PowerMeas(); // instantiate MATLAB class
        public override bool PerformStep()
        {
            // Error checking when input current signal is not provided
            if (Waveform.m_arCurrWaveform == null)
            {
                UserMsg.Tell("No input current signal to analyse.", "Incorrect Signal Detected", UserMsg.EMsgType.Error);
                CancelTests();
                // Returning true after CancelTests ends the step without results instead of
                // raising an error.
                return true;
            }

            // Used only for its downsampleWaveform method; the waveform data comes from Waveform's
            // static arrays.
            Waveform waveform = new Waveform();
            // The leading 6 asks for six outputs, read below as indexes 0 to 5.
            MWArray[] results = pm.Inrush(6, Waveform.m_arVoltWaveform, Waveform.m_arCurrWaveform, Waveform.m_arWaveformTime);

            double dPeakCurrent = (results[0] as MWNumericArray).ToScalarDouble();
            double dPeakTime = (results[1] as MWNumericArray).ToScalarDouble();
            double dTotalEnergy = (results[2] as MWNumericArray).ToScalarDouble();
            // Average power is output 3; output 4 is the instantaneous power graphed below.
            double dAvgPower = (results[3] as MWNumericArray).ToScalarDouble();

            // Add attribute to report
            ReportAPI.AddAttributeResult("Peak Current", AttributeResult.AttributeResultTable.Primary, dPeakCurrent, "A", dPeakTime.ToString(), dPeakTime.ToString(), "Current");
            ReportAPI.AddAttributeResult("Total Energy", AttributeResult.AttributeResultTable.Primary, dTotalEnergy, "J");
            ReportAPI.AddAttributeResult("Average Power", AttributeResult.AttributeResultTable.Primary, dAvgPower, "W");

            // Both traces are downsampled before XYRef scales them, so the axis bounds come from
            // the same points that are plotted.
            Array accInstPower = (results[4] as MWNumericArray).ToArray(MWArrayComponent.Real);
            double[] instPower = waveform.downsampleWaveform(accInstPower);
            Array accAccEnergy = (results[5] as MWNumericArray).ToArray(MWArrayComponent.Real);
            double[] accEnergy = waveform.downsampleWaveform(accAccEnergy);

            // Obtain x-axis scaling factors for all waveforms
            MWArray[] accWaveformScaling = pm.XYRef(3, "X", Waveform.m_arWaveformTime);
            // The time-axis scaling from the full time array is shared by all four plots,
            // including the downsampled ones.
            double xStart = (accWaveformScaling[0] as MWNumericArray).ToScalarDouble();
            double xEnd = (accWaveformScaling[1] as MWNumericArray).ToScalarDouble();
            double xMax = (accWaveformScaling[2] as MWNumericArray).ToScalarDouble();

            // Obtain y-axis scaling factors for voltage
            MWArray[] accVoltageRange = pm.XYRef(3, "Y", Waveform.m_arVoltWaveform);
            double voltageOffset = (accVoltageRange[0] as MWNumericArray).ToScalarDouble();
            double voltageMin = (accVoltageRange[1] as MWNumericArray).ToScalarDouble();
            double voltageMax = (accVoltageRange[2] as MWNumericArray).ToScalarDouble();
            // The middle of the span, e.g. min -10 and max 30 give 10.
            double voltageRange = (voltageMax + voltageMin) / 2;

            // Obtain y-axis scaling factors for current
            MWArray[] accCurrentRange = pm.XYRef(3, "Y", Waveform.m_arCurrWaveform);
            double currentOffset = (accCurrentRange[0] as MWNumericArray).ToScalarDouble();
            double currentMin = (accCurrentRange[1] as MWNumericArray).ToScalarDouble();
            double currentMax = (accCurrentRange[2] as MWNumericArray).ToScalarDouble();
            double currentRange = (currentMax + currentMin) / 2;

            // Obtain y-axis scaling factors for instantaneous power
            MWArray[] accInstPowerRange = pm.XYRef(3, "Y", instPower);
            double instPowerOffset = (accInstPowerRange[0] as MWNumericArray).ToScalarDouble();
            double instPowerMin = (accInstPowerRange[1] as MWNumericArray).ToScalarDouble();
            double instPowerMax = (accInstPowerRange[2] as MWNumericArray).ToScalarDouble();
            // Same midpoint rule as the voltage range, applied to the downsampled power.
            double instPowerRange = (instPowerMax + instPowerMin) / 2;

            // Obtain y-axis scaling factors for accummulative energy
            MWArray[] accAccEnergyRange = pm.XYRef(3, "Y", accEnergy);
            double accEnergyOffset = (accAccEnergyRange[0] as MWNumericArray).ToScalarDouble();
            double accEnergyMin = (accAccEnergyRange[1] as MWNumericArray).ToScalarDouble();
            double accEnergyMax = (accAccEnergyRange[2] as MWNumericArray).ToScalarDouble();
            // Accumulated energy uses the same midpoint rule, e.g. min 0 and max 4 J give 2.
            double accEnergyRange = (accEnergyMax + accEnergyMin) / 2;

            // Voltage Waveform
            ReportAPI.AddWaveformResult("Voltage", Waveform.m_strVoltChan, Waveform.m_arVoltWaveform, xEnd, xMax, 0, xStart, voltageMin, voltageMax, voltageRange, 0, "V", 50000);

            // Current Waveform
            ReportAPI.AddWaveformResult("Current", Waveform.m_strCurrentChan, Waveform.m_arCurrWaveform, xEnd, xMax, 0, xStart, currentMin, currentMax, currentRange, 0, "A", 50000);

            // Instantaneous Power Waveform
            ReportAPI.AddWaveformResult("Instantaneous Power", "Math", instPower, xEnd, xMax, 0, xStart, instPowerMin, instPowerMax, instPowerRange, 0, "W", 50000);

            // Accummulative Energy Waveform
            ReportAPI.AddWaveformResult("Accummulative Energy", "Math", accEnergy, xEnd, xMax, 0, xStart, accEnergyMin, accEnergyMax, accEnergyRange, 0, "J", 50000);

            // Always reports success once the plots are added; no pass or fail test is applied to
            // the inrush values.
            return true;
        }
    }
}
