using System;
using System.Collections.Generic;
using MathWorks.MATLAB.NET.Arrays;

namespace Keysight.PowerMeas
{
    /// <summary>
    /// The PowerMeas functions for line-current harmonics: the harmonic analysis and the
    /// IEC 61000-3-2 limits to check it against. Harmonic arrays hold harmonics 1 to 40 in order.
    /// The units are A(rms); dBuA, 20 log10(I / 1 uA); dBm, the power the current gives in 50 ohm
    /// against 1 mW; and mA/W, the current in mA per watt of true power.
    /// </summary>
    public static class HarmonicFunctions
    {
        private const int HARMONICS = 40;
        private const double NO_LIMIT = 999;

        /// <summary>
        /// (Voltage, Current, Time, LineFreq, Window, TruePower). The current is windowed
        /// ("Hamming", the default, "Hann" or "Rectangle") and transformed over the whole line
        /// cycles that follow the voltage's first rising crossing of its mean, so every harmonic
        /// falls on a line of the spectrum. [0], [1], [2] harmonics 1-40 in dBm, A(rms), dBuA;
        /// [3] THD, the rms of harmonics 2-40 over the fundamental (a ratio); [4], [5], [6] the
        /// spectrum up to 40.5 times the line frequency in dBm, A(rms), dBuA; [7] its frequencies;
        /// [8] the harmonic frequencies; [9], [10] the spectrum and the harmonics in mA/W (a single
        /// 9999 without a true power). Everything is 9999 when the record holds no whole cycle.
        /// </summary>
        public static MWArray[] Harmonics(int numArgsOut, MWArray[] args)
        {
            double[] v = Signal.Vector(args, 0, "Voltage");
            double[] i = Signal.Vector(args, 1, "Current");
            double[] t = Signal.Vector(args, 2, "Time");
            Signal.CheckWaveforms(t, v, i);
            double lineFrequency = Signal.Scalar(args, 3, "LineFreq");
            if (lineFrequency <= 0)
                throw new ArgumentException("LineFreq must be above 0 Hz.");
            string window = Signal.Text(args, 4, "Window", "Hamming").Trim().ToUpperInvariant();
            double power = Math.Abs(Signal.Scalar(args, 5, "TruePower", 0));

            double dt = Signal.SampleInterval(t);
            List<Edge> lineEdges = Signal.CycleEdges(v, t);
            int start = lineEdges.Count > 0 ? lineEdges[0].Index : 0;
            int cycles = (int)Math.Floor((i.Length - start) * dt * lineFrequency + 1e-6);
            if (cycles < 1)
            {
                MWArray[] none = new MWArray[11];
                for (int k = 0; k < none.Length; k++)
                    none[k] = Signal.NOT_MEASURED;
                return none;
            }
            int n = Math.Min((int)Math.Round(cycles / (lineFrequency * dt)), i.Length - start);

            double[] re = new double[n], im = new double[n];
            double gain = 0;
            for (int k = 0; k < n; k++)
            {
                double w = Window(window, k, n);
                re[k] = w * i[start + k];
                gain += w / n;
            }
            Signal.Fft(re, im, false);

            int lines = Math.Min(n / 2, (int)(40.5 * cycles));
            double[] spectrum = new double[lines + 1];
            double[] frequencies = new double[lines + 1];
            for (int k = 0; k <= lines; k++)
            {
                double magnitude = Math.Sqrt(re[k] * re[k] + im[k] * im[k]) / (n * gain);
                spectrum[k] = k == 0 ? magnitude : magnitude * Math.Sqrt(2);
                frequencies[k] = k / (n * dt);
            }
            double[] harmonics = new double[HARMONICS];
            double[] harmonicFrequencies = new double[HARMONICS];
            double distortion = 0;
            for (int h = 1; h <= HARMONICS; h++)
            {
                int k = h * cycles;
                harmonics[h - 1] = k <= lines ? spectrum[k] : 0;
                harmonicFrequencies[h - 1] = h * lineFrequency;
                if (h > 1)
                    distortion += harmonics[h - 1] * harmonics[h - 1];
            }
            double thd = harmonics[0] > 0 ? Math.Sqrt(distortion) / harmonics[0] : Signal.NOT_MEASURED;

            return new MWArray[]
            {
                Signal.Column(Convert(harmonics, "DBM", power)),
                Signal.Column(harmonics),
                Signal.Column(Convert(harmonics, "DBUA", power)),
                thd,
                Signal.Column(Convert(spectrum, "DBM", power)),
                Signal.Column(spectrum),
                Signal.Column(Convert(spectrum, "DBUA", power)),
                Signal.Column(frequencies),
                Signal.Column(harmonicFrequencies),
                power > 0 ? Signal.Column(Convert(spectrum, "MA/W", power)) : (MWArray)Signal.NOT_MEASURED,
                power > 0 ? Signal.Column(Convert(harmonics, "MA/W", power)) : (MWArray)Signal.NOT_MEASURED
            };
        }

        /// <summary>
        /// (Type, PowerFactor, TruePower, CurrHarmonics, Unit, VoltHarmonics). The IEC 61000-3-2
        /// limits for harmonics 1 to the length of CurrHarmonics, in Unit ("A(rms)", "dBuA", "dBm"
        /// or "mA/W", the unit CurrHarmonics is in). Type is the equipment class, "A", "B", "C" or
        /// "D" (also "D(mA/W)"): class A in amps; class B 1.5 times class A; class C in percent of
        /// the fundamental (harmonic 3: 30 times the power factor); class D 3.4, 1.9, 1.0, 0.5,
        /// 0.35 and 3.85/h mA/W for the odd harmonics 3 to 39, at most the class A amps. Type "V"
        /// gives the voltage-harmonic compatibility levels of IEC 61000-2-2 in percent of the
        /// fundamental of VoltHarmonics, in its unit. [0] the limits (a row; 999 where a harmonic
        /// has no limit); [1] per harmonic 1 when under its limit, 0 when not, 999 without a limit.
        /// </summary>
        public static MWArray[] HarmonicLimits(int numArgsOut, MWArray[] args)
        {
            string type = Signal.Text(args, 0, "Type").Trim().ToUpperInvariant();
            double powerFactor = Signal.Scalar(args, 1, "PowerFactor", 1);
            double power = Math.Abs(Signal.Scalar(args, 2, "TruePower", 0));
            double[] measured = Signal.Vector(args, 3, "CurrHarmonics");
            string unit = Signal.Text(args, 4, "Unit", "A(rms)").Trim().ToUpperInvariant();
            if (unit == "A(RMS)")
                unit = "A";
            if (unit != "A" && unit != "DBUA" && unit != "DBM" && unit != "MA/W")
                throw new ArgumentException("Unit must be A(rms), dBuA, dBm or mA/W.");
            // "D(mA/W)" is class D; a leading "Class" is allowed.
            type = type.Replace("(MA/W)", "").Trim();
            if (type.StartsWith("CLASS"))
                type = type.Substring(5).Trim();
            if (type.Length != 1 || "ABCDV".IndexOf(type[0]) < 0)
                throw new ArgumentException("Type must be A, B, C, D or V.");
            char equipmentClass = type[0];

            double[] limits = new double[measured.Length];
            if (equipmentClass == 'V')
            {
                double fundamental = Signal.Vector(args, 5, "VoltHarmonics")[0];
                bool decibel = unit == "DBUA" || unit == "DBM";
                for (int k = 0; k < limits.Length; k++)
                {
                    double percent = VoltageLevel(k + 1);
                    if (percent == NO_LIMIT)
                        limits[k] = NO_LIMIT;
                    else
                        limits[k] = decibel ? fundamental + 20 * Math.Log10(percent / 100) : fundamental * percent / 100;
                }
            }
            else
            {
                if (power <= 0 && (unit == "MA/W" || equipmentClass == 'D'))
                    throw new ArgumentException("TruePower must be above 0 W for class D and for mA/W.");
                double fundamentalAmps = ToAmps(measured[0], unit, power);
                for (int k = 0; k < limits.Length; k++)
                {
                    int h = k + 1;
                    double limit;
                    if (equipmentClass == 'D')
                    {
                        // Class D is set per watt; the class A amps cap it.
                        double perWatt = ClassDPerWatt(h);
                        if (perWatt == NO_LIMIT)
                            limit = NO_LIMIT;
                        else
                        {
                            double milliampsPerWatt = Math.Min(perWatt, 1000 * ClassA(h) / power);
                            limit = unit == "MA/W" ? milliampsPerWatt : Convert(milliampsPerWatt * power / 1000, unit, power);
                        }
                    }
                    else
                    {
                        double amps = equipmentClass == 'A' ? ClassA(h)
                                    : equipmentClass == 'B' ? (ClassA(h) == NO_LIMIT ? NO_LIMIT : 1.5 * ClassA(h))
                                    : ClassCPercent(h, powerFactor) == NO_LIMIT ? NO_LIMIT
                                    : ClassCPercent(h, powerFactor) / 100 * fundamentalAmps;
                        limit = amps == NO_LIMIT ? NO_LIMIT : Convert(amps, unit, power);
                    }
                    limits[k] = limit;
                }
            }

            double[] pass = new double[measured.Length];
            for (int k = 0; k < pass.Length; k++)
                pass[k] = limits[k] == NO_LIMIT ? NO_LIMIT : measured[k] < limits[k] ? 1 : 0;
            return new MWArray[] { Signal.Row(limits), Signal.Row(pass) };
        }

        /// <summary>
        /// Class A limits in A(rms).
        /// </summary>
        private static double ClassA(int h)
        {
            switch (h)
            {
                case 2: return 1.08;
                case 3: return 2.30;
                case 4: return 0.43;
                case 5: return 1.14;
                case 6: return 0.30;
                case 7: return 0.77;
                case 9: return 0.40;
                case 11: return 0.33;
                case 13: return 0.21;
            }
            if (h >= 8 && h <= 40 && h % 2 == 0)
                return 0.23 * 8 / h;
            if (h >= 15 && h <= 39)
                return 0.15 * 15 / h;
            return NO_LIMIT;
        }

        /// <summary>
        /// Class C limits in percent of the fundamental current.
        /// </summary>
        private static double ClassCPercent(int h, double powerFactor)
        {
            switch (h)
            {
                case 2: return 2;
                case 3: return 30 * powerFactor;
                case 5: return 10;
                case 7: return 7;
                case 9: return 5;
            }
            if (h >= 11 && h <= 39 && h % 2 == 1)
                return 3;
            return NO_LIMIT;
        }

        /// <summary>
        /// Class D limits in mA per watt.
        /// </summary>
        private static double ClassDPerWatt(int h)
        {
            switch (h)
            {
                case 3: return 3.4;
                case 5: return 1.9;
                case 7: return 1.0;
                case 9: return 0.5;
                case 11: return 0.35;
            }
            if (h >= 13 && h <= 39 && h % 2 == 1)
                return 3.85 / h;
            return NO_LIMIT;
        }

        /// <summary>
        /// IEC 61000-2-2 voltage-harmonic compatibility levels in percent of the fundamental.
        /// </summary>
        private static double VoltageLevel(int h)
        {
            switch (h)
            {
                case 2: return 2;
                case 3: return 5;
                case 4: return 1;
                case 5: return 6;
                case 6: return 0.5;
                case 7: return 5;
                case 9: return 1.5;
                case 11: return 3.5;
                case 13: return 3;
                case 15: return 0.4;
                case 21: return 0.3;
            }
            if (h >= 8 && h <= 50 && h % 2 == 0)
                return 0.25 * 10 / h + 0.25;
            if (h >= 17 && h <= 49 && h % 2 == 1)
                return h % 3 == 0 ? 0.2 : 2.27 * 17 / h - 0.27;
            return NO_LIMIT;
        }

        private static double Window(string window, int k, int n)
        {
            switch (window)
            {
                case "HAMMING": return 0.54 - 0.46 * Math.Cos(2 * Math.PI * k / n);
                case "HANN":
                case "HANNING": return 0.5 - 0.5 * Math.Cos(2 * Math.PI * k / n);
                case "RECTANGLE":
                case "RECTANGULAR": return 1;
            }
            throw new ArgumentException("Window must be Hamming, Hann or Rectangle.");
        }

        private static double[] Convert(double[] amps, string unit, double power)
        {
            double[] result = new double[amps.Length];
            for (int k = 0; k < amps.Length; k++)
                result[k] = Convert(amps[k], unit, power);
            return result;
        }

        /// <summary>
        /// A(rms) into unit; the decibel units floor the current at 1 fA so a missing line stays
        /// finite.
        /// </summary>
        private static double Convert(double amps, string unit, double power)
        {
            double floored = Math.Max(amps, 1e-15);
            switch (unit)
            {
                case "DBUA": return 20 * Math.Log10(floored / 1e-6);
                case "DBM": return 10 * Math.Log10(floored * floored * 50 / 1e-3);
                case "MA/W": return 1000 * amps / power;
            }
            return amps;
        }

        private static double ToAmps(double value, string unit, double power)
        {
            switch (unit)
            {
                case "DBUA": return 1e-6 * Math.Pow(10, value / 20);
                case "DBM": return Math.Sqrt(1e-3 * Math.Pow(10, value / 10) / 50);
                case "MA/W": return value * power / 1000;
            }
            return value;
        }
    }
}
