using System;
using System.Collections.Generic;
using MathWorks.MATLAB.NET.Arrays;

namespace Keysight.PowerMeas
{
    /// <summary>
    /// The PowerMeas safe-operating-area check of a device's voltage and current against a mask.
    /// </summary>
    public static class MaskFunctions
    {
        /// <summary>
        /// (Voltage, Current, Time, XLimits_in1, YLimits_in1). The mask is the polygon through the
        /// points (XLimits_in1[k] volts, YLimits_in1[k] amps) in order, as a mask file lists them;
        /// a sample with positive voltage and current violates it when it lies outside (its
        /// edge counts as inside). [0] the number of violations; [1] the current of each violating
        /// sample, 0 elsewhere (N-by-1); [2] the voltage likewise (N-by-1); [3] the violating
        /// points as voltage, current pairs one after the other (a single 0 when there are none);
        /// [4], [5] the mask's voltages and currents (rows); [6], [7] its largest and smallest
        /// voltage; [8], [9] its largest and smallest current.
        /// </summary>
        public static MWArray[] SOA(int numArgsOut, MWArray[] args)
        {
            double[] v = Signal.Vector(args, 0, "Voltage");
            double[] i = Signal.Vector(args, 1, "Current");
            double[] t = Signal.Vector(args, 2, "Time");
            Signal.CheckWaveforms(t, v, i);
            double[] maskV = Signal.Vector(args, 3, "XLimits_in1");
            double[] maskI = Signal.Vector(args, 4, "YLimits_in1");
            if (maskV.Length != maskI.Length || maskV.Length < 3)
                throw new ArgumentException("The mask needs at least three points, each with a voltage and a current.");

            double scaleV = Math.Max(Signal.Max(maskV) - Signal.Min(maskV), 1e-300);
            double scaleI = Math.Max(Signal.Max(maskI) - Signal.Min(maskI), 1e-300);
            double[] violationI = new double[v.Length], violationV = new double[v.Length];
            List<double> pairs = new List<double>();
            for (int k = 0; k < v.Length; k++)
            {
                if (v[k] > 0 && i[k] > 0 && !Inside(maskV, maskI, v[k], i[k], scaleV, scaleI))
                {
                    violationI[k] = i[k];
                    violationV[k] = v[k];
                    pairs.Add(v[k]);
                    pairs.Add(i[k]);
                }
            }
            return new MWArray[]
            {
                pairs.Count / 2, Signal.Column(violationI), Signal.Column(violationV),
                Signal.Column(pairs.Count > 0 ? pairs.ToArray() : new double[] { 0 }),
                Signal.Row(maskV), Signal.Row(maskI),
                Signal.Max(maskV), Signal.Min(maskV), Signal.Max(maskI), Signal.Min(maskI)
            };
        }

        /// <summary>
        /// Whether (x, y) lies inside the polygon or on its edge (to within a millionth of its
        /// extent), by counting the edges a ray to the right crosses.
        /// </summary>
        private static bool Inside(double[] px, double[] py, double x, double y, double scaleX, double scaleY)
        {
            bool inside = false;
            for (int a = 0, b = px.Length - 1; a < px.Length; b = a++)
            {
                // On the edge from b to a: the point lies along the segment and within its ends.
                double ax = (px[a] - x) / scaleX, ay = (py[a] - y) / scaleY;
                double bx = (px[b] - x) / scaleX, by = (py[b] - y) / scaleY;
                double length = Math.Sqrt((ax - bx) * (ax - bx) + (ay - by) * (ay - by));
                if (Math.Abs(ax * by - ay * bx) <= 1e-6 * Math.Max(length, 1e-300) && ax * bx + ay * by <= 0)
                    return true;
                if ((py[a] > y) != (py[b] > y) && x < (px[b] - px[a]) * (y - py[a]) / (py[b] - py[a]) + px[a])
                    inside = !inside;
            }
            return inside;
        }
    }
}
