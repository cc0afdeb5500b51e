/*
 * Checks recorded voltage and current waveforms against a safe-operating-area mask in ten
 * consecutive slices. The mask file named by the SOAMask variable is loaded and split into voltage
 * and current limit arrays. Each slice of the shared Waveform arrays is copied into reused buffers
 * and passed with the limits to PowerMeas.SOA. For each slice the step reports a violation count
 * and an I-V mask plot, choosing the plot overload by the first status value, then pauses three
 * seconds.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Threading;

using Keysight.STF.Type;
using Keysight.STF.Utilities;
using MathWorks.MATLAB.NET.Arrays;
using Keysight.PowerMeas;


namespace CustomSteps
{
  public class SOAReplay : Step
  {
    //Input parameters
    public string Scale = "";

    /// <summary>
    /// One PowerMeas instance per step object, reused for all ten SOA calls.
    /// </summary>
    Keysight.PowerMeas.PowerMeas pm = new Keysight.PowerMeas.PowerMeas();

    public override bool PerformStep()
    {
      //Arguments to the SOA function
      string mask = DataAPI.GetVar("SOAMask", typeof(string)).ToString();
      PointF[] points = null;

      //Read the SOA mask
      MaskFile.LoadMask(mask, ref points);

      //To get metric scale
      string metric = DataAPI.SubsituteExpression(Scale);

      // Mask points are split by coordinate: X goes into vlimit and Y into ilimit at the same
      // index.
      double[] vlimit = new double[points.Length];
      double[] ilimit = new double[points.Length];

      PointF maskPoint;
      for (int i = 0; i < points.Length; i++)
      {
        maskPoint = (PointF)points.GetValue(i);
        vlimit.SetValue(maskPoint.X, i);
        ilimit.SetValue(maskPoint.Y, i);
      }

      try
      {
        /* Initialize the variables */
        int total = Waveform.m_arCurrWaveform.Length;
        // Integer division sets the slice size, so any remainder is never checked: 1005 samples
        // give ten slices of 100 and the last 5 are skipped. The voltage and time arrays are read
        // at the same indices, so they must be at least as long.
        int count = total / 10;
        int startIndex = 0;
        int endIndex = count;

        // Buffers are reused across slices; each slice fills all count entries, so nothing from
        // the previous slice remains.
        double[] tmpI = new double[count];
        double[] tmpV = new double[count];
        double[] tmpTime = new double[count];

        /* Slice by slice checking */
        for (int iLoop = 0; iLoop < 10; iLoop++)
        {
          /* copy subdata */
          int x = 0;
          for (int i = startIndex; i < endIndex; i++, x++)
          {
            tmpV.SetValue(Waveform.m_arVoltWaveform[i], x);
            tmpI.SetValue(Waveform.m_arCurrWaveform[i], x);
            tmpTime.SetValue(Waveform.m_arWaveformTime[i], x);

          }
          startIndex = endIndex;
          endIndex += count;

          //Run the SOA function

          MWArray[] soaResult = pm.SOA(10, (MWNumericArray)tmpV, (MWNumericArray)tmpI, (MWNumericArray)tmpTime, (MWNumericArray)vlimit, (MWNumericArray)ilimit);
          /* Pull out the results: [4], [5] are the mask's rows, [6]-[9] its extremes */

          double maskMaxX = (soaResult[6] as MWNumericArray).ToScalarDouble();
          double maskMinX = (soaResult[7] as MWNumericArray).ToScalarDouble();
          double maskMaxY = (soaResult[8] as MWNumericArray).ToScalarDouble();
          double maskMinY = (soaResult[9] as MWNumericArray).ToScalarDouble();
          double r_violations = (soaResult[0] as MWNumericArray).ToScalarDouble();
          // One Total violations result is added per slice, so a full run adds ten.
          ReportAPI.AddAttributeResult("Total violations",AttributeResult.AttributeResultTable.Primary
    , r_violations, "Points");

          Array r_status = (soaResult[3] as MWNumericArray).ToArray(MWArrayComponent.Real);

          // Interleaves samples as V0, I0, V1, I1 and so on, so dLi is twice the slice length;
          // dLimit below pairs the mask points the same way.
          double[] dLi = new double[tmpTime.Length * 2];

          for (int j = 0; j < dLi.Length; j += 2)
          {
            dLi.SetValue(tmpV.GetValue(j / 2), j);
            dLi.SetValue(tmpI.GetValue(j / 2), j + 1);
          }

          /* Extract pass and fail flag from the result */

          double[] dViolatePoints = new double[r_status.Length];

          for (int i = 0; i < r_status.Length; i++)
          {
            // Only column 0 of the status matrix becomes the per-point flag array.
            dViolatePoints.SetValue(r_status.GetValue(i, 0), i);
          }



          double[] dLimit = new double[vlimit.Length * 2];

          for (int k = 0; k < dLimit.Length; k += 2)
          {
            dLimit.SetValue(vlimit.GetValue(k / 2), k);
            dLimit.SetValue(ilimit.GetValue(k / 2), k + 1);
          }

          /* Check if there's any fail */

          if (System.Convert.ToDouble(r_status.GetValue(0, 0)) != 0)
          {
            /* Plot the graph with the pass/fail flags */
            ReportAPI.AddMaskResult("I-V", dLi, dViolatePoints, dLimit, maskMinX, maskMaxX, maskMinY, maskMaxY, "V", "A", metric);

          }
          else
          {
            /* All pass, plot the graph */
            ReportAPI.AddMaskResult("I-V", dLi, dLimit, maskMinX, maskMaxX, maskMinY, maskMaxY, "V", "A", metric);


          }
          System.Threading.Thread.Sleep(3000);

        }
        
        return true;


      }
      catch (STFException exp)
      {
        UserMsg.Tell("Error performing SOA.cs", UserMsg.EMsgType.Error);
        throw new STFException("Error performing SOA customstep", exp);
      }
    }


  }
}
