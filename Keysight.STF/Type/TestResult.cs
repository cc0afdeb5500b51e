/*
 * Holds the outcome of one test: identity strings that only the constructors set, arrays of
 * attribute, pass/fail, waveform, mask and bar graph results, and views derived from them on every
 * read. The Has... flags, the primary and secondary checks, PassFailColumns and the three image
 * lists all read the backing arrays directly, so changing an array through its property changes
 * what they report next. Pass/fail columns are empty until SetPassFailColumnsTitle has stored
 * titles. The raw waveform, mask and bar graph arrays carry XmlIgnore, so XML output holds only
 * their name and image-file pairs.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using Keysight.STF.Utilities;

namespace Keysight.STF.Type
{
	/// <summary>
	/// The outcome of one test. Name, tag, description and reference are fixed by the constructors;
	/// their setters report invalid usage rather than store a value.
	/// </summary>
	[Serializable]
    public class TestResult
    {
		string				m_TestName;
		string				m_TestTag;
		string				m_Description;
		string				m_Reference;
        /// <summary>
        /// Read only by PassFailColumns; null until SetPassFailColumnsTitle is called.
        /// </summary>
        string[]            m_PassFailColumnTitle;
        /// <summary>
        /// Each result array may be null or empty, and every reader below handles both cases.
        /// </summary>
        AttributeResult[]   m_AttributeResult;
		PassFailResult[]	m_PassFailResult;
        WaveformResult[]    m_WaveformResult;
        MaskTestResult[]    m_MaskTestResult;
        BarGraphResult[]    m_BarGraphResult;

		#region Properties
		public string TestName
		{
			get { return m_TestName; }
            // The setter exists but stores nothing, so TestName can change only through a
            // constructor.
            set { GeneralExceptionMsg.InvalidSetPropertyUsage(); }
		}

		/// <summary>
		/// The stored tag must contain '#'. This returns the part between the first and second '#',
		/// so "grp#T1" gives "T1". A tag without '#' throws IndexOutOfRange, and a null tag throws.
		/// </summary>
		public string TestTag
		{
			get
			{
				// Anything after a second '#' is dropped, so "grp#T1#x" also gives "T1".
				return m_TestTag.Split(new char[] { '#'})[1];
			}
            set { GeneralExceptionMsg.InvalidSetPropertyUsage(); }
		}

		public string TestDescription
		{
			get { return m_Description; }
            set { GeneralExceptionMsg.InvalidSetPropertyUsage(); }
		}

		public string TestReference
		{
			get { return m_Reference; }
            set { GeneralExceptionMsg.InvalidSetPropertyUsage(); }
		}

        /// <summary>
        /// Each Has... property is false both for a null array and for an empty array.
        /// </summary>
        public bool HasAttributeResult
		{
			get 
            { 
                // A null array and a zero-length array both read as having no attribute results.
                if (m_AttributeResult == null) return false;
                if (m_AttributeResult.Length <= 0) return false;
                return true;
            }
		}

        public bool HasPassFailResult
		{
			get 
            { 
                if (m_PassFailResult == null) return false;
                if (m_PassFailResult.Length <= 0) return false;
                return true;
            }
		}

        public bool HasWaveformResult
		{
			get 
            { 
                if ( m_WaveformResult == null ) return false;
                if (m_WaveformResult.Length <= 0) return false;
                return true;
            }
		}

        public bool HasMaskTestResult
        {
            get
            {
                if (m_MaskTestResult == null) return false;
                if (m_MaskTestResult.Length <= 0) return false;
                return true;
            }
        }
        public bool HasBarGraphResult
        {
            get
            {
                if (m_BarGraphResult == null) return false;
                if (m_BarGraphResult.Length <= 0) return false;
                return true;
            }
        }

        /// <summary>
        /// True once any attribute row is a Primary table; a null array gives false.
        /// </summary>
        public bool HasPrimaryAttribute
        {
            get
            {
                // Each entry must be non-null here, since its ResultTableType is read without a
                // check, unlike the image lists, which skip null entries.
                bool bRet = false;
                if (m_AttributeResult != null)
                {
                    foreach (AttributeResult a in m_AttributeResult)
                    {
                        // The first Primary row ends the scan, so later rows do not change the
                        // result.
                        if ( a.ResultTableType == AttributeResult.AttributeResultTable.Primary )
                        {
                            bRet = true;
                            break;
                        }
                    }
                }
                return bRet;
            }
            set 
            {
                // The value is derived from m_AttributeResult on every read, so there is nothing
                // to store; change AttributeResults instead.
                GeneralExceptionMsg.InvalidSetPropertyUsage();
            }
        }

        public bool HasSecondaryAttribute
        {
            get
            {
                bool bRet = false;
                if (m_AttributeResult != null)
                {
                    foreach (AttributeResult a in m_AttributeResult)
                    {
                        // Same scan as HasPrimaryAttribute, but it matches Secondary rows; a
                        // result can report both flags at once.
                        if (a.ResultTableType == AttributeResult.AttributeResultTable.Secondary)
                        {
                            bRet = true;
                            break;
                        }
                    }
                }
                return bRet;
            }
            set 
            {
                GeneralExceptionMsg.InvalidSetPropertyUsage();
            }
        }

        /// <summary>
        /// Builds one column per title on every read, each with a fixed width of "30 px". With no
        /// titles set, it returns an empty array rather than null.
        /// </summary>
        public ColumnInfo[] PassFailColumns
        {
            get
            {
                
                // Columns are rebuilt on each read, so changing one returned ColumnInfo does not
                // affect the next read.
                List<ColumnInfo> cols = new List<ColumnInfo>();
                if (m_PassFailColumnTitle != null )
                {
                    ColumnInfo col;
                    // The order and count follow the titles: {"Min","Max"} gives two columns
                    // titled "Min" and "Max", each "30 px" wide.
                    foreach (string title in m_PassFailColumnTitle)
                    {
                        col = new ColumnInfo();
                        col.ColumnTitle = title;
                        col.ColumnWidth = "30 px";
                        cols.Add(col);
                    }
                }
                return cols.ToArray();
            }
            set
            {
                GeneralExceptionMsg.InvalidSetPropertyUsage();
            }
        }
		/// <summary>
		/// Stored as given, with no copy; HasAttributeResult and the primary and secondary checks
		/// read this array.
		/// </summary>
		public AttributeResult[] AttributeResults
		{
			get { return m_AttributeResult; }
			// Setting null here makes HasAttributeResult, HasPrimaryAttribute and
			// HasSecondaryAttribute all false.
			set { m_AttributeResult = value; }
		}

		/// <summary>
		/// Stored as given; HasPassFailResult reads this array, and its columns come from the
		/// separate titles.
		/// </summary>
		public PassFailResult[] PassFailResults
		{
			get { return m_PassFailResult; }
			set { m_PassFailResult = value; }
		}

        /// <summary>
        /// The raw waveform results are not serialized. Only the name and image-file pairs below
        /// are written, and null entries are skipped.
        /// </summary>
        [XmlIgnore]
		public WaveformResult[] WaveformResults
		{
			get { return m_WaveformResult; }
			set { m_WaveformResult = value; }
		}

        public ReportImage[] WaveformResultImages
        {
            get 
            {
                // A fresh list each read, so the result is empty rather than null when there are
                // no waveforms.
                List<ReportImage> resultImages = new List<ReportImage>();
                if (m_WaveformResult != null)
                {
                    ReportImage result;
                    foreach (WaveformResult waveformResult in m_WaveformResult)
                    {
                        // Null entries are skipped, so with three waveforms, one of them null, two
                        // images are returned.
                        if (waveformResult != null)
                        {
                            result = new ReportImage();
                            // The image pair copies only the name and image filename from each
                            // waveform; no other waveform data is carried over.
                            result.WaveformName = waveformResult.Name;
                            result.WaveformImage = waveformResult.WaveformImageFilename;
                            resultImages.Add(result);
                        }
                    }
                }
                return resultImages.ToArray();
            }
            set
            {
                // The image list is computed from the waveform results; change WaveformResults to
                // change it.
                GeneralExceptionMsg.InvalidSetPropertyUsage();
            }
        }

        /// <summary>
        /// Excluded from serialization like the waveform results; MaskResultImages carries the name
        /// and image-file pairs instead.
        /// </summary>
        [XmlIgnore]
        public MaskTestResult[] MaskTestResults
        {
            get { return m_MaskTestResult; }
            set { m_MaskTestResult = value; }
        }

        public ReportImage[] MaskResultImages
        {
            get
            {
                // Built the same way as WaveformResultImages, but each image file comes from
                // MaskImageFilename.
                List<ReportImage> resultImages = new List<ReportImage>();
                if (m_MaskTestResult != null)
                {
                    ReportImage result;
                    foreach (MaskTestResult maskResult in m_MaskTestResult)
                    {
                        if (maskResult != null)
                        {
                            result = new ReportImage();
                            result.WaveformName = maskResult.Name;
                            // The mask name goes into the WaveformName field, because ReportImage
                            // uses that one shape for all three result kinds.
                            result.WaveformImage = maskResult.MaskImageFilename;
                            resultImages.Add(result);
                        }
                    }
                }
                return resultImages.ToArray();
            }
            set
            {
                GeneralExceptionMsg.InvalidSetPropertyUsage();
            }
        }

        /// <summary>
        /// Excluded from serialization; BarGraphResultImages carries the name and image-file pairs
        /// instead.
        /// </summary>
        [XmlIgnore]
        public BarGraphResult[] BarGraphResults
        {
            get { return m_BarGraphResult; }
            set { m_BarGraphResult = value; }
        }

        public ReportImage[] BarGraphResultImages
        {
            get
            {
                // Built the same way as the waveform and mask image lists, but each file comes
                // from BarGraphImageFilename.
                List<ReportImage> resultImages = new List<ReportImage>();
                if (m_BarGraphResult != null)
                {
                    ReportImage result;
                    foreach (BarGraphResult barGraphResult in m_BarGraphResult)
                    {
                        if (barGraphResult != null)
                        {
                            result = new ReportImage();
                            result.WaveformName = barGraphResult.Name;
                            // As with mask results, the bar graph name goes into the WaveformName
                            // field of ReportImage.
                            result.WaveformImage = barGraphResult.BarGraphImageFilename;
                            resultImages.Add(result);
                        }
                    }
                }
                return resultImages.ToArray();
            }
            set
            {
                GeneralExceptionMsg.InvalidSetPropertyUsage();
            }
        }

        #endregion

		/// <summary>
		/// Leaves every field null, so reading TestTag throws until a tag has been given by another
		/// constructor.
		/// </summary>
		public TestResult()
		{ }

		/// <summary>
		/// The description and reference start as empty strings, not null.
		/// </summary>
		public TestResult(string testName, string testTag )
		{
			m_TestName = testName;
			m_TestTag = testTag;
			m_Description = "";
			m_Reference = "";
		}

        /// <summary>
        /// The reference starts as an empty string; the description is taken as passed, including
        /// null.
        /// </summary>
        public TestResult(string testName, string testTag, string description)
        {
            m_TestName = testName;
            m_TestTag = testTag;
            m_Description = description;
            m_Reference = "";
        }

        /// <summary>
        /// The tag is stored as given; TestTag splits it only when read, so a tag without '#' fails
        /// only at that point.
        /// </summary>
        public TestResult(string testName, string testTag, string description, string references)
        {
            m_TestName = testName;
            m_TestTag = testTag;
            m_Description = description;
            m_Reference = references;
        }

        public void SetPassFailColumnsTitle(string[] titles)
        {
            // Stores the caller's array reference, so later edits to that array appear in
            // PassFailColumns; passing null clears the columns.
            m_PassFailColumnTitle = titles;
        }
    }
}
