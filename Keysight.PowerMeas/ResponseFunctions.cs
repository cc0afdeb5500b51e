using System;
using System.Collections.Generic;
using MathWorks.MATLAB.NET.Arrays;

namespace Keysight.PowerMeas
{
    /// <summary>
    /// The PowerMeas functions for a supply's output: its ripple and its response to load steps.
    /// Filters keep the spectrum lines inside their band and drop the rest (a brick-wall filter
    /// over the whole record).
    /// </summary>
    public static class ResponseFunctions
    {
        /// <summary>
        /// Part of the DC level the output may stray by and still count as settled.
        /// </summary>
        private const double SETTLING_BAND = 0.02;

        /// <summary>
        /// (Voltage, Time, LPF, HPF). The ripple is the voltage kept between HPF and LPF (Hz).
        /// [0] its peak-to-peak; [1] the filtered waveform (N-by-1); [2] its spectrum in V(rms)
        /// (N/2+1-by-1); [3] the spectrum's frequencies; [4], [5] the filtered maximum and minimum;
        /// [6], [7] their times; [8] the ripple frequency, the strongest non-DC line (9999 when the
        /// band holds none).
        /// </summary>
        public static MWArray[] Ripple(int numArgsOut, MWArray[] args)
        {
            double[] v = Signal.Vector(args, 0, "Voltage");
            double[] t = Signal.Vector(args, 1, "Time");
            Signal.CheckWaveforms(t, v);
            double lpf = Signal.Scalar(args, 2, "LPF");
            double hpf = Signal.Scalar(args, 3, "HPF", 0);
            if (lpf <= 0 || hpf < 0 || hpf > lpf)
                throw new ArgumentException("The cut-offs must satisfy 0 <= HPF <= LPF and LPF > 0.");

            double dt = Signal.SampleInterval(t);
            double[] filtered = Signal.BandPass(v, dt, hpf, lpf);
            int n = filtered.Length;
            double[] re = (double[])filtered.Clone(), im = new double[n];
            Signal.Fft(re, im, false);
            double[] magnitude = new double[n / 2 + 1], frequency = new double[n / 2 + 1];
            int peak = 0;
            for (int k = 0; k < magnitude.Length; k++)
            {
                double m = Math.Sqrt(re[k] * re[k] + im[k] * im[k]) / n;
                magnitude[k] = k == 0 || 2 * k == n ? m : m * Math.Sqrt(2);
                frequency[k] = k / (n * dt);
                if (k > 0 && (peak == 0 || magnitude[k] > magnitude[peak]))
                    peak = k;
            }
            int iMax = 0, iMin = 0;
            for (int k = 1; k < n; k++)
            {
                if (filtered[k] > filtered[iMax])
                    iMax = k;
                if (filtered[k] < filtered[iMin])
                    iMin = k;
            }
            double rippleFrequency = peak > 0 && magnitude[peak] > 0 ? frequency[peak] : Signal.NOT_MEASURED;
            return new MWArray[]
            {
                filtered[iMax] - filtered[iMin], Signal.Column(filtered),
                Signal.Column(magnitude), Signal.Column(frequency),
                filtered[iMax], filtered[iMin], t[iMax], t[iMin], rippleFrequency
            };
        }

        /// <summary>
        /// (Voltage, Current, Time, Settle, DCVout, LPF). The output voltage is low-passed at LPF
        /// (default 200 kHz). A load change is a crossing of the middle of the current's span
        /// (with a 10 % band against noise). After each, for Settle seconds or up to the next
        /// change, an overshoot is the filtered output leaving the band of 2 % around the DC level
        /// upwards, an undershoot downwards. DCVout is the DC level; at 0 it is the filtered
        /// output's mean before the first load change. [0] overshoot peaks above the DC level (V,
        /// a row); [1], [2] when each left the band and came back into it; [3] recovery time, the
        /// time outside the band (9999 when it had not come back); [4]-[7] the same for
        /// undershoots (peaks below the DC level); [8] the filtered output (N-by-1); [9] the time of
        /// the first load change. 9999 where none is found.
        /// </summary>
        public static MWArray[] TransientResponse(int numArgsOut, MWArray[] args)
        {
            double[] v = Signal.Vector(args, 0, "Voltage");
            double[] i = Signal.Vector(args, 1, "Current");
            double[] t = Signal.Vector(args, 2, "Time");
            Signal.CheckWaveforms(t, v, i);
            double settle = Signal.Scalar(args, 3, "Settle");
            double dc = Signal.Scalar(args, 4, "DCVout", 0);
            double lpf = Signal.Scalar(args, 5, "LPF", 200e3);
            if (settle <= 0 || lpf <= 0)
                throw new ArgumentException("Settle and LPF must be above 0.");

            double[] filtered = Signal.BandPass(v, Signal.SampleInterval(t), 0, lpf);
            double span = Signal.Max(i) - Signal.Min(i);
            List<Edge> changes = span > 0 ? Signal.FindEdges(i, t, Signal.Level(i, 50), 0.1 * span) : new List<Edge>();
            if (dc == 0)
                dc = Signal.Mean(filtered, 0, changes.Count > 0 && changes[0].Index > 0 ? changes[0].Index : filtered.Length);
            double band = SETTLING_BAND * Math.Abs(dc);

            Excursions over = new Excursions(), under = new Excursions();
            for (int c = 0; c < changes.Count; c++)
            {
                int start = changes[c].Index;
                int end = start;
                int limit = c + 1 < changes.Count ? changes[c + 1].Index : filtered.Length;
                while (end + 1 < limit && t[end + 1] - changes[c].Time <= settle)
                    end++;
                over.Find(filtered, t, start, end, dc + band, 1, dc);
                under.Find(filtered, t, start, end, dc - band, -1, dc);
            }
            return new MWArray[]
            {
                Signal.RowOrNotMeasured(over.Peaks), Signal.RowOrNotMeasured(over.Starts),
                Signal.RowOrNotMeasured(over.Ends), Signal.RowOrNotMeasured(over.Recoveries),
                Signal.RowOrNotMeasured(under.Peaks), Signal.RowOrNotMeasured(under.Starts),
                Signal.RowOrNotMeasured(under.Ends), Signal.RowOrNotMeasured(under.Recoveries),
                Signal.Column(filtered), changes.Count > 0 ? changes[0].Time : Signal.NOT_MEASURED
            };
        }

        /// <summary>
        /// The excursions of one direction found so far.
        /// </summary>
        private class Excursions
        {
            public readonly List<double> Peaks = new List<double>();
            public readonly List<double> Starts = new List<double>();
            public readonly List<double> Ends = new List<double>();
            public readonly List<double> Recoveries = new List<double>();

            /// <summary>
            /// Looks between samples start and end for x beyond edge (above it for direction 1,
            /// below for -1) and, if it goes there, records how far past dc it peaks, when it left
            /// and when it came back for good.
            /// </summary>
            public void Find(double[] x, double[] t, int start, int end, double edge, int direction, double dc)
            {
                int first = -1, last = -1, peak = -1;
                for (int k = start; k <= end; k++)
                {
                    if (direction * (x[k] - edge) > 0)
                    {
                        if (first < 0)
                            first = k;
                        last = k;
                        if (peak < 0 || direction * (x[k] - x[peak]) > 0)
                            peak = k;
                    }
                }
                if (first < 0)
                    return;
                double left = first > start ? Signal.CrossingTime(x, t, first - 1, edge) : t[first];
                bool back = last < end;
                double returned = back ? Signal.CrossingTime(x, t, last, edge) : t[end];
                Peaks.Add(direction * (x[peak] - dc));
                Starts.Add(left);
                Ends.Add(returned);
                Recoveries.Add(back ? returned - left : Signal.NOT_MEASURED);
            }
        }
    }
}
