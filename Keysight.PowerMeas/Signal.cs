using System;
using System.Collections.Generic;
using MathWorks.MATLAB.NET.Arrays;

namespace Keysight.PowerMeas
{
    /// <summary>
    /// A level crossing found in a sampled waveform: the interpolated time at the level, the first
    /// sample past it, and its direction.
    /// </summary>
    internal struct Edge
    {
        public int Index;
        public double Time;
        public bool Rising;
    }

    /// <summary>
    /// Shared pieces of the PowerMeas functions: reading their MWArray inputs, building their
    /// outputs, finding edges, integrating and the FFT.
    /// </summary>
    internal static class Signal
    {
        /// <summary>
        /// The value every function returns where a figure can't be measured.
        /// </summary>
        public const double NOT_MEASURED = 9999;

        #region Inputs

        /// <summary>
        /// A numeric input as a vector; an N-by-1 column, a 1-by-N row or a matrix (read column by
        /// column) are all accepted.
        /// </summary>
        public static double[] Vector(MWArray[] args, int index, string name)
        {
            return Vector(args, index, name, false);
        }

        /// <summary>
        /// A numeric input as a vector, which may be empty when allowEmpty is set.
        /// </summary>
        public static double[] Vector(MWArray[] args, int index, string name, bool allowEmpty)
        {
            double[,] matrix = (double[,])Numeric(args, index, name).ToArray(MWArrayComponent.Real);
            int rows = matrix.GetLength(0);
            int cols = matrix.GetLength(1);
            double[] result = new double[rows * cols];
            for (int c = 0; c < cols; c++)
                for (int r = 0; r < rows; r++)
                    result[c * rows + r] = matrix[r, c];
            if (result.Length == 0 && !allowEmpty)
                throw new ArgumentException(name + " is empty.");
            return result;
        }

        /// <summary>
        /// A scalar input, or defaultValue when the input is not given.
        /// </summary>
        public static double Scalar(MWArray[] args, int index, string name, double? defaultValue = null)
        {
            if (IsMissing(args, index) && defaultValue.HasValue)
                return defaultValue.Value;
            return Numeric(args, index, name).ToScalarDouble();
        }

        /// <summary>
        /// A text input, or defaultValue when the input is not given.
        /// </summary>
        public static string Text(MWArray[] args, int index, string name, string defaultValue = null)
        {
            if (IsMissing(args, index))
            {
                if (defaultValue != null)
                    return defaultValue;
                throw new ArgumentException(name + " is required.");
            }
            MWCharArray text = args[index] as MWCharArray;
            if (text == null)
                throw new ArgumentException(name + " must be text.");
            return text.ToString();
        }

        /// <summary>
        /// A yes/no input given as text ("True", "Yes", "1" and their opposites) or as a number
        /// (non-zero is yes).
        /// </summary>
        public static bool Flag(MWArray[] args, int index, string name, bool defaultValue)
        {
            if (IsMissing(args, index))
                return defaultValue;
            if (args[index] is MWCharArray)
            {
                string text = args[index].ToString().Trim().ToUpperInvariant();
                if (text == "TRUE" || text == "YES" || text == "1")
                    return true;
                if (text == "FALSE" || text == "NO" || text == "0" || text == "N/A" || text == "")
                    return false;
                throw new ArgumentException(name + " must be True/False, Yes/No or 1/0.");
            }
            return Numeric(args, index, name).ToScalarDouble() != 0;
        }

        /// <summary>
        /// The edge direction input: "RISING", "FALLING" or "EITHER", in any case.
        /// </summary>
        public static string Slope(MWArray[] args, int index, string name)
        {
            string slope = Text(args, index, name, "RISING").Trim().ToUpperInvariant();
            if (slope != "RISING" && slope != "FALLING" && slope != "EITHER")
                throw new ArgumentException(name + " must be RISING, FALLING or EITHER.");
            return slope;
        }

        /// <summary>
        /// Refuses waveforms of different lengths and a time axis with fewer than two samples.
        /// </summary>
        public static void CheckWaveforms(double[] time, params double[][] waveforms)
        {
            if (time.Length < 2)
                throw new ArgumentException("Time must hold at least two samples.");
            foreach (double[] waveform in waveforms)
            {
                if (waveform.Length != time.Length)
                    throw new ArgumentException("The waveforms and Time must have the same length.");
            }
        }

        private static bool IsMissing(MWArray[] args, int index)
        {
            return index >= args.Length || args[index] == null;
        }

        private static MWNumericArray Numeric(MWArray[] args, int index, string name)
        {
            if (IsMissing(args, index))
                throw new ArgumentException(name + " is required.");
            MWNumericArray numeric = args[index] as MWNumericArray;
            if (numeric == null)
                throw new ArgumentException(name + " must be numeric.");
            return numeric;
        }

        #endregion

        #region Outputs

        /// <summary>
        /// An N-by-1 column.
        /// </summary>
        public static MWArray Column(double[] values)
        {
            double[,] column = new double[values.Length, 1];
            for (int i = 0; i < values.Length; i++)
                column[i, 0] = values[i];
            return (Array)column;
        }

        /// <summary>
        /// A 1-by-N row.
        /// </summary>
        public static MWArray Row(double[] values)
        {
            double[,] row = new double[1, values.Length];
            for (int i = 0; i < values.Length; i++)
                row[0, i] = values[i];
            return (Array)row;
        }

        /// <summary>
        /// values as a column, or a single NOT_MEASURED when there are none.
        /// </summary>
        public static MWArray ColumnOrNotMeasured(IList<double> values)
        {
            return Column(values.Count == 0 ? new double[] { NOT_MEASURED } : ToArray(values));
        }

        /// <summary>
        /// values as a row, or a single NOT_MEASURED when there are none.
        /// </summary>
        public static MWArray RowOrNotMeasured(IList<double> values)
        {
            return Row(values.Count == 0 ? new double[] { NOT_MEASURED } : ToArray(values));
        }

        /// <summary>
        /// Maximum, minimum and mean of values, each NOT_MEASURED when there are none.
        /// </summary>
        public static double[] MaxMinMean(IList<double> values)
        {
            if (values.Count == 0)
                return new double[] { NOT_MEASURED, NOT_MEASURED, NOT_MEASURED };
            double max = double.MinValue, min = double.MaxValue, sum = 0;
            foreach (double value in values)
            {
                max = Math.Max(max, value);
                min = Math.Min(min, value);
                sum += value;
            }
            return new double[] { max, min, sum / values.Count };
        }

        private static double[] ToArray(IList<double> values)
        {
            double[] result = new double[values.Count];
            values.CopyTo(result, 0);
            return result;
        }

        #endregion

        #region Levels and edges

        public static double Max(double[] x)
        {
            double max = double.MinValue;
            foreach (double value in x)
                max = Math.Max(max, value);
            return max;
        }

        public static double Min(double[] x)
        {
            double min = double.MaxValue;
            foreach (double value in x)
                min = Math.Min(min, value);
            return min;
        }

        public static double Mean(double[] x, int start, int end)
        {
            double sum = 0;
            for (int i = start; i < end; i++)
                sum += x[i];
            return sum / (end - start);
        }

        /// <summary>
        /// The level at percent of the span between the waveform's minimum and maximum.
        /// </summary>
        public static double Level(double[] x, double percent)
        {
            double min = Min(x);
            return min + percent / 100 * (Max(x) - min);
        }

        /// <summary>
        /// Every crossing of level, in time order. With a hysteresis band, a crossing counts only
        /// once the waveform has gone from below the band to above it (or back); its time is still
        /// taken where it passes level itself, interpolated between the two samples around it.
        /// </summary>
        public static List<Edge> FindEdges(double[] x, double[] t, double level, double hysteresis)
        {
            double upper = level + hysteresis / 2;
            double lower = level - hysteresis / 2;
            List<Edge> edges = new List<Edge>();
            int state = 0;
            for (int i = 0; i < x.Length; i++)
            {
                if (x[i] < lower)
                {
                    if (state == 1)
                    {
                        int j = i - 1;
                        while (x[j] < level)
                            j--;
                        edges.Add(new Edge { Index = j + 1, Time = CrossingTime(x, t, j, level), Rising = false });
                    }
                    state = -1;
                }
                else if (x[i] >= upper)
                {
                    if (state == -1)
                    {
                        int j = i - 1;
                        while (x[j] >= level)
                            j--;
                        edges.Add(new Edge { Index = j + 1, Time = CrossingTime(x, t, j, level), Rising = true });
                    }
                    state = 1;
                }
            }
            return edges;
        }

        /// <summary>
        /// The edges of one direction, or all of them for "EITHER".
        /// </summary>
        public static List<Edge> SlopeEdges(List<Edge> edges, string slope)
        {
            if (slope == "EITHER")
                return edges;
            return edges.FindAll(e => e.Rising == (slope == "RISING"));
        }

        /// <summary>
        /// The time of the first crossing of level in the given direction at or after fromTime,
        /// or NaN when there is none.
        /// </summary>
        public static double FirstCrossing(double[] x, double[] t, double level, bool rising, double fromTime)
        {
            for (int i = 1; i < x.Length; i++)
            {
                if (t[i] < fromTime)
                    continue;
                bool crossed = rising ? (x[i - 1] < level && x[i] >= level) : (x[i - 1] > level && x[i] <= level);
                if (crossed)
                    return CrossingTime(x, t, i - 1, level);
            }
            return double.NaN;
        }

        /// <summary>
        /// The sample range [start, end) that holds whole cycles of x, from its first rising
        /// crossing of the mean to its last; the whole record when there is no full cycle.
        /// </summary>
        public static void WholeCycles(double[] x, double[] t, out int start, out int end, out int cycles)
        {
            List<Edge> rising = CycleEdges(x, t);
            cycles = Math.Max(rising.Count - 1, 0);
            if (cycles == 0)
            {
                start = 0;
                end = x.Length;
            }
            else
            {
                start = rising[0].Index;
                end = rising[rising.Count - 1].Index;
            }
        }

        /// <summary>
        /// The rising crossings of the mean of x, with a band of 5 % of its span against noise.
        /// </summary>
        public static List<Edge> CycleEdges(double[] x, double[] t)
        {
            double span = Max(x) - Min(x);
            if (span <= 0)
                return new List<Edge>();
            return SlopeEdges(FindEdges(x, t, Mean(x, 0, x.Length), 0.05 * span), "RISING");
        }

        /// <summary>
        /// A per-sample trend from per-cycle values: every sample takes the value of the last cycle
        /// that started at or before it, and the samples before the first cycle take the first.
        /// </summary>
        public static double[] Trend(int length, IList<int> starts, IList<double> values)
        {
            double[] trend = new double[length];
            int k = 0;
            for (int i = 0; i < length; i++)
            {
                while (k + 1 < starts.Count && starts[k + 1] <= i)
                    k++;
                trend[i] = values[k];
            }
            return trend;
        }

        /// <summary>
        /// The time where x passes level between samples j and j + 1, by linear interpolation.
        /// </summary>
        public static double CrossingTime(double[] x, double[] t, int j, double level)
        {
            double dx = x[j + 1] - x[j];
            if (dx == 0)
                return t[j];
            return t[j] + (level - x[j]) / dx * (t[j + 1] - t[j]);
        }

        #endregion

        #region Integration

        /// <summary>
        /// The running trapezoidal integral of y over t, starting from 0.
        /// </summary>
        public static double[] CumulativeIntegral(double[] y, double[] t)
        {
            double[] result = new double[y.Length];
            for (int i = 1; i < y.Length; i++)
                result[i] = result[i - 1] + (y[i] + y[i - 1]) / 2 * (t[i] - t[i - 1]);
            return result;
        }

        /// <summary>
        /// The trapezoidal integral of y over t between samples start and end (inclusive).
        /// </summary>
        public static double Integral(double[] y, double[] t, int start, int end)
        {
            double sum = 0;
            for (int i = start + 1; i <= end; i++)
                sum += (y[i] + y[i - 1]) / 2 * (t[i] - t[i - 1]);
            return sum;
        }

        public static double[] Product(double[] a, double[] b)
        {
            double[] result = new double[a.Length];
            for (int i = 0; i < a.Length; i++)
                result[i] = a[i] * b[i];
            return result;
        }

        /// <summary>
        /// The mean spacing of the time axis.
        /// </summary>
        public static double SampleInterval(double[] t)
        {
            return (t[t.Length - 1] - t[0]) / (t.Length - 1);
        }

        #endregion

        #region FFT

        /// <summary>
        /// The discrete Fourier transform of (re, im) in place, of any length: radix-2 for powers of
        /// two, Bluestein's chirp method otherwise. inverse gives the unscaled inverse transform.
        /// </summary>
        public static void Fft(double[] re, double[] im, bool inverse)
        {
            int n = re.Length;
            if (n <= 1)
                return;
            if ((n & (n - 1)) == 0)
            {
                Radix2(re, im, inverse);
                return;
            }
            // Bluestein: X[k] = w[k] * sum(x[j] w[j] * conj(w[k - j])), with w[j] = exp(-i pi j^2 / n).
            int m = 1;
            while (m < 2 * n - 1)
                m <<= 1;
            double sign = inverse ? 1 : -1;
            double[] wRe = new double[n], wIm = new double[n];
            for (int j = 0; j < n; j++)
            {
                double angle = sign * Math.PI * ((long)j * j % (2L * n)) / n;
                wRe[j] = Math.Cos(angle);
                wIm[j] = Math.Sin(angle);
            }
            double[] aRe = new double[m], aIm = new double[m], bRe = new double[m], bIm = new double[m];
            for (int j = 0; j < n; j++)
            {
                aRe[j] = re[j] * wRe[j] - im[j] * wIm[j];
                aIm[j] = re[j] * wIm[j] + im[j] * wRe[j];
            }
            bRe[0] = wRe[0];
            bIm[0] = -wIm[0];
            for (int j = 1; j < n; j++)
            {
                bRe[j] = bRe[m - j] = wRe[j];
                bIm[j] = bIm[m - j] = -wIm[j];
            }
            Radix2(aRe, aIm, false);
            Radix2(bRe, bIm, false);
            for (int j = 0; j < m; j++)
            {
                double r = aRe[j] * bRe[j] - aIm[j] * bIm[j];
                aIm[j] = aRe[j] * bIm[j] + aIm[j] * bRe[j];
                aRe[j] = r;
            }
            Radix2(aRe, aIm, true);
            for (int k = 0; k < n; k++)
            {
                double cRe = aRe[k] / m, cIm = aIm[k] / m;
                re[k] = cRe * wRe[k] - cIm * wIm[k];
                im[k] = cRe * wIm[k] + cIm * wRe[k];
            }
        }

        /// <summary>
        /// Keeps only the frequency bins between low and high (Hz, both included) of a real
        /// waveform sampled every dt seconds, and returns the filtered waveform.
        /// </summary>
        public static double[] BandPass(double[] x, double dt, double low, double high)
        {
            int n = x.Length;
            double[] re = (double[])x.Clone();
            double[] im = new double[n];
            Fft(re, im, false);
            for (int k = 0; k < n; k++)
            {
                double f = Math.Min(k, n - k) / (n * dt);
                if (f < low || f > high)
                {
                    re[k] = 0;
                    im[k] = 0;
                }
            }
            Fft(re, im, true);
            for (int k = 0; k < n; k++)
                re[k] /= n;
            return re;
        }

        private static void Radix2(double[] re, double[] im, bool inverse)
        {
            int n = re.Length;
            for (int i = 1, j = 0; i < n; i++)
            {
                int bit = n >> 1;
                for (; (j & bit) != 0; bit >>= 1)
                    j ^= bit;
                j ^= bit;
                if (i < j)
                {
                    double tr = re[i]; re[i] = re[j]; re[j] = tr;
                    double ti = im[i]; im[i] = im[j]; im[j] = ti;
                }
            }
            for (int len = 2; len <= n; len <<= 1)
            {
                double angle = (inverse ? 2 : -2) * Math.PI / len;
                double wRe = Math.Cos(angle), wIm = Math.Sin(angle);
                for (int i = 0; i < n; i += len)
                {
                    double curRe = 1, curIm = 0;
                    for (int k = 0; k < len / 2; k++)
                    {
                        int a = i + k, b = i + k + len / 2;
                        double vRe = re[b] * curRe - im[b] * curIm;
                        double vIm = re[b] * curIm + im[b] * curRe;
                        re[b] = re[a] - vRe;
                        im[b] = im[a] - vIm;
                        re[a] += vRe;
                        im[a] += vIm;
                        double nextRe = curRe * wRe - curIm * wIm;
                        curIm = curRe * wIm + curIm * wRe;
                        curRe = nextRe;
                    }
                }
            }
        }

        #endregion
    }
}
