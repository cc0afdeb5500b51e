/*
 * Runs a channel deskew between a voltage channel and a current channel of an oscilloscope from a
 * Windows form. The caller sets channels and attenuations before showing the form. On load, those
 * values select combo box entries, and the change handlers then write names such as "Channel3"
 * back into the fields. Perform Deskew passes the fields to PerformDeSkew, which sends SCPI-style
 * commands through the device API, measures threshold crossing times on both signals and writes
 * their difference as probe skew on the current channel. After a run the caller reads the means
 * and skews through the getters, and Close saves the selected indices to a text file.
 */
using System;
using System.Globalization;
using System.IO;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using Keysight.STF.Type;
using Keysight.STF.Utilities;
using CustomSteps;

namespace CustomSteps
{
    /// <summary>
    /// Form that performs channel deskew between a voltage channel and a current channel of the scope.
    /// </summary>
    public class DeskewForm : Form
    {
        #region Class Variables
        string strVoltChan = "CHANNEL1";
        string strCurrChan = "CHANNEL2";
        string strVoltAtten = "20";
        string strCurrAtten = "10";
        /// <summary>
        /// Midpoints between the top and base of each signal, written by PerformDeSkew as it goes.
        /// They stay 0 until a run computes them, and a failed run leaves whatever was computed
        /// before the failing check.
        /// </summary>
        double dVoltMean, dCurrMean;
        /// <summary>
        /// Set only after a successful run, by reading each channel's PROBE:SKEW back from the
        /// scope. Until then the skew getters return 0.
        /// </summary>
        double dVoltChanSkew, dCurrChanSkew;
        #endregion

        // Windows Form Designer variables
        private IFrameworkDeviceAPI m_DeviceAPI;
        /// <summary>
        /// Used in the shown code only to set the "Deskew" variable after a successful run. All
        /// scope traffic goes through m_DeviceAPI.
        /// </summary>
        private IFrameworkDataAPI m_DataAPI;
        private System.ComponentModel.IContainer components;
        private GroupBox groupConfig;
        private WebBrowser webConnect;
        private Button btnDone;
        private ComboBox cbCurrAtten;
        private ComboBox cbVoltAtten;
        private ComboBox cbCurrentChan;
        private ComboBox cbVoltageChan;
        private Label lblCurrChan;
        private Label lblVoltAtten;
        private Label lblCurrAtten;
        private Label lblVoltChan;
        private GroupBox groupStatus;
        private Label lblStatus;
        private Button btnRun;      
   

        /// <summary>
        /// Only stores the two APIs, so constructing the form sends nothing to the scope. Device
        /// commands start from the Perform Deskew button.
        /// </summary>
        public DeskewForm(IFrameworkDeviceAPI DeviceAPI, IFrameworkDataAPI DataAPI)
        {
            InitializeComponent();

            m_DeviceAPI = DeviceAPI;
            m_DataAPI = DataAPI;
        } // End DeskewForm

        /// <summary>
        /// After the form has loaded, this returns the form written by
        /// cbVoltageChan_SelectedIndexChanged, such as "Channel1". That is not necessarily the
        /// string passed to SetVoltageChannel.
        /// </summary>
        public string GetVoltageChannel()
        {
            return strVoltChan;
        }

        public string GetCurrentChannel()
        {
            return strCurrChan;
        }

        /// <summary>
        /// Returns the skew read back from the voltage channel after the last successful run.
        /// PerformDeSkew sets that channel to 0.0 and writes a measured value only to the current
        /// channel.
        /// </summary>
        public Double GetVoltageSkew()
        {
            return dVoltChanSkew;
        }

        public Double GetCurrentSkew()
        {
            return dCurrChanSkew;
        }
        /// <summary>
        /// Midpoint of the voltage signal from the last top and base measurement, computed as (max
        /// - min) / 2 + min. For example, top 10 and base 2 give 6.
        /// </summary>
        public Double GetMeanVoltage()
        {
            return dVoltMean;
        }

        public Double GetMeanCurrent()
        {
            return dCurrMean;
        }
        
        /// <summary>
        /// Call before the form loads so that ReadConfigValues can show the value. Its last
        /// character selects the channel there.
        /// </summary>
        public void SetVoltageChannel(string strChannel_p)
        {
            strVoltChan = strChannel_p;
        }

        /// <summary>
        /// Works the same way as SetVoltageChannel: only the last character is used on load, so
        /// "CHAN3" selects "Channel 3".
        /// </summary>
        public void SetCurrentChannel(string strChannel_p)
        {
            strCurrChan = strChannel_p;
        }

        /// <summary>
        /// Only a value that equals one of the list entries "1" through "1000" can be selected. The
        /// stored string is parsed into the probe attenuation when a run starts.
        /// </summary>
        public void SetVoltageAttenuation(string strAtten_p)
        {
            strVoltAtten = strAtten_p;
        }

        public void SetCurrentAttenuation(string strAtten_p)
        {
            strCurrAtten = strAtten_p;
        }
        /****************************************** Main Code Section ***************************/
        private void DeskewForm_Load(object sender, EventArgs e)
        {


            // Loads the setup help page from the Help folder under ScopeDeskew.m_strPath into the
            // browser, which fills the form above the docked configuration group.
            webConnect.Navigate(ScopeDeskew.m_strPath + "\\Help\\DeskewSetup.html");

            // ReadConfigValues selects entries from the fields. Each changed selection raises
            // SelectedIndexChanged, so the handlers rewrite the channel fields into the "ChannelN"
            // form before any run.
            if (!ReadConfigValues())
            {
                cbVoltageChan.SelectedIndex = 0;
                cbCurrentChan.SelectedIndex = 2;
                cbVoltAtten.SelectedIndex = 4;
                cbCurrAtten.SelectedIndex = 3;
            }
            // Repaints invalidated areas right away so the selections show before loading
            // finishes.
            Update();
        
        } // End DeskewForm_Load

        private void webConnect_DocumentCompleted(object sender, WebBrowserDocumentCompletedEventArgs e)
        {

        }

        private void btnDone_Click(object sender, EventArgs e)
        {
            // Saves the four selected indices, not their texts, then closes. Saving happens
            // whether or not a deskew was run.
            SaveConfigValues();
            Close();
        }

        private void groupConfig_Enter(object sender, EventArgs e)
        {

        }

        private void cbVoltageChan_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Turns a list entry into a scope channel name by removing the second-to-last
            // character, which is the space. "Channel 3" has length 9, so Remove(7, 1) gives
            // "Channel3". This relies on the single-digit channel numbers in the list.
            strVoltChan = cbVoltageChan.SelectedItem.ToString();
            strVoltChan = strVoltChan.Remove(strVoltChan.Length - 2 ,1);
        }

        private void cbCurrentChan_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Same conversion for the current channel: "Channel 2" becomes "Channel2".
            strCurrChan = cbCurrentChan.SelectedItem.ToString();
            strCurrChan = strCurrChan.Remove(strCurrChan.Length - 2,1);
        }

        private void cbVoltAtten_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Stores the list text, such as "20", which btnRun_Click_2 parses into the attenuation
            // passed to PerformDeSkew.
            strVoltAtten = cbVoltAtten.SelectedItem.ToString();
        }

        private void cbCurrAtten_SelectedIndexChanged(object sender, EventArgs e)
        {
            strCurrAtten = cbCurrAtten.SelectedItem.ToString();
        }

        private void btnRun_Click(object sender, EventArgs e)
        {

        }

        #region Configuration Settings

        private void SaveConfigValues()
        {
            // Writes four lines such as "Voltage Channel: 0" to TestData\Config.txt under
            // ScopeDeskew.m_strPath, creating the folder first. File.CreateText replaces any
            // existing file, and a box with no selection is written as -1.
            if (Directory.Exists(ScopeDeskew.m_strPath + "\\TestData") == false)
            {
                Directory.CreateDirectory(ScopeDeskew.m_strPath + "\\TestData");
            }
            using (StreamWriter outputFile = File.CreateText(ScopeDeskew.m_strPath + "\\TestData\\Config.txt"))
            {
                outputFile.WriteLine("Voltage Channel: " + cbVoltageChan.SelectedIndex.ToString());
                outputFile.WriteLine("Current Channel: " + cbCurrentChan.SelectedIndex.ToString());
                outputFile.WriteLine("Voltage Attenuation: " + cbVoltAtten.SelectedIndex.ToString());
                outputFile.WriteLine("Current Attenuation: " + cbCurrAtten.SelectedIndex.ToString());
                outputFile.Close();

            }

        } // End SaveConfigValues

        private bool ReadConfigValues()
        {
            // Selects the list entry of the channel's number, the name's last character, whether
            // the name came as CHAN1, CHANNEL1 or Channel1. The attenuations only take effect when
            // they equal a list entry exactly.
            cbVoltageChan.SelectedItem = "Channel " + strVoltChan.Substring(strVoltChan.Length - 1);
            cbCurrentChan.SelectedItem = "Channel " + strCurrChan.Substring(strCurrChan.Length - 1);
            // Setting SelectedItem raises SelectedIndexChanged when the selection changes, so the
            // attenuation handlers then store the list entry's own text.
            cbVoltAtten.SelectedItem = strVoltAtten;
            cbCurrAtten.SelectedItem = strCurrAtten;
          
            return true;
        } // End ReadConfigValues
        #endregion

        /// <summary>
        /// Run channel deskew
        /// </summary>
        private void btnRun_Click_2(object sender, EventArgs e)
        {
            // The status is set and painted before the run because PerformDeSkew blocks the UI
            // thread for several seconds of sleeps and device queries.
            lblStatus.ForeColor = Color.Black;
            lblStatus.Text = "Performing channel deskew ... ";
            Update();
            bool bSuccess;
            // The attenuation strings are parsed with the current culture. The list entries are
            // whole numbers, so decimal separators play no part. On false, PerformDeSkew has
            // already written its own red message, so this handler leaves the label alone.
            bSuccess = PerformDeSkew(strVoltChan, strCurrChan, Convert.ToDouble(strVoltAtten), Convert.ToDouble(strCurrAtten));
            if (bSuccess == true)
            {
                // Reads both skews back with InvariantCulture so the scope's decimal point parses
                // on any locale. The voltage channel was zeroed during the run, and the current
                // channel holds the offset just written.
                dVoltChanSkew = Convert.ToDouble(m_DeviceAPI.QueryDevice(":" + strVoltChan + ":PROBE:SKEW?"), CultureInfo.InvariantCulture);
                dCurrChanSkew = Convert.ToDouble(m_DeviceAPI.QueryDevice(":" + strCurrChan + ":PROBE:SKEW?"), CultureInfo.InvariantCulture);

                lblStatus.Text = "Saving deskew values";
                Update();
                lblStatus.Text = "Deskew was successful! Click Close to exit deskew.\n" + strVoltChan + " : " + dVoltChanSkew.ToString() + "s\n" + strCurrChan + " : " + dCurrChanSkew.ToString() + "s";
                lblStatus.ForeColor = Color.MediumSeaGreen;
                Update();

                // Flags completion through the data API only on success. A failed run leaves the
                // variable unchanged.
                m_DataAPI.SetVar("Deskew", "Done");
            }

        } // End btnRun_Click_2
        /****************************************** DeSkew **************************************/
        private bool PerformDeSkew(string strVoltChan, string strCurrChan, double dVoltAtt, double dCurrAtt)
        {
            try
            {
                string sDeviceModel;
                EnhanceDynamicRange objedr;
                Double dPeriod, dVmax, dVmin, dImax, dImin;
                int iTrigRes;
                Double dVolt20, dVolt80, dCurrNeg80;
                Double dVoltHalfTime, dVolt80Time, dCurrNeg80Time, dCurrPosHalfTime;
                Double dTimeRange, dTimeDiff, dSamps;
                Waveform objWaveform;
                double srate;

                // The model series selects one of two command sets. "Panther" takes the first
                // block, and any other series falls through to the block after it. Each block ends
                // in its own return.
                sDeviceModel = DeviceSeries.ToString(m_DeviceAPI.GetDeviceModelSeries());
                if (sDeviceModel == "Panther") // Check if Panther device has been selected
                {
                    // Set up the scope
                    //Reset all of the delay so we can be sure we are not exceeding limits
                    m_DeviceAPI.SendCommandToDevice(":" + strVoltChan + ":PROBE:SKEW 0.0");
                    m_DeviceAPI.SendCommandToDevice(":" + strCurrChan + ":PROBE:SKEW 0.0");
                    // This branch sets the selected attenuation directly as the probe factor on
                    // both channels. The other branch sets a ratio of 1 and passes the attenuation
                    // to FindDynamicRange instead.
                    m_DeviceAPI.SendCommandToDevice(":" + strVoltChan + ":PROBE " + dVoltAtt.ToString(CultureInfo.InvariantCulture));
                    m_DeviceAPI.SendCommandToDevice(":" + strCurrChan + ":PROBE " + dCurrAtt.ToString(CultureInfo.InvariantCulture));
                    // The current channel is switched to amperes before its range is measured, so
                    // its levels below are in that unit.
                    m_DeviceAPI.SendCommandToDevice(":" + strCurrChan + ":UNITS AMP");

                    objedr = new EnhanceDynamicRange();
                    // Autoscale on the voltage channel provides m_dPeriod, which sets the first
                    // timebase window to half a period. FindDynamicRange fills m_dMax and m_dMin
                    // for one channel per call, so each pair is copied before the next call
                    // overwrites it.
                    objedr.Autoscale(strVoltChan, m_DeviceAPI, 0.0001);
                 
                    dPeriod = objedr.m_dPeriod;
                    objedr.FindDynamicRange(strVoltChan, m_DeviceAPI);
                    dVmax = objedr.m_dMax;
                    dVmin = objedr.m_dMin;
                    objedr.FindDynamicRange(strCurrChan, m_DeviceAPI);
                    dImax = objedr.m_dMax;
                    dImin = objedr.m_dMin;

                    // Half the span plus the minimum. For example, max 12 and min 2 give 7.
                    dVoltMean = (dVmax - dVmin) / 2.0f + dVmin;
                    dCurrMean = (dImax - dImin) / 2.0f + dImin;

                    // A mean above these bounds counts as no usable signal. The voltage bound is
                    // 999999 and the current bound is 99999.
                    if (dVoltMean > 999999.0f)
                    {
                        lblStatus.ForeColor = Color.Red;
                        lblStatus.Text = "No signal on " + strVoltChan + " detected or signal amplitude is too low. \n" +
                                            "Make sure switch S1 is in the correct orientation. \n" +
                                            "Also verify the test configuration including the voltage channel and the probe attenuation.";
                        Update();
                        return false;
                    } // End if
                    if (dCurrMean > 99999.0f)
                    {
                        lblStatus.ForeColor = Color.Red;
                        lblStatus.Text = "No signal on " + strCurrChan + " detected or signal amplitude is too low. \n" +
                                         "Make sure switch S1 is in the correct orientation. \n" +
                                         "Also verify the test configuration including the current channel and the probe attenuation.";
                        Update();
                        return false;
                    } // End if

                    //Setup averaging in scope
                    m_DeviceAPI.SendCommandToDevice(":ACQ:COUNT 16");
                    // Averages 16 acquisitions so the top, base and crossing measurements below
                    // work on a steadier trace.
                    m_DeviceAPI.SendCommandToDevice(":ACQ:TYPE AVER");

                    //Determine crossing points of common mode signal
                    dVmax = Convert.ToDouble(m_DeviceAPI.QueryDevice(":MEAS:VTOP? " + strVoltChan), CultureInfo.InvariantCulture);
                    dVmin = Convert.ToDouble(m_DeviceAPI.QueryDevice(":MEAS:VBASE? " + strVoltChan), CultureInfo.InvariantCulture);
                    dImax = Convert.ToDouble(m_DeviceAPI.QueryDevice(":MEAS:VTOP? " + strCurrChan), CultureInfo.InvariantCulture);
                    dImin = Convert.ToDouble(m_DeviceAPI.QueryDevice(":MEAS:VBASE? " + strCurrChan), CultureInfo.InvariantCulture);

                    //Query the measurements every time because calls to measurements will update them
                    dVoltMean = (dVmax - dVmin) / 2.0f + dVmin;
                    dCurrMean = (dImax - dImin) / 2.0f + dImin;

                    // dVolt20 holds the 20% level and dVolt80 the 80% level; dCurrNeg80 is the 80%
                    // level of the current. Example: Vmax 10, Vmin 0 gives 2 and 8.
                    dVolt20 = 0.2 * (dVmax - dVmin) + dVmin;
                    dVolt80 = 0.8 * (dVmax - dVmin) + dVmin;
                    dCurrNeg80 = 0.8 * (dImax - dImin) + dImin;

                    // Triggers on the rising edge of the voltage channel at its 20% level in
                    // NORMAL sweep. The window is half a period wide and starts at position 0.
                    m_DeviceAPI.SendCommandToDevice(":TRIG:EDGE:SOURCE " + strVoltChan);
                    m_DeviceAPI.SendCommandToDevice(":TRIG:SWEEP NORMAL");
                    m_DeviceAPI.SendCommandToDevice(":TRIG:EDGE:SLOPE POS");
                    m_DeviceAPI.SendCommandToDevice(":TRIG:EDGE:LEVEL " + dVolt20.ToString(CultureInfo.InvariantCulture));
                    m_DeviceAPI.SendCommandToDevice(":TIM:RANG " + (dPeriod / 2).ToString(CultureInfo.InvariantCulture));
                    m_DeviceAPI.SendCommandToDevice(":TIM:POS 0.0");
                    // After a one-second settle, *CLS clears the status data, and :TER? is read a
                    // second later. A result of 0 counts as no trigger, and one more second is
                    // allowed before the run fails.
                    System.Threading.Thread.Sleep(1000);
                    m_DeviceAPI.SendCommandToDevice("*CLS");
                    System.Threading.Thread.Sleep(1000);
                    iTrigRes = Convert.ToInt32(m_DeviceAPI.QueryDevice(":TER?"));
                    if (iTrigRes == 0)
                    {
                        System.Threading.Thread.Sleep(1000);
                        iTrigRes = Convert.ToInt32(m_DeviceAPI.QueryDevice(":TER?"));
                        if (iTrigRes == 0)
                        {
                            lblStatus.ForeColor = Color.Red;
                            lblStatus.Text = "Did not detect scope trigger! No measurement made.";
                            Update();
                            return false;
                        }
                    }

                    // Times of the first rising (+1) crossings of the 20% and 80% voltage levels
                    // and of the 80% current level. dVoltHalfTime holds the 20% time here and is
                    // reused later for the mean crossing.
                    dVoltHalfTime = Convert.ToDouble(m_DeviceAPI.QueryDevice(":MEAS:TValue? " + dVolt20.ToString(CultureInfo.InvariantCulture) + ",+1," + strVoltChan), CultureInfo.InvariantCulture);
                    dVolt80Time = Convert.ToDouble(m_DeviceAPI.QueryDevice(":MEAS:TValue? " + dVolt80.ToString(CultureInfo.InvariantCulture) + ",+1," + strVoltChan), CultureInfo.InvariantCulture);
                    dCurrNeg80Time = Convert.ToDouble(m_DeviceAPI.QueryDevice(":MEAS:TValue? " + dCurrNeg80.ToString(CultureInfo.InvariantCulture) + ",+1," + strCurrChan), CultureInfo.InvariantCulture);


                    // Any time above 99999 counts as a crossing the scope could not find.
                    if (dVoltHalfTime > 99999.0f || dVolt80Time > 99999.0f || dCurrNeg80Time > 99999.0f)
                    {
                        lblStatus.ForeColor = Color.Red;
                        lblStatus.Text = "Unable to detect 20% and 80% threshold of voltage signal. Suspect signal is too noisy.\n " +
                                                     "Make sure the suitable probe attenuations are selected.";
                        Update();
                        return false;
                    } // End if

                    // Calculate the position for 100% duration and recalibrate
                    dTimeRange = (Math.Abs(dVolt80Time - dVoltHalfTime) + Math.Abs(dVoltHalfTime - dCurrNeg80Time)) * 3.0f;

                    // INCOST these changes toa void needing to need the common mode voltage and instead
                    // trigger on the middle of the voltage rise/falls
                    double deltaX;

                    // When the current's 80% crossing comes later than the voltage's, the window
                    // is shifted by a tenth of dTimeRange (450 ns gives 45 ns) before remeasuring.
                    if (dVolt80Time > dCurrNeg80Time)
                    {
                        deltaX = 0.0f;
                    }
                    else
                    {
                        deltaX = dTimeRange / 10.0f;
                    }
                    // Position and range replace the half-period window, and the mean crossing
                    // queries that follow measure on this new window.
                    m_DeviceAPI.SendCommandToDevice(":TIM:POS " + deltaX.ToString(CultureInfo.InvariantCulture));
                    m_DeviceAPI.SendCommandToDevice(":TIM:RANG " + dTimeRange.ToString(CultureInfo.InvariantCulture));

                    //Find first +ve common mode crossing
                    dVoltHalfTime = Convert.ToDouble(m_DeviceAPI.QueryDevice(":MEAS:TValue? " + dVoltMean.ToString(CultureInfo.InvariantCulture) + ",+1," + strVoltChan), CultureInfo.InvariantCulture);

                    //Find first -ve common mode crossing
                    dCurrPosHalfTime = Convert.ToDouble(m_DeviceAPI.QueryDevice(":MEAS:TValue? " + dCurrMean.ToString(CultureInfo.InvariantCulture) + ",-1," + strCurrChan), CultureInfo.InvariantCulture);

                    // The voltage mean is measured on a rising crossing and the current mean on a
                    // falling one (-1). If no falling crossing is found, the first rising crossing
                    // of the current is used instead.
                    if (dCurrPosHalfTime > 99999.0f)
                    {
                        dCurrPosHalfTime = Convert.ToDouble(m_DeviceAPI.QueryDevice(":MEAS:TValue? " + dCurrMean.ToString(CultureInfo.InvariantCulture) + ",+1," + strCurrChan), CultureInfo.InvariantCulture); //try again
                    }

                    // Both crossing times must be valid. dTimeDiff is an absolute value, so the
                    // sign is added as text. If the voltage crosses at 30 ns and the current at 20
                    // ns, the current channel gets a skew of minus 10 ns. The reverse order gives
                    // plus 10 ns.
                    if (dCurrPosHalfTime < 99999.0f && dVoltHalfTime < 99999.0f)
                    {
                        //Determine the skew between channels
                        dTimeDiff = Math.Abs(dVoltHalfTime - dCurrPosHalfTime);

                        if (dVoltHalfTime > dCurrPosHalfTime)
                        {
                            m_DeviceAPI.SendCommandToDevice(":" + strCurrChan + ":PROBE:SKEW -" + dTimeDiff.ToString(CultureInfo.InvariantCulture));
                        }
                        else
                        {
                            m_DeviceAPI.SendCommandToDevice(":" + strCurrChan + ":PROBE:SKEW " + dTimeDiff.ToString(CultureInfo.InvariantCulture));
                        }
                        // Call waveform infrastructure here to do waveform eye comparision
                        m_DeviceAPI.SendCommandToDevice(":DIG");

                        // After ":DIG" acquires a new record with the skew applied, a Waveform
                        // object bound to the device API reads voltage, current and time data. The
                        // series name is passed as the last argument.
                        objWaveform = new Waveform();
                        objWaveform.SetAPI(m_DeviceAPI);
                        objWaveform.getVoltageWaveform(strVoltChan, "MAX", "MAX", "Panther");
                        objWaveform.getCurrentWaveform(strCurrChan, "MAX", "MAX", "Panther");
                        objWaveform.getTime(strVoltChan, "MAX", "MAX", "Panther");

                        return true;
                    } // End if
                    // Reached when either mean crossing time stays above 99999.
                    lblStatus.ForeColor = Color.Red;
                    lblStatus.Text = "Unable to detect center crossing of signals. Suspect signal is too noisy. \n" +
                        "Make sure the suitable probe attenuations are selected.";
                    Update();
                    return false;
                }
                // Set up the scope
                //Reset all of the delay so we can be sure we are not exceeding limits
                m_DeviceAPI.SendCommandToDevice(":" + strVoltChan + ":INPUT DC");
                m_DeviceAPI.SendCommandToDevice(":" + strCurrChan + ":INPUT DC");
                m_DeviceAPI.SendCommandToDevice(":" + strVoltChan + ":PROBE:SKEW 0.0");
                m_DeviceAPI.SendCommandToDevice(":" + strCurrChan + ":PROBE:SKEW 0.0");
                m_DeviceAPI.SendCommandToDevice(":" + strVoltChan + ":PROBE:EXT OFF");
                m_DeviceAPI.SendCommandToDevice(":" + strCurrChan + ":PROBE:EXT:GAIN 1,RAT");
                m_DeviceAPI.SendCommandToDevice(":" + strVoltChan + ":PROBE 1,RAT");
                m_DeviceAPI.SendCommandToDevice(":" + strCurrChan + ":PROBE 1,RAT");
                m_DeviceAPI.SendCommandToDevice(":" + strCurrChan + ":UNITS AMP");

                // Waits half a second after the channel setup before autoscaling.
                System.Threading.Thread.Sleep(500);
                objedr = new EnhanceDynamicRange();
                objedr.Autoscale(strVoltChan, m_DeviceAPI, 0.0001);

                // Find voltage mid point
                dPeriod = objedr.m_dPeriod;
                objedr.FindDynamicRange(strVoltChan, m_DeviceAPI, dVoltAtt, true);
                dVmax = objedr.m_dMax;
                dVmin = objedr.m_dMin;
                dVoltMean = (dVmax - dVmin) / 2.0f + dVmin;

                m_DeviceAPI.SendCommandToDevice(":TRIGGER:SWEEP TRIGGERED"); // Required for infiniium to find the trigger level we want
                m_DeviceAPI.SendCommandToDevice(":TRIG:EDGE:SOURCE " + strVoltChan);
                // The trigger level is set to the voltage midpoint before the current channel's
                // range is measured and before the no-signal checks below run.
                m_DeviceAPI.SendCommandToDevice(":TRIG:LEVEL " + strVoltChan + "," + dVoltMean.ToString(CultureInfo.InvariantCulture));
                // Find Current mid point
                objedr.FindDynamicRange(strCurrChan, m_DeviceAPI, dCurrAtt, false);
                dImax = objedr.m_dMax;
                dImin = objedr.m_dMin;
                dCurrMean = (dImax - dImin) / 2.0f + dImin;
                // Same bounds as in the Panther block: 999999 for the voltage mean and 99999 for
                // the current mean.
                if (dVoltMean > 999999.0f)
                {
                    lblStatus.ForeColor = Color.Red;
                    lblStatus.Text = "No signal on " + strVoltChan + " detected or signal amplitude is too low. \n" +
                                        "Make sure switch S1 is in the correct orientation. \n" +
                                        "Also verify the test configuration including the voltage channel and the probe attenuation.";
                    Update();
                    return false;
                } // End if
                if (dCurrMean > 99999.0f)
                {
                    lblStatus.ForeColor = Color.Red;
                    lblStatus.Text = "No signal on " + strCurrChan + " detected or signal amplitude is too low. \n" +
                                     "Make sure switch S1 is in the correct orientation. \n" +
                                     "Also verify the test configuration including the current channel and the probe attenuation.";
                    Update();
                    return false;
                } // End if

                //Setup averaging in scope
                m_DeviceAPI.SendCommandToDevice(":ACQ:AVER ON");
                m_DeviceAPI.SendCommandToDevice(":ACQ:AVER:COUNT 16");

                //Determine crossing points of common mode signal
                dVmax = Convert.ToDouble(m_DeviceAPI.QueryDevice(":MEAS:VTOP? " + strVoltChan), CultureInfo.InvariantCulture);
                dVmin = Convert.ToDouble(m_DeviceAPI.QueryDevice(":MEAS:VBASE? " + strVoltChan), CultureInfo.InvariantCulture);
                dImax = Convert.ToDouble(m_DeviceAPI.QueryDevice(":MEAS:VTOP? " + strCurrChan), CultureInfo.InvariantCulture);
                dImin = Convert.ToDouble(m_DeviceAPI.QueryDevice(":MEAS:VBASE? " + strCurrChan), CultureInfo.InvariantCulture);

                //Query the measurements every time because calls to measurements will update them
                dVoltMean = (dVmax - dVmin) / 2.0f + dVmin;
                dCurrMean = (dImax - dImin) / 2.0f + dImin;
                dVolt20 = 0.2 * (dVmax - dVmin) + dVmin;
                dVolt80 = 0.8 * (dVmax - dVmin) + dVmin;
                dCurrNeg80 = 0.8 * (dImax - dImin) + dImin;

                //Find first +ve common mode crossing;
                m_DeviceAPI.SendCommandToDevice(":TRIGGER:SWEEP TRIGGERED");
                // Sends the trigger level again, now at the midpoint taken from the averaged top
                // and base.
                m_DeviceAPI.SendCommandToDevice(":TRIGGER:LEVEL " + strVoltChan + "," + dVoltMean.ToString(CultureInfo.InvariantCulture));
                m_DeviceAPI.SendCommandToDevice(":TRIGGER:HOLDOFF 1.0E-06");
                m_DeviceAPI.SendCommandToDevice(":TRIGGER:SWEEP TRIG");
                // Advanced violation trigger that fires when a negative pulse on the voltage
                // channel is wider than 100 ns, with a 1 µs holdoff. The window is again half a
                // period from position 0.
                m_DeviceAPI.SendCommandToDevice(":TRIGGER:MODE ADV");
                m_DeviceAPI.SendCommandToDevice(":TRIGGER:ADV:MODE VIOL");
                m_DeviceAPI.SendCommandToDevice(":TRIGGER:ADV:VIOL:MODE PWID");
                m_DeviceAPI.SendCommandToDevice(":TRIGGER:ADV:VIOL:PWID:DIR GTH");
                m_DeviceAPI.SendCommandToDevice(":TRIGGER:ADV:VIOL:PWID:WIDT 100.0E-9");
                m_DeviceAPI.SendCommandToDevice(":TRIGGER:ADV:VIOL:PWID:POL NEG");
                m_DeviceAPI.SendCommandToDevice(":TRIGGER:ADV:VIOL:PWID:SOUR " + strVoltChan);
                m_DeviceAPI.SendCommandToDevice(":TIM:RANG " + (dPeriod / 2).ToString(CultureInfo.InvariantCulture));
                m_DeviceAPI.SendCommandToDevice(":TIM:POS 0.0");
                System.Threading.Thread.Sleep(1000);
                m_DeviceAPI.SendCommandToDevice("*CLS");
                System.Threading.Thread.Sleep(1000);
                // Same trigger check as in the other block: :TER? is read after *CLS, and the run
                // fails if a second read a second later is still 0.
                iTrigRes = Convert.ToInt32(m_DeviceAPI.QueryDevice(":TER?"));
                if (iTrigRes == 0)
                {
                    System.Threading.Thread.Sleep(1000);
                    iTrigRes = Convert.ToInt32(m_DeviceAPI.QueryDevice(":TER?"));
                    if (iTrigRes == 0)
                    {
                        lblStatus.ForeColor = Color.Red;
                        lblStatus.Text = "Did not detect scope trigger! No measurement made.";
                        Update();
                        return false;
                    }
                }
                // Uses TVolt? in place of TValue? with the same level, first-rising-edge and
                // source arguments. Results are checked against 99999 in the same way.
                dVoltHalfTime = Convert.ToDouble(m_DeviceAPI.QueryDevice(":MEAS:TVolt? " + dVolt20.ToString(CultureInfo.InvariantCulture) + ",+1," + strVoltChan), CultureInfo.InvariantCulture);
                dVolt80Time = Convert.ToDouble(m_DeviceAPI.QueryDevice(":MEAS:TVolt? " + dVolt80.ToString(CultureInfo.InvariantCulture) + ",+1," + strVoltChan), CultureInfo.InvariantCulture);
                dCurrNeg80Time = Convert.ToDouble(m_DeviceAPI.QueryDevice(":MEAS:TVolt? " + dCurrNeg80.ToString(CultureInfo.InvariantCulture) + ",+1," + strCurrChan), CultureInfo.InvariantCulture);
                if (dVoltHalfTime > 99999.0f || dVolt80Time > 99999.0f || dCurrNeg80Time > 99999.0f)
                {
                    lblStatus.ForeColor = Color.Red;
                    lblStatus.Text = "Unable to detect 20% and 80% threshold of voltage signal. Suspect signal is too noisy.\n " +
                                                 "Make sure the suitable probe attenuations are selected.";
                    Update();
                    return false;
                } // End if

                // Calculate the position for 100% duration and recalibrate
                dTimeRange = (Math.Abs(dVolt80Time - dVoltHalfTime) + Math.Abs(dVoltHalfTime - dCurrNeg80Time)) * 3.0f;

                // Only the range changes here. The position stays at 0.0, so no deltaX shift
                // applies in this block.
                m_DeviceAPI.SendCommandToDevice(":TIM:RANG " + dTimeRange.ToString(CultureInfo.InvariantCulture));

                //Find first +ve common mode crossing
                m_DeviceAPI.SendCommandToDevice(":ACQ:SRATE 2E+9");
                // The sample rate is requested as 2E+9 and then read back, so the point count uses
                // the rate the scope actually set.
                srate = Convert.ToDouble(m_DeviceAPI.QueryDevice(":ACQ:SRATE?"), CultureInfo.InvariantCulture);

                // Example: dTimeRange = 450 ns at 2e9 Sa/s gives 900 points.
                dSamps = Math.Round(dTimeRange * srate);
                // Math.Round gives a whole number, so the points command gets no fraction.
                m_DeviceAPI.SendCommandToDevice(":ACQ:POINTS " + dSamps.ToString(CultureInfo.InvariantCulture));

                // Execute acquisition and measurement
                m_DeviceAPI.SendCommandToDevice(":RUN");
                // RUN restarts acquisition with the new range, rate and point count. The
                // one-second wait comes before the crossings are measured.
                System.Threading.Thread.Sleep(1000);

                dVoltHalfTime = Convert.ToDouble(m_DeviceAPI.QueryDevice(":MEAS:TVolt? " + dVoltMean.ToString(CultureInfo.InvariantCulture) + ",+1," + strVoltChan), CultureInfo.InvariantCulture);
                //Find first -ve common mode crossing
                dCurrPosHalfTime = Convert.ToDouble(m_DeviceAPI.QueryDevice(":MEAS:TVolt? " + dCurrMean.ToString(CultureInfo.InvariantCulture) + ",-1," + strCurrChan), CultureInfo.InvariantCulture);
                // Same fallback as before: if the falling crossing of the current mean is missing,
                // the rising one is tried.
                if (dCurrPosHalfTime > 99999.0f)
                {
                    dCurrPosHalfTime = Convert.ToDouble(m_DeviceAPI.QueryDevice(":MEAS:TVolt? " + dCurrMean.ToString(CultureInfo.InvariantCulture) + ",+1," + strCurrChan), CultureInfo.InvariantCulture);
                }
                // The sign rule matches the Panther block: the current channel gets a negative
                // skew when the voltage crosses later, otherwise a positive one.
                if (dCurrPosHalfTime < 99999.0f && dVoltHalfTime < 99999.0f)
                {
                    //Determine the skew between channels
                    dTimeDiff = Math.Abs(dVoltHalfTime - dCurrPosHalfTime);

                    if (dVoltHalfTime > dCurrPosHalfTime)
                    {
                        m_DeviceAPI.SendCommandToDevice(":" + strCurrChan + ":PROBE:SKEW -" + dTimeDiff.ToString(CultureInfo.InvariantCulture));
                    }
                    else
                    {
                        m_DeviceAPI.SendCommandToDevice(":" + strCurrChan + ":PROBE:SKEW " + dTimeDiff.ToString(CultureInfo.InvariantCulture));
                    }
                    // Call waveform infrastructure here to do waveform eye comparision
                    m_DeviceAPI.SendCommandToDevice(":DIG");

                    // Reads the new record with the series name "Infiniium", after ":DIG" has
                    // acquired it with the skew in place.
                    objWaveform = new Waveform();
                    objWaveform.SetAPI(m_DeviceAPI);
                    objWaveform.getVoltageWaveform(strVoltChan, "MAX", "MAX", "Infiniium");
                    objWaveform.getCurrentWaveform(strCurrChan, "MAX", "MAX", "Infiniium");
                    objWaveform.getTime(strVoltChan, "MAX", "MAX", "Infiniium");
                    return true;
                } // End if
                // Reached when either mean crossing time stays above 99999.
                lblStatus.ForeColor = Color.Red;
                lblStatus.Text = "Unable to detect center crossing of signals. Suspect signal is too noisy. \n" +
                    "Make sure the suitable probe attenuations are selected.";
                Update();
                return false;
            }

            catch (STFException e)
            {
                // For an STFException from the device calls, an error is shown to the user and the
                // exception is rethrown wrapped, so it leaves the click handler. Other exceptions,
                // such as a FormatException from Convert on an unexpected reply, pass through
                // without this message.
                UserMsg.Tell("Error performing Deskew", UserMsg.EMsgType.Error);
                throw new STFException("Error performing Deskew customstep", e);
            }
        }
       
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// Components are disposed only when disposing is true. The base class is called in
			// both cases.
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            this.groupConfig = new System.Windows.Forms.GroupBox();
            this.groupStatus = new System.Windows.Forms.GroupBox();
            this.btnRun = new System.Windows.Forms.Button();
            this.lblStatus = new System.Windows.Forms.Label();
            this.btnDone = new System.Windows.Forms.Button();
            this.lblVoltAtten = new System.Windows.Forms.Label();
            this.lblCurrAtten = new System.Windows.Forms.Label();
            this.lblVoltChan = new System.Windows.Forms.Label();
            this.lblCurrChan = new System.Windows.Forms.Label();
            this.cbCurrAtten = new System.Windows.Forms.ComboBox();
            this.cbVoltAtten = new System.Windows.Forms.ComboBox();
            this.cbCurrentChan = new System.Windows.Forms.ComboBox();
            this.cbVoltageChan = new System.Windows.Forms.ComboBox();
            this.webConnect = new System.Windows.Forms.WebBrowser();
            this.groupConfig.SuspendLayout();
            this.groupStatus.SuspendLayout();
            this.SuspendLayout();
            // 
            // groupConfig
            // 
            this.groupConfig.Controls.Add(this.groupStatus);
            this.groupConfig.Controls.Add(this.lblVoltAtten);
            this.groupConfig.Controls.Add(this.lblCurrAtten);
            this.groupConfig.Controls.Add(this.lblVoltChan);
            this.groupConfig.Controls.Add(this.lblCurrChan);
            this.groupConfig.Controls.Add(this.cbCurrAtten);
            this.groupConfig.Controls.Add(this.cbVoltAtten);
            this.groupConfig.Controls.Add(this.cbCurrentChan);
            this.groupConfig.Controls.Add(this.cbVoltageChan);
            this.groupConfig.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.groupConfig.Location = new System.Drawing.Point(0, 385);
            this.groupConfig.Name = "groupConfig";
            this.groupConfig.Size = new System.Drawing.Size(687, 205);
            this.groupConfig.TabIndex = 0;
            this.groupConfig.TabStop = false;
            this.groupConfig.Text = "Configuration";
            this.groupConfig.Enter += new System.EventHandler(this.groupConfig_Enter);
            // 
            // groupStatus
            // 
            this.groupStatus.Controls.Add(this.btnRun);
            this.groupStatus.Controls.Add(this.lblStatus);
            this.groupStatus.Controls.Add(this.btnDone);
            this.groupStatus.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.groupStatus.Location = new System.Drawing.Point(3, 106);
            this.groupStatus.Name = "groupStatus";
            this.groupStatus.Size = new System.Drawing.Size(681, 96);
            this.groupStatus.TabIndex = 9;
            this.groupStatus.TabStop = false;
            this.groupStatus.Text = "Test Status";
            // 
            // btnRun
            // 
            this.btnRun.Location = new System.Drawing.Point(36, 16);
            this.btnRun.Name = "btnRun";
            this.btnRun.Size = new System.Drawing.Size(105, 23);
            this.btnRun.TabIndex = 10;
            this.btnRun.Text = "Perform Deskew";
            this.btnRun.UseVisualStyleBackColor = true;
            this.btnRun.Click += new System.EventHandler(this.btnRun_Click_2);
            // 
            // lblStatus
            // 
            this.lblStatus.AutoSize = true;
            this.lblStatus.Location = new System.Drawing.Point(164, 21);
            this.lblStatus.Name = "lblStatus";
            this.lblStatus.Size = new System.Drawing.Size(164, 13);
            this.lblStatus.TabIndex = 0;
            this.lblStatus.Text = "Click to execute channel deskew";
            // 
            // btnDone
            // 
            this.btnDone.Location = new System.Drawing.Point(572, 70);
            this.btnDone.Name = "btnDone";
            this.btnDone.Size = new System.Drawing.Size(75, 23);
            this.btnDone.TabIndex = 4;
            this.btnDone.Text = "Close";
            this.btnDone.UseVisualStyleBackColor = true;
            this.btnDone.Click += new System.EventHandler(this.btnDone_Click);
            // 
            // lblVoltAtten
            // 
            this.lblVoltAtten.AutoSize = true;
            this.lblVoltAtten.Location = new System.Drawing.Point(36, 64);
            this.lblVoltAtten.Name = "lblVoltAtten";
            this.lblVoltAtten.Size = new System.Drawing.Size(194, 13);
            this.lblVoltAtten.TabIndex = 8;
            this.lblVoltAtten.Text = "Select voltage probe attenuation factor:";
            // 
            // lblCurrAtten
            // 
            this.lblCurrAtten.AutoSize = true;
            this.lblCurrAtten.Location = new System.Drawing.Point(272, 66);
            this.lblCurrAtten.Name = "lblCurrAtten";
            this.lblCurrAtten.Size = new System.Drawing.Size(192, 13);
            this.lblCurrAtten.TabIndex = 7;
            this.lblCurrAtten.Text = "Select current probe attenuation factor:";
            // 
            // lblVoltChan
            // 
            this.lblVoltChan.AutoSize = true;
            this.lblVoltChan.Location = new System.Drawing.Point(36, 14);
            this.lblVoltChan.Name = "lblVoltChan";
            this.lblVoltChan.Size = new System.Drawing.Size(119, 13);
            this.lblVoltChan.TabIndex = 6;
            this.lblVoltChan.Text = "Select voltage channel:";
            // 
            // lblCurrChan
            // 
            this.lblCurrChan.AutoSize = true;
            this.lblCurrChan.Location = new System.Drawing.Point(272, 17);
            this.lblCurrChan.Name = "lblCurrChan";
            this.lblCurrChan.Size = new System.Drawing.Size(117, 13);
            this.lblCurrChan.TabIndex = 5;
            this.lblCurrChan.Text = "Select current channel:";
            // 
            // cbCurrAtten
            // 
            this.cbCurrAtten.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbCurrAtten.FormattingEnabled = true;
            this.cbCurrAtten.Items.AddRange(new object[] {
            "1",
            "2",
            "5",
            "10",
            "20",
            "50",
            "100",
            "200",
            "500",
            "1000"});
            this.cbCurrAtten.Location = new System.Drawing.Point(275, 83);
            this.cbCurrAtten.Name = "cbCurrAtten";
            this.cbCurrAtten.Size = new System.Drawing.Size(121, 21);
            this.cbCurrAtten.TabIndex = 3;
            this.cbCurrAtten.SelectedIndexChanged += new System.EventHandler(this.cbCurrAtten_SelectedIndexChanged);
            // 
            // cbVoltAtten
            // 
            this.cbVoltAtten.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbVoltAtten.FormattingEnabled = true;
            this.cbVoltAtten.Items.AddRange(new object[] {
            "1",
            "2",
            "5",
            "10",
            "20",
            "50",
            "100",
            "200",
            "500",
            "1000"});
            this.cbVoltAtten.Location = new System.Drawing.Point(39, 81);
            this.cbVoltAtten.Name = "cbVoltAtten";
            this.cbVoltAtten.Size = new System.Drawing.Size(121, 21);
            this.cbVoltAtten.TabIndex = 2;
            this.cbVoltAtten.SelectedIndexChanged += new System.EventHandler(this.cbVoltAtten_SelectedIndexChanged);
            // 
            // cbCurrentChan
            // 
            this.cbCurrentChan.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbCurrentChan.FormattingEnabled = true;
            this.cbCurrentChan.Items.AddRange(new object[] {
            "Channel 1",
            "Channel 2",
            "Channel 3",
            "Channel 4"});
            this.cbCurrentChan.Location = new System.Drawing.Point(275, 34);
            this.cbCurrentChan.Name = "cbCurrentChan";
            this.cbCurrentChan.Size = new System.Drawing.Size(121, 21);
            this.cbCurrentChan.TabIndex = 1;
            this.cbCurrentChan.SelectedIndexChanged += new System.EventHandler(this.cbCurrentChan_SelectedIndexChanged);
            // 
            // cbVoltageChan
            // 
            this.cbVoltageChan.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbVoltageChan.FormattingEnabled = true;
            this.cbVoltageChan.Items.AddRange(new object[] {
            "Channel 1",
            "Channel 2",
            "Channel 3",
            "Channel 4"});
            this.cbVoltageChan.Location = new System.Drawing.Point(39, 34);
            this.cbVoltageChan.Name = "cbVoltageChan";
            this.cbVoltageChan.Size = new System.Drawing.Size(121, 21);
            this.cbVoltageChan.TabIndex = 0;
            this.cbVoltageChan.SelectedIndexChanged += new System.EventHandler(this.cbVoltageChan_SelectedIndexChanged);
            // 
            // webConnect
            // 
            this.webConnect.Dock = System.Windows.Forms.DockStyle.Fill;
            this.webConnect.Location = new System.Drawing.Point(0, 0);
            this.webConnect.MinimumSize = new System.Drawing.Size(20, 20);
            this.webConnect.Name = "webConnect";
            this.webConnect.Size = new System.Drawing.Size(687, 385);
            this.webConnect.TabIndex = 1;
            this.webConnect.DocumentCompleted += new System.Windows.Forms.WebBrowserDocumentCompletedEventHandler(this.webConnect_DocumentCompleted);
            // 
            // DeskewForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(687, 590);
            this.Controls.Add(this.webConnect);
            this.Controls.Add(this.groupConfig);
            this.Name = "DeskewForm";
            this.Text = "Channel Deskew";
            this.TopMost = true;
            this.Load += new System.EventHandler(this.DeskewForm_Load);
            this.groupConfig.ResumeLayout(false);
            this.groupConfig.PerformLayout();
            this.groupStatus.ResumeLayout(false);
            this.groupStatus.PerformLayout();
            this.ResumeLayout(false);
        }
        #endregion
        
    } // End class Main Form
} // End Namespace
