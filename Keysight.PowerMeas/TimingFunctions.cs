using System;
using System.Collections.Generic;
using MathWorks.MATLAB.NET.Arrays;

namespace Keysight.PowerMeas
{
    /// <summary>
    /// The PowerMeas functions that time a waveform's edges: period, frequency, duty cycle,
    /// positive width, turn-on and turn-off. Reference and Hysteresis are percentages of the span
    /// between the waveform's minimum and maximum (default 50 % and 0 %); Edge is "RISING"
    /// (default), "FALLING" or "EITHER". Per-cycle results come back as an N-by-1 trend, one value
    /// per sample (the value of the cycle the sample falls in), so they plot on the waveform's own
    /// time axis; 9999 where no full cycle is found.
    /// </summary>
    public static class TimingFunctions
    {
        /// <summary>
        /// Period of each cycle (Voltage, Time, Reference, Edge). A cycle runs from an edge of the
        /// chosen direction to the next one of the same direction ("EITHER" measures from every
        /// edge). [0] trend (s), [1] maximum, [2] minimum, [3] mean, [4] the sample indices
        /// (0-based, N-by-1) where the cycles start, one more than there are cycles.
        /// </summary>
        public static MWArray[] Period(int numArgsOut, MWArray[] args)
        {
            double[] v, t;
            string slope = Signal.Slope(args, 3, "Edge");
            List<Edge> edges = Signal.SlopeEdges(ReadEdges(args, false, out v, out t), slope);
            int step = slope == "EITHER" ? 2 : 1;
            List<int> starts = new List<int>();
            List<double> periods = new List<double>();
            for (int k = 0; k + step < edges.Count; k++)
            {
                starts.Add(edges[k].Index);
                periods.Add(edges[k + step].Time - edges[k].Time);
            }
            List<double> cycleStarts = new List<double>();
            for (int k = 0; k < edges.Count; k += step)
                cycleStarts.Add(edges[k].Index);
            double[] stats = Signal.MaxMinMean(periods);
            return new MWArray[] { TrendOutput(v.Length, starts, periods), stats[0], stats[1], stats[2],
                                   Signal.Column(cycleStarts.ToArray()) };
        }

        /// <summary>
        /// Frequency of each cycle (Voltage, Time, Reference, Edge, Hysteresis, PerformFFT), cycles
        /// as in Period. [0] trend (Hz), [1] maximum, [2] minimum, [3] mean, [4] the modulation
        /// frequency: the strongest line in the spectrum of the frequency trend (0 when the
        /// frequency does not change; 9999 when PerformFFT is off or fewer than three cycles).
        /// </summary>
        public static MWArray[] Frequency(int numArgsOut, MWArray[] args)
        {
            double[] v, t;
            string slope = Signal.Slope(args, 3, "Edge");
            List<Edge> edges = Signal.SlopeEdges(ReadEdges(args, true, out v, out t), slope);
            bool performFft = Signal.Flag(args, 5, "PerformFFT", true);
            int step = slope == "EITHER" ? 2 : 1;
            List<int> starts = new List<int>();
            List<double> frequencies = new List<double>();
            for (int k = 0; k + step < edges.Count; k++)
            {
                starts.Add(edges[k].Index);
                frequencies.Add(1 / (edges[k + step].Time - edges[k].Time));
            }
            double[] stats = Signal.MaxMinMean(frequencies);
            double modulation = Signal.NOT_MEASURED;
            if (performFft && frequencies.Count >= 3)
            {
                int first = starts[0];
                int last = edges[edges.Count - 1].Index;
                double[] trend = Signal.Trend(v.Length, starts, frequencies);
                modulation = StrongestLine(trend, first, last, Signal.SampleInterval(t));
            }
            return new MWArray[] { TrendOutput(v.Length, starts, frequencies), stats[0], stats[1], stats[2], modulation };
        }

        /// <summary>
        /// Duty cycle of each cycle (Voltage, Time, Reference, Edge): the share of the cycle spent
        /// above Reference, in percent. Cycles start on rising edges ("RISING", "EITHER") or on
        /// falling edges ("FALLING"). [0] trend (%), [1] maximum, [2] minimum, [3] mean.
        /// </summary>
        public static MWArray[] DutyCycle(int numArgsOut, MWArray[] args)
        {
            double[] v, t;
            List<Edge> edges = ReadEdges(args, false, out v, out t);
            bool fromFalling = Signal.Slope(args, 3, "Edge") == "FALLING";
            List<int> starts = new List<int>();
            List<double> duties = new List<double>();
            // Edges alternate, so a cycle is three edges: start, the opposite edge, next start.
            for (int k = 0; k + 2 < edges.Count; k++)
            {
                if (edges[k].Rising == fromFalling)
                    continue;
                double period = edges[k + 2].Time - edges[k].Time;
                double high = fromFalling ? edges[k + 2].Time - edges[k + 1].Time : edges[k + 1].Time - edges[k].Time;
                starts.Add(edges[k].Index);
                duties.Add(high / period * 100);
            }
            double[] stats = Signal.MaxMinMean(duties);
            return new MWArray[] { TrendOutput(v.Length, starts, duties), stats[0], stats[1], stats[2] };
        }

        /// <summary>
        /// Width of each positive pulse (Voltage, Time, Reference, Edge): from a rising crossing of
        /// Reference to the next falling one. The trend steps at the rising edges, or at the falling
        /// edges for "FALLING". [0] trend (s), [1] maximum, [2] minimum, [3] mean.
        /// </summary>
        public static MWArray[] PosWidth(int numArgsOut, MWArray[] args)
        {
            double[] v, t;
            List<Edge> edges = ReadEdges(args, false, out v, out t);
            bool atFalling = Signal.Slope(args, 3, "Edge") == "FALLING";
            List<int> starts = new List<int>();
            List<double> widths = new List<double>();
            for (int k = 0; k + 1 < edges.Count; k++)
            {
                if (!edges[k].Rising)
                    continue;
                starts.Add(atFalling ? edges[k + 1].Index : edges[k].Index);
                widths.Add(edges[k + 1].Time - edges[k].Time);
            }
            double[] stats = Signal.MaxMinMean(widths);
            return new MWArray[] { TrendOutput(v.Length, starts, widths), stats[0], stats[1], stats[2] };
        }

        /// <summary>
        /// Turn-on time (InputVoltage, OutputVoltage, Time): from the input rising through 10 % of
        /// its step to the output then rising through 90 % of its step, each step taken from the
        /// waveform's starting level to its final level (the means of its first and last 2 % of
        /// samples). [0] the time, [1] the input marker time, [2] the output marker time; all 9999
        /// when either waveform does not rise or the output never crosses.
        /// </summary>
        public static MWArray[] TurnOn(int numArgsOut, MWArray[] args)
        {
            return SwitchTime(args, true);
        }

        /// <summary>
        /// Turn-off time (InputVoltage, OutputVoltage, Time): from the input falling through 90 % of
        /// its starting level to the output then falling through 10 %, levels taken as in TurnOn.
        /// [0] the time, [1] the input marker time, [2] the output marker time; 9999 as in TurnOn.
        /// </summary>
        public static MWArray[] TurnOff(int numArgsOut, MWArray[] args)
        {
            return SwitchTime(args, false);
        }

        private static MWArray[] SwitchTime(MWArray[] args, bool turnOn)
        {
            double[] vin = Signal.Vector(args, 0, "InputVoltage");
            double[] vout = Signal.Vector(args, 1, "OutputVoltage");
            double[] t = Signal.Vector(args, 2, "Time");
            Signal.CheckWaveforms(t, vin, vout);
            double inStart, inEnd, outStart, outEnd;
            StartEndLevels(vin, out inStart, out inEnd);
            StartEndLevels(vout, out outStart, out outEnd);
            // For turn-on both must step up; for turn-off both must step down.
            double inStep = turnOn ? inEnd - inStart : inStart - inEnd;
            double outStep = turnOn ? outEnd - outStart : outStart - outEnd;
            double tIn = double.NaN, tOut = double.NaN;
            if (inStep > 0 && outStep > 0)
            {
                double inLevel = turnOn ? inStart + 0.1 * inStep : inEnd + 0.9 * inStep;
                double outLevel = turnOn ? outStart + 0.9 * outStep : outEnd + 0.1 * outStep;
                tIn = Signal.FirstCrossing(vin, t, inLevel, turnOn, t[0]);
                if (!double.IsNaN(tIn))
                    tOut = Signal.FirstCrossing(vout, t, outLevel, turnOn, tIn);
            }
            if (double.IsNaN(tIn) || double.IsNaN(tOut))
                return new MWArray[] { Signal.NOT_MEASURED, Signal.NOT_MEASURED, Signal.NOT_MEASURED };
            return new MWArray[] { tOut - tIn, tIn, tOut };
        }

        private static void StartEndLevels(double[] x, out double start, out double end)
        {
            int count = Math.Max(1, x.Length / 50);
            start = Signal.Mean(x, 0, count);
            end = Signal.Mean(x, x.Length - count, x.Length);
        }

        /// <summary>
        /// Reads Voltage, Time, Reference and (when withHysteresis) Hysteresis, and finds every
        /// crossing of the reference level.
        /// </summary>
        private static List<Edge> ReadEdges(MWArray[] args, bool withHysteresis, out double[] v, out double[] t)
        {
            v = Signal.Vector(args, 0, "Voltage");
            t = Signal.Vector(args, 1, "Time");
            Signal.CheckWaveforms(t, v);
            double reference = Signal.Scalar(args, 2, "Reference", 50);
            double hysteresis = withHysteresis ? Signal.Scalar(args, 4, "Hysteresis", 0) : 0;
            double span = Signal.Max(v) - Signal.Min(v);
            return Signal.FindEdges(v, t, Signal.Level(v, reference), hysteresis / 100 * span);
        }

        private static MWArray TrendOutput(int length, List<int> starts, List<double> values)
        {
            if (values.Count == 0)
                return Signal.ColumnOrNotMeasured(values);
            return Signal.Column(Signal.Trend(length, starts, values));
        }

        /// <summary>
        /// The frequency of the strongest non-DC line of x between samples first and last (0 when
        /// x does not vary there). Long stretches are thinned to at most 65536 points first.
        /// </summary>
        private static double StrongestLine(double[] x, int first, int last, double dt)
        {
            int stride = Math.Max(1, (int)Math.Ceiling((last - first) / 65536.0));
            int n = (last - first) / stride;
            if (n < 4)
                return Signal.NOT_MEASURED;
            double[] re = new double[n], im = new double[n];
            double mean = 0;
            for (int i = 0; i < n; i++)
            {
                re[i] = x[first + i * stride];
                mean += re[i] / n;
            }
            double spread = 0;
            for (int i = 0; i < n; i++)
            {
                re[i] -= mean;
                spread = Math.Max(spread, Math.Abs(re[i]));
            }
            if (spread <= 1e-9 * Math.Abs(mean))
                return 0;
            Signal.Fft(re, im, false);
            int peak = 1;
            for (int k = 2; k <= n / 2; k++)
            {
                if (re[k] * re[k] + im[k] * im[k] > re[peak] * re[peak] + im[peak] * im[peak])
                    peak = k;
            }
            return peak / (n * stride * dt);
        }
    }
}
