using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using ExcelDataReader;
using MathWorks.MATLAB.NET.Arrays;

namespace Keysight.PowerMeas
{
    /// <summary>
    /// The PowerMeas functions that scale, round, load and inspect a waveform as a whole. Each
    /// takes the number of outputs asked for and the inputs in the order PowerMeas passes them, and
    /// returns all its outputs in order.
    /// </summary>
    public static class WaveformFunctions
    {
        /// <summary>
        /// Axis scaling of a waveform (Axis, Data). "X" (a time or frequency axis): [0] mean step
        /// between points, [1] first (smallest) value, [2] last (largest) value. "Y": [0] the middle
        /// of the span, [1] minimum, [2] maximum.
        /// </summary>
        public static MWArray[] XYRef(int numArgsOut, MWArray[] args)
        {
            string axis = Signal.Text(args, 0, "Axis").Trim().ToUpperInvariant();
            double[] data = Signal.Vector(args, 1, "Data");
            double min = Signal.Min(data);
            double max = Signal.Max(data);
            if (axis == "X")
            {
                double step = data.Length > 1 ? (max - min) / (data.Length - 1) : 0;
                return new MWArray[] { step, min, max };
            }
            if (axis == "Y")
                return new MWArray[] { (max + min) / 2, min, max };
            throw new ArgumentException("Axis must be \"X\" or \"Y\".");
        }

        /// <summary>
        /// Rounds every value of number to decimal_places (default 0), halves away from zero, and
        /// returns them in the same shape.
        /// </summary>
        public static MWArray[] roundoff(int numArgsOut, MWArray[] args)
        {
            Signal.Vector(args, 0, "number");
            double places = Signal.Scalar(args, 1, "decimal_places", 0);
            double[,] values = (double[,])((MWNumericArray)args[0]).ToArray(MWArrayComponent.Real);
            double scale = Math.Pow(10, Math.Round(places));
            for (int r = 0; r < values.GetLength(0); r++)
                for (int c = 0; c < values.GetLength(1); c++)
                    values[r, c] = Math.Round(values[r, c] * scale, MidpointRounding.AwayFromZero) / scale;
            return new MWArray[] { (Array)values };
        }

        /// <summary>
        /// The fundamental of a sampled waveform (y1, x1 = its time): [0] the frequency (Hz) of the
        /// largest non-DC line of its spectrum, [1] that line's amplitude. Both are 9999 when the
        /// waveform holds no AC part.
        /// </summary>
        public static MWArray[] FindFundamental(int numArgsOut, MWArray[] args)
        {
            double[] y = Signal.Vector(args, 0, "y1");
            double[] t = Signal.Vector(args, 1, "x1");
            Signal.CheckWaveforms(t, y);
            int n = y.Length;
            double mean = Signal.Mean(y, 0, n);
            double[] re = new double[n], im = new double[n];
            for (int i = 0; i < n; i++)
                re[i] = y[i] - mean;
            Signal.Fft(re, im, false);
            int peak = 0;
            double peakMagnitude = 0;
            for (int k = 1; k <= n / 2; k++)
            {
                double magnitude = Math.Sqrt(re[k] * re[k] + im[k] * im[k]);
                if (magnitude > peakMagnitude)
                {
                    peak = k;
                    peakMagnitude = magnitude;
                }
            }
            if (peak == 0 || peakMagnitude <= 1e-12 * n * Math.Max(Math.Abs(mean), 1))
                return new MWArray[] { Signal.NOT_MEASURED, Signal.NOT_MEASURED };
            double amplitude = (peak == n - peak ? 1.0 : 2.0) * peakMagnitude / n;
            return new MWArray[] { peak / (n * Signal.SampleInterval(t)), amplitude };
        }

        /// <summary>
        /// Reads a waveform from an xlsx file (DataFile): the first worksheet, time in its first
        /// column and the value in its second. Rows whose two cells are not both numbers (headings)
        /// are skipped. [0] the values (N-by-1), [1] the times (N-by-1).
        /// </summary>
        public static MWArray[] LoadData(int numArgsOut, MWArray[] args)
        {
            string path = Signal.Text(args, 0, "DataFile");
            List<double> time = new List<double>();
            List<double> data = new List<double>();
            using (FileStream stream = File.Open(path, FileMode.Open, FileAccess.Read, FileShare.Read))
            using (IExcelDataReader reader = ExcelReaderFactory.CreateOpenXmlReader(stream))
            {
                while (reader.Read())
                {
                    if (reader.FieldCount < 2)
                        continue;
                    double t, v;
                    if (ToNumber(reader.GetValue(0), out t) && ToNumber(reader.GetValue(1), out v))
                    {
                        time.Add(t);
                        data.Add(v);
                    }
                }
            }
            if (data.Count == 0)
                throw new InvalidDataException(path + " holds no rows of time and value.");
            return new MWArray[] { Signal.Column(data.ToArray()), Signal.Column(time.ToArray()) };
        }

        private static bool ToNumber(object cell, out double value)
        {
            value = 0;
            if (cell is double || cell is int || cell is long || cell is float || cell is decimal)
            {
                value = Convert.ToDouble(cell, CultureInfo.InvariantCulture);
                return true;
            }
            string text = cell as string;
            return text != null && double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out value);
        }
    }
}
