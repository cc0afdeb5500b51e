using System;

namespace Keysight.STF.Type
{
    /// <summary>
    /// Data structure for bar graph result
    /// </summary>
    [Serializable()]
    public class BarGraphResult
    {
        private string m_Name;
        private double[] m_Limit;
        private double[] m_Actual;
        private string m_ImageFilename;

        public string Name
        {
            get { return m_Name; }
        }

        public double[] Limit
        {
            get { return m_Limit; }
        }

        public double[] Actual
        {
            get { return m_Actual; }
        }

        public string BarGraphImageFilename
        {
            get { return m_ImageFilename; }
        }

        /// <summary>
        /// The parameterless constructor leaves every field null; it is kept so the type can be
        /// created without arguments.
        /// </summary>
        public BarGraphResult()
        {
        }

        /// <summary>
        /// Constructor to initialize BargraphResult
        /// </summary>
        /// <param name="limit">Array of Limit values of bargraph</param>
        /// <param name="actual">Array of Actual values of bargraph</param>
        public BarGraphResult(double[] limit, double[] actual)
        {
            // Both arrays are kept by reference, not copied, so later changes by the caller show
            // up in this result.
            m_Limit = limit;
            m_Actual = actual;
            // Name and image path start as empty strings rather than null, so report code can read
            // them without a null check.
            m_Name = "";
            m_ImageFilename = "";
        }

        /// <summary>
        /// Constructor to initialize BargraphResult
        /// </summary>
        /// <param name="name">Title of bargraph</param>
        /// <param name="limit">Array of Limit values of bargraph</param>
        /// <param name="actual">Array of Actual values of bargraph</param>
        public BarGraphResult(string name, double[] limit, double[] actual)
        {
            // Name is stored as passed, so a null name stays null here, unlike the two-argument
            // constructor.
            m_Name = name;
            m_Limit = limit;
            m_Actual = actual;
            m_ImageFilename = "";
        }

        /// <summary>
        /// Set corresponding bar graph image of the results to be included in report (Must be .jpg)
        /// </summary>
        /// <param name="filepath"></param>
        public void SetBarGraphImageFilename(string filepath)
        {
            // A null or empty path is ignored, so an image filename that was already set is never
            // cleared by this call.
            if (!string.IsNullOrEmpty(filepath))
            {
                m_ImageFilename = filepath;
            }
        }
    }
}
