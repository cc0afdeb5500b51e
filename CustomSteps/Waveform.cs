/*
 * Captures oscilloscope waveforms for a test step, either by querying the instrument or by
 * splitting arrays already held in framework variables, and keeps the results in static arrays
 * shared across the class. PerformStep resolves the configured strings and branches on
 * Connectivity. Online, it fills the shared time axis with getTime, then fills one signal array
 * chosen by SignalType, and can write time/value pairs to a text file. Each instrument-reading
 * method selects a source channel, sets the transfer format, reads scaling factors and converts
 * raw samples to physical values. The file-reading methods load arrays through the MATLAB-backed
 * PowerMeas component and fill the time axis only while it is null, so ClearWaveform must run
 * before a new time axis can be loaded that way.
 */
using System;
using System.Linq;
using System.Threading;
using System.IO;
using Keysight.STF.Type;
using Keysight.STF.Utilities;
using Keysight.PowerMeas;
using MathWorks.MATLAB.NET.Arrays;
using System.Windows;

namespace CustomSteps
{
    /// <summary>
    /// A step run by the framework through PerformStep; its public string fields are settings
    /// passed through DataAPI.SubsituteExpression before use, so they can hold expressions rather
    /// than literal values.
    /// </summary>
    public class Waveform : Step
    {
        #region Properties
        /// <summary>
        /// Exactly "true" after substitution enables writing the captured waveform to Filepath +
        /// Filename; any other value, including "True" or empty, skips saving.
        /// </summary>
        public string Save = "";
        /// <summary>
        /// "Online" after substitution reads from the instrument; any other value takes waveforms
        /// from framework variables instead.
        /// </summary>
        public string Connectivity = "";
        /// <summary>
        /// Joined to Filename by plain string concatenation, so it needs its own trailing directory
        /// separator.
        /// </summary>
        public string Filepath = "";
        public string Filename = "";
        public string Channel = "";
        /// <summary>
        /// Compared against "Voltage", "Current" and "Output Voltage"; anything else, including
        /// empty, is handled as load current.
        /// </summary>
        public string SignalType = "";
        public string Mode = "";
        /// <summary>
        /// Sent verbatim as the requested point count only when Instrument is "Panther". It is
        /// replaced by 4E+6 when the acquisition holds more than 4E6 points.
        /// </summary>
        public string Points = "";
        public string Instrument = "";
        public string Vds = "";

        #endregion
        /// <summary>
        /// MATLAB-backed measurement component, used only by the *FromFile methods for LoadData and
        /// XYRef.
        /// </summary>
        private Keysight.PowerMeas.PowerMeas pm = new Keysight.PowerMeas.PowerMeas();

        /// <summary>
        /// Static, so each capture overwrites the single shared copy and every Waveform instance
        /// sees the latest arrays; ClearWaveform nulls them all.
        /// </summary>
        public static double[] m_arCurrWaveform;
        public static double[] m_arVoltWaveform;
        public static double[] m_arOutVoltWaveform;
        public static double[] m_arLoadCurrWaveform;
        /// <summary>
        /// Default channel names, replaced by the resolved Channel setting whenever PerformStep
        /// captures the matching signal online.
        /// </summary>
        public static String m_strCurrentChan = "Chan2";
        public static String m_strLoadCurrentChan = "Chan3";
        public static String m_strVoltChan = "Chan1";
        public static String m_strOutputVoltChan = "Chan1";
        /// <summary>
        /// Shared time axis for all four signal arrays; index i of a signal array is paired with
        /// index i here when writing files.
        /// </summary>
        public static double[] m_arWaveformTime;

        #region setting various waveforms

        /// <summary>
        /// Reads the selected channel into m_arVoltWaveform. The other three instrument
        /// get*Waveform methods repeat these exact steps, each storing into its own array.
        /// </summary>
        public void getVoltageWaveform(string strChan_p, string strMode_p, string strPoints_p, string strInst_p)
        {
            // The timeout is set before any query, so the waveform transfer below runs under it.
            DeviceAPI.SetTimeout(50000);
            DeviceAPI.SendCommandToDevice(":wav:source " + strChan_p);
            // Sets the transfer format to two-byte words sent least significant byte first, before
            // the scaling queries and the sample read.
            DeviceAPI.SendCommandToDevice(":WAV:BYT LSBF");
            DeviceAPI.SendCommandToDevice(":WAV:FORM WORD");
            double dpoints;
            if (strInst_p == "Panther")
            {
                // For example, if the scope reports 8E6 acquired points, the request becomes 4E+6;
                // with 2E6 the caller's string is sent unchanged.
                dpoints = System.Convert.ToDouble(DeviceAPI.QueryDevice(":ACQ:POINTS?"));
                if (dpoints > 4E6)
                { strPoints_p = "4E+6"; }
                DeviceAPI.SendCommandToDevice(":WAV:POINTS:MODE " + strMode_p);
                DeviceAPI.SendCommandToDevice(":WAV:POINTS " + strPoints_p);
                // Samples are read as signed integers, and this setting is sent only on the
                // "Panther" path.
                DeviceAPI.SendCommandToDevice(":WAV:UNSIGNED OFF");
            }
            // Scaling factors are queried only after the source and format are set, so they
            // describe the record read below.
            double yoffset = System.Convert.ToDouble(DeviceAPI.QueryDevice(":waveform:yor?"));
            double yincrement = System.Convert.ToDouble(DeviceAPI.QueryDevice(":waveform:yinc?"));
            double yref = System.Convert.ToDouble(DeviceAPI.QueryDevice(":waveform:yref?"));
            m_arVoltWaveform = new double[Convert.ToInt32(DeviceAPI.QueryDevice(":wav:poin?"))];
            m_arVoltWaveform = DeviceAPI.QueryWaveform(strChan_p);
            for (int i = 0; i < m_arVoltWaveform.Length; i++)
            {
                // Converts a raw sample to a physical value. With yref 0, yincrement 0.001 and
                // yoffset 0.5, a raw sample of 1000 becomes (1000 - 0) * 0.001 + 0.5 = 1.5.
                m_arVoltWaveform[i] = (m_arVoltWaveform[i] - yref) * yincrement + yoffset;
            }
        }

        /// <summary>
        /// Same sequence as getVoltageWaveform, storing the converted samples in
        /// m_arOutVoltWaveform.
        /// </summary>
        public void getOutVoltageWaveform(string strChan_p, string strMode_p, string strPoints_p, string strInst_p)
        {
            DeviceAPI.SetTimeout(50000);
            DeviceAPI.SendCommandToDevice(":wav:source " + strChan_p);
            DeviceAPI.SendCommandToDevice(":WAV:BYT LSBF");
            DeviceAPI.SendCommandToDevice(":WAV:FORM WORD");
            double dpoints;
            if (strInst_p == "Panther")
            {
                dpoints = System.Convert.ToDouble(DeviceAPI.QueryDevice(":ACQ:POINTS?"));
                if (dpoints > 4E6)
                { strPoints_p = "4E+6"; }
                DeviceAPI.SendCommandToDevice(":WAV:POINTS:MODE " + strMode_p);
                DeviceAPI.SendCommandToDevice(":WAV:POINTS " + strPoints_p);
                DeviceAPI.SendCommandToDevice(":WAV:UNSIGNED OFF");
            }
            double yoffset = System.Convert.ToDouble(DeviceAPI.QueryDevice(":waveform:yor?"));
            double yincrement = System.Convert.ToDouble(DeviceAPI.QueryDevice(":waveform:yinc?"));
            double yref = System.Convert.ToDouble(DeviceAPI.QueryDevice(":waveform:yref?"));
            
            m_arOutVoltWaveform = new double[Convert.ToInt32(DeviceAPI.QueryDevice(":wav:poin?"))];
            m_arOutVoltWaveform = DeviceAPI.QueryWaveform(strChan_p);
            for (int i = 0; i < m_arOutVoltWaveform.Length; i++)
            {
                m_arOutVoltWaveform[i] = (m_arOutVoltWaveform[i] - yref) * yincrement + yoffset;
            }
        }
        /// <summary>
        /// Same sequence as getVoltageWaveform, storing the converted samples in
        /// m_arLoadCurrWaveform.
        /// </summary>
        public void getLoadCurrentWaveform(string strChan_p, string strMode_p, string strPoints_p, string strInst_p)
        {
            DeviceAPI.SetTimeout(50000);
            DeviceAPI.SendCommandToDevice(":wav:source " + strChan_p);
            DeviceAPI.SendCommandToDevice(":WAV:BYT LSBF");
            DeviceAPI.SendCommandToDevice(":WAV:FORM WORD");
            double dpoints;
            if (strInst_p == "Panther")
            {
                dpoints = System.Convert.ToDouble(DeviceAPI.QueryDevice(":ACQ:POINTS?"));
                if (dpoints > 4E6)
                { strPoints_p = "4E+6"; }
                DeviceAPI.SendCommandToDevice(":WAV:POINTS:MODE " + strMode_p);
                DeviceAPI.SendCommandToDevice(":WAV:POINTS " + strPoints_p);
                DeviceAPI.SendCommandToDevice(":WAV:UNSIGNED OFF");
            }
            double yoffset = System.Convert.ToDouble(DeviceAPI.QueryDevice(":waveform:yor?"));
            double yincrement = System.Convert.ToDouble(DeviceAPI.QueryDevice(":waveform:yinc?"));
            double yref = System.Convert.ToDouble(DeviceAPI.QueryDevice(":waveform:yref?"));
            m_arLoadCurrWaveform = new double[Convert.ToInt32(DeviceAPI.QueryDevice(":wav:poin?"))];
            m_arLoadCurrWaveform = DeviceAPI.QueryWaveform(strChan_p);
            for (int i = 0; i < m_arLoadCurrWaveform.Length; i++)
            {
                m_arLoadCurrWaveform[i] = (m_arLoadCurrWaveform[i] - yref) * yincrement + yoffset;
            }
        }
        /// <summary>
        /// Same sequence as getVoltageWaveform, storing the converted samples in m_arCurrWaveform.
        /// </summary>
        public void getCurrentWaveform(string strChan_p, string strMode_p, string strPoints_p, string strInst_p)
        {
            DeviceAPI.SetTimeout(50000);
            DeviceAPI.SendCommandToDevice(":wav:source " + strChan_p);
            DeviceAPI.SendCommandToDevice(":WAV:BYT LSBF");
            DeviceAPI.SendCommandToDevice(":WAV:FORM WORD");
            double dpoints;
            if (strInst_p == "Panther")
            {
                dpoints = System.Convert.ToDouble(DeviceAPI.QueryDevice(":ACQ:POINTS?"));
                if (dpoints > 4E6)
                { strPoints_p = "4E+6"; }
                DeviceAPI.SendCommandToDevice(":WAV:POINTS:MODE " + strMode_p);
                DeviceAPI.SendCommandToDevice(":WAV:POINTS " + strPoints_p);
                DeviceAPI.SendCommandToDevice(":WAV:UNSIGNED OFF");
            }
            double yoffset = System.Convert.ToDouble(DeviceAPI.QueryDevice(":waveform:yor?"));
            double yincrement = System.Convert.ToDouble(DeviceAPI.QueryDevice(":waveform:yinc?"));
            double yref = System.Convert.ToDouble(DeviceAPI.QueryDevice(":waveform:yref?"));
            m_arCurrWaveform = new double[Convert.ToInt32(DeviceAPI.QueryDevice(":wav:poin?"))];
            m_arCurrWaveform = DeviceAPI.QueryWaveform(strChan_p);
            for (int i = 0; i < m_arCurrWaveform.Length; i++)
            {
                m_arCurrWaveform[i] = (m_arCurrWaveform[i] - yref) * yincrement + yoffset;
            }
        }

        /// <summary>
        /// Builds the time axis from the instrument's x origin and x increment without transferring
        /// any sample data. It applies the same source and points settings as the signal readers.
        /// </summary>
        public void getTime(string strChan_p, string strMode_p, string strPoints_p, string strInst_p)
        {
            DeviceAPI.SendCommandToDevice(":wav:source " + strChan_p);

            DeviceAPI.SendCommandToDevice(":WAV:BYT LSBF");
            DeviceAPI.SendCommandToDevice(":WAV:FORM WORD");
            double dpoints;

            if (strInst_p == "Panther")
            {
                dpoints = System.Convert.ToDouble(DeviceAPI.QueryDevice(":ACQ:POINTS?"));
                if (dpoints > 4E6)
                { strPoints_p = "4E+6"; }
                DeviceAPI.SendCommandToDevice(":WAV:POINTS:MODE " + strMode_p);
                DeviceAPI.SendCommandToDevice(":WAV:POINTS " + strPoints_p);
                DeviceAPI.SendCommandToDevice(":WAV:UNSIGNED OFF");
            }
            double xoffset = System.Convert.ToDouble(DeviceAPI.QueryDevice(":waveform:xor?"));
            double xincrement = System.Convert.ToDouble(DeviceAPI.QueryDevice(":waveform:xinc?"));
            // The length is the point count the instrument reports after the points settings above
            // are applied.
            m_arWaveformTime = new double[Convert.ToInt32(DeviceAPI.QueryDevice(":wav:poin?"))];
            for (int i = 0; i < m_arWaveformTime.Length; i++)
            {
                // For example, xoffset -5E-6 and xincrement 1E-9 give index 3 the time -5E-6 + 3 *
                // 1E-9 = -4.997E-6.
                m_arWaveformTime[i] = (i) * xincrement + xoffset;
            }
        }

        /// <summary>
        /// Loads a data column and a time column from the named file through PowerMeas.LoadData.
        /// The other three *FromFile methods follow the same steps for their own arrays.
        /// </summary>
        public void getCurrentWaveformFromFile(string strFilename_p)
        {
            MWArray[] mwArr = pm.LoadData(2, (MWCharArray)strFilename_p);
            // ToArray yields a two-dimensional array, so the loops below take the row count from
            // GetLength(0) and read column 0 of each row.
            System.Array m_arCurrWaveform_temp = ((MWNumericArray)mwArr[0]).ToArray(MWArrayComponent.Real);
            System.Array m_arWaveformTime_temp = ((MWNumericArray)mwArr[1]).ToArray(MWArrayComponent.Real);
            mwArr = pm.XYRef(3, (MWCharArray)"Y", (MWNumericArray)m_arCurrWaveform_temp);

            double yoffset = ((MWNumericArray)mwArr[0]).ToScalarDouble();
            double yincrement = ((MWNumericArray)mwArr[1]).ToScalarDouble();
            double dOffset = ((MWNumericArray)mwArr[2]).ToScalarDouble();
            m_arCurrWaveform = new double[m_arCurrWaveform_temp.GetLength(0)];
            for (int j = 0; j < m_arCurrWaveform.Length; j++)
            {
                m_arCurrWaveform[j] = (double)(m_arCurrWaveform_temp).GetValue(j, 0);
            }


            // The time axis is filled only when no earlier capture or load has set it. The first
            // source's time axis therefore stays shared until ClearWaveform nulls it.
            if (m_arWaveformTime == null)
            {
                mwArr = pm.XYRef(3, (MWCharArray)"X", (MWNumericArray)m_arWaveformTime_temp);
                yoffset = ((MWNumericArray)mwArr[0]).ToScalarDouble();
                yincrement = ((MWNumericArray)mwArr[1]).ToScalarDouble();
                dOffset = ((MWNumericArray)mwArr[2]).ToScalarDouble();

                m_arWaveformTime = new double[m_arWaveformTime_temp.GetLength(0)];
                for (int j = 0; j < m_arWaveformTime.Length; j++)
                {
                    m_arWaveformTime[j] = (double)(m_arWaveformTime_temp).GetValue(j, 0);
                }
            }
        }

        /// <summary>
        /// Same steps as getCurrentWaveformFromFile, storing the loaded data in m_arVoltWaveform.
        /// </summary>
        public void getVoltageWaveformFromFile(string strFilename_p)
        {
            MWArray[] mwArr = pm.LoadData(2, (MWCharArray)strFilename_p);
            System.Array m_arVoltWaveform_temp = ((MWNumericArray)mwArr[0]).ToArray(MWArrayComponent.Real);
            System.Array m_arWaveformTime_temp = ((MWNumericArray)mwArr[1]).ToArray(MWArrayComponent.Real);
            mwArr = pm.XYRef(3, (MWCharArray)"Y", (MWNumericArray)m_arVoltWaveform_temp);

            double yoffset = ((MWNumericArray)mwArr[0]).ToScalarDouble();
            double yincrement = ((MWNumericArray)mwArr[1]).ToScalarDouble();
            double dOffset = ((MWNumericArray)mwArr[2]).ToScalarDouble();
            m_arVoltWaveform = new double[m_arVoltWaveform_temp.GetLength(0)];
            for (int j = 0; j < m_arVoltWaveform.Length; j++)
            {
                m_arVoltWaveform[j] = (double)(m_arVoltWaveform_temp).GetValue(j, 0);
            }


            if (m_arWaveformTime == null)
            {
                mwArr = pm.XYRef(3, (MWCharArray)"X", (MWNumericArray)m_arWaveformTime_temp);
                yoffset = ((MWNumericArray)mwArr[0]).ToScalarDouble();
                yincrement = ((MWNumericArray)mwArr[1]).ToScalarDouble();
                dOffset = ((MWNumericArray)mwArr[2]).ToScalarDouble();

                m_arWaveformTime = new double[m_arWaveformTime_temp.GetLength(0)];
                for (int j = 0; j < m_arWaveformTime.Length; j++)
                {
                    m_arWaveformTime[j] = (double)(m_arWaveformTime_temp).GetValue(j, 0);
                }
            }
        }

        /// <summary>
        /// Same steps as getCurrentWaveformFromFile, storing the loaded data in
        /// m_arOutVoltWaveform.
        /// </summary>
        public void getOutVoltageWaveformFromFile(string strFilename_p)
        {
            MWArray[] mwArr = pm.LoadData(2, (MWCharArray)strFilename_p);
            System.Array m_arOutVoltWaveform_temp = ((MWNumericArray)mwArr[0]).ToArray(MWArrayComponent.Real);
            System.Array m_arWaveformTime_temp = ((MWNumericArray)mwArr[1]).ToArray(MWArrayComponent.Real);
            mwArr = pm.XYRef(3, (MWCharArray)"Y", (MWNumericArray)m_arOutVoltWaveform_temp);

            double yoffset = ((MWNumericArray)mwArr[0]).ToScalarDouble();
            double yincrement = ((MWNumericArray)mwArr[1]).ToScalarDouble();
            double dOffset = ((MWNumericArray)mwArr[2]).ToScalarDouble();
            m_arOutVoltWaveform = new double[m_arOutVoltWaveform_temp.GetLength(0)];
            for (int j = 0; j < m_arOutVoltWaveform.Length; j++)
            {
                m_arOutVoltWaveform[j] = (double)(m_arOutVoltWaveform_temp).GetValue(j, 0);
            }


            if (m_arWaveformTime == null)
            {
                mwArr = pm.XYRef(3, (MWCharArray)"X", (MWNumericArray)m_arWaveformTime_temp);
                yoffset = ((MWNumericArray)mwArr[0]).ToScalarDouble();
                yincrement = ((MWNumericArray)mwArr[1]).ToScalarDouble();
                dOffset = ((MWNumericArray)mwArr[2]).ToScalarDouble();

                m_arWaveformTime = new double[m_arWaveformTime_temp.GetLength(0)];
                for (int j = 0; j < m_arWaveformTime.Length; j++)
                {
                    m_arWaveformTime[j] = (double)(m_arWaveformTime_temp).GetValue(j, 0);
                }
            }
        }

        /// <summary>
        /// Same steps as getCurrentWaveformFromFile, storing the loaded data in
        /// m_arLoadCurrWaveform.
        /// </summary>
        public void getLoadCurrentWaveformFromFile(string strFilename_p)
        {
            MWArray[] mwArr = pm.LoadData(2, (MWCharArray)strFilename_p);
            System.Array m_arLoadCurrWaveform_temp = ((MWNumericArray)mwArr[0]).ToArray(MWArrayComponent.Real);
            System.Array m_arWaveformTime_temp = ((MWNumericArray)mwArr[1]).ToArray(MWArrayComponent.Real);
            mwArr = pm.XYRef(3, (MWCharArray)"Y", (MWNumericArray)m_arLoadCurrWaveform_temp);

            double yoffset = ((MWNumericArray)mwArr[0]).ToScalarDouble();
            double yincrement = ((MWNumericArray)mwArr[1]).ToScalarDouble();
            double dOffset = ((MWNumericArray)mwArr[2]).ToScalarDouble();
            m_arLoadCurrWaveform = new double[m_arLoadCurrWaveform_temp.GetLength(0)];
            for (int j = 0; j < m_arLoadCurrWaveform.Length; j++)
            {
                m_arLoadCurrWaveform[j] = (double)(m_arLoadCurrWaveform_temp).GetValue(j, 0);
            }


            if (m_arWaveformTime == null)
            {
                mwArr = pm.XYRef(3, (MWCharArray)"X", (MWNumericArray)m_arWaveformTime_temp);
                yoffset = ((MWNumericArray)mwArr[0]).ToScalarDouble();
                yincrement = ((MWNumericArray)mwArr[1]).ToScalarDouble();
                dOffset = ((MWNumericArray)mwArr[2]).ToScalarDouble();

                m_arWaveformTime = new double[m_arWaveformTime_temp.GetLength(0)];
                for (int j = 0; j < m_arWaveformTime.Length; j++)
                {
                    m_arWaveformTime[j] = (double)(m_arWaveformTime_temp).GetValue(j, 0);
                }
            }
        }
        #endregion

        /// <summary>
        /// Writes one line per data sample: the time, a tab, then the value, using default number
        /// formatting. arTime_p must be at least as long as arData_p, since both are indexed by the
        /// data index.
        /// </summary>
        public void writeWaveformToFile(string strFilepath_p, string strFilename_p, double[] arData_p, double[] arTime_p)
        {
            // Creates the folder, including missing parents, first so that File.CreateText can
            // open the file.
            if (!Directory.Exists(strFilepath_p))
            {
                Directory.CreateDirectory(strFilepath_p);
            }
            // The path is plain concatenation, so strFilepath_p needs a trailing separator; an
            // existing file at that path is overwritten.
            using (StreamWriter sw_WriteFile = File.CreateText(strFilepath_p + strFilename_p))
            {
                for (int i = 0; i < arData_p.Length; i++)
                {
                    sw_WriteFile.WriteLine(arTime_p[i] + "\t" + arData_p[i]);
                }
                sw_WriteFile.Close();
            }
        }

        /// <summary>
        /// Keeps every stride-th sample, where stride is length / finallength rounded up. For
        /// example, 10 samples with finallength 4 give step 2.5 and stride 3, producing 4 values
        /// taken from indices 0, 3, 6 and 9.
        /// </summary>
        public double[] downsampleWaveform(double[] arLongData_p, double finallength)
        {
            double step = arLongData_p.Length / finallength;
            double stride = Math.Ceiling(step);
            double Length_p = arLongData_p.Length;
            int j = 0;
            // The size equals the count of indices 0, stride, 2*stride and so on that fall below
            // the length, so j stays inside the array.
            double[] arData_p = new double[(int)Math.Ceiling(arLongData_p.Length / stride)];
            for (int i = 0; i < Length_p; i = i + (int)stride)
            {
                arData_p[j] = Convert.ToDouble(arLongData_p.GetValue(i));
                j++;
            }
            return arData_p;
        }

        /// <summary>
        /// Copies the first column of a two-dimensional array into a flat double array without
        /// dropping samples. Length counts every element, so the input is expected to have a single
        /// column.
        /// </summary>
        public double[] downsampleWaveform(Array arLongData_p)
        {
            double[] arShortData = new double[arLongData_p.Length];
            for (int i = 0; i < arShortData.Length; i++)
            {
                arShortData[i] = Convert.ToDouble(arLongData_p.GetValue(i, 0));
            }
            return arShortData;
        }

        /// <summary>
        /// Nulls every shared array, which lets the next *FromFile call load a fresh time axis.
        /// </summary>
        public void ClearWaveform()
        {
            m_arCurrWaveform = null;
            m_arOutVoltWaveform = null;
            m_arVoltWaveform = null;
            m_arLoadCurrWaveform = null;
            m_arWaveformTime = null;
        }

        /// <summary>
        /// Delegate method called by STF framework when step is executed.
        /// </summary>
        public override bool PerformStep()
        {
            // Only STFException is caught; it is rethrown as a System.Exception carrying the step
            // name and the original as the inner exception. Other exceptions propagate unchanged.
            try
            {
                int RemainingTestsToRun = TestAPI.GetRemainingTestToRun();
                int TotalTestToRun = TestAPI.GetTotalTestToRun();
                Thread.Sleep(1000);

                // Each setting is resolved through DataAPI.SubsituteExpression at its point of
                // use, so a setting can be resolved several times in one run.
                if ((DataAPI.SubsituteExpression(Connectivity) == "Online"))
                {
                    // The time axis is built first from the same channel, mode, points and
                    // instrument settings that the signal read below uses.
                    getTime(DataAPI.SubsituteExpression(Channel), DataAPI.SubsituteExpression(Mode), DataAPI.SubsituteExpression(Points), DataAPI.SubsituteExpression(Instrument));

                    if ((DataAPI.SubsituteExpression(SignalType) == "Voltage"))
                    {
                        // Records which channel holds this signal, so the static channel names
                        // reflect the latest online capture.
                        m_strVoltChan = (DataAPI.SubsituteExpression(Channel));
                        getVoltageWaveform(DataAPI.SubsituteExpression(Channel), DataAPI.SubsituteExpression(Mode), DataAPI.SubsituteExpression(Points), DataAPI.SubsituteExpression(Instrument));
                        // When saving, each sample is paired with the time axis that getTime built
                        // above.
                        if (DataAPI.SubsituteExpression(Save) == "true")
                        {
                            string strFilePath = DataAPI.SubsituteExpression(Filepath);
                            string strFileName = DataAPI.SubsituteExpression(Filename);
                            writeWaveformToFile(strFilePath, strFileName, m_arVoltWaveform, m_arWaveformTime);
                        }
                    }
                    else if ((DataAPI.SubsituteExpression(SignalType) == "Current"))
                    {
                        m_strCurrentChan = (DataAPI.SubsituteExpression(Channel));
                        getCurrentWaveform(DataAPI.SubsituteExpression(Channel), DataAPI.SubsituteExpression(Mode), DataAPI.SubsituteExpression(Points), DataAPI.SubsituteExpression(Instrument));
                        if (DataAPI.SubsituteExpression(Save) == "true")
                        {
                            string strFilePath = DataAPI.SubsituteExpression(Filepath);
                            string strFileName = DataAPI.SubsituteExpression(Filename);
                            writeWaveformToFile(strFilePath, strFileName, m_arCurrWaveform, m_arWaveformTime);
                        }
                    }
                    else if ((DataAPI.SubsituteExpression(SignalType) == "Output Voltage"))
                    {
                        m_strOutputVoltChan = (DataAPI.SubsituteExpression(Channel));
                        getOutVoltageWaveform(DataAPI.SubsituteExpression(Channel), DataAPI.SubsituteExpression(Mode), DataAPI.SubsituteExpression(Points), DataAPI.SubsituteExpression(Instrument));
                        if (DataAPI.SubsituteExpression(Save) == "true")
                        {
                            string strFilePath = DataAPI.SubsituteExpression(Filepath);
                            string strFileName = DataAPI.SubsituteExpression(Filename);
                            writeWaveformToFile(strFilePath, strFileName, m_arOutVoltWaveform, m_arWaveformTime);
                        }
                    }
                    else
                    {
                        // Any SignalType other than the three named values reaches this branch and
                        // is handled as load current.
                        m_strLoadCurrentChan = (DataAPI.SubsituteExpression(Channel));
                        getLoadCurrentWaveform(DataAPI.SubsituteExpression(Channel), DataAPI.SubsituteExpression(Mode), DataAPI.SubsituteExpression(Points), DataAPI.SubsituteExpression(Instrument));
                        if (DataAPI.SubsituteExpression(Save) == "true")
                        {
                            string strFilePath = DataAPI.SubsituteExpression(Filepath);
                            string strFileName = DataAPI.SubsituteExpression(Filename);
                            writeWaveformToFile(strFilePath, strFileName, m_arLoadCurrWaveform, m_arWaveformTime);
                        }
                    }
                }
                else
                {
                    string strfilenameandpath = (DataAPI.SubsituteExpression(Filepath) + DataAPI.SubsituteExpression(Filename));
                    if ((DataAPI.SubsituteExpression(SignalType) == "Voltage"))
                    {
                        // Offline, each signal comes from a fixed framework variable name.
                        // WaveformFile.SplitWaveformPoints fills the signal array and the shared
                        // time axis through ref parameters.
                        double[] arWaveforms_p = (double[])DataAPI.GetVar("VoltChanWav", typeof(double[]));
                        WaveformFile.SplitWaveformPoints(arWaveforms_p, ref m_arVoltWaveform, ref m_arWaveformTime);
                    }
                    else if ((DataAPI.SubsituteExpression(SignalType) == "Current"))
                    {
                        double[] arWaveforms_p = (double[])DataAPI.GetVar("CurrChanWav", typeof(double[]));
                        WaveformFile.SplitWaveformPoints(arWaveforms_p, ref m_arCurrWaveform, ref m_arWaveformTime);
                    }
                    else if ((DataAPI.SubsituteExpression(SignalType) == "Output Voltage"))
                    {
                        double[] arWaveforms_p = (double[])DataAPI.GetVar("OutputVoltChanWav", typeof(double[]));
                        WaveformFile.SplitWaveformPoints(arWaveforms_p, ref m_arOutVoltWaveform, ref m_arWaveformTime);
                    }
                    else
                    {
                        double[] arWaveforms_p = (double[])DataAPI.GetVar("LoadCurrChanWav", typeof(double[]));
                        WaveformFile.SplitWaveformPoints(arWaveforms_p, ref m_arLoadCurrWaveform, ref m_arWaveformTime);
                    }
                }
                return true;
            }
            catch (STFException exp)
            {
                // Wrap and rethrow exception
                throw new System.Exception("Error performing custom step Waveform. " + exp.Message, exp);
            }
        }
    }
}
