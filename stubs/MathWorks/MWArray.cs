// Stand-in for the MATLAB runtime's .NET array types (MathWorks.MATLAB.NET.Arrays), which
// cannot be had here. It holds only the members the application calls: MWArray with its
// conversions from double, int, string, double[] and System.Array, MWNumericArray (a real double
// matrix kept in column-major order, read back with ToScalarDouble and ToArray) and MWCharArray
// (a 1-by-N character row).
using System;

namespace MathWorks.MATLAB.NET.Arrays
{
    /// <summary>
    /// Selects the part of a numeric array that ToArray returns; only real data is held here.
    /// </summary>
    public enum MWArrayComponent
    {
        Real
    }

    /// <summary>
    /// Base of every array passed to and returned from the runtime. A C# double[] becomes a 1-by-N
    /// row, as it does with the runtime; a rank-2 System.Array keeps its rows and columns.
    /// </summary>
    public abstract class MWArray
    {
        public static implicit operator MWArray(double value)
        {
            return new MWNumericArray(new double[] { value }, 1, 1);
        }

        public static implicit operator MWArray(int value)
        {
            return new MWNumericArray(new double[] { value }, 1, 1);
        }

        public static implicit operator MWArray(string value)
        {
            return value == null ? null : new MWCharArray(value);
        }

        public static implicit operator MWArray(double[] values)
        {
            return MWNumericArray.FromArray(values);
        }

        public static implicit operator MWArray(Array values)
        {
            return MWNumericArray.FromArray(values);
        }
    }

    /// <summary>
    /// A real double matrix of m_nRows by m_nCols, stored column by column.
    /// </summary>
    public class MWNumericArray : MWArray
    {
        private readonly double[] m_arData;
        private readonly int m_nRows;
        private readonly int m_nCols;

        internal MWNumericArray(double[] data, int rows, int cols)
        {
            m_arData = data;
            m_nRows = rows;
            m_nCols = cols;
        }

        public static explicit operator MWNumericArray(double[] values)
        {
            return FromArray(values);
        }

        public static explicit operator MWNumericArray(Array values)
        {
            return FromArray(values);
        }

        /// <summary>
        /// Copies a rank-1 array as a 1-by-N row and a rank-2 array as it stands; a null array
        /// gives null, as it does for any other reference conversion.
        /// </summary>
        internal static MWNumericArray FromArray(Array values)
        {
            if (values == null)
                return null;
            if (values.Rank == 1)
            {
                double[] data = new double[values.Length];
                if (values is double[] doubles)
                    Array.Copy(doubles, data, data.Length);
                else
                    for (int i = 0; i < data.Length; i++)
                        data[i] = Convert.ToDouble(values.GetValue(i));
                return new MWNumericArray(data, data.Length == 0 ? 0 : 1, data.Length);
            }
            if (values.Rank == 2)
            {
                int rows = values.GetLength(0);
                int cols = values.GetLength(1);
                double[] data = new double[rows * cols];
                double[,] matrix = values as double[,];
                for (int c = 0; c < cols; c++)
                    for (int r = 0; r < rows; r++)
                        data[c * rows + r] = matrix != null ? matrix[r, c] : Convert.ToDouble(values.GetValue(r, c));
                return new MWNumericArray(data, rows, cols);
            }
            throw new ArgumentException("Only vectors and matrices can be converted to MWNumericArray.");
        }

        /// <summary>
        /// The value of a 1-by-1 array; any other size is refused, as the runtime refuses it.
        /// </summary>
        public double ToScalarDouble()
        {
            if (m_arData.Length != 1)
                throw new InvalidCastException("The array is " + m_nRows + "x" + m_nCols + ", not a scalar.");
            return m_arData[0];
        }

        /// <summary>
        /// The values as a rank-2 double array of the same rows and columns.
        /// </summary>
        public Array ToArray(MWArrayComponent component)
        {
            double[,] result = new double[m_nRows, m_nCols];
            for (int c = 0; c < m_nCols; c++)
                for (int r = 0; r < m_nRows; r++)
                    result[r, c] = m_arData[c * m_nRows + r];
            return result;
        }
    }

    /// <summary>
    /// A 1-by-N row of characters.
    /// </summary>
    public class MWCharArray : MWArray
    {
        private readonly string m_strValue;

        internal MWCharArray(string value)
        {
            m_strValue = value;
        }

        public static explicit operator MWCharArray(string value)
        {
            return value == null ? null : new MWCharArray(value);
        }

        public override string ToString()
        {
            return m_strValue;
        }

        /// <summary>
        /// The characters as a rank-2 1-by-N char array (0-by-0 when empty).
        /// </summary>
        public Array ToArray()
        {
            int n = m_strValue.Length;
            char[,] result = new char[n == 0 ? 0 : 1, n];
            for (int i = 0; i < n; i++)
                result[0, i] = m_strValue[i];
            return result;
        }
    }
}
