/*
 * Plots one waveform from a file as a preview trace. DisplayAddin reads a "file,n" string from its
 * first argument, loads the file's waveforms, and splits the chosen one into values and times. It
 * then feeds them to the single trace of the drawing control built in InitializeComponent. A
 * missing file, a file with no waveforms, or an out-of-range number clears the trace instead.
 * GetAddinControl hands that same control to the host.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.IO;
using System.Collections.Generic;
using Agilent.SA.Graph.DrawEngine;
using Keysight.STF.Type;
using Keysight.STF.Utilities;

namespace StdStepsLibrary
{
    /// <summary>
    /// Preview add-in that plots one waveform from a "file,n" string, with n one-based.
    /// </summary>
    public class WaveformAddin : ConfigsAddin
    {
        private DrawEngineCtl m_TraceEngine;

        /// <summary>
        /// The control is created here, so DisplayAddin and GetAddinControl rely on the constructor
        /// having run InitializeComponent.
        /// </summary>
        public WaveformAddin()
        {
            InitializeComponent();
        }

        public override void DisplayAddin(params object[] values)
        {
            if (values != null)
            {
                // A null array does nothing, but an empty array throws here.
                string location = values[0].ToString();

                // Without a ",n" part the first waveform is shown.
                string[] args = location.Split(new char[] { ',' });

                if (File.Exists(args[0]))
                {
                    // Load in args[0], args[1] = waveform number
                    List<double[]> points = Keysight.STF.Utilities.WaveformFile.LoadWaveforms(args[0]);
                    if (points.Count > 0)
                    {
                        double[] valuePoints = null;
                        double[] timePoints = null;
                        // For example, "w.csv,2" gives index 1, and no ",n" part gives index 0. A
                        // non-numeric n throws from int.Parse.
                        int waveformIndex = (args.Length > 1 ? int.Parse(args[1]) : 1)-1;

                        // A number outside the file's waveforms clears the trace.
                        if (waveformIndex >= 0 && waveformIndex < points.Count)
                        {
                            Keysight.STF.Utilities.WaveformFile.SplitWaveformPoints(points[waveformIndex], ref valuePoints, ref timePoints);

                            // The values are drawn against the times from SplitWaveformPoints;
                            // one point throws at timePoints[1].
                            m_TraceEngine.CData[0].XDelta = timePoints[1] - timePoints[0];
                            // Only the first two times set the step, so samples are drawn as
                            // evenly spaced. For example, times 0 and 0.5 give a step of 0.5.
                            m_TraceEngine.CData[0].XFirst = timePoints[0];
                            m_TraceEngine.CData[0].DataSet(valuePoints, false, false, valuePoints.Length, 0);
                        }
                        else
                        {
                            m_TraceEngine.CData[0].Clear();
                        }
                    }
                    else
                    {
                        m_TraceEngine.CData[0].Clear();
                    }
                }  
                else
                {
                    m_TraceEngine.CData[0].Clear();
                }
            }
        }

        public override object GetAddinControl()
        {
            return m_TraceEngine;
        }

        private void InitializeComponent()
        {
            this.m_TraceEngine = new DrawEngineCtl();
            this.m_TraceEngine.Location = new System.Drawing.Point(-60, 0);
            this.m_TraceEngine.AnnIsLinesTopAuto = false;
            this.m_TraceEngine.AnnXVisible = false;
            this.m_TraceEngine.AnnYVisible = false;
            this.m_TraceEngine.DataAsStrings = new string[] {
        ""};
            this.m_TraceEngine.DrawShapeSize = (short)0;
            this.m_TraceEngine.GridColor = System.Drawing.Color.Gray;
            this.m_TraceEngine.GridText = new string[] {
        "Preview Available in Offline Mode Only"};
            this.m_TraceEngine.GridXLineType = Agilent.SA.Graph.DrawEngine.GridDrawType.None;
            this.m_TraceEngine.GridYLineType = Agilent.SA.Graph.DrawEngine.GridDrawType.None;
            this.m_TraceEngine.GridYTicks = (short)8;
            this.m_TraceEngine.MkrIsOnDataPoint = false;
            this.m_TraceEngine.MkrsCount = ((short)(1));
            this.m_TraceEngine.MkrsIsAnnotVisible = false;
            this.m_TraceEngine.MkrsIsKeyEnable = false;
            this.m_TraceEngine.MkrsIsMouseEnable = false;
            this.m_TraceEngine.SclXStyle = Agilent.SA.Graph.DrawEngine.XAxisType.Unit;
            this.m_TraceEngine.SclYStyle = Agilent.SA.Graph.DrawEngine.YAxisType.Unit;
            this.m_TraceEngine.Dock = System.Windows.Forms.DockStyle.Fill;

            this.m_TraceEngine.CDraw.Color = new System.Drawing.Color[] {
        System.Drawing.Color.Yellow};
        }
    }
}
