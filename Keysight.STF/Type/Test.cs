/*
 * Describes one test: a TestHeader with identity and display flags, its initialization steps, and
 * two ordered Step arrays for analysis and reporting, serialized as AnalyzeSteps and ReportSteps
 * elements of Step children. Both classes only store values. TestHeader starts GenerateReport,
 * ShowInResult and EnableConnectionPopUp true and its other flags false, so XmlSerializer keeps
 * those defaults for any flag missing from the input.
 */
using System;
using System.Xml;
using System.Xml.Serialization;

namespace Keysight.STF.Type
{
	public class Test
	{
		/// <summary>
		/// Header, init steps and both step arrays stay null until assigned; nothing here creates
		/// them.
		/// </summary>
		TestHeader m_Header;
		InitSteps m_InitSteps;
		Step[] m_AnalyzeSteps;
		Step[] m_ReportSteps;

		public TestHeader Header
		{
			get { return m_Header; }  
			set { m_Header = value; } 
		}
      
		public InitSteps InitSteps
		{
			get { return m_InitSteps; }  
			set { m_InitSteps = value; 	} 
		}

		/// <summary>
		/// The Step item type fixes the child element name, and the array keeps the order of the
		/// elements as read.
		/// </summary>
		[System.Xml.Serialization.XmlArray("AnalyzeSteps")]
		[System.Xml.Serialization.XmlArrayItem("Step", typeof(Step))]
		public Step[] AnalyzeSteps
		{
			get { return m_AnalyzeSteps; }  
			set { m_AnalyzeSteps = value; 	} 
		}

		[System.Xml.Serialization.XmlArray("ReportSteps")]
		[System.Xml.Serialization.XmlArrayItem("Step", typeof(Step))]
		public Step[] ReportSteps
		{
			get { return m_ReportSteps; }  
			set { m_ReportSteps = value; 	} 
		}
	}

	public class TestHeader
	{
		#region Private Fields

		private string m_Tag;
		private string m_Filename; 
        private string m_Name;  
        private string m_Description;
        private string m_ConnectionName;
        private string m_ConnectionImage;
		private string m_Reference;
		private bool m_GenerateReport = true;
		private bool m_RunOnce;
		private bool m_ShowInResults = true;
		private bool m_Hidden;
		private bool m_EnableConnectionPopup = true;

		#endregion

		#region Public Properties

		public string Tag
		{
			get { return m_Tag; }
			set { m_Tag = value; }
		}

		public string Filename
		{
			get { return m_Filename; }
			set { m_Filename = value; }
		}

		public string Name
		{
			get { return m_Name; }
			set { m_Name = value; }
		}

		public string Description
		{
			get { return m_Description; }
			set { m_Description = value; }
		}

        public string ConnectionName
        {
            get { return m_ConnectionName; }
            set { m_ConnectionName = value; }
        }

        public string ConnectionImage
        {
            get { return m_ConnectionImage; }
            set { m_ConnectionImage = value; }
        }

		public string Reference
		{
			get { return m_Reference; }
			set { m_Reference = value; }
		}

		public bool Hidden
		{
			get { return m_Hidden; }
			set { m_Hidden = value; }
		}

		public bool RunOnce
		{
			get { return m_RunOnce; }
			set { m_RunOnce = value; }
		}

		public bool GenerateReport
		{
			get { return m_GenerateReport; }
			set { m_GenerateReport = value; }
		}

		/// <summary>
		/// The property is named ShowInResult while its field is m_ShowInResults; XmlSerializer
		/// names the element after the property.
		/// </summary>
		public bool ShowInResult
		{
			get { return m_ShowInResults; }
			set { m_ShowInResults = value; }
		}

		public bool EnableConnectionPopUp
		{
			get { return m_EnableConnectionPopup; }
			set { m_EnableConnectionPopup = value; }
		}

		#endregion
	}
}
