/*
 * Carries the outcome of a mask test: flat arrays of waveform, violating and mask points, the axis
 * ranges, unit names, a violation count, a scale text, an optional name and an image path for
 * reports. Both filled constructors store the array references as passed and set the image path to
 * empty. SetMaskImageFilename may replace that path later. Values are read through getters only.
 */
using System;
using System.Collections.Generic;

namespace Keysight.STF.Type
{
	[Serializable]
	public class MaskTestResult
	{
		private string m_Name = null;
		private double[] m_WaveformPoints = null;
		private double[] m_ViolatePoints = null;
		private double[] m_MaskPoints = null;
		private double m_XMax = 0;
		private double m_XMin = 0;
		private double m_YMax = 0;
		private double m_YMin = 0;
		private int m_NumOfViolate = 0;
		private string m_XUnit = null;
		private string m_YUnit = null;
		private string m_ImageFilename = null;
		private string m_Scale = null;

		public string Name { get { return m_Name; } }
		public double[] WaveformPoints { get { return m_WaveformPoints; } }
		public double[] ViolatePoints { get { return m_ViolatePoints; } }
		public double[] MaskPoints { get { return m_MaskPoints; } }
		public double XMax { get { return m_XMax; } }
		public double XMin { get { return m_XMin; } }
		public double YMin { get { return m_YMin; } }
		public double YMax { get { return m_YMax; } }
		public string XUnit { get { return m_XUnit; } }
		public string YUnit { get { return m_YUnit; } }
		public string MaskImageFilename { get { return m_ImageFilename; } }
		public string Scale { get { return m_Scale; } }

		/// <summary>
		/// Leaves every field at its default: null references and zeros.
		/// </summary>
		public MaskTestResult()
		{			
		}

		public MaskTestResult(double[] waveformPoints, double[] violatePoints, double[] maskPoints, double xMin, double xMax, double yMin, double yMax, string xUnit, string yUnit, int numViolate, string Scale)
		{
		    m_WaveformPoints = waveformPoints;
			m_ViolatePoints = violatePoints;
			m_MaskPoints = maskPoints;
			m_XMin = xMin;
			m_XMax = xMax;
			m_YMin = yMin;
			m_YMax = yMax;
			m_XUnit = xUnit;
			m_YUnit = yUnit;
			m_NumOfViolate = numViolate;
			m_ImageFilename = "";
			m_Scale = Scale;
		}

		public MaskTestResult(string name, double[] waveformPoints, double[] violatePoints, double[] maskPoints, double xMin, double xMax, double yMin, double yMax, string xUnit, string yUnit, int numViolate, string Scale)
		{
			m_Name = name;
			m_WaveformPoints = waveformPoints;
			m_ViolatePoints = violatePoints;
			m_MaskPoints = maskPoints;
			m_XMin = xMin;
			m_XMax = xMax;
			m_YMin = yMin;
			m_YMax = yMax;
			m_XUnit = xUnit;
			m_YUnit = yUnit;
			m_NumOfViolate = numViolate;
			m_ImageFilename = "";
			m_Scale = Scale;
		}

		/// <summary>
		/// Save mask image path for reporting
		/// </summary>
		/// <param name="filepath">mask image filepath</param>
		public void SetMaskImageFilename(string filepath)
		{
			// Null or empty paths are ignored, so this method can never clear a path that is
			// already set.
			if ( string.IsNullOrEmpty(filepath) == false )
			{
				m_ImageFilename = filepath;
			}
		}

		/// <summary>
		/// Treats the array as x,y pairs and keeps the first copy of each pair, in order. For
		/// example, [1,2, 3,4, 1,2] becomes [1,2, 3,4].
		/// </summary>
		private double[] RemoveDuplicatePoints(double[] points)
		{
			List<double> pointsList = new List<double>(points);

			double xpoint = 0;
			double ypoint = 0;
			int length = 0;
			bool duplicated = false;

			// Steps two entries at a time; an odd-length array throws when the last y is read.
			for ( int i = 0; i < pointsList.Count; i += 2 )
			{
				xpoint = pointsList[i];
				ypoint = pointsList[i + 1];
				length = pointsList.Count;
				duplicated = false;

				for ( int j = 0; j < length; j += 2 )
				{
					if ( xpoint == pointsList[j] && ypoint == pointsList[j + 1] )
					{
						// The first match is the point's own earliest copy and is kept; every
						// later match is removed.
						if ( duplicated == false )
						{
							duplicated = true;
							continue;
						}

						//Remove duplicate points
						pointsList.RemoveAt(j);
						pointsList.RemoveAt(j);
						// Shrinking length and stepping j back by two makes the loop's j += 2
						// revisit the slot that the next pair slid into.
						length -= 2;
						j -= 2;
					}
				}
			}

			return pointsList.ToArray();
		}
	}
}
