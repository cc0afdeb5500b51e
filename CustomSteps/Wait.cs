using System;
using System.Windows.Forms;
using System.Xml;
using System.Xml.Serialization;
using Keysight.STF.Type;
using Keysight.STF.Utilities;

namespace CustomSteps
{
    /// <summary>
    /// Step that pauses the sequence for a configurable number of milliseconds.
    /// </summary>
    public class Wait : Step
    {
        /// <summary>
        /// Attribute containing wait time in milliseconds
        /// </summary>
        public string Time = "";

        /// <summary>
        /// Waits for the evaluated <c>Time</c> in milliseconds.
        /// This gets called by the STF Framework
        /// </summary>
        /// <example>
        /// 	<para>
        ///     This example shows the XML code used for this class
        ///     The XML structure can be described as:
        /// 	<code>
        /// 	&lt;StandardMeasurement NumberRepeats="1" NumberRetries="0" RetriesUntilPass="False"
        /// 		  Name="Sample Measurements" Instruments="E5071A_A30002" DisableInstruments="" ActiveChannels=""
        /// 		  EnableRuleChecking="False" EnableMultiThread="False"
        /// 		   RetestSpecHigh="0.0" RetestSpecMed="0.0" RetestSpecLow="0.0" LogAdditionalData="False"
        /// 		  GoNoGoTest="False" IdenticalUnitTest="False" SelectedBinSpec="None">
        /// 		&lt;!-- OTHER UNIT INDEPENDED CustomSteps HERE -->
        /// 		<b>&lt;Step Name="Write result to file" Type="CustomSteps.Wait"
        /// 			Time="500"
        /// 			OutputParameters="gv:WriteState  " DisabledCommands=""
        /// 			TargetChassis="" TargetInstrument="" TargetChannel=""
        /// 	     	Enabled="True" RetriesUntilPass="False"  NumberRetries="0" NumberRepeats="1"
        /// 	     	OnError="NextStep" StepNumber="4" TimeOutMilliSeconds="0"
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
            // Time is an expression, so it can name a variable; the result is converted to int
            // milliseconds. A negative value other than -1 makes Thread.Sleep throw, and -1 blocks
            // forever.
            System.Threading.Thread.Sleep(Convert.ToInt32(DataAPI.EvaluateExpression(Time)));
            return true;
        }
    }
}
