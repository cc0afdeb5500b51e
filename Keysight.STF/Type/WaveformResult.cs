/*
 * Holds one waveform result: its sample points, axis bounds and offsets, units, colour, flags, and
 * an optional image file. There are two families of data constructors. The time-based family takes
 * an x step, a ground value and one unit, and sets IsXY false. The XY family takes separate x and
 * y units, leaves XDelta and GroundValue at zero, and sets IsXY true. Each family has variants
 * that add associated waveform names, a down-sample size, or both. A separate constructor builds
 * an image-only result, and all properties are read-only, so SetWaveformImageFilename is the only
 * way to change a field after construction.
 */
namespace Keysight.STF.Type
{
    using System;

    [Serializable]
    public class WaveformResult
    {
        /// <summary>
        /// The bounds are stored exactly as the caller passes them; nothing here derives them from
        /// Points.
        /// </summary>
        private double m_XMax, m_XMin, m_YMax, m_YMin;
        private double m_XDelta;
        private double m_YOffset;
        private double m_XOffset;
        private double m_GroundValue;
        private string m_Name;
        /// <summary>
        /// The caller's array reference is kept, not copied, so later changes to that array show
        /// through Points.
        /// </summary>
        private double[] m_Points;
        private bool m_IsXY;
        private string m_YUnit, m_XUnit;
        /// <summary>
        /// Only the constructors that take a downSample argument set this, and they set it true for
        /// any value, including 0. Every other constructor leaves it false and DownSampleSize at 0.
        /// </summary>
        private bool m_DownSample;
        private int m_DownSampleSize;
        /// <summary>
        /// Stays null unless a constructor with an associate argument is used.
        /// </summary>
        private string[] m_AssociateWaveform;
        /// <summary>
        /// Data constructors set this to an empty string. The default and image-only constructors
        /// leave it null when no non-empty path is given.
        /// </summary>
        private string m_ImageFilename;

        /// <summary>
        /// The initializer only survives in the parameterless and image-only constructors; every
        /// data constructor overwrites it with its color argument.
        /// </summary>
        private WaveformTypeColor m_Color = WaveformTypeColor.Math;
        /// <summary>
        /// Only the (name, filepath) constructor sets this true.
        /// </summary>
        private bool m_ImageOnly;

        public double XMax { get { return m_XMax; } }
        public double XMin { get { return m_XMin; } }
        public double XOffset { get { return m_XOffset; } }
        public double XDelta { get { return m_XDelta; } }
        public double YMin { get { return m_YMin; } }
        public double YMax { get { return m_YMax; } }
        public double YOffset { get { return m_YOffset; } }
        public double GroundValue { get { return m_GroundValue; } }
        public string Name { get { return m_Name; } }
        public WaveformTypeColor WaveformColor { get { return m_Color; } }
        public bool IsXY { get { return m_IsXY; } }
        public double[] Points { get { return m_Points; } }
        public string XUnit { get { return m_XUnit; } }
        public string YUnit { get { return m_YUnit; } }
        public bool DownSample { get { return m_DownSample; } }
        public int DownSampleSize { get { return m_DownSampleSize; } }

        public string WaveformImageFilename { get { return m_ImageFilename; } }
        public string[] AssociateWaveform { get { return m_AssociateWaveform; } }
        public bool ImageOnly { get { return m_ImageOnly; } }


        /// <summary>
        /// Leaves every field at its default: null name, points and units, zero bounds, colour
        /// Math, and all flags false.
        /// </summary>
        public WaveformResult()
        {
            // default constructor for serialization
        }

        /// <summary>
        /// Time-based form: the single unit becomes YUnit, and XUnit stays null.
        /// </summary>
        public WaveformResult(
            string name, WaveformTypeColor color, 
            double[] points, 
            double xmin, double xmax, double xoffset,
            double ymin, double ymax, double yoffset,
            double xdelta, double ground, string unit)
        {
            m_Name = name;
            m_Color = color;
            m_Points = points;

            m_XMin = xmin;
            m_XMax = xmax;
            m_XOffset = xoffset;
            m_XDelta = xdelta;
            m_YMin = ymin;
            m_YMax = ymax;
            m_YOffset = yoffset;
            m_GroundValue = ground;
            m_YUnit = unit;
            m_IsXY = false;
            m_ImageFilename = "";
        }

        /// <summary>
        /// Same as the time-based form above, and also keeps the associated waveform names.
        /// </summary>
        public WaveformResult(
            string name, WaveformTypeColor color, 
            double[] points, 
            double xmin, double xmax, double xoffset,
            double ymin, double ymax, double yoffset,
            double xdelta, double ground, string unit,
            string[] associate)
        {
            m_Name = name;

            m_Color = color;
            m_Points = points;

            m_XMin = xmin;
            m_XMax = xmax;
            m_XOffset = xoffset;
            m_XDelta = xdelta;
            m_YMin = ymin;
            m_YMax = ymax;
            m_YOffset = yoffset;
            m_GroundValue = ground;
            m_YUnit = unit;

            m_AssociateWaveform = associate;
            m_IsXY = false;
            m_ImageFilename = "";
        }

        /// <summary>
        /// Time-based form with down-sampling: DownSample is set true and the size is stored as
        /// given.
        /// </summary>
        public WaveformResult(
            string name, WaveformTypeColor color, 
            double[] points, 
            double xmin, double xmax, double xoffset,
            double ymin, double ymax, double yoffset,
            double xdelta, double ground, string unit,
            int downSample)
        {
            m_Name = name;
            m_Color = color;
            m_Points = points;

            m_XMin = xmin;
            m_XMax = xmax;
            m_XOffset = xoffset;
            m_XDelta = xdelta;
            m_YMin = ymin;
            m_YMax = ymax;
            m_YOffset = yoffset;
            m_GroundValue = ground;
            m_YUnit = unit;

            m_DownSampleSize = downSample;
            m_DownSample = true;

            m_IsXY = false;
            m_ImageFilename = "";
        }

        /// <summary>
        /// Time-based form with both a down-sample size and associated waveform names.
        /// </summary>
        public WaveformResult(
            string name, WaveformTypeColor color, 
            double[] points, 
            double xmin, double xmax, double xoffset,
            double ymin, double ymax, double yoffset,
            double xdelta, double ground, string unit,
            int downSample, string[] associate)
        {
            m_Name = name;
            m_Color = color;
            m_Points = points;

            m_XMin = xmin;
            m_XMax = xmax;
            m_XOffset = xoffset;
            m_XDelta = xdelta;
            m_YMin = ymin;
            m_YMax = ymax;
            m_YOffset = yoffset;
            m_GroundValue = ground;
            m_YUnit = unit;

            m_DownSampleSize = downSample;
            m_AssociateWaveform = associate;
            m_DownSample = true;

            m_IsXY = false;
            m_ImageFilename = "";
        }

        /// <summary>
        /// XY form: there is no xdelta or ground argument, so XDelta and GroundValue stay 0 and
        /// DownSample stays false.
        /// </summary>
        public WaveformResult(
            string name, WaveformTypeColor color, 
            double[] points, 
            double xmin, double xmax, double xoffset,
            double ymin, double ymax, double yoffset,
            string xUnit, string yUnit)
        {
            m_Name = name;
            m_Color = color;
            m_Points = points;

            m_XMin = xmin;
            m_XMax = xmax;
            m_XOffset = xoffset;
            m_YMin = ymin;
            m_YMax = ymax;
            m_YOffset = yoffset;
            m_XUnit = xUnit;
            m_YUnit = yUnit;
            m_IsXY = true;
            m_ImageFilename = "";
        }

        /// <summary>
        /// XY form that also keeps the associated waveform names.
        /// </summary>
        public WaveformResult(
            string name, WaveformTypeColor color, 
            double[] points, 
            double xmin, double xmax, double xoffset,
            double ymin, double ymax, double yoffset,
            string xUnit, string yUnit, 
            string[] associate)
        {
            m_Name = name;
            m_Color = color;
            m_Points = points;

            m_XMin = xmin;
            m_XMax = xmax;
            m_XOffset = xoffset;
            m_YMin = ymin;
            m_YMax = ymax;
            m_YOffset = yoffset;
            m_XUnit = xUnit;
            m_YUnit = yUnit;

            m_AssociateWaveform = associate;
            m_IsXY = true;
            m_ImageFilename = "";
        }

        /// <summary>
        /// XY form with down-sampling: DownSample is set true for any downSample value.
        /// </summary>
        public WaveformResult(
            string name, WaveformTypeColor color, 
            double[] points, 
            double xmin, double xmax, double xoffset,
            double ymin, double ymax, double yoffset,
            string xUnit, string yUnit, 
            int downSample)
        {
            m_Name = name;
            m_Color = color;
            m_Points = points;

            m_XMin = xmin;
            m_XMax = xmax;
            m_XOffset = xoffset;
            m_YMin = ymin;
            m_YMax = ymax;
            m_YOffset = yoffset;
            m_XUnit = xUnit;
            m_YUnit = yUnit;

            m_DownSampleSize = downSample;
            m_DownSample = true;

            m_IsXY = true;
            m_ImageFilename = "";
        }

        /// <summary>
        /// XY form with both a down-sample size and associated waveform names.
        /// </summary>
        public WaveformResult(
            string name, WaveformTypeColor color, 
            double[] points, 
            double xmin, double xmax, double xoffset,
            double ymin, double ymax, double yoffset,
            string xUnit, string yUnit, 
            int downSample, string[] associate)
        {
            m_Name = name;
            m_Color = color;
            m_Points = points;

            m_XMin = xmin;
            m_XMax = xmax;
            m_XOffset = xoffset;
            m_YMin = ymin;
            m_YMax = ymax;
            m_YOffset = yoffset;
            m_XUnit = xUnit;
            m_YUnit = yUnit;

            m_DownSampleSize = downSample;
            m_AssociateWaveform = associate;
            m_DownSample = true;

            m_IsXY = true;
            m_ImageFilename = "";
        }

        /// <summary>
        /// Image-only result: Points stays null, all bounds are zero, IsXY is false and the colour
        /// is Math. If filepath is null or empty, WaveformImageFilename stays null.
        /// </summary>
        public WaveformResult(string name, string filepath)
        {
            m_Name = name;
            m_ImageOnly = true;
            SetWaveformImageFilename(filepath);
        }

        /// <summary>
        /// A null or empty path is ignored and the current name is kept. For example, calling this
        /// with "" after a data constructor leaves the name as "".
        /// </summary>
        public void SetWaveformImageFilename(string filepath)
        {
            if (!String.IsNullOrEmpty(filepath))
                m_ImageFilename = filepath;
        }
    }
}
