/*
 * Draws a voltage and current pair on one 800-by-500 chart and saves it as a PNG file. Deskew
 * reads and checks the six arguments, draws the frame, title and start and end time labels, then
 * calls DrawTrace once per waveform. Each trace gets its own vertical range, so the two share the
 * time axis but not a vertical scale. Label formats every number shown on the chart.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Globalization;
using System.IO;
using MathWorks.MATLAB.NET.Arrays;

namespace Keysight.PowerMeas
{
    /// <summary>
    /// The PowerMeas plot of a deskewed voltage and current pair.
    /// </summary>
    public static class DeskewFunctions
    {
        private const int WIDTH = 800;
        private const int HEIGHT = 500;
        private const int MARGIN = 60;

        /// <summary>
        /// (Voltage, Current, Time, Vmean, Imean, FilePath). Draws the voltage (blue, left scale)
        /// and the current (red, right scale) against time, each with a dashed line at its mean,
        /// and writes the picture as a PNG file at FilePath. Returns no outputs.
        /// </summary>
        public static MWArray[] Deskew(int numArgsOut, MWArray[] args)
        {
            double[] v = Signal.Vector(args, 0, "Voltage");
            double[] i = Signal.Vector(args, 1, "Current");
            double[] t = Signal.Vector(args, 2, "Time");
            Signal.CheckWaveforms(t, v, i);
            double vMean = Signal.Scalar(args, 3, "Vmean");
            double iMean = Signal.Scalar(args, 4, "Imean");
            string path = Signal.Text(args, 5, "FilePath");

            using (Bitmap bitmap = new Bitmap(WIDTH, HEIGHT))
            using (Graphics g = Graphics.FromImage(bitmap))
            using (Font font = new Font(FontFamily.GenericSansSerif, 9))
            {
                g.Clear(Color.White);
                g.SmoothingMode = SmoothingMode.AntiAlias;
                // With MARGIN 60, the plot spans x 60 to 740 and y 30 to 410, which leaves the
                // bottom margin for the time labels.
                Rectangle plot = new Rectangle(MARGIN, MARGIN / 2, WIDTH - 2 * MARGIN, HEIGHT - 2 * MARGIN);
                g.DrawRectangle(Pens.Black, plot);
                g.DrawString("Channel deskew", font, Brushes.Black, MARGIN, 5);
                g.DrawString(Label(t[0], "s"), font, Brushes.Black, plot.Left, plot.Bottom + 5);
                // The end-time label starts 60 pixels left of the right edge so it stays inside
                // the picture.
                g.DrawString(Label(t[t.Length - 1], "s"), font, Brushes.Black, plot.Right - 60, plot.Bottom + 5);
                DrawTrace(g, font, plot, t, v, vMean, Color.Blue, "V", true);
                DrawTrace(g, font, plot, t, i, iMean, Color.Red, "A", false);
                // Saved through a stream so the path is resolved by the file API, not by GDI+.
                using (FileStream stream = File.Create(path))
                    bitmap.Save(stream, ImageFormat.Png);
            }
            return new MWArray[0];
        }

        private static void DrawTrace(Graphics g, Font font, Rectangle plot, double[] t, double[] y, double mean,
                                      Color color, string unit, bool leftScale)
        {
            // The range includes the mean, so the dashed mean line always falls inside the frame.
            double min = Math.Min(Signal.Min(y), mean), max = Math.Max(Signal.Max(y), mean);
            // A flat trace, such as all 5 V with mean 5, would make max - min zero and divide by
            // zero in py; widening it to 4..6 puts the trace mid-height.
            if (max <= min)
            {
                max += 1;
                min -= 1;
            }
            double t0 = t[0], span = t[t.Length - 1] - t[0];
            Func<double, float> px = x => plot.Left + (float)((x - t0) / span * plot.Width);
            Func<double, float> py = x => plot.Bottom - (float)((x - min) / (max - min) * plot.Height);
            // This caps the plot at about four points per pixel column: 10,000 samples over 680
            // pixels give stride 10000 / 2720 = 3 and count 9999 / 3 + 1 = 3334.
            int stride = Math.Max(1, y.Length / (4 * plot.Width));
            int count = (y.Length - 1) / stride + 1;
            PointF[] points = new PointF[count];
            for (int k = 0; k < count; k++)
                points[k] = new PointF(px(t[k * stride]), py(y[k * stride]));
            using (Pen pen = new Pen(color, 1))
            using (Pen dashed = new Pen(color, 1) { DashStyle = DashStyle.Dash })
            using (Brush brush = new SolidBrush(color))
            {
                // DrawLines needs at least two points, so a single sample gets only the mean line
                // and labels.
                if (points.Length > 1)
                    g.DrawLines(pen, points);
                g.DrawLine(dashed, plot.Left, py(mean), plot.Right, py(mean));
                float x = leftScale ? 2 : plot.Right + 4;
                g.DrawString(Label(max, unit), font, brush, x, plot.Top);
                g.DrawString(Label(min, unit), font, brush, x, plot.Bottom - 14);
                // The two mean labels sit at different corners and heights so they do not overlap.
                g.DrawString("mean " + Label(mean, unit), font, brush, leftScale ? plot.Left + 5 : plot.Right - 120, plot.Top + (leftScale ? 5 : 20));
            }
        }

        private static string Label(double value, string unit)
        {
            // G4 keeps four significant digits with a dot decimal separator, so 230.47 with unit V
            // becomes "230.5 V".
            return value.ToString("G4", CultureInfo.InvariantCulture) + " " + unit;
        }
    }
}
