/*
 * Reports the voltage capture held in Waveform's static arrays, plus one trend derived from it.
 * PerformStep resolves the step's three settings and cancels if there is no voltage array. It then
 * asks the PowerMeas library for the time and voltage ranges and adds the raw voltage plot.
 * TrendType selects period, frequency or duty cycle, and any other text selects positive pulse
 * width. Each branch gets a per-cycle array plus summary values from the library, adds a
 * downsampled plot of the array, and adds summary attributes. A capture step must fill
 * Waveform.m_arVoltWaveform and m_arWaveformTime before this step runs.
 */
using System;
using System.Windows.Forms;
using Keysight.STF.Type;
using Keysight.STF.Utilities;
using MathWorks.MATLAB.NET.Arrays;
using Keysight.PowerMeas;

namespace CustomSteps
{
	public class ModulationAnalysis : Step
	{

		/// <summary>
		/// These are expression strings resolved at run time. Reference becomes a number, while
		/// Slope and TrendType become substituted text passed on unchanged.
		/// </summary>
		public String Reference = "";
        public String Slope = "";
        public String TrendType = "";

        /// <summary>
        /// Every measurement call goes through this instance. The first int argument of each call
        /// is the number of outputs requested, and the indices read back stay within it.
        /// </summary>
        Keysight.PowerMeas.PowerMeas pm = new PowerMeas();

        public void ClearWaveform()
        {

        }

        public override bool PerformStep()
		{
			// These three lines run outside the try block, so a failing expression is not wrapped
			// by the catch below.
			double reference = DataAPI.EvaluateExpression(Reference);
            String slope = DataAPI.SubsituteExpression(Slope);
            String trendType = DataAPI.SubsituteExpression(TrendType);

			try
			{
                // Only the voltage array is checked; the time array is cast and used as is.
                // Cancelling still returns true rather than false.
                if (Waveform.m_arVoltWaveform == null)
                {
                    UserMsg.Tell("No input voltage signal to analyse.", "Incorrect Signal Detected", UserMsg.EMsgType.Error);
                    CancelTests();
                    return true;
                }

                // This instance is used only for downsampleWaveform in the trend branches.
                Waveform wav = new Waveform();

               
                //Get waveform peak to peak
                int mindepth = 10000;
                // XYRef results are read here as resolution, minimum and maximum. The X values
                // from the full time array set the horizontal span for every plot in this step,
                // including the downsampled ones.
                MWArray[] XRangeArray = pm.XYRef(3, "X", (MWNumericArray)Waveform.m_arWaveformTime);
		
                double XResol = ((MWNumericArray)XRangeArray[0]).ToScalarDouble();
                double XMin = ((MWNumericArray)XRangeArray[1]).ToScalarDouble();
                double XMax = ((MWNumericArray)XRangeArray[2]).ToScalarDouble();

                MWArray[] YRangeArray = pm.XYRef(3, "Y", (MWNumericArray)Waveform.m_arVoltWaveform);

		double YResol = ((MWNumericArray)YRangeArray[0]).ToScalarDouble();
                double YMin = ((MWNumericArray)YRangeArray[1]).ToScalarDouble();
                double YMax = ((MWNumericArray)YRangeArray[2]).ToScalarDouble();
                // The middle of the max-to-min span: YMax 5 and YMin -1 give 2.
                double Ypp = (YMax + YMin) / 2;

                // mindepth and the zero arguments are passed unchanged to every AddWaveformResult
                // in this step.
                ReportAPI.AddWaveformResult("Voltage", Waveform.m_strVoltChan, Waveform.m_arVoltWaveform, XMin, XMax, 0, XResol, YMin, YMax, Ypp, 0, "V", mindepth);


                // These are exact, case-sensitive comparisons. Text such as "period", or an empty
                // TrendType, falls through to the pulse-width branch.
                if (trendType == "Period")
                {
                    
                    // The call requests four outputs: the per-cycle array at index 0 and three
                    // summary values at indices 1 to 3.
                    MWArray[] arrPeriod = pm.Period(4, (MWNumericArray)Waveform.m_arVoltWaveform, (MWNumericArray)Waveform.m_arWaveformTime, reference, slope);
                    // ToArray with Real keeps only the real part and returns it as a plain Array
                    // for the downsampler.
                    Array PeriodArray = ((MWNumericArray)arrPeriod[0]).ToArray(MWArrayComponent.Real);
                    double[] DownSampleArr = wav.downsampleWaveform(PeriodArray);

                    // The Y range here comes from the downsampled array, so it matches the plotted
                    // points.
                    MWArray[] YPeriodRange = pm.XYRef(3, "Y", (MWNumericArray)DownSampleArr);

		            double YPeriodResol = ((MWNumericArray)YPeriodRange[0]).ToScalarDouble();
		            double YPeriodMin = ((MWNumericArray)YPeriodRange[1]).ToScalarDouble();
                    double YPeriodMax = ((MWNumericArray)YPeriodRange[2]).ToScalarDouble();
                    double YPeriodPP = (YPeriodMax + YPeriodMin) / 2;

                    // The array is plotted across the full capture span, XMin to XMax, taken from
                    // the time array.
                    ReportAPI.AddWaveformResult("Period", "Math", DownSampleArr, XMin, XMax, 0, XResol, YPeriodMin, YPeriodMax, YPeriodPP, 0, "s", mindepth);


                    // The summary values at indices 1 to 3 are read as maximum, minimum and mean.
                    double MaxPeriod = ((MWNumericArray)arrPeriod[1]).ToScalarDouble();
                    double MinPeriod = ((MWNumericArray)arrPeriod[2]).ToScalarDouble();
                    double TotalPeriod = ((MWNumericArray)arrPeriod[3]).ToScalarDouble();
		    
                    
                    // A maximum of exactly 9999 switches all three attributes to N/A. The minimum
                    // and mean are not tested on their own.
                    if (MaxPeriod != 9999)
                    {
                        
                        ReportAPI.AddAttributeResult("Maximum Period", AttributeResult.AttributeResultTable.NoTable, MaxPeriod, "s");
                        ReportAPI.AddAttributeResult("Minimum Period", AttributeResult.AttributeResultTable.NoTable, MinPeriod, "s");
                        ReportAPI.AddAttributeResult("Mean Period", AttributeResult.AttributeResultTable.NoTable, TotalPeriod, "s");
                    }
                    else
                    {
                        
                        ReportAPI.AddAttributeResult("Maximum Period", AttributeResult.AttributeResultTable.NoTable, "N/A");
                        ReportAPI.AddAttributeResult("Minimum Period", AttributeResult.AttributeResultTable.NoTable, "N/A");
                        ReportAPI.AddAttributeResult("Mean Period", AttributeResult.AttributeResultTable.NoTable, "N/A");
                    }

                }

                else if (trendType == "Frequency")
                {
                    
                        
                    // The call requests five outputs; index 4 adds the modulation frequency. The
                    // extra 0.0 and "True" arguments go straight to the library.
                    MWArray[] arrFreq = pm.Frequency(5, (MWNumericArray)Waveform.m_arVoltWaveform, (MWNumericArray)Waveform.m_arWaveformTime, reference, slope, 0.0, "True");
                    Array freqArr = ((MWNumericArray)arrFreq[0]).ToArray(MWArrayComponent.Real);
                    double[] DownSampleArr = wav.downsampleWaveform(freqArr);

                    // In this branch only, the Y range comes from the full frequency array while
                    // the plot below uses the downsampled one. The axis limits therefore reflect
                    // every point rather than only the plotted ones.
                    MWArray[] YFreqRange = pm.XYRef(3, "Y", (MWNumericArray)freqArr);

		    double YFreqResol = ((MWNumericArray)YFreqRange[0]).ToScalarDouble();
		    double YFreqMin = ((MWNumericArray)YFreqRange[1]).ToScalarDouble();
                    double YFreqMax = ((MWNumericArray)YFreqRange[2]).ToScalarDouble();
                    double YFreqPP = (YFreqMax + YFreqMin) / 2;

                    ReportAPI.AddWaveformResult("Frequency", "Math", DownSampleArr, XMin, XMax, 0, XResol, YFreqMin, YFreqMax, YFreqPP, 0, "Hz", mindepth);


                    double freqMax = ((MWNumericArray)arrFreq[1]).ToScalarDouble();
                    double freqMin = ((MWNumericArray)arrFreq[2]).ToScalarDouble();
                    double freqTot = ((MWNumericArray)arrFreq[3]).ToScalarDouble();
                    // freqMeas, at index 4, is reported as the modulation frequency.
                    double freqMeas = ((MWNumericArray)arrFreq[4]).ToScalarDouble();
                    

                    // Only freqMax is checked; a value of 9999 there turns all four attributes
                    // into N/A.
                    if (freqMax != 9999)
                    {
                        
                        ReportAPI.AddAttributeResult("Maximum Frequency", AttributeResult.AttributeResultTable.NoTable, freqMax, "Hz");
                        ReportAPI.AddAttributeResult("Minimum Frequency", AttributeResult.AttributeResultTable.NoTable, freqMin, "Hz");
                        ReportAPI.AddAttributeResult("Mean Frequency", AttributeResult.AttributeResultTable.NoTable, freqTot, "Hz");
                        ReportAPI.AddAttributeResult("Modulation Frequency", AttributeResult.AttributeResultTable.NoTable, freqMeas, "Hz");
                    }
                    else
                    {
                        
                        ReportAPI.AddAttributeResult("Maximum Frequency", AttributeResult.AttributeResultTable.NoTable, "N/A");
                        ReportAPI.AddAttributeResult("Minimum Frequency", AttributeResult.AttributeResultTable.NoTable, "N/A");
                        ReportAPI.AddAttributeResult("Mean Frequency", AttributeResult.AttributeResultTable.NoTable, "N/A");
                        ReportAPI.AddAttributeResult("Modulation Frequency", AttributeResult.AttributeResultTable.NoTable, "N/A");
                    }

                }

                else if (trendType == "Duty Cycle")
                {
                    
                    // This has the same shape as the period branch, with results reported in
                    // percent.
                    MWArray[] arrDutyCycle = pm.DutyCycle(4, (MWNumericArray)Waveform.m_arVoltWaveform, (MWNumericArray)Waveform.m_arWaveformTime, reference, slope);
                    Array dutyCycleArr = ((MWNumericArray)arrDutyCycle[0]).ToArray(MWArrayComponent.Real);
                    double[] DownSampleArr = wav.downsampleWaveform(dutyCycleArr);

                    MWArray[] YDutyCycleRange = pm.XYRef(3, "Y", (MWNumericArray)DownSampleArr);

		     double YDutyCycleResol = ((MWNumericArray)YDutyCycleRange[0]).ToScalarDouble();
		     double YDutyCycleMin = ((MWNumericArray)YDutyCycleRange[1]).ToScalarDouble();
                    double YDutyCycleMax = ((MWNumericArray)YDutyCycleRange[2]).ToScalarDouble();
                    double YDutyCyclePP = (YDutyCycleMax + YDutyCycleMin) / 2;

                    // The unit is "%", and the library's values are reported without any scaling
                    // here.
                    ReportAPI.AddWaveformResult("Duty Cycle", "Math", DownSampleArr, XMin, XMax, 0, XResol, YDutyCycleMin, YDutyCycleMax, YDutyCyclePP, 0, "%", mindepth);
		    
                    double dutyCycleMax = ((MWNumericArray)arrDutyCycle[1]).ToScalarDouble();
                    double dutyCycleMin = ((MWNumericArray)arrDutyCycle[2]).ToScalarDouble();
                    double dutyCycleTot = ((MWNumericArray)arrDutyCycle[3]).ToScalarDouble();

                    // This is the same 9999 test on the maximum as in the other branches.
                    if (dutyCycleMax != 9999)
                    {
                        
                        ReportAPI.AddAttributeResult("Maximum Duty Cycle", AttributeResult.AttributeResultTable.NoTable, dutyCycleMax, "%");
                        ReportAPI.AddAttributeResult("Minimum Duty Cycle", AttributeResult.AttributeResultTable.NoTable, dutyCycleMin, "%");
                        ReportAPI.AddAttributeResult("Mean Duty Cycle", AttributeResult.AttributeResultTable.NoTable, dutyCycleTot, "%");
                    }
                    else
                    {
                        
                        ReportAPI.AddAttributeResult("Maximum Duty Cycle", AttributeResult.AttributeResultTable.NoTable, "N/A");
                        ReportAPI.AddAttributeResult("Minimum Duty Cycle", AttributeResult.AttributeResultTable.NoTable, "N/A");
                        ReportAPI.AddAttributeResult("Mean Duty Cycle", AttributeResult.AttributeResultTable.NoTable, "N/A");
                    }

                }

                else
                {

                    // This is the default branch, reached for any TrendType other than the three
                    // names above.
                    MWArray[] arrPosWidth = pm.PosWidth(4, (MWNumericArray)Waveform.m_arVoltWaveform, (MWNumericArray)Waveform.m_arWaveformTime, reference, slope);
                    Array posWidthArr = ((MWNumericArray)arrPosWidth[0]).ToArray(MWArrayComponent.Real);
                    double[] DownSampleArr = wav.downsampleWaveform(posWidthArr);

                    MWArray[] YPosWidthRange = pm.XYRef(3, "Y", (MWNumericArray)DownSampleArr);

		    double YPosWidthResol = ((MWNumericArray)YPosWidthRange[0]).ToScalarDouble();
		    double YPosWidthMin = ((MWNumericArray)YPosWidthRange[1]).ToScalarDouble();
                    double YPosWidthMax = ((MWNumericArray)YPosWidthRange[2]).ToScalarDouble();
                    double YPosWidthPP = (YPosWidthMax + YPosWidthMin) / 2;

                    // Plot and attribute names are fixed strings; the reference and slope used are
                    // not recorded with them.
                    ReportAPI.AddWaveformResult("Positive Pulse Width", "Math", DownSampleArr, XMin, XMax, 0, XResol, YPosWidthMin, YPosWidthMax, YPosWidthPP, 0, "s", mindepth);
		    

                    double posWidthMax = ((MWNumericArray)arrPosWidth[1]).ToScalarDouble();
                    double posWidthMin = ((MWNumericArray)arrPosWidth[2]).ToScalarDouble();
                    double posWidthTot = ((MWNumericArray)arrPosWidth[3]).ToScalarDouble();

                    // A maximum of 9999 gives N/A for all three pulse-width attributes.
                    if (posWidthMax != 9999)
                    {
                        
                        ReportAPI.AddAttributeResult("Maximum Pulse Width", AttributeResult.AttributeResultTable.NoTable, posWidthMax, "s");
                        ReportAPI.AddAttributeResult("Minimum Pulse Width", AttributeResult.AttributeResultTable.NoTable, posWidthMin, "s");
                        ReportAPI.AddAttributeResult("Mean Pulse Width", AttributeResult.AttributeResultTable.NoTable, posWidthTot, "s");
                    }
                    else
                    {
                        
                        ReportAPI.AddAttributeResult("Maximum Pulse Width", AttributeResult.AttributeResultTable.NoTable, "N/A");
                        ReportAPI.AddAttributeResult("Minimum Pulse Width", AttributeResult.AttributeResultTable.NoTable, "N/A");
                        ReportAPI.AddAttributeResult("Mean Pulse Width", AttributeResult.AttributeResultTable.NoTable, "N/A");

                    }

                }
				
				
				// Control reaches here after exactly one trend branch has added its plot and
				// attributes.
				return true;
			}
			catch (STFException ex)
			{
				// Only STFException is caught. The user is told, then the exception is rethrown
				// wrapped, with the original as its inner exception. Other exception types
				// propagate unchanged.
				UserMsg.Tell("Error performing ModulationAnalysis.cs", UserMsg.EMsgType.Error);
				throw new STFException( "Error performing ModulationAnalysis customstep", ex);
			}
		}

		
	}
}
