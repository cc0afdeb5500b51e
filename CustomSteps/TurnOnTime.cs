/*
 * Measures turn-on time from the static input and output voltage captures in Waveform and adds it,
 * with both waveforms as plots, to the report. Both voltage arrays must be present; the time array
 * is used without a check. The turn-on attribute names the plots "VIn_TurnOn" and "VOut_TurnOn",
 * which are added afterwards under those same names.
 */
using System.Windows.Forms;
using Keysight.STF.Type;
using Keysight.STF.Utilities;
using MathWorks.MATLAB.NET.Arrays;
using Keysight.PowerMeas;

namespace CustomSteps
{
	public class TurnOnTime : Step
	{

		Keysight.PowerMeas.PowerMeas pm = new PowerMeas();

		public override bool PerformStep()
		{
			
            // A missing array cancels the tests but still returns true. The output check is
            // skipped when the input check fires.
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


            // The call requests three outputs. Index 0 is read as the time, and indices 1 and 2 as
            // input and output offsets, which go into the attribute as strings.
            MWArray[] arrTurnOn = pm.TurnOn(3, (MWNumericArray)Waveform.m_arVoltWaveform, (MWNumericArray)Waveform.m_arOutVoltWaveform, (MWNumericArray)Waveform.m_arWaveformTime);
            double turnOn = ((MWNumericArray)arrTurnOn[0]).ToScalarDouble();
            double inOffset = ((MWNumericArray)arrTurnOn[1]).ToScalarDouble();
            double outOffset = ((MWNumericArray)arrTurnOn[2]).ToScalarDouble();

            
            // A value of 9999 gives an N/A attribute with no offsets or linked plot names, and the
            // plots below are still added.
            if (turnOn != 9999)
            {
                ReportAPI.AddAttributeResult("Turn On Time", AttributeResult.AttributeResultTable.NoTable,
                                                    turnOn, "s", inOffset.ToString(), outOffset.ToString(),
                                                    new string[] { "VIn_TurnOn", "VOut_TurnOn" });
            }
            else
            {
                ReportAPI.AddAttributeResult("Turn On Time", AttributeResult.AttributeResultTable.NoTable, "N/A");
            }
		
	
			//Get waveform peak to peak
			int mindepth = 10000;
			// One X range from the shared time array serves both plots, so both traces span XMin
			// to XMax.
			MWArray[] XRangeArray = pm.XYRef(3, "X", (MWNumericArray)Waveform.m_arWaveformTime);
		
			double XResol = ((MWNumericArray)XRangeArray[0]).ToScalarDouble();
			double XMin = ((MWNumericArray)XRangeArray[1]).ToScalarDouble();
			double XMax = ((MWNumericArray)XRangeArray[2]).ToScalarDouble();

			MWArray[] inYRangeArray = pm.XYRef(3, "Y", (MWNumericArray)Waveform.m_arVoltWaveform);

			double inYResol = ((MWNumericArray)inYRangeArray[0]).ToScalarDouble();
			double inYMin = ((MWNumericArray)inYRangeArray[1]).ToScalarDouble();
			double inYMax = ((MWNumericArray)inYRangeArray[2]).ToScalarDouble();
			// This is the midpoint of the trace's range: inYMin 0 and inYMax 12 give 6.
			double inYpp = (inYMax + inYMin)/2;

			MWArray[] outYRangeArray = pm.XYRef(3, "Y", (MWNumericArray)Waveform.m_arOutVoltWaveform);

			double outYResol = ((MWNumericArray)outYRangeArray[0]).ToScalarDouble();
			double outYMin = ((MWNumericArray)outYRangeArray[1]).ToScalarDouble();
			double outYMax = ((MWNumericArray)outYRangeArray[2]).ToScalarDouble();
			double outYpp = (outYMax + outYMin)/2;

			ReportAPI.AddWaveformResult("VIn_TurnOn", Waveform.m_strVoltChan, Waveform.m_arVoltWaveform, XMin, XMax, 0, 
                                                XResol, inYMin, inYMax, inYpp, 0, "V", mindepth);

            ReportAPI.AddWaveformResult("VOut_TurnOn", Waveform.m_strOutputVoltChan, Waveform.m_arOutVoltWaveform, XMin, XMax, 0,
                                                XResol, outYMin, outYMax, outYpp, 0, "V", mindepth);
		
			return true;
		
		}
	}
}
