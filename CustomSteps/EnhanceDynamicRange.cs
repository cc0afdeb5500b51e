/*
 * Drives an oscilloscope through the device API to fit a channel's vertical scale and offset, and
 * its timebase, to the signal on it. Each FindDynamicRange overload reads the channel's extremes,
 * sets the scale to a sixth of the span and the offset to its midpoint, then leaves fresh level
 * readings in the public fields. The Autoscale overloads run the scope's autoscale, find the
 * signal period and set the time range to twenty periods. Results reach callers only through the
 * public fields, so a caller must copy them before the next call overwrites them; m_dPeriod is
 * written only by the Autoscale overloads.
 */
using System;
using System.Globalization;
using Keysight.STF.Type;

namespace CustomSteps
{
    public class EnhanceDynamicRange
    {
        /// <summary>
        /// Holds the extremes from the last FindDynamicRange call: top and base levels after the
        /// attenuation overload, maximum and minimum after the other one.
        /// </summary>
        public double m_dMax = new double();
        public double m_dMin = new double();
        /// <summary>
        /// Offset and scale keep the values computed inside FindDynamicRange's loop from VMAX and
        /// VMIN, not from the final readings that later replace m_dMax and m_dMin.
        /// </summary>
        public double m_dOffset = new double();
        public double m_dScale = new double();
        public double m_dPeriod = new double();

        /// <summary>
        /// Applies the probe attenuation factor and an optional autoscale before fitting the
        /// display. An STFException is rethrown wrapped, while other exceptions, such as a parse
        /// failure from Convert, pass through unchanged.
        /// </summary>
        public void FindDynamicRange(string strChannel_p, IFrameworkDeviceAPI DeviceAPI, double dAttenFactor_p, bool bAutoscale)
        {
            try
            {
                //if probe attenuation is against the V or A measurement
                //all probe attenuation is handled by Scope direct V or A read out
                //scale is always fixed (not change by probe)
                DeviceAPI.SendCommandToDevice(":" + strChannel_p + ":DISP ON");
                string strUnitConversion = DeviceAPI.QueryDevice(":" + strChannel_p + ":PROBE?");
                // Only the first comma-separated field of the probe reply is used as the ratio;
                // Split always returns at least one element, so index 0 exists even when the reply
                // has no comma.
                string[] findUnitConv = strUnitConversion.Split(',');
                double dUnitConv = Convert.ToDouble(findUnitConv[0], CultureInfo.InvariantCulture);

                double dScale = 0;
                // A ratio other than 1 keeps the scale reading as it is; a ratio of 1 multiplies
                // it by the attenuation factor, e.g. ratio 1, factor 10 and scale 0.5 give a scale
                // of 5.
                if (dUnitConv != 1)
                {
                    dScale = Convert.ToDouble(DeviceAPI.QueryDevice(":" + strChannel_p + ":SCALE?"), CultureInfo.InvariantCulture);
                }
                else
                {
                    dScale = dAttenFactor_p * Convert.ToDouble(DeviceAPI.QueryDevice(":" + strChannel_p + ":SCALE?"), CultureInfo.InvariantCulture);

                }

                DeviceAPI.SendCommandToDevice(":" + strChannel_p + ":PROBE " + dAttenFactor_p.ToString(CultureInfo.InvariantCulture) + ",RAT");
                DeviceAPI.SendCommandToDevice(":" + strChannel_p + ":SCALE " + dScale.ToString(CultureInfo.InvariantCulture));
                if (bAutoscale == true)
                {
                    DeviceAPI.SendCommandToDevice(":AUTOSCALE");
                    // A fixed five-second wait lets autoscale finish before any measurement is
                    // read.
                    System.Threading.Thread.Sleep(5000);
                }

                // Makes at most two passes. The first pass in which VMAX and VMIN both read below
                // 99999 writes the computed scale and offset and stops; if neither pass qualifies,
                // nothing is written, but the fields still hold the last readings.
                for (int i = 0; i < 2; i++)
                {
                    m_dMax = Convert.ToDouble(DeviceAPI.QueryDevice(":MEAS:VMAX? " + strChannel_p), CultureInfo.InvariantCulture);


                    m_dMin = Convert.ToDouble(DeviceAPI.QueryDevice(":MEAS:VMIN? " + strChannel_p), CultureInfo.InvariantCulture);
                    // Six scale units span the signal and the offset sits at its midpoint, e.g.
                    // max 5 and min -1 give scale (5 - -1) / 6 = 1 and offset 3 + -1 = 2.
                    m_dScale = (m_dMax - m_dMin) / 6;
                    m_dOffset = ((m_dMax - m_dMin) / 2) + m_dMin;

                    if (m_dMax < 99999 && m_dMin < 99999)
                    {
                        DeviceAPI.SendCommandToDevice(":" + strChannel_p + ":SCALE " + m_dScale.ToString(CultureInfo.InvariantCulture));
                        DeviceAPI.SendCommandToDevice(":" + strChannel_p + ":OFFSET " + m_dOffset.ToString(CultureInfo.InvariantCulture));
                        System.Threading.Thread.Sleep(500);
                        break;
                    }

                }
                // The final extremes come from VTOP and VBASE after the rescale and replace the
                // VMAX and VMIN values used above.
                m_dMax = Convert.ToDouble(DeviceAPI.QueryDevice(":MEAS:VTOP? " + strChannel_p), CultureInfo.InvariantCulture);
                m_dMin = Convert.ToDouble(DeviceAPI.QueryDevice(":MEAS:VBASE? " + strChannel_p), CultureInfo.InvariantCulture);

            }
            catch (STFException ex)
            {
                throw new Exception("Error performing custom step EnhanceDynamicRange ", ex);
            }

        }

        /// <summary>
        /// Centres the channel on its average reading, refines scale and offset in two
        /// unconditional passes, and ends with fresh VMAX and VMIN readings in m_dMax and m_dMin.
        /// </summary>
        public void FindDynamicRange(string strChannel_p, IFrameworkDeviceAPI DeviceAPI)
        {
            try
            {
                double dOffset = 0;
                
                //Find Difference between V or A wtih time = 0 and average V or A; help to optimize dynamic range
                if (DeviceAPI.GetDeviceModelSeries().ToString() == "Panther")
                {
                    // For the "Panther" series the average query takes the channel alone; other
                    // series put the DISPLAY qualifier before the channel.
                    dOffset = Convert.ToDouble(DeviceAPI.QueryDevice(":MEAS:VAV? " + strChannel_p), CultureInfo.InvariantCulture);
                }
                else
                {
                    dOffset = Convert.ToDouble(DeviceAPI.QueryDevice(":MEAS:VAV? DISPLAY," + strChannel_p), CultureInfo.InvariantCulture);
                }
                DeviceAPI.SendCommandToDevice(":" + strChannel_p + ":OFFSET " + dOffset.ToString(CultureInfo.InvariantCulture));
                System.Threading.Thread.Sleep(1000);

                // Both passes write scale and offset without a range check, so the second pass
                // measures the signal after the first adjustment; each pause is one second.
                for (int i = 0; i < 2; i++)
                {
                    m_dMax = Convert.ToDouble(DeviceAPI.QueryDevice(":MEAS:VMAX? " + strChannel_p), CultureInfo.InvariantCulture);


                    m_dMin = Convert.ToDouble(DeviceAPI.QueryDevice(":MEAS:VMIN? " + strChannel_p), CultureInfo.InvariantCulture);
                    m_dScale = (m_dMax - m_dMin) / 6;
                    m_dOffset = ((m_dMax - m_dMin) / 2) + m_dMin;
                    DeviceAPI.SendCommandToDevice(":" + strChannel_p + ":SCALE " + m_dScale.ToString(CultureInfo.InvariantCulture));
                    DeviceAPI.SendCommandToDevice(":" + strChannel_p + ":OFFSET " + m_dOffset.ToString(CultureInfo.InvariantCulture));
                    System.Threading.Thread.Sleep(1000);


                }
                m_dMax = Convert.ToDouble(DeviceAPI.QueryDevice(":MEAS:VMAX? " + strChannel_p), CultureInfo.InvariantCulture);
                m_dMin = Convert.ToDouble(DeviceAPI.QueryDevice(":MEAS:VMIN? " + strChannel_p), CultureInfo.InvariantCulture);

            }
            catch (STFException ex)
            {
                throw new Exception("Error performing custom step EnhanceDynamicRange ", ex);
            }

        }

        /// <summary>
        /// m_dPeriod is set from the channel's period reading.
        /// </summary>
        public void Autoscale(string strChannel_p, IFrameworkDeviceAPI DeviceAPI, double dTimeRange)
        {
            // Runs autoscale, then keeps shortening the time range while the period or either
            // level reads above 9999. It finally sets the range to twenty measured periods, or
            // restores dTimeRange if the period still reads above 9999.
            DeviceAPI.SendCommandToDevice(":AUTOSCALE");
            System.Threading.Thread.Sleep(5000);



            m_dPeriod = Convert.ToDouble(DeviceAPI.QueryDevice(":MEAS:PERIOD? " + strChannel_p), CultureInfo.InvariantCulture);

            double dMax = Convert.ToDouble(DeviceAPI.QueryDevice(":MEAS:VTOP? " + strChannel_p), CultureInfo.InvariantCulture);
            double dMin = Convert.ToDouble(DeviceAPI.QueryDevice(":MEAS:VBASE? " + strChannel_p), CultureInfo.InvariantCulture);


            double dOffset = 0;
 
            if (DeviceAPI.GetDeviceModelSeries().ToString() == "Panther")
            {
                dOffset = Convert.ToDouble(DeviceAPI.QueryDevice(":MEAS:VAV? " + strChannel_p), CultureInfo.InvariantCulture);
            }
            else
            {
                dOffset = Convert.ToDouble(DeviceAPI.QueryDevice(":MEAS:VAV? DISPLAY," + strChannel_p), CultureInfo.InvariantCulture);
            }

            double dnew_TimeRange = dTimeRange;



            // Runs 19 passes and divides the candidate range by 20 on every pass, whether or not
            // it is sent, so attempts from 1 s go 0.05 s, 0.0025 s and so on. The offset is
            // reapplied each time before the readings are repeated.
            for (int i = 1; i < 20; i++)
            {
                dnew_TimeRange = dnew_TimeRange / 20;
                if (m_dPeriod > 9999 || dMax > 9999 || dMin > 9999)
                {
                    DeviceAPI.SendCommandToDevice(":TIM:RANG " + dnew_TimeRange.ToString(CultureInfo.InvariantCulture));
                    System.Threading.Thread.Sleep(500);
                    DeviceAPI.SendCommandToDevice(":" + strChannel_p + ":OFFSET " + dOffset.ToString(CultureInfo.InvariantCulture));
                    m_dPeriod = Convert.ToDouble(DeviceAPI.QueryDevice("MEAS:PERIOD? " + strChannel_p), CultureInfo.InvariantCulture);
                    dMax = Convert.ToDouble(DeviceAPI.QueryDevice("MEAS:VTOP? " + strChannel_p), CultureInfo.InvariantCulture);
                    dMin = Convert.ToDouble(DeviceAPI.QueryDevice("MEAS:VBASE? " + strChannel_p), CultureInfo.InvariantCulture);


                    
                }
            }

            
            // Restoring the caller's range here also skips the twenty-period setting below.
            if (m_dPeriod > 9999)
            {
                DeviceAPI.SendCommandToDevice(":TIM:RANG " + dTimeRange.ToString(CultureInfo.InvariantCulture));
                return;
            }
            // For example, a 20 ms period gives a 0.4 s range.
            double dNew_period = m_dPeriod * 20;
            
            DeviceAPI.SendCommandToDevice(":TIM:RANG " + dNew_period.ToString(CultureInfo.InvariantCulture));



        }

        /// <summary>
        /// dFrequency gives the expected signal frequency. If the measured average period strays
        /// more than 20% from 1/dFrequency, the nominal period is used instead.
        /// </summary>
        public void Autoscale(string strChannelA_p, string strChannelB_p, IFrameworkDeviceAPI DeviceAPI, double dFrequency)
        {

            // used for Ampere Law Test, power fan test and transient protection test
            DeviceAPI.SendCommandToDevice(":AUTOSCALE");

            System.Threading.Thread.Sleep(5000); //2010-06-15 added because MAXINPUT is sometimes acquired before ":AUTOSCALE" finished execution.


            double[] arrPeriod = new double[3];
            double dAverage = 0;
            double dFreqDiff = 0;
            int nFreqCounter;
            for (nFreqCounter = 1; nFreqCounter <= 5; nFreqCounter++)
            {
                m_dPeriod += Convert.ToDouble(DeviceAPI.QueryDevice("MEAS:PERIOD? " + strChannelA_p));
                m_dPeriod = m_dPeriod / nFreqCounter;
            }

            // A period reading above 9999 sets the range to ten nominal periods, e.g. 50 Hz gives
            // 0.2 s, before the readings below are taken.
            if (m_dPeriod > 9999)
            {
                DeviceAPI.SendCommandToDevice(":TIM:RANG " + Convert.ToString((1 / dFrequency) * 10));
                

            }

            // Three readings are averaged. For example, an average of 0.025 s against 50 Hz
            // differs by 0.005 s, which is 25% of the 0.02 s nominal, so 0.02 s is used.
            for (nFreqCounter = 0; nFreqCounter < 3; nFreqCounter++)
            {
                arrPeriod[nFreqCounter] = Convert.ToDouble(DeviceAPI.QueryDevice("MEAS:PERIOD? " + strChannelA_p));
                dAverage += arrPeriod[nFreqCounter];
            }

            dAverage = dAverage / 3;

            dFreqDiff = Math.Abs((1 / dFrequency) - dAverage);

            if (Math.Abs(dFreqDiff / (1 / dFrequency)) > 0.2)
            {
                m_dPeriod = 1 / dFrequency;
            }
            else
            {
                m_dPeriod = dAverage;
            }


            // Twenty periods set the final range, e.g. 0.02 s gives 0.4 s; the chosen period stays
            // in m_dPeriod for callers.
            double dNew_period = m_dPeriod * 20;
            DeviceAPI.SendCommandToDevice(":TIM:RANG " + dNew_period.ToString());



        }
    }
}
