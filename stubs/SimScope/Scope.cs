// Stand-in for the oscilloscope the application drives over SCPI, which cannot be had here.
// The simulated scope generates each input's waveform from its settings file (see
// simscope.settings) and computes every answer from those waveforms and the settings it holds:
// identity, stored channel/timebase/trigger/acquisition settings, the :MEASure queries, the
// trigger event register and the :WAVeform transfer. Commands it does not know are stored (and
// read back) or, without arguments, ignored; a query it cannot answer gets no reply.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;

namespace SimScope
{
    /// <summary>
    /// One term of an input's signal: offset + amplitude * shape(t).
    /// </summary>
    public class Component
    {
        public string Shape = "dc";
        public double Amplitude, Offset, Frequency, Phase, Duty = 50, Rise, Delay;

        public double Value(double t)
        {
            double period = Frequency > 0 ? 1 / Frequency : double.PositiveInfinity;
            double cycle = Frequency * t + Phase / 360;
            double u = cycle - Math.Floor(cycle);
            switch (Shape)
            {
                case "sine": return Offset + Amplitude * Math.Sin(2 * Math.PI * cycle);
                case "triangle": return Offset + Amplitude * (1 - 4 * Math.Abs(u - 0.5));
                case "square": return Offset + Amplitude * (2 * Pulse(u * period, period) - 1);
                case "pulse": return Offset + Amplitude * Pulse(u * period, period);
                case "step": return Offset + Amplitude * Edge(t - Delay);
                default: return Offset;
            }
        }

        /// <summary>
        /// 0..1 pulse train: a rising edge at the start of the period, high for duty % of it,
        /// then a falling edge; each edge lasts Rise.
        /// </summary>
        private double Pulse(double t, double period)
        {
            double high = period * Duty / 100;
            return t < high ? Edge(t) : 1 - Edge(t - high);
        }

        private double Edge(double t)
        {
            if (t < 0) return 0;
            return Rise > 0 ? Math.Min(1, t / Rise) : 1;
        }
    }

    /// <summary>
    /// The settings file: the *IDN? identity and the signal components of each input.
    /// </summary>
    public class Settings
    {
        public string Identity = "SimScope,DSO9404A,SIM0000001,06.40.00901";
        public Dictionary<string, List<Component>> Inputs = new Dictionary<string, List<Component>>();

        public static Settings Load(string path)
        {
            return Parse(File.ReadAllLines(path));
        }

        public static Settings Parse(IEnumerable<string> lines)
        {
            Settings settings = new Settings();
            int number = 0;
            foreach (string raw in lines)
            {
                number++;
                string line = raw.Trim();
                if (line.Length == 0 || line.StartsWith("#"))
                    continue;
                string[] words = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
                if (words[0].Equals("idn", StringComparison.OrdinalIgnoreCase))
                {
                    settings.Identity = line.Substring(3).Trim();
                    continue;
                }
                if (words.Length < 2 || !"sine square pulse triangle step dc".Split(' ').Contains(words[1].ToLowerInvariant()))
                    throw new FormatException("settings line " + number + ": expected <input> <shape> [name=value ...]");
                Component c = new Component { Shape = words[1].ToLowerInvariant() };
                foreach (string pair in words.Skip(2))
                {
                    string[] nv = pair.Split('=');
                    double v;
                    if (nv.Length != 2 || !double.TryParse(nv[1], NumberStyles.Float, CultureInfo.InvariantCulture, out v))
                        throw new FormatException("settings line " + number + ": bad value " + pair);
                    switch (nv[0].ToLowerInvariant())
                    {
                        case "amplitude": c.Amplitude = v; break;
                        case "offset": c.Offset = v; break;
                        case "frequency": c.Frequency = v; break;
                        case "phase": c.Phase = v; break;
                        case "duty": c.Duty = v; break;
                        case "rise": c.Rise = v; break;
                        case "delay": c.Delay = v; break;
                        default: throw new FormatException("settings line " + number + ": unknown value " + nv[0]);
                    }
                }
                string input = Scope.Normalize(words[0]);
                if (!settings.Inputs.ContainsKey(input))
                    settings.Inputs[input] = new List<Component>();
                settings.Inputs[input].Add(c);
            }
            return settings;
        }
    }

    /// <summary>
    /// The instrument: its settings, run state and SCPI answers.
    /// </summary>
    public class Scope
    {
        private const double NO_RESULT = 9.9E+37;
        private const int MAX_POINTS = 4000000;
        /// <summary>
        /// SCPI mnemonics in long form; the capitals are the short form. A header node matches
        /// either form in any case.
        /// </summary>
        private const string MNEMONICS = "CHANnel WAVeform POINts SOURce BYTeorder FORMat YINCrement YORigin "
            + "YREFerence XINCrement XORigin DATA MEASure VMAX VMIN VTOP VBASe VAVerage VPP VAMPlitude PERiod "
            + "TVALue TVOLt TIMebase RANGe POSition REFerence SCALe OFFSet PROBe SKEW EXTernal GAIN DISPlay "
            + "INPut COUPling BWLimit UNITs TRIGger EDGE LEVel SLOPe SWEep MODE ACQuire SRATe TYPE COUNt AVERage "
            + "UNSigned RUN STOP SINGle DIGitize AUToscale CDISplay TER CYCLe";
        private static readonly Dictionary<string, string> s_Short = BuildShortForms();

        private readonly Settings m_Settings;
        private readonly List<string> m_Sources = new List<string>();
        private readonly Dictionary<string, string> m_Values = new Dictionary<string, string>();
        private bool m_Running, m_Triggered;

        public Scope(Settings settings)
        {
            m_Settings = settings;
            string[] idn = settings.Identity.Split(',');
            int channels = idn.Length > 1 && idn[1].Length > 1 ? idn[1][idn[1].Length - 2] - '0' : 0;
            for (int n = 1; n <= channels; n++)
                m_Sources.Add("CHAN" + n);
            m_Sources.AddRange(settings.Inputs.Keys.Where(k => !m_Sources.Contains(k)));
            Reset();
        }

        private static Dictionary<string, string> BuildShortForms()
        {
            Dictionary<string, string> forms = new Dictionary<string, string>();
            foreach (string m in MNEMONICS.Split(' '))
            {
                string shortForm = new string(m.TakeWhile(char.IsUpper).ToArray());
                forms[m.ToUpperInvariant()] = shortForm;
                forms[shortForm] = shortForm;
            }
            return forms;
        }

        /// <summary>
        /// Puts a header path (or a source name) in short form: "waveform:poin" and "WAV:POINts"
        /// both give "WAV:POIN", "Channel1" gives "CHAN1". Unknown nodes are upper-cased.
        /// </summary>
        public static string Normalize(string path)
        {
            return string.Join(":", path.Split(':').Select(node =>
            {
                string name = node.Trim().ToUpperInvariant();
                string letters = name.TrimEnd("0123456789".ToCharArray());
                string shortForm;
                return s_Short.TryGetValue(letters, out shortForm) ? shortForm + name.Substring(letters.Length) : name;
            }));
        }

        /// <summary>
        /// *RST: the settings the instrument starts with.
        /// </summary>
        public void Reset()
        {
            m_Values.Clear();
            foreach (string ch in m_Sources.Where(s => s.StartsWith("CHAN")))
            {
                m_Values[ch + ":SCAL"] = "1";
                m_Values[ch + ":OFFS"] = "0";
                m_Values[ch + ":PROB"] = "1,RAT";
                m_Values[ch + ":PROB:SKEW"] = "0";
                m_Values[ch + ":DISP"] = "1";
                m_Values[ch + ":INP"] = "DC";
                m_Values[ch + ":UNIT"] = "VOLT";
            }
            m_Values["TIM:RANG"] = "1E-3";
            m_Values["TIM:POS"] = "0";
            m_Values["TIM:REF"] = "CENT";
            m_Values["ACQ:POIN"] = "1000";
            m_Values["TRIG:EDGE:SOUR"] = "CHAN1";
            m_Values["TRIG:EDGE:SLOP"] = "POS";
            m_Values["TRIG:SWE"] = "AUTO";
            m_Values["WAV:SOUR"] = "CHAN1";
            m_Values["WAV:FORM"] = "WORD";
            m_Values["WAV:BYT"] = "MSBF";
            m_Running = true;
            m_Triggered = false;
        }

        /// <summary>
        /// Handles one program message (commands separated by ';') and returns the reply, queries'
        /// answers joined by ';', or null when nothing is to be answered.
        /// </summary>
        public string Handle(string message)
        {
            List<string> replies = new List<string>();
            string parent = null;
            foreach (string unit in message.Split(';'))
            {
                string text = unit.Trim();
                if (text.Length == 0)
                    continue;
                int space = text.IndexOfAny(new[] { ' ', '\t' });
                string header = space < 0 ? text : text.Substring(0, space);
                string args = space < 0 ? "" : text.Substring(space + 1).Trim();
                // A header after ';' without a leading ':' is relative to the previous one's parent.
                if (parent != null && !header.StartsWith(":") && !header.StartsWith("*"))
                    header = parent + ":" + header;
                bool query = header.EndsWith("?");
                string key = Normalize(header.Trim(':').TrimEnd('?'));
                parent = key.Contains(":") ? key.Substring(0, key.LastIndexOf(':')) : null;
                string reply = query ? Query(key, args) : Command(key, args);
                if (reply != null)
                    replies.Add(reply);
            }
            return replies.Count > 0 ? string.Join(";", replies) : null;
        }

        private string Command(string key, string args)
        {
            switch (key)
            {
                case "*RST": Reset(); break;
                case "*CLS": m_Triggered = false; break;
                case "RUN": m_Running = true; m_Triggered |= TriggerMet(); break;
                case "STOP": m_Running = false; break;
                case "SING":
                case "DIG": m_Running = false; m_Triggered |= TriggerMet(); break;
                case "AUT": Autoscale(); m_Running = true; break;
                case "TRIG:EDGE:LEV": m_Values["TRIG:LEV:" + m_Values["TRIG:EDGE:SOUR"]] = args; break;
                case "TRIG:LEV":
                    string[] sl = args.Split(',');
                    if (sl.Length == 2)
                        m_Values["TRIG:LEV:" + Normalize(sl[0])] = sl[1].Trim();
                    break;
                case "ACQ:SRAT":
                    double rate;
                    if (TryNumber(args, out rate))
                        m_Values["ACQ:POIN"] = Clamp(rate * Number("TIM:RANG")).ToString(CultureInfo.InvariantCulture);
                    break;
                case "ACQ:POIN":
                    double points;
                    if (TryNumber(args, out points))
                        m_Values[key] = Clamp(points).ToString(CultureInfo.InvariantCulture);
                    break;
                default:
                    if (key == "TRIG:EDGE:SOUR" || key == "WAV:SOUR" || key == "MEAS:SOUR")
                        args = Normalize(args);
                    if (args.Length > 0)
                        m_Values[key] = args;
                    break;
            }
            return null;
        }

        private string Query(string key, string args)
        {
            string value;
            switch (key)
            {
                case "*IDN": return m_Settings.Identity;
                case "*OPT": return "0";
                // *OPC? answers "1" at once here, because every command has already finished
                // inside Handle. An IEEE-488.2 instrument answers "1" only after all its pending
                // operations have completed.
                case "*OPC": return "1";
                case "TER":
                    bool triggered = m_Triggered || (m_Running && TriggerMet());
                    m_Triggered = false;
                    return triggered ? "1" : "0";
                case "ACQ:SRAT": return Format(Points() / Number("TIM:RANG"));
                case "TRIG:EDGE:LEV": args = m_Values["TRIG:EDGE:SOUR"]; goto case "TRIG:LEV";
                case "TRIG:LEV": return Format(TriggerLevel(Normalize(args)));
                case "WAV:POIN": return Transfer().ToString(CultureInfo.InvariantCulture);
                case "WAV:XINC": return Format(Number("TIM:RANG") / Transfer());
                case "WAV:XOR": return Format(Left());
                case "WAV:YINC": return Format(YIncrement(m_Values["WAV:SOUR"]));
                case "WAV:YOR": return Format(Number(m_Values["WAV:SOUR"] + ":OFFS"));
                case "WAV:YREF": return "0";
                case "WAV:DATA": return WaveformBlock();
            }
            if (key.StartsWith("MEAS:"))
                return Format(Measure(key.Substring(5), args.Split(',').Select(a => a.Trim()).ToArray()));
            // A query this stub cannot answer returns null and records nothing. An IEEE-488.2
            // instrument also sends no reply to an undefined header, but it records a command
            // error in its event status register and its error queue.
            return m_Values.TryGetValue(key, out value) ? value : null;
        }

        private static string Format(double value)
        {
            return value.ToString("R", CultureInfo.InvariantCulture);
        }

        private static bool TryNumber(string text, out double value)
        {
            return double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out value);
        }

        private double Number(string key)
        {
            string text;
            double value;
            return m_Values.TryGetValue(key, out text) && TryNumber(text.Split(',')[0], out value) ? value : 0;
        }

        private static int Clamp(double points)
        {
            return (int)Math.Max(2, Math.Min(MAX_POINTS, Math.Round(points)));
        }

        private int Points()
        {
            return (int)Number("ACQ:POIN");
        }

        /// <summary>
        /// Points a :WAVeform:DATA? sends: the :WAVeform:POINts asked for, at most the record.
        /// </summary>
        private int Transfer()
        {
            string text;
            double asked;
            if (m_Values.TryGetValue("WAV:POIN", out text) && TryNumber(text, out asked) && asked >= 1)
                return (int)Math.Min(asked, Points());
            return Points();
        }

        /// <summary>
        /// Time of the record's first point: the position less the reference's share of the range.
        /// </summary>
        private double Left()
        {
            string reference = m_Values["TIM:REF"].ToUpperInvariant();
            double share = reference.StartsWith("LEFT") ? 0 : reference.StartsWith("RIGH") ? 1 : 0.5;
            return Number("TIM:POS") - share * Number("TIM:RANG");
        }

        private double YIncrement(string source)
        {
            return Number(source + ":SCAL") * 8 / 64000;
        }

        private double Signal(string source, double t)
        {
            List<Component> components;
            return m_Settings.Inputs.TryGetValue(source, out components) ? components.Sum(c => c.Value(t)) : 0;
        }

        /// <summary>
        /// The source's record of count points across the timebase range; an AC-coupled input
        /// loses its DC part (the record's mean).
        /// </summary>
        private double[] Record(string source, int count, double left, double range)
        {
            double[] v = new double[count];
            for (int i = 0; i < count; i++)
                v[i] = Signal(source, left + i * range / count);
            if (AcCoupled(source))
            {
                double mean = v.Average();
                for (int i = 0; i < count; i++)
                    v[i] -= mean;
            }
            return v;
        }

        /// <summary>
        /// An input is AC coupled by :CHANnel:INPut AC (Infiniium) or :CHANnel:COUPling AC.
        /// </summary>
        private bool AcCoupled(string source)
        {
            string input, coupling;
            return (m_Values.TryGetValue(source + ":INP", out input) && input.ToUpperInvariant() == "AC")
                || (m_Values.TryGetValue(source + ":COUP", out coupling) && coupling.ToUpperInvariant() == "AC");
        }

        private string WaveformBlock()
        {
            string source = m_Values["WAV:SOUR"];
            int count = Transfer();
            double[] v = m_Sources.Contains(source) ? Record(source, count, Left(), Number("TIM:RANG")) : new double[0];
            double yinc = YIncrement(source), yor = Number(source + ":OFFS");
            bool lsbFirst = m_Values["WAV:BYT"].ToUpperInvariant().StartsWith("LSBF");
            // The record is always sent as signed 16-bit codes, two bytes per point, whatever
            // :WAVeform:FORMat holds; only the byte order set by :WAVeform:BYTeorder is honoured.
            // A scope set to BYTE format sends one byte per point.
            StringBuilder data = new StringBuilder(v.Length * 2);
            foreach (double x in v)
            {
                short code = (short)Math.Max(-32767, Math.Min(32767, Math.Round((x - yor) / yinc)));
                char low = (char)(code & 0xFF), high = (char)((code >> 8) & 0xFF);
                data.Append(lsbFirst ? low : high).Append(lsbFirst ? high : low);
            }
            string length = data.Length.ToString(CultureInfo.InvariantCulture);
            return "#" + length.Length + length + data;
        }

        private double TriggerLevel(string source)
        {
            return Number("TRIG:LEV:" + source);
        }

        /// <summary>
        /// True when the edge trigger's source crosses its level with the set slope in the record.
        /// </summary>
        private bool TriggerMet()
        {
            string source = m_Values["TRIG:EDGE:SOUR"];
            if (!m_Sources.Contains(source))
                return false;
            double[] v = Record(source, Points(), Left(), Number("TIM:RANG"));
            string slope = m_Values["TRIG:EDGE:SLOP"].ToUpperInvariant();
            double level = TriggerLevel(source);
            bool rising = Crossings(v, level, 1, 0, 1).Count > 0, falling = Crossings(v, level, -1, 0, 1).Count > 0;
            return slope.StartsWith("NEG") ? falling : slope.StartsWith("EITH") ? rising || falling : rising;
        }

        /// <summary>
        /// Interpolated times of the crossings of level in direction (+1 rising, -1 falling).
        /// </summary>
        private static List<double> Crossings(double[] v, double level, int direction, double left, double step)
        {
            List<double> times = new List<double>();
            for (int i = 1; i < v.Length; i++)
            {
                double a = v[i - 1] * direction, b = v[i] * direction, l = level * direction;
                if (a < l && b >= l)
                    times.Add(left + (i - 1 + (l - a) / (b - a)) * step);
            }
            return times;
        }

        /// <summary>
        /// The most populated histogram bin of the upper (top) or lower (base) half, when it holds
        /// at least 5 % of the points; otherwise the extreme.
        /// </summary>
        private static double Level(double[] v, bool top)
        {
            double min = v.Min(), max = v.Max();
            if (max == min)
                return max;
            const int BINS = 256;
            int[] counts = new int[BINS];
            double[] sums = new double[BINS];
            foreach (double x in v)
            {
                int bin = Math.Min(BINS - 1, (int)((x - min) / (max - min) * BINS));
                counts[bin]++;
                sums[bin] += x;
            }
            int from = top ? BINS / 2 : 0, best = from;
            for (int b = from; b < from + BINS / 2; b++)
                if (counts[b] > counts[best])
                    best = b;
            return counts[best] >= v.Length * 0.05 ? sums[best] / counts[best] : (top ? max : min);
        }

        private double Measure(string name, string[] args)
        {
            string source = args.Select(Normalize).FirstOrDefault(a => m_Sources.Contains(a));
            if (source == null)
            {
                string fallback;
                source = m_Values.TryGetValue("MEAS:SOUR", out fallback) ? fallback : "CHAN1";
            }
            if (!m_Sources.Contains(source))
                return NO_RESULT;
            double range = Number("TIM:RANG"), left = Left();
            double[] v = Record(source, Points(), left, range);
            double step = range / v.Length;
            double top = Level(v, true), bas = Level(v, false);
            List<double> rising = Crossings(v, (top + bas) / 2, 1, left, step);
            switch (name)
            {
                case "VMAX": return v.Max();
                case "VMIN": return v.Min();
                case "VPP": return v.Max() - v.Min();
                case "VTOP": return top;
                case "VBAS": return bas;
                case "VAMP": return top - bas;
                case "PER":
                    return rising.Count > 1 ? (rising[rising.Count - 1] - rising[0]) / (rising.Count - 1) : NO_RESULT;
                case "VAV":
                    if (!args.Select(Normalize).Contains("CYCL"))
                        return v.Average();
                    if (rising.Count < 2)
                        return NO_RESULT;
                    int first = (int)Math.Ceiling((rising[0] - left) / step), last = (int)Math.Ceiling((rising[rising.Count - 1] - left) / step);
                    return v.Skip(first).Take(last - first).Average();
                case "TVAL":
                case "TVOL":
                    double level;
                    if (args.Length < 2 || !TryNumber(args[0], out level))
                        return NO_RESULT;
                    string edge = args[1];
                    int occurrence;
                    if (!int.TryParse(edge.TrimStart('+', '-'), out occurrence) || occurrence < 1)
                        return NO_RESULT;
                    List<double> times = Crossings(v, level, edge.StartsWith("-") ? -1 : 1, left, step);
                    return occurrence <= times.Count ? times[occurrence - 1] : NO_RESULT;
            }
            return NO_RESULT;
        }

        /// <summary>
        /// :AUToscale: a timebase of four periods of the lowest frequency present, each channel's
        /// scale and offset set so that its signal fills six of the eight divisions, and the
        /// trigger on the first channel that has a periodic signal, at its middle; the scope then
        /// runs.
        /// </summary>
        private void Autoscale()
        {
            double lowest = m_Settings.Inputs.Values.SelectMany(c => c).Where(c => c.Frequency > 0)
                .Select(c => c.Frequency).DefaultIfEmpty(0).Min();
            if (lowest > 0)
                m_Values["TIM:RANG"] = Format(4 / lowest);
            m_Values["TIM:POS"] = "0";
            m_Values["TIM:REF"] = "CENT";
            bool triggerSet = false;
            foreach (string ch in m_Sources.Where(s => s.StartsWith("CHAN")))
            {
                double[] v = Record(ch, Points(), Left(), Number("TIM:RANG"));
                double min = v.Min(), max = v.Max();
                if (max > min)
                    m_Values[ch + ":SCAL"] = Format((max - min) / 6);
                m_Values[ch + ":OFFS"] = Format((max + min) / 2);
                m_Values[ch + ":DISP"] = "1";
                if (!triggerSet && max > min && m_Settings.Inputs[ch].Any(c => c.Frequency > 0))
                {
                    m_Values["TRIG:EDGE:SOUR"] = ch;
                    m_Values["TRIG:EDGE:SLOP"] = "POS";
                    m_Values["TRIG:LEV:" + ch] = Format((max + min) / 2);
                    triggerSet = true;
                }
            }
        }
    }
}
