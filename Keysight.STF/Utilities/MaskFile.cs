using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Reflection;

namespace Keysight.STF.Utilities
{
	public class MaskFile
	{
		/// <summary>
		/// Opens a mask file on disk and reads the contents.
		/// </summary>
		/// <param name="path">Mask file path</param>
		/// <param name="points">Mask points</param>
		/// <returns>Returns True if successful; otherwise False.</returns>
		public static bool LoadMask(string path, ref PointF[] points)
		{
			// Closed in the finally block even when parsing throws, so a bad line never leaves the
			// file locked.
			StreamReader reader = null;
			bool success = false;
			try
			{
				//Check if path is full path
				if ( !Path.IsPathRooted(path) )
				{
                    path = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + "\\" + path;
				}

                //Read file
                reader = new StreamReader(path);
                List<PointF> mask = new List<PointF>();
                while (reader.EndOfStream == false)
                {
                    string line = reader.ReadLine();
                    // Blank lines and lines with no comma are skipped; only the first two
                    // comma-separated fields are read, as X then Y.
                    if (string.IsNullOrEmpty(line) == false && line.IndexOf(',') != -1)
                    {
                        string[] values = line.Split(new char[] { ',' });
                        // float.Parse reads dot decimals whatever the culture and throws on bad
                        // text; the exception escapes, so the method never returns false.
                        mask.Add(new PointF(float.Parse((values[0]).Trim(), CultureInfo.InvariantCulture), float.Parse((values[1]).Trim(), CultureInfo.InvariantCulture)));
                    }
                }
                // points is only replaced on success; an exception leaves the caller's array
                // untouched.
                points = mask.ToArray();
                success = true;
            }
            finally
            {
                if (reader != null)
                {
                    reader.Close();
                }
            }

			return success;
		}
	}
}
