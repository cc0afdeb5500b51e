using System;
using System.Collections.Generic;
using MathWorks.MATLAB.NET.Arrays;

namespace Keysight.PowerMeas
{
    /// <summary>
    /// The PowerMeas functions for a switching device: switching and total loss, and the slew rate
    /// of its edges.
    /// </summary>
    public static class SwitchingFunctions
    {
        private static readonly char[] PREFIXES = { 'm', 'u', 'n', 'p' };

        /// <summary>
        /// (Voltage, Current, Time, Vds_Ref, Id_Ref, Period, Cycle_index, IgnoreNegPower). A
        /// switching edge is a run of samples where the voltage is above Vds_Ref and the current
        /// above Id_Ref at once; its energy is the integral of v*i over the run and its power that
        /// energy over Period. A cycle runs between two neighbouring sample indices of Cycle_index
        /// (Period's cycle starts). IgnoreNegPower ("Yes"/"1"/"True") drops negative power first.
        /// [0] power per edge (W), [1] max, [2] min; [3] energy per edge (J), [4] max, [5] min;
        /// [6], [7] edge start and end times; [8] total power per cycle (W), [9] max, [10] min;
        /// [11] total energy per cycle (J), [12] max, [13] min; [14], [15] cycle start and end
        /// times; [16] instantaneous power (N-by-1); [17] accumulated energy (N-by-1); [18]-[21] the
        /// averages of switching power, switching energy, total power and total energy. 9999 where
        /// no edge or no cycle is found (and for the powers per edge without a valid Period).
        /// </summary>
        public static MWArray[] PowerLoss(int numArgsOut, MWArray[] args)
        {
            double[] v = Signal.Vector(args, 0, "Voltage");
            double[] i = Signal.Vector(args, 1, "Current");
            double[] t = Signal.Vector(args, 2, "Time");
            Signal.CheckWaveforms(t, v, i);
            double voltageRef = Signal.Scalar(args, 3, "Vds_Ref");
            double currentRef = Signal.Scalar(args, 4, "Id_Ref", 0);
            double period = Signal.Scalar(args, 5, "Period");
            double[] cycleIndex = Signal.Vector(args, 6, "Cycle_index", true);
            bool ignoreNegative = Signal.Flag(args, 7, "IgnoreNegPower", false);

            double[] power = Signal.Product(v, i);
            if (ignoreNegative)
            {
                for (int k = 0; k < power.Length; k++)
                    power[k] = Math.Max(power[k], 0);
            }
            double[] energy = Signal.CumulativeIntegral(power, t);

            bool periodValid = period > 0 && period != Signal.NOT_MEASURED;
            List<double> edgePower = new List<double>(), edgeEnergy = new List<double>();
            List<double> edgeStart = new List<double>(), edgeEnd = new List<double>();
            int run = -1;
            for (int k = 0; k <= v.Length; k++)
            {
                bool switching = k < v.Length && v[k] > voltageRef && i[k] > currentRef;
                if (switching && run < 0)
                    run = k;
                else if (!switching && run >= 0)
                {
                    int last = k - 1;
                    if (last > run)
                    {
                        double e = energy[last] - energy[run];
                        edgeEnergy.Add(e);
                        edgeStart.Add(t[run]);
                        edgeEnd.Add(t[last]);
                        if (periodValid)
                            edgePower.Add(e / period);
                    }
                    run = -1;
                }
            }

            List<double> cyclePower = new List<double>(), cycleEnergy = new List<double>();
            List<double> cycleStart = new List<double>(), cycleEnd = new List<double>();
            List<int> bounds = new List<int>();
            foreach (double index in cycleIndex)
            {
                if (index >= 0 && index < v.Length)
                    bounds.Add((int)index);
            }
            bounds.Sort();
            for (int k = 0; k + 1 < bounds.Count; k++)
            {
                int a = bounds[k], b = bounds[k + 1];
                if (b <= a)
                    continue;
                double e = energy[b] - energy[a];
                cycleEnergy.Add(e);
                cyclePower.Add(e / (t[b] - t[a]));
                cycleStart.Add(t[a]);
                cycleEnd.Add(t[b]);
            }

            double[] edgePowerStats = Signal.MaxMinMean(edgePower), edgeEnergyStats = Signal.MaxMinMean(edgeEnergy);
            double[] cyclePowerStats = Signal.MaxMinMean(cyclePower), cycleEnergyStats = Signal.MaxMinMean(cycleEnergy);
            return new MWArray[]
            {
                Signal.ColumnOrNotMeasured(edgePower), edgePowerStats[0], edgePowerStats[1],
                Signal.ColumnOrNotMeasured(edgeEnergy), edgeEnergyStats[0], edgeEnergyStats[1],
                Signal.ColumnOrNotMeasured(edgeStart), Signal.ColumnOrNotMeasured(edgeEnd),
                Signal.ColumnOrNotMeasured(cyclePower), cyclePowerStats[0], cyclePowerStats[1],
                Signal.ColumnOrNotMeasured(cycleEnergy), cycleEnergyStats[0], cycleEnergyStats[1],
                Signal.ColumnOrNotMeasured(cycleStart), Signal.ColumnOrNotMeasured(cycleEnd),
                Signal.Column(power), Signal.Column(energy),
                edgePowerStats[2], edgeEnergyStats[2], cyclePowerStats[2], cycleEnergyStats[2]
            };
        }

        /// <summary>
        /// (Voltage, Time, Period). The slew rate of every edge between 10 % and 90 % of the span
        /// from the minimum to the maximum: a rising edge runs from the last upward crossing of
        /// 10 % to the crossing of 90 %, a falling edge the other way; an edge slower than Period
        /// (when one is given) is not a switching edge and is left out. Rates are magnitudes, each
        /// in V (or A) per m, u, n or p second, the prefix that puts it between 1 and 1000 where it
        /// can. [0], [1] rising and falling rates (rows); [2], [3] rising start and end times;
        /// [4], [5] falling start and end times (rows); [6] dV/dt (N-by-1, per second); [7], [8]
        /// the prefix of each rising and falling rate (characters); [9]-[11] rising max, min and
        /// average, [12]-[14] their prefixes; [15]-[17] and [18]-[20] the same for falling edges.
        /// 9999 (and empty prefixes) where there is no edge.
        /// </summary>
        public static MWArray[] SR(int numArgsOut, MWArray[] args)
        {
            double[] v = Signal.Vector(args, 0, "Voltage");
            double[] t = Signal.Vector(args, 1, "Time");
            Signal.CheckWaveforms(t, v);
            double period = Signal.Scalar(args, 2, "Period", 0);
            double longest = period > 0 && period != Signal.NOT_MEASURED ? period : double.MaxValue;

            double low = Signal.Level(v, 10), high = Signal.Level(v, 90);
            List<double> riseRate = new List<double>(), riseStart = new List<double>(), riseEnd = new List<double>();
            List<double> fallRate = new List<double>(), fallStart = new List<double>(), fallEnd = new List<double>();
            int state = 0;
            for (int k = 0; k < v.Length; k++)
            {
                if (v[k] <= low)
                {
                    if (state == 1)
                    {
                        int j = k - 1;
                        while (v[j] < high)
                            j--;
                        double start = Signal.CrossingTime(v, t, j, high);
                        double end = Signal.CrossingTime(v, t, k - 1, low);
                        AddEdge(fallRate, fallStart, fallEnd, start, end, high - low, longest);
                    }
                    state = -1;
                }
                else if (v[k] >= high)
                {
                    if (state == -1)
                    {
                        int j = k - 1;
                        while (v[j] > low)
                            j--;
                        double start = Signal.CrossingTime(v, t, j, low);
                        double end = Signal.CrossingTime(v, t, k - 1, high);
                        AddEdge(riseRate, riseStart, riseEnd, start, end, high - low, longest);
                    }
                    state = 1;
                }
            }

            MWArray[] result = new MWArray[21];
            result[0] = Scaled(riseRate, result, 7);
            result[1] = Scaled(fallRate, result, 8);
            result[2] = Signal.RowOrNotMeasured(riseStart);
            result[3] = Signal.RowOrNotMeasured(riseEnd);
            result[4] = Signal.RowOrNotMeasured(fallStart);
            result[5] = Signal.RowOrNotMeasured(fallEnd);
            result[6] = Signal.Column(Derivative(v, t));
            Statistics(riseRate, result, 9);
            Statistics(fallRate, result, 15);
            return result;
        }

        /// <summary>
        /// (Voltage, Time, NoOfCycle). dV/dt over the first NoOfCycle cycles (default 1), counted
        /// from the first rising crossing of the middle of the span (the whole record when it holds
        /// fewer). [0] dV/dt (N-by-1, per second), [1] its times (N-by-1), [2] its maximum, [3] its
        /// minimum.
        /// </summary>
        public static MWArray[] SlewRate(int numArgsOut, MWArray[] args)
        {
            double[] v = Signal.Vector(args, 0, "Voltage");
            double[] t = Signal.Vector(args, 1, "Time");
            Signal.CheckWaveforms(t, v);
            int cycles = (int)Signal.Scalar(args, 2, "NoOfCycle", 1);
            if (cycles < 1)
                throw new ArgumentException("NoOfCycle must be at least 1.");
            List<Edge> rising = Signal.SlopeEdges(Signal.FindEdges(v, t, Signal.Level(v, 50), 0), "RISING");
            int start = 0, end = v.Length;
            if (rising.Count > cycles)
            {
                start = rising[0].Index;
                end = rising[cycles].Index;
            }
            double[] derivative = Derivative(v, t);
            double[] slice = new double[end - start], times = new double[end - start];
            Array.Copy(derivative, start, slice, 0, slice.Length);
            Array.Copy(t, start, times, 0, times.Length);
            return new MWArray[] { Signal.Column(slice), Signal.Column(times), Signal.Max(slice), Signal.Min(slice) };
        }

        private static void AddEdge(List<double> rates, List<double> starts, List<double> ends,
                                    double start, double end, double swing, double longest)
        {
            if (end <= start || end - start > longest)
                return;
            rates.Add(swing / (end - start));
            starts.Add(start);
            ends.Add(end);
        }

        /// <summary>
        /// The rates (per second) in their own prefixed units as a row; their prefix characters go
        /// to result[prefixSlot].
        /// </summary>
        private static MWArray Scaled(List<double> rates, MWArray[] result, int prefixSlot)
        {
            char[] prefixes = new char[rates.Count];
            List<double> scaled = new List<double>();
            for (int k = 0; k < rates.Count; k++)
            {
                int p = Prefix(rates[k]);
                prefixes[k] = PREFIXES[p];
                scaled.Add(rates[k] * Math.Pow(1000, -(p + 1)));
            }
            result[prefixSlot] = (MWCharArray)new string(prefixes);
            return Signal.RowOrNotMeasured(scaled);
        }

        /// <summary>
        /// Max, min and average at result[slot..slot+2], each in its own prefixed unit, with the
        /// prefixes at result[slot+3..slot+5].
        /// </summary>
        private static void Statistics(List<double> rates, MWArray[] result, int slot)
        {
            double[] stats = Signal.MaxMinMean(rates);
            for (int k = 0; k < 3; k++)
            {
                if (rates.Count == 0)
                {
                    result[slot + k] = Signal.NOT_MEASURED;
                    result[slot + 3 + k] = (MWCharArray)"";
                    continue;
                }
                int p = Prefix(stats[k]);
                result[slot + k] = stats[k] * Math.Pow(1000, -(p + 1));
                result[slot + 3 + k] = (MWCharArray)PREFIXES[p].ToString();
            }
        }

        /// <summary>
        /// The index in PREFIXES (m, u, n, p) that puts rate, in units per second, between 1 and
        /// 1000 units per prefixed second, kept to the ends of the list.
        /// </summary>
        private static int Prefix(double rate)
        {
            if (rate <= 0)
                return 0;
            int thousands = (int)Math.Floor(Math.Log10(rate) / 3);
            return Math.Min(Math.Max(thousands - 1, 0), PREFIXES.Length - 1);
        }

        private static double[] Derivative(double[] v, double[] t)
        {
            int n = v.Length;
            double[] d = new double[n];
            for (int k = 0; k < n; k++)
            {
                int a = Math.Max(k - 1, 0), b = Math.Min(k + 1, n - 1);
                d[k] = (v[b] - v[a]) / (t[b] - t[a]);
            }
            return d;
        }
    }
}
