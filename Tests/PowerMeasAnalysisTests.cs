/*
 * Feeds the PowerMeas functions synthetic waveforms whose answers follow from their formulas.
 * These are a 50 Hz line with set harmonics, a three-cycle switching waveform, a trapezoid, a
 * ripple, a load step with Gaussian excursions, an SOA point set and a sine pair for deskew. Each
 * call first passes the number of outputs it wants. It gets back an MWArray array that the test
 * reads by index, always below that count. Several tests expect 9999 for results that have nothing
 * to measure.
 */
using System;
using System.Drawing;
using System.IO;
using Keysight.PowerMeas;
using MathWorks.MATLAB.NET.Arrays;
using Xunit;
using static Tests.PowerMeasTests;

namespace Tests
{
    /// <summary>
    /// The PowerMeas functions of issue 9 (harmonics, switching loss, slew rate, ripple, transient
    /// response, SOA, deskew), called through the PowerMeas class on waveforms with known answers.
    /// </summary>
    public class PowerMeasAnalysisTests
    {
        private readonly PowerMeas pm = new PowerMeas();

        #region Waveforms

        /// <summary>
        /// 0.2 s of 50 Hz line at 10 kHz: 230 V(rms), and a current of 1 A(rms) fundamental in
        /// phase with 0.3 A third and 0.1 A fifth harmonics.
        /// </summary>
        private static void Line(out double[] v, out double[] i, out double[] t)
        {
            // Each harmonic's angle is a multiple of the fundamental's w*x + 0.3, so the harmonics
            // keep a fixed relation to it. The sqrt(2) factors make the rms values 230 V, 1 A, 0.3
            // A and 0.1 A.
            double w = 2 * Math.PI * 50;
            t = Time(2000, 1e-4);
            v = Make(t, x => 230 * Math.Sqrt(2) * Math.Sin(w * x + 0.3));
            i = Make(t, x => Math.Sqrt(2) * (Math.Sin(w * x + 0.3) + 0.3 * Math.Sin(3 * (w * x + 0.3) + 1) + 0.1 * Math.Sin(5 * (w * x + 0.3) - 0.5)));
        }

        /// <summary>
        /// Three 10 us switching cycles sampled every 1 ns: off at 400 V, turn-on at 2 us and
        /// turn-off at 7 us each over 100 ns (linear ramps between 400 V / 0 A and 0.5 V / 10 A),
        /// and 1 us of -1 A reverse current at 400 V from 8 us.
        /// </summary>
        private static void Switching(out double[] v, out double[] i, out double[] t)
        {
            t = Time(30000, 1e-9);
            double[] time = t;
            v = new double[t.Length];
            i = new double[t.Length];
            for (int k = 0; k < t.Length; k++)
            {
                // Phase within the 10 us cycle, worked in microseconds so the modulo sees numbers
                // from 0 to 10. For example, t = 12.05 us gives tau = 2.05 us, half-way up the
                // turn-on ramp: s = 0.5, v = 200.25 V and i = 5 A.
                double tau = (time[k] * 1e6 % 10.0) * 1e-6;
                double s;
                if (tau >= 2e-6 && tau < 2.1e-6)
                {
                    s = (tau - 2e-6) / 1e-7;
                    v[k] = 0.5 + 399.5 * (1 - s);
                    i[k] = 10 * s;
                }
                else if (tau >= 2.1e-6 && tau < 7e-6)
                {
                    v[k] = 0.5;
                    i[k] = 10;
                }
                else if (tau >= 7e-6 && tau < 7.1e-6)
                {
                    s = (tau - 7e-6) / 1e-7;
                    v[k] = 0.5 + 399.5 * s;
                    i[k] = 10 * (1 - s);
                }
                else
                {
                    v[k] = 400;
                    // From 8 to 9 us the reverse current at 400 V gives -400 W; the two PowerLoss
                    // tests treat this negative power differently.
                    i[k] = tau >= 8e-6 && tau < 9e-6 ? -1 : 0;
                }
            }
        }

        /// <summary>
        /// A 1 MHz trapezoid sampled every 1 ns for 5 us: 0 to 10 V in 100 ns, 400 ns high, back in
        /// 200 ns, 300 ns low; the first rise starts at 0.2 us.
        /// </summary>
        private static double[] Trapezoid(double[] t)
        {
            return Make(t, x =>
            {
                // Adding 0.8 makes p start at 0.8, in the low part, and wrap to 0 at 0.2 us. The
                // rise is 100 * p, reaching 10 V at p = 0.1 (100 V/us). The fall loses 50 V per us
                // over 0.2 us.
                double p = (x * 1e6 + 0.8) % 1.0;
                if (p < 0.1) return 100 * p;
                if (p < 0.5) return 10;
                if (p < 0.7) return 10 - 50 * (p - 0.5);
                return 0;
            });
        }

        private static double[] Gaussian(double[] t, double centre, double width)
        {
            return Make(t, x => Math.Exp(-Math.Pow((x - centre) / width, 2)));
        }

        #endregion

        [Fact]
        public void HarmonicsOfALineCurrentInEveryUnit()
        {
            double[] v, i, t;
            Line(out v, out i, out t);
            MWArray[] r = pm.Harmonics(11, v, i, t, 50.0, "Hann", 230.0);

            // Index k holds harmonic k + 1: the 1 A fundamental, no second, a 0.3 A third and a
            // 0.1 A fifth.
            double[] amps = Column(r[1]);
            Assert.Equal(40, amps.Length);
            Near(1.0, amps[0], 1e-6);
            Assert.True(amps[1] < 1e-9);
            Near(0.3, amps[2], 1e-6);
            Near(0.1, amps[4], 1e-6);
            // sqrt(0.3² + 0.1²) over the 1 A fundamental is sqrt(0.1), about 0.316.
            Near(Math.Sqrt(0.1), Scalar(r[3]), 1e-6);
            // 1 A into 50 ohms is 50 W, which is 10 log10(50 / 1 mW) ≈ 47.0 dBm; in dBuA it is 20
            // log10(1e6) = 120.
            Near(10 * Math.Log10(50 / 1e-3), Column(r[0])[0], 1e-6);
            Near(120, Column(r[2])[0], 1e-6);
            // The voltage is a pure 50 Hz sine, so only the fundamental carries power: 230 V x 1 A
            // = 230 W. The 0.3 A third is then 300 mA / 230 W ≈ 1.30 mA/W. r[8] gives its
            // frequency, 3 x 50 Hz.
            Near(1000 * 0.3 / 230, Column(r[10])[2], 1e-6);
            Assert.Equal(150, Column(r[8])[2], 9);

            // The spectrum covers 9 whole cycles, so its lines are 50/9 Hz apart and the third
            // harmonic is line 27.
            double[] frequencies = Column(r[7]);
            Near(150, frequencies[27], 1e-9);
            Near(0.3, Column(r[5])[27], 1e-6);
            Assert.Equal(Column(r[5]).Length, Column(r[6]).Length);
            Near(1000 * 0.3 / 230, Column(r[9])[27], 1e-6);
        }

        [Fact]
        public void HarmonicsChecksItsInputsAndNeedsAWholeCycle()
        {
            double[] v, i, t;
            Line(out v, out i, out t);
            // An unknown window name and a zero fundamental are refused. Leaving out the final
            // 230.0 sets r[9], the per-watt spectrum, to 9999.
            Assert.Throws<ArgumentException>(() => pm.Harmonics(11, v, i, t, 50.0, "Kaiser", 230.0));
            Assert.Throws<ArgumentException>(() => pm.Harmonics(11, v, i, t, 0.0, "Hann", 230.0));
            Assert.Equal(9999, Scalar(pm.Harmonics(11, v, i, t, 50.0, "Rectangle")[9]));

            double[] shortT = Time(150, 1e-4);
            // 150 samples of 1e-4 s span 15 ms, which is less than one 20 ms cycle of 50 Hz, so
            // r[3] is 9999.
            Assert.Equal(9999, Scalar(pm.Harmonics(11, Make(shortT, x => Math.Sin(314 * x)), Make(shortT, x => 1.0), shortT, 50.0, "Hamming", 1.0)[3]));
        }

        [Fact]
        public void HarmonicLimitsOfClassesAAndBAgainstTheMeasuredCurrent()
        {
            double[] v, i, t;
            Line(out v, out i, out t);
            Array measured = ((MWNumericArray)pm.Harmonics(11, v, i, t, 50.0, "Hamming", 230.0)[1]).ToArray(MWArrayComponent.Real);

            MWArray[] a = pm.HarmonicLimits(2, "A", 1.0, 230.0, measured, "A(rms)");
            double[] limits = Row(a[0]);
            Assert.Equal(40, limits.Length);
            Assert.Equal(999, limits[0]);
            Assert.Equal(new[] { 1.08, 2.30, 0.43, 1.14 }, new[] { limits[1], limits[2], limits[3], limits[4] });
            // The 40th (even) harmonic gets 0.23 x 8 / 40 = 0.046 A; the 39th (odd) gets 0.15 x 15
            // / 39 ≈ 0.0577 A.
            Near(0.23 * 8 / 40, limits[39], 1e-12);
            Near(0.15 * 15 / 39, limits[38], 1e-12);
            // The second output marks each harmonic with 1 where the measured value is within its
            // limit. The near-zero second and the 0.3 A third both pass here.
            Assert.Equal(new[] { 999.0, 1, 1 }, new[] { Row(a[1])[0], Row(a[1])[1], Row(a[1])[2] });

            Near(1.5 * 2.30, Row(pm.HarmonicLimits(2, "B", 1.0, 230.0, measured, "A(rms)")[0])[2], 1e-12);
        }

        [Fact]
        public void HarmonicLimitsOfClassCFollowThePowerFactorAndTheFundamental()
        {
            // Third harmonic limit: 30 % x 0.9 of the 1 A fundamental, under the measured 0.3 A.
            double[] measured = { 1.0, 0.0, 0.3, 0.0, 0.05 };
            MWArray[] r = pm.HarmonicLimits(2, "C", 0.9, 230.0, (MWNumericArray)measured, "A(rms)");
            double[] limits = Row(r[0]);
            // The second and fifth limits are 2 % and 10 % of the 1 A fundamental: 0.02 A and 0.1
            // A.
            Assert.Equal(new[] { 999, 0.02, 0.27, 999, 0.1 }, new[] { limits[0], limits[1], Math.Round(limits[2], 12), limits[3], limits[4] });
            // 0.3 A exceeds the 0.27 A limit, so the third is marked 0. The fifth's 0.05 A is
            // under 0.1 A and is marked 1.
            Assert.Equal(0, Row(r[1])[2]);
            Assert.Equal(1, Row(r[1])[4]);
        }

        [Fact]
        public void HarmonicLimitsOfClassDPerWattAreCappedByClassA()
        {
            double[] measured = new double[5];
            // At 100 W the third harmonic may carry 3.4 mA/W; at 1000 W the class A 2.30 A caps it
            // at 2.30 mA/W.
            Assert.Equal(3.4, Row(pm.HarmonicLimits(2, "D(mA/W)", 1.0, 100.0, (MWNumericArray)measured, "mA/W")[0])[2], 12);
            Assert.Equal(2.3, Row(pm.HarmonicLimits(2, "D(mA/W)", 1.0, 1000.0, (MWNumericArray)measured, "mA/W")[0])[2], 12);
            // In A(rms) the per-watt limit is multiplied out: 3.4 mA/W x 100 W = 0.34 A.
            Assert.Equal(0.34, Row(pm.HarmonicLimits(2, "D", 1.0, 100.0, (MWNumericArray)measured, "A(rms)")[0])[2], 12);
            Assert.Equal(999, Row(pm.HarmonicLimits(2, "D", 1.0, 100.0, (MWNumericArray)measured, "A(rms)")[0])[1]);
        }

        [Fact]
        public void HarmonicLimitsInDecibelsAndForVoltage()
        {
            double[] measured = { 120, 0, 100 };
            // 2.30 A is 2.30e6 uA, about 127.2 dBuA. In dBm it is 2.30² x 50 ohms over 1 mW, about
            // 54.2 dBm.
            Near(20 * Math.Log10(2.30e6), Row(pm.HarmonicLimits(2, "A", 1.0, 230.0, (MWNumericArray)measured, "dBuA")[0])[2], 1e-12);
            Near(10 * Math.Log10(2.30 * 2.30 * 50 / 1e-3), Row(pm.HarmonicLimits(2, "A", 1.0, 230.0, (MWNumericArray)measured, "dBm")[0])[2], 1e-12);
            // Class C in dBuA: the 120 dBuA (1 A) fundamental sets the third harmonic at 0.3 A.
            Near(20 * Math.Log10(0.3e6), Row(pm.HarmonicLimits(2, "C", 1.0, 230.0, (MWNumericArray)measured, "dBuA")[0])[2], 1e-9);
            // The voltage levels are a share of the voltage fundamental: 5 % for the third.
            double[] limits = Row(pm.HarmonicLimits(2, "V", 1.0, 230.0, (MWNumericArray)measured, "dBuA", (MWNumericArray)new double[] { 140, 0, 0 })[0]);
            Assert.Equal(999, limits[0]);
            // The 140 fundamental minus 26.02 for the 5 % share puts the third at about 113.98.
            Near(140 + 20 * Math.Log10(0.05), limits[2], 1e-12);
        }

        [Fact]
        public void HarmonicLimitsRefusesWhatItCannotConvert()
        {
            MWNumericArray measured = (MWNumericArray)new double[] { 1, 0, 0.3 };
            // Refused inputs: an unknown class, an unknown unit, a per-watt unit with 0 power to
            // divide by, and class V with an amperes unit and no voltage fundamental.
            Assert.Throws<ArgumentException>(() => pm.HarmonicLimits(2, "E", 1.0, 230.0, measured, "A(rms)"));
            Assert.Throws<ArgumentException>(() => pm.HarmonicLimits(2, "A", 1.0, 230.0, measured, "mA"));
            Assert.Throws<ArgumentException>(() => pm.HarmonicLimits(2, "A", 1.0, 0.0, measured, "mA/W"));
            Assert.Throws<ArgumentException>(() => pm.HarmonicLimits(2, "V", 1.0, 230.0, measured, "A(rms)"));
        }

        [Fact]
        public void PowerLossOfASwitchingCycleWithNegativePowerIgnored()
        {
            double[] v, i, t;
            Switching(out v, out i, out t);
            // The mean period and cycle boundaries from Period go straight into PowerLoss, so the
            // cycle results follow the same edges.
            MWArray[] period = pm.Period(5, v, t, 15, "EITHER");
            double meanPeriod = Scalar(period[3]);
            Near(1e-5, meanPeriod, 1e-6);
            Array cycles = ((MWNumericArray)period[4]).ToArray(MWArrayComponent.Real);
            MWArray[] r = pm.PowerLoss(22, v, i, t, 4.0, 0.1, meanPeriod, cycles, "Yes");

            // Each edge: 10 A x 100 ns x (0.5/2 + 399.5/6) V = 66.83 uJ; turn-ons and turn-offs.
            double edge = 1e-6 * (0.25 + 399.5 / 6);
            double[] edgeEnergy = Column(r[3]);
            // Three cycles, each with a turn-on and a turn-off, give six edges.
            Assert.Equal(6, edgeEnergy.Length);
            foreach (double e in edgeEnergy)
                Near(edge, e, 0.01);
            // One edge spread over a period: 66.83 uJ / 10 us ≈ 6.68 W. The first turn-on runs
            // from 2 us to 2.1 us.
            Near(edge / 1e-5, Scalar(r[1]), 0.01);
            Near(edge / 1e-5, Scalar(r[18]), 0.01);
            Near(edge, Scalar(r[19]), 0.01);
            Near(2e-6, Column(r[6])[0], 0.01);
            Near(2.1e-6, Column(r[7])[0], 0.01);

            // A cycle adds 4.9 us of 5 W conduction to the two edges.
            double cycle = 2 * edge + 24.5e-6;
            double[] cycleEnergy = Column(r[11]);
            // Only two whole cycles are counted in the 30 us record. Each holds 2 x 66.83 + 24.5 ≈
            // 158.2 uJ, or 15.8 W averaged over 10 us.
            Assert.Equal(2, cycleEnergy.Length);
            Near(cycle, cycleEnergy[1], 0.01);
            Near(cycle / 1e-5, Column(r[8])[0], 0.01);
            Near(cycle, Scalar(r[21]), 0.01);
            Near(Column(r[14])[0] + 1e-5, Column(r[15])[0], 1e-6);
            // Sample 8500 is at 8.5 us, inside the reverse current: 400 V x -1 A = -400 W. It
            // reads 0 because "Yes" ignores negative power.
            Assert.Equal(0.0, Column(r[16])[8500]);
            Assert.Equal(t.Length, Column(r[17]).Length);
        }

        [Fact]
        public void PowerLossCountsNegativePowerUnlessAsked()
        {
            double[] v, i, t;
            Switching(out v, out i, out t);
            MWArray[] period = pm.Period(5, v, t, 15, "EITHER");
            MWArray[] r = pm.PowerLoss(22, v, i, t, 4.0, 0.1, Scalar(period[3]), period[4], "No");
            // The 1 us of -1 A at 400 V takes 400 uJ off every cycle.
            Near(2e-6 * (0.25 + 399.5 / 6) + 24.5e-6 - 400e-6, Column(r[11])[0], 0.01);
            Assert.Equal(-400.0, Column(r[16])[8500]);
        }

        [Fact]
        public void PowerLossWithoutEdgesOrCycles()
        {
            double[] t = Time(1000, 1e-9);
            // With constant 400 V, no current, a 9999 period and an empty 0-by-1 cycle array,
            // there are neither edges nor cycles, so each result read is 9999.
            MWArray[] r = pm.PowerLoss(22, Make(t, x => 400.0), new double[1000], t, 4.0, 0.1, 9999.0, new double[0, 1], "No");
            Assert.Equal(9999, Column(r[0])[0]);
            Assert.Equal(9999, Scalar(r[1]));
            Assert.Equal(9999, Column(r[8])[0]);
            Assert.Equal(9999, Scalar(r[21]));
        }

        [Fact]
        public void SRGivesTheRateOfEachEdgeInPrefixedUnits()
        {
            double[] t = Time(5000, 1e-9);
            double[] v = Trapezoid(t);
            double period = Scalar(pm.Period(4, v, t, 15.0, "RISING")[3]);
            MWArray[] r = pm.SR(21, v, t, period);

            // Rising: 8 V between 10 % and 90 % in 80 ns = 100 V/us; falling: 8 V in 160 ns.
            double[] rising = Row(r[0]);
            // Rising edges start at 0.2, 1.2, 2.2, 3.2 and 4.2 us: five in the 5 us record, each
            // with its own rate, times and unit prefix.
            Assert.Equal(5, rising.Length);
            Near(100, rising[4], 1e-6);
            Near(50, Row(r[1])[0], 1e-6);
            Assert.Equal("uuuuu", new string(ToChars(((MWCharArray)r[7]).ToArray())));
            // 10 % and 90 % of 10 V are reached 10 ns and 90 ns into the rise from 0.2 us. The
            // fall from 0.7 us crosses 90 % after 20 ns and 10 % after 180 ns.
            Near(0.21e-6, Row(r[2])[0], 1e-6);
            Near(0.29e-6, Row(r[3])[0], 1e-6);
            Near(0.72e-6, Row(r[4])[0], 1e-6);
            Near(0.88e-6, Row(r[5])[0], 1e-6);
            // Sample 250, at 0.25 us, is mid-rise, where the derivative is 10 V / 100 ns = 1e8
            // V/s.
            Near(1e8, Column(r[6])[250], 1e-6);
            Near(100, Scalar(r[9]), 1e-6);
            Near(100, Scalar(r[11]), 1e-6);
            Assert.Equal("u", r[12].ToString());
            Near(50, Scalar(r[15]), 1e-6);
            Assert.Equal("u", r[20].ToString());
        }

        [Fact]
        public void SRLeavesOutEdgesSlowerThanThePeriod()
        {
            double[] t = Time(5000, 1e-9);
            // A 50 ns period is shorter than both the 80 ns rise and the 160 ns fall between 10 %
            // and 90 %. No edge is kept, and the prefix is empty.
            MWArray[] r = pm.SR(21, Trapezoid(t), t, 50e-9);
            Assert.Equal(9999, Row(r[2])[0]);
            Assert.Equal(9999, Scalar(r[9]));
            Assert.Equal("", r[12].ToString());
        }

        [Fact]
        public void SlewRateOverTheFirstCycle()
        {
            double[] t = Time(5000, 1e-9);
            MWArray[] r = pm.SlewRate(4, Trapezoid(t), t, 1.0);
            double[] times = Column(r[1]);
            // The returned times span the first 1 us cycle; its steepest rise is 1e8 V/s and its
            // steepest fall -5e7 V/s.
            Near(1e-6, times[times.Length - 1] - times[0], 0.01);
            Near(1e8, Scalar(r[2]), 1e-6);
            Near(-5e7, Scalar(r[3]), 1e-6);
        }

        [Fact]
        public void RippleOfAKnownFrequencyAndAmplitude()
        {
            // 5 V with 20 mV of 100 kHz ripple and a 100 mV 1 kHz wander that the 10 kHz
            // high-pass takes out.
            double[] t = Time(10000, 1e-7);
            double[] v = Make(t, x => 5 + 0.02 * Math.Sin(2 * Math.PI * 1e5 * x) + 0.1 * Math.Sin(2 * Math.PI * 1e3 * x));
            // 1e6 is the low-pass corner and 1e4 the high-pass corner; the refusal test below
            // swaps them.
            MWArray[] r = pm.Ripple(9, v, t, 1e6, 1e4);
            Near(0.04, Scalar(r[0]), 1e-6);
            Near(0.02 * Math.Sin(2 * Math.PI * 1e5 * t[1234]), Column(r[1])[1234], 1e-6);
            Near(0.02 / Math.Sqrt(2), Column(r[2])[100], 1e-6);
            Near(1e5, Column(r[3])[100], 1e-9);
            Near(0.02, Scalar(r[4]), 1e-6);
            Near(-0.02, Scalar(r[5]), 1e-6);
            // The times are those of a crest and of a trough of the ripple.
            Near(1, Math.Sin(2 * Math.PI * 1e5 * Scalar(r[6])), 1e-9);
            Near(-1, Math.Sin(2 * Math.PI * 1e5 * Scalar(r[7])), 1e-9);
            Near(1e5, Scalar(r[8]), 1e-9);
            // with no high-pass the DC line stays in the band, and the ripple is still the
            // strongest line beside it
            Near(1e5, Scalar(pm.Ripple(9, Make(t, x => 5 + 0.02 * Math.Sin(2 * Math.PI * 1e5 * x)), t, 3e5, 0)[8]), 1e-9);
        }

        [Fact]
        public void RippleRefusesAHighPassAboveTheLowPass()
        {
            double[] t = Time(100, 1e-7);
            // A 100 kHz high-pass above a 10 kHz low-pass leaves no band.
            Assert.Throws<ArgumentException>(() => pm.Ripple(9, new double[100], t, 1e4, 1e5));
        }

        [Fact]
        public void TransientResponseOfALoadStepUpAndDown()
        {
            // The load steps 0 to 5 A at 1 ms and back at 3 ms; 50 us after each the 5 V output
            // dips (then peaks) by 0.2 V, a 10 us Gaussian. The 2 % band (0.1 V) is left where
            // the Gaussian is at half: +-8.33 us around its centre.
            double[] t = Time(50000, 1e-7);
            // The step edges fall between the samples at 1.0000 and 1.0001 ms, so no sample time
            // sits on them. r[9] reports the load change at the 1.00005 ms midpoint.
            double[] i = Make(t, x => x > 1.00005e-3 && x < 3.00005e-3 ? 5.0 : 0.0);
            double[] dip = Gaussian(t, 1.05e-3, 10e-6), peak = Gaussian(t, 3.05e-3, 10e-6);
            double[] v = new double[t.Length];
            for (int k = 0; k < v.Length; k++)
                v[k] = 5 - 0.2 * dip[k] + 0.2 * peak[k];
            MWArray[] r = pm.TransientResponse(10, (MWNumericArray)v, (MWNumericArray)i, (MWNumericArray)t, 1e-3, 0.0, 1e6);

            // Solving exp(-(d/w)²) = 1/2 gives d = w sqrt(ln 2), so each excursion stays outside
            // the band for 2 * half.
            double half = 10e-6 * Math.Sqrt(Math.Log(2));
            // The upward outputs r[0] to r[3] come from the peak at 3.05 ms, and the downward ones
            // r[4] to r[7] from the dip at 1.05 ms; there is one of each.
            Assert.Single(Row(r[0]));
            Near(0.2, Row(r[0])[0], 1e-4);
            Near(3.05e-3 - half, Row(r[1])[0], 1e-4);
            Near(3.05e-3 + half, Row(r[2])[0], 1e-4);
            Near(2 * half, Row(r[3])[0], 1e-3);
            Assert.Single(Row(r[4]));
            Near(0.2, Row(r[4])[0], 1e-4);
            Near(1.05e-3 - half, Row(r[5])[0], 1e-4);
            Near(2 * half, Row(r[7])[0], 1e-3);
            Near(v[10500], Column(r[8])[10500], 1e-6);
            Near(1.00005e-3, Scalar(r[9]), 1e-9);
        }

        [Fact]
        public void TransientResponseWithoutAnExcursionOrALoadChange()
        {
            double[] t = Time(1000, 1e-7);
            double[] step = Make(t, x => x < 5e-5 ? 0 : 1.0);
            MWArray[] r = pm.TransientResponse(10, Make(t, x => 5.0), step, t, 1e-5, 5.0, 1e6);
            Assert.Equal(9999, Row(r[0])[0]);
            Assert.Equal(9999, Row(r[4])[0]);
            // A constant current has no load change, so r[9] is 9999.
            Assert.Equal(9999, Scalar(pm.TransientResponse(10, Make(t, x => 5.0), Make(t, x => 1.0), t, 1e-5, 5.0, 1e6)[9]));
            Assert.Throws<ArgumentException>(() => pm.TransientResponse(10, Make(t, x => 5.0), step, t, 0.0, 5.0, 1e6));
        }

        [Fact]
        public void SOAFindsThePointsOutsideTheMask()
        {
            double[] maskV = { 0, 0, 100, 400, 400 }, maskI = { 0, 10, 10, 2, 0 };
            double[] v = { 50, 300, 450, 100, -5 }, i = { 5, 5, 1, 10, 3 };
            // At 300 V the mask edge from (100, 10) to (400, 2) allows 10 - 8 x 200/300 ≈ 4.67 A,
            // so (300 V, 5 A) lies outside. 450 V lies past the 400 V side. The other three points
            // are not flagged.
            MWArray[] r = pm.SOA(10, v, i, Time(5, 1e-6), maskV, maskI);
            Assert.Equal(2, Scalar(r[0]));
            // Flagged points keep their current and voltage while the others read 0. r[3] lists
            // the flagged pairs as voltage, current.
            Assert.Equal(new double[] { 0, 5, 1, 0, 0 }, Column(r[1]));
            Assert.Equal(new double[] { 0, 300, 450, 0, 0 }, Column(r[2]));
            Assert.Equal(new double[] { 300, 5, 450, 1 }, Column(r[3]));
            Assert.Equal(maskV, Row(r[4]));
            Assert.Equal(maskI, Row(r[5]));
            Assert.Equal(new[] { 400.0, 0, 10, 0 }, new[] { Scalar(r[6]), Scalar(r[7]), Scalar(r[8]), Scalar(r[9]) });

            // At 350 V the edge allows about 3.33 A, so 2.5 A is inside. With no violations, r[3]
            // is a single 0.
            MWArray[] inside = pm.SOA(10, new double[] { 50, 350 }, new double[] { 5, 2.5 }, Time(2, 1e-6), maskV, maskI);
            Assert.Equal(0, Scalar(inside[0]));
            Assert.Equal(new double[] { 0 }, Column(inside[3]));
        }

        [Fact]
        public void SOARefusesAMaskOfUnevenOrTooFewPoints()
        {
            double[] t = Time(2, 1e-6);
            // Mask arrays of different lengths are refused, and so is a mask of only two points.
            Assert.Throws<ArgumentException>(() => pm.SOA(10, new double[2], new double[2], t, new double[] { 0, 1, 2 }, new double[] { 0, 1 }));
            Assert.Throws<ArgumentException>(() => pm.SOA(10, new double[2], new double[2], t, new double[] { 0, 1 }, new double[] { 0, 1 }));
        }

        [Fact]
        public void DeskewWritesThePlotAsPng()
        {
            double[] t = Time(2000, 1e-9);
            double[] v = Make(t, x => Math.Sin(2 * Math.PI * 1e6 * x));
            double[] i = Make(t, x => 0.5 * Math.Sin(2 * Math.PI * 1e6 * x - 0.2));
            // A unique name under the temp folder, so the file is new and the finally block can
            // remove it whatever the assertions do.
            string path = Path.Combine(Path.GetTempPath(), "powermeas-" + Guid.NewGuid().ToString("N") + ".png");
            try
            {
                pm.Deskew(0, v, i, t, 0.0, 0.0, path);
                byte[] head = new byte[8];
                using (FileStream stream = File.OpenRead(path))
                    stream.Read(head, 0, 8);
                // The leading eight bytes are compared with a fixed header; the file must then
                // load as an 800 by 500 image.
                Assert.Equal(new byte[] { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A }, head);
                using (Image image = Image.FromFile(path))
                    Assert.Equal(new Size(800, 500), image.Size);
            }
            finally
            {
                File.Delete(path);
            }
            Assert.Throws<ArgumentException>(() => pm.Deskew(0, v, i, t, 0.0, 0.0));
        }

        private static char[] ToChars(Array array)
        {
            // The MWCharArray comes back two-dimensional, with the characters along row 0, one per
            // column.
            char[] chars = new char[array.GetLength(1)];
            for (int k = 0; k < chars.Length; k++)
                chars[k] = (char)array.GetValue(0, k);
            return chars;
        }
    }
}
