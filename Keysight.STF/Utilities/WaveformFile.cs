using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using Keysight.STF.Type;

namespace Keysight.STF.Utilities
{
    /// <summary>This class has several static to handle Waveform file (*.ddw) and save waveform spreadsheet in *.CSV style. </summary>
    public class WaveformFile
    {
        #region Save Waveform File

        /// <summary> 
        /// This static function can save waveform file (double precision) to *.ddw. 
        /// Format: 8 Byte|4 Byte(File original)|12 Byte(File original)|4 Byte Num points|16 Byte(Number of Size)|8 Byte deltaT|8 Byte startT|104 Byte(Empty)|num*4 Byte Points
        /// </summary>
        /// <param name="path">File path and name</param>
        /// <param name="waveform">Wavefrom array. Format: val,t,val,t,val,t</param>
        /// <returns></returns>
        public static bool SaveWaveform(string path, double[] waveform)
        {
            // Input is interleaved pairs of value and time; the start and step come from the first
            // two times, so at least two points are required or indexing throws.
            FileStream fs = null;
            bool returnValue = false;
            double[] valuePoints = null;
            double[] timePoints = null;
            SplitWaveformPoints(waveform, ref valuePoints, ref timePoints);

            // A header count of 1 marks a single-waveform file, the only layout LoadWaveform
            // accepts.
            int numSizePoints = 1;
            double startF = timePoints[0];
            double deltaF = timePoints[1] - timePoints[0];

            try
            {
                // FileMode.Create replaces any existing file at the path.
                fs = new FileStream(path, FileMode.Create, FileAccess.Write);
                BinaryWriter w = new BinaryWriter(fs);

                //write file type: reserved
                w.Write(new byte[8], 0, 8);
                // write numSizePoints
                w.Write(numSizePoints); //4 bytes
                // The header is 8+4+12+4+16+8+8+104 = 164 bytes before the samples, and the
                // readers skip blocks of exactly these sizes, so the order and sizes must not
                // change.
                w.Write(new byte[12], 0, 12); //reserved: 12 bytes
                // write Number of Points(numPoints)  a waveform should have
                w.Write(valuePoints.Length);
                // reserved: 16 bytes
                w.Write(new byte[16], 0, 16);
                // write waveform information		
                w.Write(deltaF);		//8 bytes delta Frequency
                // The time axis is rebuilt on load as startF + deltaF * index, so unevenly spaced
                // input times are lost.
                w.Write(startF);		//8 bytes start frequency (X offset)
                // reserved fields
                w.Write(new byte[104], 0, 104);
                // write waveform data points				
                for (int pointNo = 0; pointNo < valuePoints.Length; pointNo++)
                    w.Write(Convert.ToSingle(valuePoints[pointNo]));

                // Samples are stored as 4-byte floats, so precision beyond single is lost.
                returnValue = true;
            }
            finally
            {
                if (fs != null) fs.Close();
            }

            return returnValue;
        }

        #endregion

        #region Load Waveform File
        /// <summary>
        /// This static function can be used to load *.ddw file with one waveform to a waveform values.
        /// Format: 8 Byte|4 Byte(File original)|12 Byte(File original)|4 Byte Num points|16 Byte(Number of Size)|8 Byte deltaT|8 Byte startT|104 Byte(Empty)|num*4 Byte Points;
        /// </summary>
        /// <param name="path">File path and name.</param>
        /// <returns>Waveform array
        /// Format: val,t,val,t,val,t
        /// </returns>
        public static double[] LoadWaveform(string path)
        {
            FileStream fs = null;
            double[] waveform = null;
            byte[] buffer = null;

            BinaryReader r = null;
            try
            {
                // Open the file
                fs = new FileStream(path, FileMode.Open, FileAccess.Read);
                r = new BinaryReader(fs);

                // ignore file type
                buffer = r.ReadBytes(8);
                // read nPoints or sizePoints
                int numSizePoints = r.ReadInt32();
                // Only single-waveform files are accepted here; any other count throws, so use
                // LoadWaveforms for those.
                if (numSizePoints == 1)
                {
                    buffer = r.ReadBytes(12); //reserved
                    // The point count in the header sets the array length; samples follow after 16 + 8
                    // + 8 + 104 more bytes.
                    waveform = new double[r.ReadInt32()]; //num of points numPoints
                    //skip over reserved header block
                    buffer = r.ReadBytes(16);
                    // read frequency related waveform information
                    double deltaF = r.ReadDouble();
                    double startF = r.ReadDouble();
                    // skip reserved fields
                    buffer = r.ReadBytes(104);
                    // read data points
                    buffer = r.ReadBytes(waveform.Length * 4);
                    int offset = 0;
                    while (offset < buffer.Length)
                    {
                        waveform[offset / 4] = BitConverter.ToSingle(buffer, offset);
                        offset += 4;
                    }

                    // configure the frequency samples (complex waveform)
                    double[] timeWaveform = new double[waveform.Length];
                    for (int j = 0; j < timeWaveform.Length; j++)
                    {
                        timeWaveform[j] = startF + deltaF * j;
                    }

                    return MergerWaveformPoints(waveform, timeWaveform);
                }
                else throw new STFException("Invalid number of waveform");
            }
            finally
            {
                if (r != null) r.Close();
                if (fs != null) fs.Close();
            }
        }

        /// <summary>
        /// This static function can be used to load *.ddw file to waveform values.
        /// It can load a file saved with multiple waveform. (You need to know the number of waveform in this file before).
        /// The number of waveform in the file can be checked by calling GetNoOfWaveforms.
        /// </summary>
        /// <param name="path">File path and name</param>
        /// <returns>
        /// Waveform array list.
        /// Ex:
        /// List double[] -> wfm1 => [val,t,val,t,val,t],  wfm2 = > [val,t,val,t,val,t]
        /// </returns>
        public static List<double[]> LoadWaveforms(string path)
        {
            FileStream fs = null;
            double[] waveform = null;
            byte[] buffer = null;
            List<double[]> waveformList = new List<double[]>();
            BinaryReader r = null;
            try
            {
                // Open the file
                fs = new FileStream(path, FileMode.Open, FileAccess.Read);
                r = new BinaryReader(fs);

                // ignore file type
                buffer = r.ReadBytes(8);
                // read nPoints or sizePoints
                int numSizePoints = r.ReadInt32();

                // Each waveform is read as its own header block followed by its samples, repeated
                // numSizePoints times.
                while (waveformList.Count < numSizePoints)
                {
                    buffer = r.ReadBytes(12); //reserved
                    waveform = new double[r.ReadInt32()]; //num of points numPoints
                    //skip over reserved header block
                    buffer = r.ReadBytes(16);
                    // read frequency related waveform information
                    double deltaF = r.ReadDouble();
                    double startF = r.ReadDouble();
                    // skip reserved fields
                    buffer = r.ReadBytes(104);
                    // read data points
                    buffer = r.ReadBytes(waveform.Length * 4);

                    int offset = 0;
                    while (offset < buffer.Length)
                    {
                        waveform[offset / 4] = BitConverter.ToSingle(buffer, offset);
                        offset += 4;
                    }

                    // configure the frequency samples (complex waveform)
                    double[] timeWaveform = new double[waveform.Length];
                    for (int j = 0; j < timeWaveform.Length; j++)
                    {
                        timeWaveform[j] = startF + deltaF * j;
                    }

                    waveformList.Add(MergerWaveformPoints(waveform, timeWaveform));
                }
            }
            finally
            {
                if (r != null) r.Close();
                if (fs != null) fs.Close();
            }

            return waveformList;
        }
        #endregion

        #region Esoteric(深奥的) File Operation Functions

        /// <summary>
        /// This static function is used to test if there have multiple waveform in this file.
        /// </summary>
        /// <param name="path">File path and name</param>
        /// <returns>Number of waveform in the file. (If it only have one waveform in the file, the return value is 1)</returns>
        public static int GetNoOfWaveforms(string path)
        {
            // Reads only the count at byte offset 8; it is not checked against the rest of the
            // file.
            FileStream fs = null;
            byte[] buffer = null;
            BinaryReader r = null;
            try
            {
                // Open the file
                fs = new FileStream(path, FileMode.Open, FileAccess.Read);
                r = new BinaryReader(fs);

                // ignore file type
                buffer = r.ReadBytes(8);
                // read nPoints or sizePoints
                return r.ReadInt32();
            }
            finally
            {
                if (r != null) r.Close();
                if (fs != null) fs.Close();
            }
        }
        #endregion

        #region Save as *.CSV File

        /// <summary>
        /// This static function can save two waveform array to CSV format file.
        /// </summary>
        /// <param name="path">File path and name</param>
        /// <param name="append">Flag to indicate if the result will be append to the file or overwrite the file.</param>
        /// <param name="firstTitle">First column title, this indicate the value array.
        /// Ex: abc,...</param>
        /// <param name="secondTitle">Second column title, this indicate the time array.
        /// Ex: firstTitle,secondTitle
        ///     abc,...
        /// </param>
        /// <param name="firstColumnPoints">Array for point of first column.</param>
        /// <param name="secondColumnPoints">Array for point of second column.</param>
        /// <returns>Boolean value to indicate if it success.</returns>
        public static bool SaveWaveformCSV(string path, bool append, string firstTitle, string secondTitle, double[] firstColumnPoints, double[] secondColumnPoints)
        {
            StreamWriter sw = null;
            bool returnValue = false;
            int numberOfPoints = 0;
            bool isOverWrite = false;

            try
            {
                // A newline separates the new block only when appending to a file that already
                // exists.
                isOverWrite = File.Exists(path) ? append : false;
                sw = new StreamWriter(path, append);
                if (isOverWrite)
                {
                    sw.Write(sw.NewLine);
                }
                //Write first line.
                sw.WriteLine(firstTitle + "," + secondTitle);

                //checking ill value.
                if (firstColumnPoints.Length <= secondColumnPoints.Length)
                {
                    numberOfPoints = firstColumnPoints.Length;
                }
                else
                    numberOfPoints = secondColumnPoints.Length;

                //Start write the value:
                for (int i = 0; i < numberOfPoints; i++)
                {
                    // Numbers are written with a dot decimal point whatever the culture, so a comma
                    // only separates the columns.
                    sw.WriteLine(firstColumnPoints[i].ToString(CultureInfo.InvariantCulture) + "," + secondColumnPoints[i].ToString(CultureInfo.InvariantCulture));
                }

                returnValue = true;
            }
            finally
            {
                if (sw != null) sw.Close();
            }

            return returnValue;
        }
        #endregion

        #region Misc Supported Functions
       
        /// <summary>
        /// This static function is used to split waveformPoints to value points array and time points array.
        /// </summary>
        /// <param name="waveformPoints"></param>
        /// <param name="valuePoints"></param>
        /// <param name="timePoints"></param>
        public static void SplitWaveformPoints(double[] waveformPoints, ref double[] valuePoints, ref double[] timePoints)
        {
            // Expects an even length: with an odd length the last loop step reads past the end of
            // the array and throws.
            valuePoints = new double[waveformPoints.Length / 2];
            timePoints = new double[waveformPoints.Length / 2];
            for (int i = 0; i < waveformPoints.Length; i += 2)
            {
                valuePoints[i / 2] = waveformPoints[i];
                timePoints[i / 2] = waveformPoints[i + 1];
            }

        }

        /// <summary>
        /// Use this static function to merge value points array and time points array to waveform points array.
        /// </summary>
        /// <param name="valuePoints"></param>
        /// <param name="timePoints"></param>
        /// <returns></returns>
        public static double[] MergerWaveformPoints(double[] valuePoints, double[] timePoints)
        {
            // Both arrays must be the same length, or indexing throws.
            double[] waveformPoints = new double[valuePoints.Length + timePoints.Length];
            for (int i = 0; i < waveformPoints.Length; i += 2)
            {
                waveformPoints[i] = valuePoints[i / 2];
                waveformPoints[i + 1] = timePoints[i / 2];
            }
            return waveformPoints;
        }
        #endregion
    }
}
