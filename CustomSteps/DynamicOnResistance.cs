/*
 * Computes dynamic on-resistance from the voltage, current and time arrays held in the static
 * Waveform fields, which CursorMeasurement fills earlier in the sequence, and adds the results to
 * the report. The PowerMeas RDS call returns a resistance waveform, its maximum, minimum and
 * average, and a power-loss waveform. The three scalars become attribute results, and the two
 * waveforms are downsampled for display. XYRef then supplies the time axis and each trace's low
 * and high levels, and all four traces are added as waveform results.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using System.Xml.Serialization;
using Keysight.STF.Utilities;
using Keysight.STF.Type;
using Keysight.PowerMeas;
using MathWorks.MATLAB.NET.Arrays;

namespace CustomSteps
{
    public class DynamicOnResistance : Step
    {
        /// <summary>
        /// One PowerMeas instance is created per step object and reused for the RDS call and every
        /// XYRef call.
        /// </summary>
        private PowerMeas pm = new PowerMeas();
        public override bool PerformStep()
        {
            try
            {
                // This instance is needed only for downsampleWaveform, because the input arrays
                // are static.
                Waveform waveform = new Waveform();

                // Missing voltage or current data shows an error and cancels the tests instead of
                // throwing, and the step still returns true.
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

                //Compute Rds
                object[] onStateResults = pm.RDS(5, (MWNumericArray)Waveform.m_arVoltWaveform, (MWNumericArray)Waveform.m_arCurrWaveform, (MWNumericArray)Waveform.m_arWaveformTime);

                // RDS is asked for five outputs, in the order resistance waveform, maximum,
                // minimum, average and power-loss waveform, which is how the indices here and
                // below read them.
                double onMax = (onStateResults[1] as MWNumericArray).ToScalarDouble();
                // A value of exactly 9999 is reported as the text N/A instead of a number with the
                // ohm unit, and each of the three scalars is handled the same way.
                if (onMax != 9999)
                    ReportAPI.AddAttributeResult("Maximum Rds", AttributeResult.AttributeResultTable.Primary, onMax, "\u2126");
                else
                    ReportAPI.AddAttributeResult("Maximum Rds", AttributeResult.AttributeResultTable.Primary, "N/A");

                double onMin = (onStateResults[2] as MWNumericArray).ToScalarDouble();
                if (onMin != 9999)
                    ReportAPI.AddAttributeResult("Minimum Rds", AttributeResult.AttributeResultTable.Primary, onMin, "\u2126");
                else
                    ReportAPI.AddAttributeResult("Minimum Rds", AttributeResult.AttributeResultTable.Primary, "N/A"); ;

                double onAvg = (onStateResults[3] as MWNumericArray).ToScalarDouble();
                if (onAvg != 9999)
                    ReportAPI.AddAttributeResult("Average Rds", AttributeResult.AttributeResultTable.Primary, onAvg, "\u2126");
                else
                    ReportAPI.AddAttributeResult("Average Rds", AttributeResult.AttributeResultTable.Primary, "N/A");


                // Only the real part of the MATLAB result is taken.
                Array ResistanceWaveform = (onStateResults[0] as MWNumericArray).ToArray(MWArrayComponent.Real);
                // The length of the displayed array is whatever downsampleWaveform returns.
                double[] ResistanceWaveform_display = waveform.downsampleWaveform(ResistanceWaveform);

                Array PowerLossWaveform = (onStateResults[4] as MWNumericArray).ToArray(MWArrayComponent.Real);
                double[] PowerLossWaveform_display = waveform.downsampleWaveform(PowerLossWaveform);

                // XYRef with "X" gives interval, min and max of the time axis, in that order; the
                // "Y" calls below give ground, low and high.
                object[] timeRef = pm.XYRef(3, "X", (MWNumericArray)Waveform.m_arWaveformTime);
                double interval = (timeRef[0] as MWNumericArray).ToScalarDouble();
                double time_min = (timeRef[1] as MWNumericArray).ToScalarDouble();
                double time_max = (timeRef[2] as MWNumericArray).ToScalarDouble();

                object[] volt = pm.XYRef(3, "Y", (MWNumericArray)Waveform.m_arVoltWaveform);
                double volt_gnd = (volt[0] as MWNumericArray).ToScalarDouble();
                double volt_low = (volt[1] as MWNumericArray).ToScalarDouble();
                double volt_high = (volt[2] as MWNumericArray).ToScalarDouble();
                // The middle of the span: low 2 V and high 12 V give 7.
                double volt_mean = (volt_high + volt_low) / 2;

                object[] curr = pm.XYRef(3, "Y", (MWNumericArray)Waveform.m_arCurrWaveform);
                double current_gnd = (curr[0] as MWNumericArray).ToScalarDouble();
                double current_low = (curr[1] as MWNumericArray).ToScalarDouble();
                double current_high = (curr[2] as MWNumericArray).ToScalarDouble();
                double current_mean = (current_high + current_low) / 2;

                // Levels for the resistance and power-loss traces come from their downsampled
                // arrays, so they match what is displayed.
                object[] resistance = pm.XYRef(3, "Y", (MWNumericArray)ResistanceWaveform_display);
                double resistance_gnd = (resistance[0] as MWNumericArray).ToScalarDouble();
                double resistance_low = (resistance[1] as MWNumericArray).ToScalarDouble();
                double resistance_high = (resistance[2] as MWNumericArray).ToScalarDouble();
                double resistance_mean = (resistance_high + resistance_low) / 2;

                object[] conduction = pm.XYRef(3, "Y", (MWNumericArray)PowerLossWaveform_display);
                double conduction_gnd = (conduction[0] as MWNumericArray).ToScalarDouble();
                double conduction_low = (conduction[1] as MWNumericArray).ToScalarDouble();
                double conduction_high = (conduction[2] as MWNumericArray).ToScalarDouble();
                double conduction_mean = (conduction_high + conduction_low) / 2;

                // Voltage and current are reported at full length under their source channel
                // names, while RDS and Conduction Loss use the downsampled arrays under "Math".
                // All four share the time span and interval taken from the full time array.
                ReportAPI.AddWaveformResult("Voltage", Waveform.m_strVoltChan, Waveform.m_arVoltWaveform, time_min, time_max, 0.0, interval, volt_low, volt_high, volt_mean, 0.0, "V", 10000);
                ReportAPI.AddWaveformResult("Current", Waveform.m_strCurrentChan, Waveform.m_arCurrWaveform, time_min, time_max, 0.0, interval, current_low, current_high, current_mean, 0.0, "A", 10000);
                ReportAPI.AddWaveformResult("RDS", "Math", ResistanceWaveform_display, time_min, time_max, 0.0, interval, resistance_low, resistance_high, resistance_mean, 0.0, "\u2126", 10000);
                ReportAPI.AddWaveformResult("Conduction Loss", "Math", PowerLossWaveform_display, time_min, time_max, 0.0, interval, conduction_low, conduction_high, conduction_mean, 0.0, "W", 10000);

            }
            catch (STFException ex)
            {
                // An STFException is shown to the user and then rethrown wrapped, so it still
                // reaches the caller. Other exception types pass through here unhandled.
                UserMsg.Tell("Error performing DynamicOnResistance.cs", UserMsg.EMsgType.Error);
                throw new STFException("Error performing DynamicOnResistance customstep", ex);
            }
            return true;
        }
    }
}
