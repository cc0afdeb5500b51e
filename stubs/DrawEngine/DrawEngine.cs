// Stand-in for the Agilent.SA.Graph.DrawEngine graph control, which cannot be had here.
// It holds only the members the application calls: a Control that draws its traces, its grid
// text and its scale with System.Drawing, and TraceUtil.FormatY's engineering formatting.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;

namespace Agilent.SA.Graph.DrawEngine
{
    public enum GridDrawType { None, Solid, Dot }
    public enum XAxisType { Unit }
    public enum YAxisType { Unit }
    public enum RefreshType { Full }

    public static class TraceUtil
    {
        private const string PREFIXES = "yzafpnum kMGTPEZY";

        /// <summary>
        /// Formats a value in engineering notation: the mantissa, the separator, then the SI prefix
        /// (none for exponent 0), for example FormatY(0.00123, " ") is "1.23 m".
        /// </summary>
        public static string FormatY(double value, string sep)
        {
            if (value == 0 || double.IsNaN(value) || double.IsInfinity(value))
                return value.ToString(CultureInfo.CurrentCulture) + sep;
            int exp3 = (int)Math.Floor(Math.Log10(Math.Abs(value)) / 3);
            exp3 = Math.Max(-8, Math.Min(8, exp3));
            double mantissa = Math.Round(value / Math.Pow(10, exp3 * 3), 3);
            if (Math.Abs(mantissa) >= 1000 && exp3 < 8)
            {
                exp3++;
                mantissa = Math.Round(mantissa / 1000, 3);
            }
            string prefix = PREFIXES[exp3 + 8].ToString().Trim();
            return mantissa.ToString("0.###", CultureInfo.CurrentCulture) + sep + prefix;
        }
    }

    public class Trace
    {
        public double XDelta { get; set; } = 1;
        public double XFirst { get; set; }
        public double[] Values { get; private set; } = new double[0];

        public void DataSet(double[] data, bool append, bool autoScale, int count, int start)
        {
            double[] values = new double[count];
            Array.Copy(data, start, values, 0, count);
            Values = values;
        }

        public void Clear()
        {
            Values = new double[0];
        }
    }

    public class DataCollection
    {
        private readonly List<Trace> m_Traces = new List<Trace>();
        public string XUnit { get; set; } = "";
        public string YUnit { get; set; } = "";
        public int Count { get { return m_Traces.Count; } }

        public Trace this[int index]
        {
            get
            {
                while (m_Traces.Count <= index)
                    m_Traces.Add(new Trace());
                return m_Traces[index];
            }
        }
    }

    public class ScaleSettings
    {
        public double YMin { get; set; }
        public double YMax { get; set; }
        public double XAxisMin { get; set; }
        public double XAxisMax { get; set; }
    }

    public class GridSettings
    {
        public Rectangle GridRectangle { get; internal set; }
    }

    public class DrawSettings
    {
        public Color[] Color { get; set; } = new Color[] { System.Drawing.Color.Yellow };
    }

    /// <summary>
    /// A graph: a grid with its text, the X and Y scale, and one line for each trace.
    /// </summary>
    public class DrawEngineCtl : Control
    {
        private const int MARGIN = 40;

        public bool AnnIsLinesTopAuto { get; set; }
        public bool AnnXVisible { get; set; } = true;
        public bool AnnYVisible { get; set; } = true;
        public bool MkrIsOnDataPoint { get; set; }
        public bool MkrsIsAnnotVisible { get; set; }
        public bool MkrsIsKeyEnable { get; set; }
        public bool MkrsIsMouseEnable { get; set; }
        public string AnnXTitle { get; set; } = "";
        public string AnnYTitle { get; set; } = "";
        public string[] DataAsStrings { get; set; }
        public string[] GridText { get; set; }
        public short DrawShapeSize { get; set; }
        public short GridYTicks { get; set; } = 8;
        public short MkrsCount { get; set; }
        public Color GridColor { get; set; } = Color.Gray;
        public GridDrawType GridXLineType { get; set; }
        public GridDrawType GridYLineType { get; set; }
        public XAxisType SclXStyle { get; set; }
        public YAxisType SclYStyle { get; set; }
        public DataCollection CData { get; } = new DataCollection();
        public ScaleSettings CScale { get; } = new ScaleSettings();
        public GridSettings CGrid { get; } = new GridSettings();
        public DrawSettings CDraw { get; } = new DrawSettings();

        public DrawEngineCtl()
        {
            BackColor = Color.Black;
            ForeColor = Color.White;
            SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.UserPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw, true);
            UpdateGridRectangle();
        }

        public void Refresh(RefreshType type)
        {
            Invalidate();
        }

        protected override void OnResize(EventArgs e)
        {
            UpdateGridRectangle();
            base.OnResize(e);
        }

        private void UpdateGridRectangle()
        {
            CGrid.GridRectangle = new Rectangle(MARGIN, MARGIN / 2, Math.Max(1, Width - MARGIN * 3 / 2), Math.Max(1, Height - MARGIN * 3 / 2));
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            Graphics g = e.Graphics;
            Rectangle grid = CGrid.GridRectangle;
            using (Pen gridPen = new Pen(GridColor))
            using (Brush textBrush = new SolidBrush(ForeColor))
            {
                g.DrawRectangle(gridPen, grid);
                for (int i = 1; GridYLineType != GridDrawType.None && i < GridYTicks; i++)
                    g.DrawLine(gridPen, grid.Left, grid.Top + grid.Height * i / GridYTicks, grid.Right, grid.Top + grid.Height * i / GridYTicks);
                for (int i = 1; GridXLineType != GridDrawType.None && i < 10; i++)
                    g.DrawLine(gridPen, grid.Left + grid.Width * i / 10, grid.Top, grid.Left + grid.Width * i / 10, grid.Bottom);

                double xMin, xMax, yMin, yMax;
                GetScale(out xMin, out xMax, out yMin, out yMax);
                for (int t = 0; t < CData.Count; t++)
                {
                    Trace trace = CData[t];
                    if (trace.Values.Length < 2)
                        continue;
                    PointF[] points = new PointF[trace.Values.Length];
                    for (int i = 0; i < points.Length; i++)
                    {
                        double x = trace.XFirst + i * trace.XDelta;
                        points[i] = new PointF(
                            (float)(grid.Left + (x - xMin) / (xMax - xMin) * grid.Width),
                            (float)(grid.Bottom - (trace.Values[i] - yMin) / (yMax - yMin) * grid.Height));
                    }
                    using (Pen tracePen = new Pen(CDraw.Color[t % CDraw.Color.Length]))
                        g.DrawLines(tracePen, points);
                }

                if (GridText != null)
                {
                    string text = string.Join(Environment.NewLine, GridText);
                    SizeF size = g.MeasureString(text, Font);
                    g.DrawString(text, Font, textBrush, grid.Left + (grid.Width - size.Width) / 2, grid.Top + (grid.Height - size.Height) / 2);
                }
                if (AnnYVisible)
                {
                    g.DrawString(TraceUtil.FormatY(yMax, " ") + CData.YUnit, Font, textBrush, 0, grid.Top);
                    g.DrawString(TraceUtil.FormatY(yMin, " ") + CData.YUnit, Font, textBrush, 0, grid.Bottom - Font.Height);
                    g.DrawString(AnnYTitle, Font, textBrush, 0, grid.Top + grid.Height / 2);
                }
                if (AnnXVisible)
                {
                    g.DrawString(TraceUtil.FormatY(xMin, " ") + CData.XUnit, Font, textBrush, grid.Left, grid.Bottom + 2);
                    string right = TraceUtil.FormatY(xMax, " ") + CData.XUnit;
                    g.DrawString(right, Font, textBrush, grid.Right - g.MeasureString(right, Font).Width, grid.Bottom + 2);
                    g.DrawString(AnnXTitle, Font, textBrush, grid.Left + grid.Width / 2, grid.Bottom + 2);
                }
            }
            base.OnPaint(e);
        }

        /// <summary>
        /// The scale set in CScale, or the extent of the traces where none is set.
        /// </summary>
        private void GetScale(out double xMin, out double xMax, out double yMin, out double yMax)
        {
            xMin = CScale.XAxisMin; xMax = CScale.XAxisMax; yMin = CScale.YMin; yMax = CScale.YMax;
            if (xMax > xMin && yMax > yMin)
                return;
            xMin = yMin = double.MaxValue;
            xMax = yMax = double.MinValue;
            for (int t = 0; t < CData.Count; t++)
            {
                Trace trace = CData[t];
                for (int i = 0; i < trace.Values.Length; i++)
                {
                    yMin = Math.Min(yMin, trace.Values[i]);
                    yMax = Math.Max(yMax, trace.Values[i]);
                }
                if (trace.Values.Length > 0)
                {
                    xMin = Math.Min(xMin, trace.XFirst);
                    xMax = Math.Max(xMax, trace.XFirst + (trace.Values.Length - 1) * trace.XDelta);
                }
            }
            if (xMax <= xMin) { xMin = 0; xMax = 1; }
            if (yMax <= yMin) { yMin -= 1; yMax += 1; }
        }
    }
}
