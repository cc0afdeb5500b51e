using System;
using System.Windows.Forms;
using System.Xml;
using System.Xml.Serialization;
using Keysight.STF.Type;
using Keysight.STF.Utilities;


namespace CustomSteps
{
    /// <summary>
    /// Step that copies one captured timebase waveform into the static Waveform store so later
    /// steps in the same sequence can read it.
    /// </summary>
    public class CursorMeasurement : Step
    {
        private string m_Waveform;

        /// <summary>
        /// <c>waveform</c> is an XML String attribute.
        /// It is tagged as an XmlAttribute so it can be serialized/de-serialized by the STF XML parser.
        /// get/set on this attribute will get/set the member variable, m_Waveform.
        /// </summary>
        /// <value>
        /// <c>String</c> that indicates name of the waveform upon requested.
        /// </value>
        /// <example>
        /// XML code for this attribute is as such
        /// <code>
        /// waveform="$(STFRoot)/Datalog/waveform.csv"
        /// </code>
        /// </example>

        [XmlAttribute("waveform")]
        public string waveform
        {
            get { return m_Waveform; }
            set { m_Waveform = value; }
        }

        /// <summary>
        /// Reads the timebase measurement waveform selected by <c>action</c> and stores it together with its time axis.
        /// This gets called by the STF Framework
        /// </summary>
        /// <example>
        /// 	<para>
        ///     This example shows the XML code used for this class
        ///     The XML structure can be described as:
        ///     <code>
        /// 	&lt;StandardMeasurement NumberRepeats="1" NumberRetries="0" RetriesUntilPass="False"
        /// 		  Name="Sample Measurements" Instruments="E4981A_A30002" DisableInstruments="" ActiveChannels=""
        /// 		  EnableRuleChecking="False" EnableMultiThread="False"
        /// 		   RetestSpecHigh="0.0" RetestSpecMed="0.0" RetestSpecLow="0.0" LogAdditionalData="False"
        /// 		  GoNoGoTest="False" IdenticalUnitTest="False" SelectedBinSpec="None">
        /// 		&lt;!-- OTHER UNIT INDEPENDED CustomSteps HERE -->
        /// 		<b>&lt;Step Name="Write result to file" Type="CustomSteps.CursorMeasurement"
        /// 			waveform="$(STFRoot)/Datalog/waveform.csv" action="Voltage"
        /// 			Commands=":DISPlay:MARKer1 ON;:DISPlay:MARKer2 ON"
        /// 			OutputParameters="gv:WriteState  " DisabledCommands=""
        /// 			TargetChassis="" TargetInstrument="" TargetChannel=""
        ///             Enabled="True" RetriesUntilPass="False"  NumberRetries="0" NumberRepeats="1"
        ///             OnError="NextStep" StepNumber="2" TimeOutMilliSeconds="0"
        /// 			SourceDataList="" TestId="1">&lt;/Step></b>
        ///
        /// 		&lt;!-- OTHER STANDARD CustomSteps HERE -->
        /// 		&lt;!-- OTHER UNIT INDEPENDED CustomSteps HERE -->
        /// 	&lt;/StandardMeasurement>
        /// 	</code></para>
        /// </example>
        /// <returns><c>true</c> When no exceptions occur</returns>
        public override bool PerformStep()
        {
            double[] waveform = null;
            double[] time = null;

            // Both arrays are passed by ref and start as null; whatever the call leaves in them is
            // stored as is, so a failed read can leave null in the store.
            UserInterfaceAPI.GetTimebaseMeasWaveform(Action, ref waveform, ref time);

            // Any action other than "Voltage" or "Current", including null or a different case,
            // lands in the output-voltage slot rather than raising an error.
            if (Action == "Voltage")
                Waveform.m_arVoltWaveform = waveform;
            else if (Action == "Current")
                Waveform.m_arCurrWaveform = waveform;
            else
                Waveform.m_arOutVoltWaveform = waveform;

            // The time axis is shared by all three waveforms, so the last capture overwrites it;
            // the voltage and current captures must use the same timebase.
            Waveform.m_arWaveformTime = time;

            // Returns true whatever was read; checking for a missing waveform is left to
            // DynamicOnResistance.
            return true;
        }
    }
}
