using System;
using System.Collections.Generic;
using MathWorks.MATLAB.NET.Arrays;

namespace Keysight.PowerMeas
{
    /// <summary>
    /// The PowerMeas functions that work on a voltage and current pair: line power quality, input
    /// and output power, phase, inrush and dynamic on-resistance. RMS values and powers are taken
    /// over the whole cycles of the voltage (from its first rising crossing of its mean to its
    /// last), or over the whole record when it holds no full cycle (DC).
    /// </summary>
    public static class PowerFunctions
    {
        /// <summary>
        /// (Voltage, Current, Time): [0] Vrms, [1] Irms, [2] real power P (W), [3] apparent power S
        /// (VA), [4] power factor P/S, [5] reactive power Q (VAR), [6] voltage crest factor,
        /// [7] current crest factor. A ratio with a zero divisor is 9999.
        /// </summary>
        public static MWArray[] PowerQuality(int numArgsOut, MWArray[] args)
        {
            double[] v, i, t;
            ReadPair(args, "Voltage", "Current", out v, out i, out t);
            double[] figures = Figures(v, i, t);
            double vrms = figures[0], irms = figures[4];
            double vCrest = vrms > 0 ? Math.Max(Math.Abs(figures[1]), Math.Abs(figures[2])) / vrms : Signal.NOT_MEASURED;
            double iCrest = irms > 0 ? Math.Max(Math.Abs(figures[5]), Math.Abs(figures[6])) / irms : Signal.NOT_MEASURED;
            return new MWArray[] { vrms, irms, figures[8], figures[9], figures[11], figures[10], vCrest, iCrest };
        }

        /// <summary>
        /// (In_Voltage, In_Current, Time): [0]-[3] Vrms, Vmax, Vmin, Vpp; [4]-[7] the same for the
        /// current; [8] P (W); [9] S (VA); [10] Q (VAR); [11] power factor (9999 when S is 0);
        /// [12] the instantaneous power v*i (N-by-1, W); [13] the apparent power over a sliding
        /// window of one voltage cycle (N-by-1, VA; the whole-record S when there is no cycle).
        /// </summary>
        public static MWArray[] OverallLoss(int numArgsOut, MWArray[] args)
        {
            double[] v, i, t;
            ReadPair(args, "In_Voltage", "In_Current", out v, out i, out t);
            double[] figures = Figures(v, i, t);
            MWArray[] result = new MWArray[14];
            for (int k = 0; k < 12; k++)
                result[k] = figures[k];
            result[12] = Signal.Column(Signal.Product(v, i));
            result[13] = Signal.Column(SlidingApparentPower(v, i, t, figures[9]));
            return result;
        }

        /// <summary>
        /// (In_Voltage, In_Current, Time): [0] phase of the voltage's fundamental minus the
        /// current's, in degrees within (-180, 180]; [1] its cosine; [2] the voltage frequency;
        /// [3] the current frequency (Hz). All four are 9999 when either waveform holds no full
        /// cycle.
        /// </summary>
        public static MWArray[] PhaseMeasurement(int numArgsOut, MWArray[] args)
        {
            double[] v, i, t;
            ReadPair(args, "In_Voltage", "In_Current", out v, out i, out t);
            List<Edge> vEdges = Signal.CycleEdges(v, t);
            List<Edge> iEdges = Signal.CycleEdges(i, t);
            if (vEdges.Count < 2 || iEdges.Count < 2)
                return new MWArray[] { Signal.NOT_MEASURED, Signal.NOT_MEASURED, Signal.NOT_MEASURED, Signal.NOT_MEASURED };
            double fv = (vEdges.Count - 1) / (vEdges[vEdges.Count - 1].Time - vEdges[0].Time);
            double fi = (iEdges.Count - 1) / (iEdges[iEdges.Count - 1].Time - iEdges[0].Time);
            // The phase of each fundamental, from the Fourier sum at the voltage frequency over the
            // voltage's whole cycles.
            int start = vEdges[0].Index, end = vEdges[vEdges.Count - 1].Index;
            double vRe = 0, vIm = 0, iRe = 0, iIm = 0;
            for (int k = start; k < end; k++)
            {
                double angle = 2 * Math.PI * fv * t[k];
                vRe += v[k] * Math.Cos(angle);
                vIm -= v[k] * Math.Sin(angle);
                iRe += i[k] * Math.Cos(angle);
                iIm -= i[k] * Math.Sin(angle);
            }
            double phase = (Math.Atan2(vIm, vRe) - Math.Atan2(iIm, iRe)) * 180 / Math.PI;
            while (phase > 180)
                phase -= 360;
            while (phase <= -180)
                phase += 360;
            return new MWArray[] { phase, Math.Cos(phase * Math.PI / 180), fv, fi };
        }

        /// <summary>
        /// (Voltage, Current, Time): [0] the peak current (largest magnitude, A), [1] its time,
        /// [2] the total energy, the integral of v*i (J), [3] the average power over the record (W),
        /// [4] the instantaneous power (N-by-1, W), [5] the accumulated energy (N-by-1, J).
        /// </summary>
        public static MWArray[] Inrush(int numArgsOut, MWArray[] args)
        {
            double[] v, i, t;
            ReadPair(args, "Voltage", "Current", out v, out i, out t);
            int peak = 0;
            for (int k = 1; k < i.Length; k++)
            {
                if (Math.Abs(i[k]) > Math.Abs(i[peak]))
                    peak = k;
            }
            double[] power = Signal.Product(v, i);
            double[] energy = Signal.CumulativeIntegral(power, t);
            double total = energy[energy.Length - 1];
            return new MWArray[] { Math.Abs(i[peak]), t[peak], total, total / (t[t.Length - 1] - t[0]),
                                   Signal.Column(power), Signal.Column(energy) };
        }

        /// <summary>
        /// Dynamic on-resistance (Voltage, Current, Time) over the conduction samples, those whose
        /// current is at least 10 % of the largest current magnitude: [0] Rds = v/i (N-by-1, ohm,
        /// 0 outside conduction), [1] maximum, [2] minimum, [3] average Rds, [4] the conduction
        /// loss v*i (N-by-1, W, 0 outside conduction). 9999 when no current flows.
        /// </summary>
        public static MWArray[] RDS(int numArgsOut, MWArray[] args)
        {
            double[] v, i, t;
            ReadPair(args, "Voltage", "Current", out v, out i, out t);
            double threshold = 0.1 * Math.Max(Math.Abs(Signal.Max(i)), Math.Abs(Signal.Min(i)));
            double[] resistance = new double[v.Length];
            double[] loss = new double[v.Length];
            List<double> values = new List<double>();
            for (int k = 0; k < v.Length; k++)
            {
                if (threshold > 0 && Math.Abs(i[k]) >= threshold)
                {
                    resistance[k] = v[k] / i[k];
                    loss[k] = v[k] * i[k];
                    values.Add(resistance[k]);
                }
            }
            if (values.Count == 0)
                return new MWArray[] { Signal.NOT_MEASURED, Signal.NOT_MEASURED, Signal.NOT_MEASURED, Signal.NOT_MEASURED, Signal.NOT_MEASURED };
            double[] stats = Signal.MaxMinMean(values);
            return new MWArray[] { Signal.Column(resistance), stats[0], stats[1], stats[2], Signal.Column(loss) };
        }

        private static void ReadPair(MWArray[] args, string voltageName, string currentName,
                                     out double[] v, out double[] i, out double[] t)
        {
            v = Signal.Vector(args, 0, voltageName);
            i = Signal.Vector(args, 1, currentName);
            t = Signal.Vector(args, 2, "Time");
            Signal.CheckWaveforms(t, v, i);
        }

        /// <summary>
        /// Vrms, Vmax, Vmin, Vpp, Irms, Imax, Imin, Ipp, P, S, Q, PF. The RMS values and powers use
        /// the voltage's whole cycles; the extremes use every sample.
        /// </summary>
        private static double[] Figures(double[] v, double[] i, double[] t)
        {
            int start, end, cycles;
            Signal.WholeCycles(v, t, out start, out end, out cycles);
            double vSquareSum = 0, iSquareSum = 0, powerSum = 0;
            for (int k = start; k < end; k++)
            {
                vSquareSum += v[k] * v[k];
                iSquareSum += i[k] * i[k];
                powerSum += v[k] * i[k];
            }
            int n = end - start;
            double vrms = Math.Sqrt(vSquareSum / n), irms = Math.Sqrt(iSquareSum / n);
            double real = powerSum / n, apparent = vrms * irms;
            double reactive = Math.Sqrt(Math.Max(apparent * apparent - real * real, 0));
            double pf = apparent > 0 ? real / apparent : Signal.NOT_MEASURED;
            double vmax = Signal.Max(v), vmin = Signal.Min(v), imax = Signal.Max(i), imin = Signal.Min(i);
            return new double[] { vrms, vmax, vmin, vmax - vmin, irms, imax, imin, imax - imin, real, apparent, reactive, pf };
        }

        private static double[] SlidingApparentPower(double[] v, double[] i, double[] t, double wholeRecord)
        {
            List<Edge> edges = Signal.CycleEdges(v, t);
            double[] result = new double[v.Length];
            if (edges.Count < 2)
            {
                for (int k = 0; k < result.Length; k++)
                    result[k] = wholeRecord;
                return result;
            }
            int window = Math.Max(1, (edges[edges.Count - 1].Index - edges[0].Index) / (edges.Count - 1));
            double vSquareSum = 0, iSquareSum = 0;
            for (int k = 0; k < v.Length; k++)
            {
                vSquareSum += v[k] * v[k];
                iSquareSum += i[k] * i[k];
                if (k >= window)
                {
                    vSquareSum -= v[k - window] * v[k - window];
                    iSquareSum -= i[k - window] * i[k - window];
                }
                int count = Math.Min(k + 1, window);
                result[k] = Math.Sqrt(Math.Max(vSquareSum, 0) / count) * Math.Sqrt(Math.Max(iSquareSum, 0) / count);
            }
            // The samples before the first full window take its value.
            for (int k = 0; k < window - 1 && k < result.Length; k++)
                result[k] = result[Math.Min(window - 1, result.Length - 1)];
            return result;
        }
    }
}
