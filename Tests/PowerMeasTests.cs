/*
 * Checks the PowerMeas measurement functions by building sampled waveforms whose answers are known
 * in closed form, passing them in with the number of outputs wanted, and turning the returned
 * MWArray values back into doubles. Time and Make build signals, and Pulses adds a square wave
 * whose edges fall between samples. Scalar, Column and Row unwrap results and check their shape,
 * and Near compares values within a relative tolerance. The LoadData tests write a minimal xlsx
 * workbook to a temporary file, read it through PowerMeas and then delete it.
 */
using System;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Text;
using Keysight.PowerMeas;
using MathWorks.MATLAB.NET.Arrays;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The PowerMeas functions of issue 8, called through the PowerMeas class as the steps call
    /// them, on waveforms made here with known answers.
    /// </summary>
    public class PowerMeasTests
    {
        /// <summary>
        /// xUnit creates a new instance of the test class for every test, so each test calls
        /// through its own PowerMeas object.
        /// </summary>
        private readonly PowerMeas pm = new PowerMeas();

        #region Waveforms and readers

        /// <summary>
        /// Each time is computed afresh as k·dt rather than summed step by step, so t[1000] with dt
        /// = 1e-6 is 1000·1e-6 and rounding does not build up along the record.
        /// </summary>
        internal static double[] Time(int n, double dt)
        {
            double[] t = new double[n];
            for (int k = 0; k < n; k++)
                t[k] = k * dt;
            return t;
        }

        /// <summary>
        /// The waveform has the same length as t. The PowerMeas calls refuse a waveform whose
        /// length differs from the time array, as the Period test below shows with 3 samples
        /// against 100 times.
        /// </summary>
        internal static double[] Make(double[] t, Func<double, double> f)
        {
            double[] x = new double[t.Length];
            for (int k = 0; k < t.Length; k++)
                x[k] = f(t[k]);
            return x;
        }

        /// <summary>
        /// A 0-to-5 V pulse train of the given frequency and duty cycle (%), first rising edge
        /// near 0.1 of a period; at 1 kHz sampled every 1 us its edges fall half-way between
        /// samples.
        /// </summary>
        internal static double[] Pulses(double[] t, double frequency, double duty)
        {
            return Make(t, x =>
            {
                // Adding 0.9005 makes the phase wrap to 0 when x·frequency = 0.0995. At 1 kHz that
                // is 99.5 us, and with 30 % duty the fall comes at phase 0.3, which is 399.5 us.
                // Both edges sit half-way between 1 us samples, so no sample lies on an edge.
                double phase = (x * frequency + 0.9005) % 1.0;
                return phase < duty / 100 ? 5.0 : 0.0;
            });
        }

        internal static double Scalar(MWArray a)
        {
            // The cast means that a result which is not a numeric array fails here with an
            // InvalidCastException.
            return ((MWNumericArray)a).ToScalarDouble();
        }

        internal static double[] Column(MWArray a)
        {
            // ToArray gives a rank-2 array. The Assert fails unless the result is an n×1 column,
            // so a row returned where a column is expected is caught.
            Array array = ((MWNumericArray)a).ToArray(MWArrayComponent.Real);
            Assert.Equal(1, array.GetLength(1));
            double[] values = new double[array.GetLength(0)];
            for (int k = 0; k < values.Length; k++)
                values[k] = (double)array.GetValue(k, 0);
            return values;
        }

        internal static double[] Row(MWArray a)
        {
            // This is the mirror of Column: it accepts only a 1×n row and reads along its second
            // dimension.
            Array array = ((MWNumericArray)a).ToArray(MWArrayComponent.Real);
            Assert.Equal(1, array.GetLength(0));
            double[] values = new double[array.GetLength(1)];
            for (int k = 0; k < values.Length; k++)
                values[k] = (double)array.GetValue(0, k);
            return values;
        }

        internal static void Near(double expected, double actual, double relative)
        {
            // The test passes when actual lies within relative·|expected| of expected. For
            // example, expected 1e-3 with relative 1e-6 allows ±1e-9. An expected value of 0
            // allows no difference at all, so zero results are checked with Assert.Equal instead.
            Assert.True(Math.Abs(actual - expected) <= relative * Math.Abs(expected),
                        "expected " + expected + ", got " + actual);
        }

        #endregion

        [Fact]
        public void XYRefScalesTheTimeAndValueAxes()
        {
            // 101 samples at 1 ms span 0 to 0.1 s, exactly one cycle of the 10 Hz sine. Its
            // samples at 25 ms and 75 ms hit the extremes 5 and 1.
            double[] t = Time(101, 1e-3);
            double[] v = Make(t, x => 3 + 2 * Math.Sin(2 * Math.PI * 10 * x));

            // For the X axis the three outputs are the 1 ms sample step, the first time 0, and
            // 0.1. That last value is both the final time and the span of the 100 steps.
            MWArray[] x = pm.XYRef(3, "X", t);
            Near(1e-3, Scalar(x[0]), 1e-9);
            Assert.Equal(0.0, Scalar(x[1]));
            Near(0.1, Scalar(x[2]), 1e-12);

            // Casting a 3×1 double[,] passes a column. Its outputs come back as 1, -4 and 6. The
            // sine's second output is 1, the lowest value of 3 + 2 sin.
            MWArray[] y = pm.XYRef(3, "Y", (MWNumericArray)(Array)new double[,] { { 1 }, { -4 }, { 6 } });
            Assert.Equal(new[] { 1.0, -4.0, 6.0 }, new[] { Scalar(y[0]), Scalar(y[1]), Scalar(y[2]) });
            Near(1.0, Scalar(pm.XYRef(3, "Y", v)[1]), 1e-3);
        }

        [Fact]
        public void XYRefRefusesAnUnknownAxis()
        {
            // An axis other than X or Y, here "Z", raises ArgumentException instead of returning
            // values.
            Assert.Throws<ArgumentException>(() => pm.XYRef(3, "Z", new double[] { 1, 2 }));
        }

        [Fact]
        public void PeriodOfAPulseTrainAndItsCycleStarts()
        {
            // 20000 samples at 1 us make a 20 ms record of the 1 kHz, 30 % pulse train. Every edge
            // crosses the reference 15.0.
            double[] t = Time(20000, 1e-6);
            MWArray[] r = pm.Period(5, Pulses(t, 1000, 30), t, 15.0, "RISING");

            // Output 0 is a trend with one value per sample, and its middle sample, index 10000,
            // already holds the 1 ms period. Outputs 1 to 3 are single values, and all of them
            // equal the period for this steady signal.
            double[] trend = Column(r[0]);
            Assert.Equal(t.Length, trend.Length);
            Near(1e-3, trend[t.Length / 2], 1e-6);
            Near(1e-3, Scalar(r[1]), 1e-6);
            Near(1e-3, Scalar(r[2]), 1e-6);
            Near(1e-3, Scalar(r[3]), 1e-6);
            // 20 ms at 1 kHz: rising edges from 0.1 ms on, 20 of them, so 19 whole cycles.
            double[] starts = Column(r[4]);
            Assert.Equal(20, starts.Length);
            // Cycle starts are counted in samples: a 1 ms period at 1 us per sample puts
            // consecutive starts exactly 1000 apart.
            Assert.Equal(1000, starts[1] - starts[0]);
        }

        [Fact]
        public void PeriodOnEitherEdgeMeasuresFromEveryEdgeAndStartsCyclesOnOneKind()
        {
            double[] t = Time(10000, 1e-6);
            // Rising-to-rising and falling-to-falling spans are both 1 ms. The 10 ms record still
            // yields only 10 cycle starts, one per edge of a single kind.
            MWArray[] r = pm.Period(5, Pulses(t, 1000, 30), t, 15, "EITHER");
            Near(1e-3, Scalar(r[1]), 1e-6);
            Near(1e-3, Scalar(r[2]), 1e-6);
            double[] starts = Column(r[4]);
            Assert.Equal(10, starts.Length);
            Assert.Equal(1000, starts[1] - starts[0]);
        }

        [Fact]
        public void PeriodIsNotMeasuredWithoutTwoEdgesOfTheSlope()
        {
            double[] t = Time(1000, 1e-6);
            // A single step at 0.5 ms gives only one rising edge, so there is no edge-to-edge
            // span. The trend and the single values come back as 9999.
            double[] step = Make(t, x => x < 5e-4 ? 0 : 1);
            MWArray[] r = pm.Period(5, step, t, 50.0, "RISING");
            Assert.Equal(9999, Column(r[0])[0]);
            Assert.Equal(9999, Scalar(r[1]));
            Assert.Equal(9999, Scalar(r[3]));
        }

        [Fact]
        public void PeriodRefusesAnUnknownSlopeAndMismatchedWaveforms()
        {
            double[] t = Time(100, 1e-6);
            // An unknown slope name is refused, and so is a waveform whose 3 samples do not match
            // the 100 times.
            Assert.Throws<ArgumentException>(() => pm.Period(4, Pulses(t, 1e5, 50), t, 50.0, "SIDEWAYS"));
            Assert.Throws<ArgumentException>(() => pm.Period(4, new double[] { 1, 2, 3 }, t, 50.0, "RISING"));
        }

        [Fact]
        public void FrequencyOfASineWithItsModulation()
        {
            double[] t = Time(20000, 1e-5);
            // 20000 samples at 10 us cover 200 ms, ten whole cycles of the 50 Hz, 325 V sine. With
            // "True", output 4 is the modulation frequency, which is 0 here because the frequency
            // never changes.
            MWArray[] r = pm.Frequency(5, Make(t, x => 325 * Math.Sin(2 * Math.PI * 50 * x + 0.3)), t, 50.0, "RISING", 0.0, "True");
            Near(50, Scalar(r[1]), 1e-5);
            Near(50, Scalar(r[2]), 1e-5);
            Near(50, Scalar(r[3]), 1e-5);
            Assert.Equal(0.0, Scalar(r[4]));

            // A 10 kHz carrier swung by 1 kHz at 100 Hz: the frequency trend repeats at 100 Hz.
            double[] tm = Time(50000, 1e-6);
            // Phase modulation of index 10 at 100 Hz makes the instantaneous frequency 10000 +
            // 10·100·cos(2π·100·t). That swings from 9000 to 11000 Hz, which outputs 1 and 2
            // report. The 50000 samples at 1 us hold five modulation cycles.
            double[] fm = Make(tm, x => Math.Sin(2 * Math.PI * 10000 * x + 10 * Math.Sin(2 * Math.PI * 100 * x)));
            MWArray[] m = pm.Frequency(5, fm, tm, 50.0, "RISING", 0.0, "True");
            Near(11000, Scalar(m[1]), 0.01);
            Near(9000, Scalar(m[2]), 0.01);
            Near(100, Scalar(m[4]), 0.05);
            // With "False", output 4 comes back as 9999 for the same signal.
            Assert.Equal(9999, Scalar(pm.Frequency(5, fm, tm, 50.0, "RISING", 0.0, "False")[4]));
        }

        [Fact]
        public void FrequencyHysteresisIgnoresRingingAtTheReference()
        {
            // Each rising edge dips back by 0.1 V just past the 50 % level before settling.
            double[] t = Time(10000, 1e-6);
            double[] v = Make(t, x =>
            {
                // Adding 0.0005 puts each rising edge half-way between 1 us samples. The first 10
                // us of each cycle sit at 2.6 V and the next 10 us at 2.45 V, so the signal
                // crosses 2.5 V upward twice per cycle.
                double phase = (x * 1000 + 0.0005) % 1.0;
                if (phase < 0.5)
                    return phase < 0.01 ? 2.6 : phase < 0.02 ? 2.45 : 5.0;
                return 0.0;
            });
            // Without hysteresis the second upward crossing counts as a new edge 10 us after the
            // first, so the highest frequency (1/10 us = 100 kHz) exceeds 10 kHz. With hysteresis
            // 10.0 the dip no longer counts, and the 1 kHz period is left.
            Assert.True(Scalar(pm.Frequency(5, v, t, 50.0, "RISING", 0.0, "False")[1]) > 10000);
            Near(1000, Scalar(pm.Frequency(5, v, t, 50.0, "RISING", 10.0, "False")[1]), 1e-6);
        }

        [Theory]
        [InlineData("RISING")]
        [InlineData("FALLING")]
        public void DutyCycleOfAPulseTrain(string slope)
        {
            double[] t = Time(10000, 1e-6);
            // Both slopes must give 25 %, that is 250 us high per 1 ms period, and a trend as long
            // as the record.
            MWArray[] r = pm.DutyCycle(4, Pulses(t, 1000, 25), t, 50.0, slope);
            Near(25, Scalar(r[1]), 1e-6);
            Near(25, Scalar(r[2]), 1e-6);
            Near(25, Scalar(r[3]), 1e-6);
            Assert.Equal(t.Length, Column(r[0]).Length);
        }

        [Fact]
        public void PosWidthOfAPulseTrain()
        {
            double[] t = Time(10000, 1e-6);
            // 25 % of a 1 ms period is a 250 us positive width. The trend's sample 5000, at 5 ms,
            // already holds that width to nine decimal places.
            MWArray[] r = pm.PosWidth(4, Pulses(t, 1000, 25), t, 50.0, "RISING");
            Near(250e-6, Scalar(r[1]), 1e-6);
            Near(250e-6, Scalar(r[3]), 1e-6);
            Assert.Equal(250e-6, Column(r[0])[5000], 9);
        }

        [Fact]
        public void FindFundamentalOfADistortedSine()
        {
            // 10000 samples at 0.1 ms make a 1 s record, so 60 Hz and its 180 Hz third harmonic
            // both complete whole cycles. The 2 V offset and the 3 V harmonic must not disturb the
            // 60 Hz, 10 V answer.
            double[] t = Time(10000, 1e-4);
            double[] v = Make(t, x => 2 + 10 * Math.Sin(2 * Math.PI * 60 * x) + 3 * Math.Sin(2 * Math.PI * 180 * x));
            MWArray[] r = pm.FindFundamental(2, v, t);
            Near(60, Scalar(r[0]), 1e-9);
            Near(10, Scalar(r[1]), 1e-6);
            // A constant has no fundamental, so the frequency comes back as 9999.
            Assert.Equal(9999, Scalar(pm.FindFundamental(2, Make(t, x => 2.0), t)[0]));
        }

        [Fact]
        public void RoundoffRoundsHalvesAwayFromZeroAndKeepsTheShape()
        {
            // These round to two places. -2.375 and 0.125 are exact in binary, so the results
            // -2.38 and 0.13 show that halves go away from zero. The 3×1 column comes back as a
            // column.
            MWArray[] r = pm.roundoff(1, (MWNumericArray)(Array)new double[,] { { 1.2345 }, { -2.375 }, { 0.125 } }, 2);
            Assert.Equal(new[] { 1.23, -2.38, 0.13 }, Column(r[0]));
            // Without a digits argument the values round to whole numbers, 2.5 to 3 and -2.5 to
            // -3, and the 1×2 row stays a row.
            Assert.Equal(new[] { 3.0, -3.0 }, Row(pm.roundoff(1, new double[] { 2.5, -2.5 })[0]));
        }

        [Fact]
        public void PowerQualityOfASineLoadWithALaggingCurrent()
        {
            double[] t = Time(20000, 1e-5);
            double[] v = Make(t, x => 325 * Math.Sin(2 * Math.PI * 50 * x + 0.3));
            double[] i = Make(t, x => 10 * Math.Sin(2 * Math.PI * 50 * x + 0.3 - Math.PI / 3));
            // The current lags by π/3, so the worked values are: apparent power Vrms·Irms =
            // 325·10/2 = 1625 VA, real power 1625·0.5 = 812.5 W, power factor 0.5, and reactive
            // power 1625·sin 60° ≈ 1407. Both crest factors are √2 for a pure sine.
            MWArray[] r = pm.PowerQuality(8, v, i, t);
            double vrms = 325 / Math.Sqrt(2), irms = 10 / Math.Sqrt(2);
            Near(vrms, Scalar(r[0]), 1e-4);
            Near(irms, Scalar(r[1]), 1e-4);
            Near(vrms * irms * 0.5, Scalar(r[2]), 1e-4);
            Near(vrms * irms, Scalar(r[3]), 1e-4);
            Near(0.5, Scalar(r[4]), 1e-4);
            Near(vrms * irms * Math.Sqrt(3) / 2, Scalar(r[5]), 1e-4);
            Near(Math.Sqrt(2), Scalar(r[6]), 1e-4);
            Near(Math.Sqrt(2), Scalar(r[7]), 1e-4);
        }

        [Fact]
        public void PowerQualityUsesWholeCyclesOnly()
        {
            // 2.3 cycles: the record's own mean of v^2 is off, the whole cycles give 1/2.
            double[] t = Time(2300, 1e-5);
            // 2300 samples at 10 us are 23 ms, or 2.3 cycles of 100 Hz. With the phase offset 1,
            // only a cut to whole cycles gives an rms of √0.5 ≈ 0.7071 within 0.1 %.
            double[] v = Make(t, x => Math.Sin(2 * Math.PI * 100 * x + 1));
            Near(Math.Sqrt(0.5), Scalar(pm.PowerQuality(8, v, v, t)[0]), 1e-3);
        }

        [Fact]
        public void PowerQualityMarksRatiosOfAZeroWaveform()
        {
            double[] t = Time(100, 1e-5);
            // All-zero voltage and current leave the power factor and crest factor with nothing to
            // divide by, so outputs 4 and 6 are 9999.
            MWArray[] r = pm.PowerQuality(8, new double[100], new double[100], t);
            Assert.Equal(9999, Scalar(r[4]));
            Assert.Equal(9999, Scalar(r[6]));
        }

        [Fact]
        public void OverallLossOfAnAcInputAndADcOutput()
        {
            double[] t = Time(20000, 1e-5);
            double[] v = Make(t, x => 325 * Math.Sin(2 * Math.PI * 50 * x + 0.3));
            double[] i = Make(t, x => 2 * Math.Sin(2 * Math.PI * 50 * x + 0.3));
            // For in-phase 325 V and 2 A sines the outputs are: rms 229.8 V, peak 325, trough
            // -325, peak-to-peak 650 and a 2 at output 5. Output 8 is the mean power 325·2/2 = 325
            // W and output 11 is 1.
            MWArray[] r = pm.OverallLoss(14, v, i, t);
            Near(325 / Math.Sqrt(2), Scalar(r[0]), 1e-4);
            Near(325, Scalar(r[1]), 1e-4);
            Near(-325, Scalar(r[2]), 1e-4);
            Near(650, Scalar(r[3]), 1e-4);
            Near(2, Scalar(r[5]), 1e-4);
            Near(325, Scalar(r[8]), 1e-4);
            Near(1, Scalar(r[11]), 1e-6);
            double[] p = Column(r[12]);
            // Output 12 is v·i sample by sample and must equal the product exactly.
            Assert.Equal(v[123] * i[123], p[123]);
            // By sample 10000, five cycles in, output 13 holds the 325 W mean.
            Near(325, Column(r[13])[10000], 1e-3);

            // A constant 12 V and 3 A give 36 W at output 8, 0 at output 10 and 1 at output 11,
            // and output 13 is 36 from its first sample.
            MWArray[] dc = pm.OverallLoss(14, Make(t, x => 12.0), Make(t, x => 3.0), t);
            Assert.Equal(36.0, Scalar(dc[8]), 9);
            Assert.Equal(0.0, Scalar(dc[10]), 9);
            Assert.Equal(1.0, Scalar(dc[11]), 9);
            Assert.Equal(36.0, Column(dc[13])[0], 9);
        }

        [Fact]
        public void PhaseMeasurementOfALeadingVoltage()
        {
            double[] t = Time(20000, 1e-5);
            double[] v = Make(t, x => 325 * Math.Sin(2 * Math.PI * 50 * x + 0.3));
            double[] i = Make(t, x => 5 * Math.Sin(2 * Math.PI * 50 * x + 0.3 - Math.PI / 6));
            // The voltage leads the current by π/6, so the phase is 30°, its cosine is 0.866, and
            // both waveforms read 50 Hz.
            MWArray[] r = pm.PhaseMeasurement(4, v, i, t);
            Near(30, Scalar(r[0]), 1e-3);
            Near(Math.Cos(Math.PI / 6), Scalar(r[1]), 1e-4);
            Near(50, Scalar(r[2]), 1e-5);
            Near(50, Scalar(r[3]), 1e-5);

            // A constant 12 V has no crossings to time a phase from, so output 0 is 9999.
            MWArray[] dc = pm.PhaseMeasurement(4, Make(t, x => 12.0), i, t);
            Assert.Equal(9999, Scalar(dc[0]));
        }

        [Fact]
        public void InrushPeakAndEnergyOfADecayingSurge()
        {
            // 230 V; the current ramps to 50 A over 0.1 ms, then decays with a 1 ms time constant:
            // E = 230 * (50 * 0.1 ms / 2 + 50 * 1 ms * (1 - e^-9.9)).
            double[] t = Time(10001, 1e-6);
            double[] i = Make(t, x => x < 1e-4 ? 50 * x / 1e-4 : 50 * Math.Exp(-(x - 1e-4) / 1e-3));
            // The peak of 50 A is reached at 0.1 ms. The 9.9 in the energy is (10 ms - 0.1 ms)/1
            // ms, the number of time constants of decay. Output 3 divides the energy by the 10 ms
            // record of 10000 steps of 1 us.
            MWArray[] r = pm.Inrush(6, Make(t, x => 230.0), i, t);
            Near(50, Scalar(r[0]), 1e-9);
            Near(1e-4, Scalar(r[1]), 1e-9);
            double energy = 230 * (50 * 1e-4 / 2 + 50 * 1e-3 * (1 - Math.Exp(-9.9)));
            Near(energy, Scalar(r[2]), 1e-5);
            Near(energy / 0.01, Scalar(r[3]), 1e-5);
            // At 0.1 ms the power trend holds 230·50 = 11.5 kW, and the cumulative energy at the
            // last sample equals the total.
            Near(230 * 50, Column(r[4])[100], 1e-9);
            Near(energy, Column(r[5])[10000], 1e-5);
        }

        [Fact]
        public void InrushNeedsTheVoltage()
        {
            double[] t = Time(10, 1e-6);
            // A null voltage waveform is refused with ArgumentException.
            Assert.Throws<ArgumentException>(() => pm.Inrush(6, (double[])null, new double[10], t));
        }

        [Fact]
        public void RdsOfAKnownResistanceInItsConductionSamples()
        {
            // Off at 400 V with no current, on at 8 A through 50 mOhm, half of each 10 us cycle.
            double[] t = Time(10000, 1e-8);
            // 10000 samples at 10 ns are 100 us, ten 10 us switching cycles. In each on half, 8 A
            // and 0.4 V give 0.4/8 = 0.05 Ohm.
            double[] i = Make(t, x => (x * 1e5) % 1.0 < 0.5 ? 8.0 : 0.0);
            double[] v = Make(t, x => (x * 1e5) % 1.0 < 0.5 ? 8.0 * 0.05 : 400.0);
            MWArray[] r = pm.RDS(5, (MWNumericArray)v, (MWNumericArray)i, (MWNumericArray)t);
            Near(0.05, Scalar(r[1]), 1e-9);
            Near(0.05, Scalar(r[2]), 1e-9);
            Near(0.05, Scalar(r[3]), 1e-9);
            double[] rds = Column(r[0]), loss = Column(r[4]);
            // Sample 10, at 0.1 us, is in the on half and holds 0.05 Ohm with a conduction loss of
            // 8·0.4 = 3.2 W. Sample 700, at 7 us, is off and holds 0.
            Assert.Equal(0.05, rds[10], 9);
            Assert.Equal(0.0, rds[700]);
            Assert.Equal(3.2, loss[10], 9);

            // With zero current no resistance can be formed, so output 1 is 9999. Plain double[]
            // arguments are accepted here as well as the explicit MWNumericArray casts above.
            Assert.Equal(9999, Scalar(pm.RDS(5, v, new double[10000], t)[1]));
        }

        [Fact]
        public void TurnOnTimeOfARampingOutput()
        {
            // The input steps to 12 V between the samples at 1 ms and 1.001 ms, so it passes 10 %
            // at 1.0001 ms; the output ramps 0 to 5 V from 2 ms to 4 ms and passes 90 % at 3.8 ms.
            double[] t = Time(5001, 1e-6);
            double[] vin = Make(t, x => x < 1.0005e-3 ? 0 : 12.0);
            double[] vout = Make(t, x => x < 2e-3 ? 0 : x > 4e-3 ? 5 : 5 * (x - 2e-3) / 2e-3);
            MWArray[] r = pm.TurnOn(3, (MWNumericArray)vin, (MWNumericArray)vout, (MWNumericArray)t);
            Near(1.0001e-3, Scalar(r[1]), 1e-9);
            Near(3.8e-3, Scalar(r[2]), 1e-6);
            // Output 0 is the turn-on time: output 2 minus output 1.
            Near(3.8e-3 - Scalar(r[1]), Scalar(r[0]), 1e-9);

            // An output that never rises gives no turn-on time, so output 0 is 9999.
            Assert.Equal(9999, Scalar(pm.TurnOn(3, vin, new double[5001], t)[0]));
        }

        [Fact]
        public void TurnOffTimeOfAFallingOutput()
        {
            double[] t = Time(5001, 1e-6);
            double[] vin = Make(t, x => x < 1e-3 ? 12.0 : 0);
            double[] vout = Make(t, x => x < 2e-3 ? 5 : x > 4e-3 ? 0 : 5 - 5 * (x - 2e-3) / 2e-3);
            // The output falls from 5 V at 2 ms to 0 at 4 ms, crossing 10 % of 5 V (0.5 V) at 2 ms
            // + 0.9·2 ms = 3.8 ms, which output 2 holds. Output 0 is again output 2 minus output
            // 1.
            MWArray[] r = pm.TurnOff(3, vin, vout, t);
            Near(3.8e-3, Scalar(r[2]), 1e-6);
            Near(Scalar(r[2]) - Scalar(r[1]), Scalar(r[0]), 1e-9);
            // An output that rises instead of falling gives no turn-off time.
            Assert.Equal(9999, Scalar(pm.TurnOff(3, vin, Make(t, x => x < 2e-3 ? 0 : 5.0), t)[0]));
        }

        [Fact]
        public void LoadDataReadsTimeAndValueColumnsOfAnXlsxFile()
        {
            // A unique name in the temp folder keeps runs apart, and the finally deletes the file
            // even when an assertion fails.
            string path = Path.Combine(Path.GetTempPath(), "powermeas-" + Guid.NewGuid().ToString("N") + ".xlsx");
            try
            {
                WriteXlsx(path, new[] { 0.0, 1e-6, 2e-6, 3e-6 }, new[] { 1.5, -2.25, 3.0, 4.125 });
                // LoadData returns the value column first and the time column second, each as an
                // n×1 column without the heading row.
                MWArray[] r = pm.LoadData(2, (MWCharArray)path);
                Assert.Equal(new[] { 1.5, -2.25, 3.0, 4.125 }, Column(r[0]));
                Assert.Equal(new[] { 0.0, 1e-6, 2e-6, 3e-6 }, Column(r[1]));
            }
            finally
            {
                File.Delete(path);
            }
        }

        [Fact]
        public void LoadDataOfAMissingFileThrows()
        {
            // A path that does not exist surfaces as FileNotFoundException.
            Assert.Throws<FileNotFoundException>(() => pm.LoadData(2, (MWCharArray)Path.Combine(Path.GetTempPath(), "no-such-" + Guid.NewGuid().ToString("N") + ".xlsx")));
        }

        /// <summary>
        /// A one-sheet workbook: a heading row, then time in column A and the value in column B.
        /// </summary>
        private static void WriteXlsx(string path, double[] time, double[] values)
        {
            const string main = "http://schemas.openxmlformats.org/spreadsheetml/2006/main";
            const string rel = "http://schemas.openxmlformats.org/officeDocument/2006/relationships";
            const string pkg = "http://schemas.openxmlformats.org/package/2006/relationships";
            // Inline strings for the headings avoid the need for a shared-strings part. Data rows
            // start at row 2, after the heading.
            StringBuilder rows = new StringBuilder("<row r=\"1\"><c r=\"A1\" t=\"inlineStr\"><is><t>Time</t></is></c><c r=\"B1\" t=\"inlineStr\"><is><t>Voltage</t></is></c></row>");
            for (int k = 0; k < time.Length; k++)
            {
                // R formatting with the invariant culture writes each double so that it parses
                // back to the same value with a '.' decimal point. That lets the test compare
                // loaded values exactly.
                rows.AppendFormat(CultureInfo.InvariantCulture, "<row r=\"{0}\"><c r=\"A{0}\"><v>{1:R}</v></c><c r=\"B{0}\"><v>{2:R}</v></c></row>", k + 2, time[k], values[k]);
            }
            // Disposing the archive writes it out and closes the file stream, so the workbook is
            // complete before LoadData opens it.
            using (ZipArchive zip = new ZipArchive(File.Create(path), ZipArchiveMode.Create))
            {
                Entry(zip, "[Content_Types].xml", "<Types xmlns=\"http://schemas.openxmlformats.org/package/2006/content-types\"><Default Extension=\"rels\" ContentType=\"application/vnd.openxmlformats-package.relationships+xml\"/><Default Extension=\"xml\" ContentType=\"application/xml\"/><Override PartName=\"/xl/workbook.xml\" ContentType=\"application/vnd.openxmlformats-officedocument.spreadsheetml.sheet.main+xml\"/><Override PartName=\"/xl/worksheets/sheet1.xml\" ContentType=\"application/vnd.openxmlformats-officedocument.spreadsheetml.worksheet+xml\"/></Types>");
                Entry(zip, "_rels/.rels", "<Relationships xmlns=\"" + pkg + "\"><Relationship Id=\"rId1\" Type=\"" + rel + "/officeDocument\" Target=\"xl/workbook.xml\"/></Relationships>");
                // The sheet's r:id is resolved through workbook.xml.rels below, whose rId1 targets
                // sheet1.xml. The rId1 in the root .rels is a separate id that points at the
                // workbook.
                Entry(zip, "xl/workbook.xml", "<workbook xmlns=\"" + main + "\" xmlns:r=\"" + rel + "\"><sheets><sheet name=\"Sheet1\" sheetId=\"1\" r:id=\"rId1\"/></sheets></workbook>");
                Entry(zip, "xl/_rels/workbook.xml.rels", "<Relationships xmlns=\"" + pkg + "\"><Relationship Id=\"rId1\" Type=\"" + rel + "/worksheet\" Target=\"worksheets/sheet1.xml\"/></Relationships>");
                Entry(zip, "xl/worksheets/sheet1.xml", "<worksheet xmlns=\"" + main + "\"><sheetData>" + rows + "</sheetData></worksheet>");
            }
        }

        private static void Entry(ZipArchive zip, string name, string xml)
        {
            // UTF8Encoding(false) writes no byte-order mark, so each part begins with the XML
            // declaration. Disposing the writer closes the entry, which Create mode requires
            // before the next CreateEntry.
            using (StreamWriter writer = new StreamWriter(zip.CreateEntry(name).Open(), new UTF8Encoding(false)))
                writer.Write("<?xml version=\"1.0\" encoding=\"UTF-8\" standalone=\"yes\"?>" + xml);
        }
    }
}
