/*
 * Draws a hatched polygon mask over a voltage/current graph control. DisplayAddin takes a file
 * path as its first value, and LoadMaskFile reads "x,y" lines into points. LoadPoints then sets
 * the graph scale to the range of those points, maps each point to pixels in m_PolygonPoints and
 * refreshes the graph. The Paint handler shifts those pixels by fixed offsets and fills the
 * polygon. A parse error keeps the previous mask, while a file with no points throws in LoadPoints
 * after the clear, is swallowed and leaves no mask.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Collections.Generic;
using System.IO;
using System.Drawing.Drawing2D;

using Keysight.STF.Type;
using Agilent.SA.Graph.DrawEngine;
using Keysight.STF.Utilities;


namespace StdStepsLibrary
{
    public class SOAMaskAddin : ConfigsAddin
    {
        /// <summary>
        /// Applied only at paint time: each stored point moves right by WIDTHOFFSET and up by
        /// HEIGHTOFFSET pixels.
        /// </summary>
        const int HEIGHTOFFSET = 13;
        const int WIDTHOFFSET = 77;
        private DrawEngineCtl m_TraceEngine;
        private List<Point> m_PolygonPoints;

        public SOAMaskAddin()
        {
            InitializeComponent();
            m_PolygonPoints = new List<Point>();
        }

        public override void DisplayAddin(params object[] values)
        {
            if (values != null)
            {
                // values needs at least one element. A path that does not exist is ignored, and
                // the current mask stays shown.
                string filePath = values[0].ToString();

                if (File.Exists(filePath))
                {
                    LoadMaskFile(filePath);
                }
            }
        }

        private void m_TraceEngine_Paint(object sender, PaintEventArgs e)
        {
            Graphics g = e.Graphics;

            List<Point> valuePoints = new List<Point>();
            // Point is a struct, so the offsets below change these copies, never the stored
            // m_PolygonPoints.
            valuePoints.AddRange(m_PolygonPoints.ToArray());
            Point[] pointArray = valuePoints.ToArray();            

            //Handel the polygon offset to display
            for (int i = 0; i < pointArray.Length; i++)
            {
                pointArray[i].X += WIDTHOFFSET;
                pointArray[i].Y -= HEIGHTOFFSET;
            }

            using (Brush NewBrush = new HatchBrush(HatchStyle.Percent40, Color.Gray, Color.Transparent))
                // Nothing is filled before a mask is loaded.
                if (pointArray.Length > 0)
                    g.FillPolygon(NewBrush, pointArray);

        }

        private void LoadPoints(PointF[] valuePoints)
        {
            m_PolygonPoints.Clear();

            //Decide the Max and Min axis
            double XMax = 0;
            double XMin = valuePoints[0].X;
            double YMax = 0;
            double YMin = valuePoints[0].Y;
            for (int i = 0; i < valuePoints.Length; i++)
            {
                if (valuePoints[i].X > XMax)
                {
                    XMax = valuePoints[i].X;
                }
                else if (valuePoints[i].X < XMin)
                {
                    XMin = valuePoints[i].X;
                }

                if (valuePoints[i].Y > YMax)
                {
                    YMax = valuePoints[i].Y;
                }
                else if (valuePoints[i].Y < YMin)
                {
                    YMin = valuePoints[i].Y;
                }
            }
            m_TraceEngine.CScale.YMin = YMin;
            m_TraceEngine.CScale.YMax = YMax;
            m_TraceEngine.CScale.XAxisMin = XMin;
            m_TraceEngine.CScale.XAxisMax = XMax;

            //Scaling in X axis
            double give_width = m_TraceEngine.CGrid.GridRectangle.Width/(XMax-XMin);

            //Scaling in Y axis
            double give_heigth = m_TraceEngine.CGrid.GridRectangle.Height/(YMax-YMin);

            //Assign the Points to display
            foreach (PointF valuePoint in valuePoints)
            {
                // With scaled value s and grid height H, the final y works out to about H - s +
                // 26, which flips the axis so larger currents sit higher. For example, H=200 and
                // s=50 give Yoffset -100 and y 176.
                int Yoffset = (Convert.ToInt32((valuePoint.Y - YMin) * give_heigth) 
                               - m_TraceEngine.CGrid.GridRectangle.Height/2) * 2;

                m_PolygonPoints.Add(new Point((int)((valuePoint.X - XMin) * give_width),
                                    (int)((valuePoint.Y - YMin) * give_heigth) - Yoffset +26));
            }
            //Refresh the traceEngines
            m_TraceEngine.Refresh(RefreshType.Full);
        }

        private void LoadMaskFile(string path)
        {

            StreamReader sr = null;
            try
            {
                sr = new StreamReader(path);
                List<PointF> pointsFound = new List<PointF>();

                while (!sr.EndOfStream)
                {
                    string line = sr.ReadLine();
                    // Blank lines are skipped. Every other line needs two comma fields that
                    // float.Parse accepts in the current culture, and extra fields are ignored.
                    if (line != "" && line != string.Empty)
                    {
                        string[] lineArgs = line.Split(new char[] { ',' });
                        pointsFound.Add(new PointF(float.Parse(lineArgs[0].Trim()), float.Parse(lineArgs[1].Trim())));
                    }
                }

                LoadPoints(pointsFound.ToArray());
            }

            catch { }
            finally
            {
                // Closed in finally, so the file is released even when a line fails to parse.
                if (sr != null)
                {
                    sr.Close();
                }

            }
        }

        public override object GetAddinControl()
        {
            return m_TraceEngine;
        }

        /// <summary>
        /// Builds the graph with V/A units, no grid lines and markers that cannot be moved, and
        /// hooks Paint so the mask is redrawn on each repaint.
        /// </summary>
        private void InitializeComponent()
        {
            this.m_TraceEngine = new DrawEngineCtl();
            this.m_TraceEngine.AnnIsLinesTopAuto = false;
            this.m_TraceEngine.AnnXVisible = true;
            this.m_TraceEngine.AnnYVisible = true;
            this.m_TraceEngine.CData.XUnit = "V";
            this.m_TraceEngine.CData.YUnit = "A";
            this.m_TraceEngine.AnnXTitle = "Voltage";
            this.m_TraceEngine.AnnYTitle = "Current";
            this.m_TraceEngine.DataAsStrings = new string[] {
        ""};
            this.m_TraceEngine.DrawShapeSize = (short)0;
            this.m_TraceEngine.GridColor = System.Drawing.Color.Gray;
            this.m_TraceEngine.GridText = new string[] {
        ""};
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
            this.m_TraceEngine.Paint += new System.Windows.Forms.PaintEventHandler(this.m_TraceEngine_Paint);
        }

    }
}
