/*
 * Captures CHAN1 through the Waveform helper on every run. On the first run only, it stores the
 * array that Waveform.m_arVoltWaveform then holds.
 */
using System.Windows.Forms;
using Keysight.STF.Type;
using Keysight.STF.Utilities;
using Keysight.PowerMeas;

namespace CustomSteps
{
	public class Average : Step
	{
	
		Keysight.PowerMeas.PowerMeas pm = new PowerMeas();
		Waveform wav = new Waveform();

		public static double[] m_arOldVoltWaveform;

		public override bool PerformStep()
		{
			wav.SetAPI(DeviceAPI);
			// m_arOldVoltWaveform is static, so only the first run of any Average instance takes
			// this branch.
			if (m_arOldVoltWaveform == null)
			{
                wav.getVoltageWaveform("CHAN1", "RAW", "MAX","Panther");
                m_arOldVoltWaveform = Waveform.m_arVoltWaveform;
			}
			else
			{
                wav.getVoltageWaveform("CHAN1", "RAW", "MAX","Panther");
			}

			return true;
		}
	}
}
