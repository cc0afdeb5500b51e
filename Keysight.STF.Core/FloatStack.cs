/*
 * Holds doubles in a fixed-size array, where top counts the stored values and is also the next
 * free slot, so Push writes then increments and Pop decrements then reads.
 */
namespace Keysight.STF.Core
{
    public class FloatStack
    {
        double[] data; 
        int top; 
        
        public FloatStack(int size)
        {
            data = new double[size];
            top = 0;
        }
 
        public void Push(double f)
        {
            data[top++] = f;
        }
        public double Pop()
        {
            return data[--top];
        }
 
        public double Top
        {
            get
            {
                return data[top - 1];
            }
            set
            {
                data[top - 1] = value;
            }
        }

        public void Clear()
        {
            // Resets only the count, and later pushes overwrite the old values.
            top = 0;
        }
    }//end of class
    

}
