namespace Keysight.PowerMeas {
  using System;
  using System.Reflection;
  using System.IO;
  using MathWorks.MATLAB.NET.Arrays;
  using MathWorks.MATLAB.NET.Utility;
  
  /// <summary>
  /// The PowerMeas class provides a CLS compliant Interface to the MATLAB functions
  /// of the PowerMeas component.
  /// </summary>
  public class PowerMeas : IDisposable
  {
    #region Fields

    /// <summary>
    /// One runtime instance is shared by every PowerMeas object, because the field is static. It is
    /// set only by the static constructor and is never reset or released here. Disposing one
    /// instance therefore leaves it in place for all the others.
    /// </summary>
    private static MWMCR mcr;

    /// <summary>
    /// This flag belongs to each instance and is set only by Dispose(bool). Once true it never goes
    /// back to false.
    /// </summary>
    private bool disposed;
    #endregion Fields

    #region Constructors

    /// <summary internal= "true">
    /// The static constructor instantiates and initializes the MATLAB Common Runtime
    /// instance.
    /// </summary>
    static PowerMeas()
    {
      // This block runs once per application domain, the first time the type is touched, before
      // any constructor or method of this class. Every instance and every wrapper below depends on
      // mcr being assigned here. The MWArray side must already report itself initialized, because
      // that flag is checked before any path or resource work is done.
      if (MWMCR.MCRAppInitialized)
      {
        // GetExecutingAssembly returns the assembly that holds this class, not the caller's. The
        // folder path and the embedded resource therefore both come from this library's own file.
        Assembly assembly= Assembly.GetExecutingAssembly();
      
        // Location is the full path of the loaded file, file name included. The next step
        // reduces it to its folder.
        string ctfFilePath= assembly.Location;
      
        ctfFilePath= Path.GetDirectoryName(ctfFilePath);
      
        // This name is matched with Contains rather than equality, so a manifest name that carries
        // any prefix in front of it still matches.
        string ctfFileName = "PowerMeas.ctf";
        
        // This stays null when no manifest resource name contains the file name. In that case it
        // reaches MWMCR as null.
        Stream embeddedCtfStream = null;
      
        String[] resourceStrings = assembly.GetManifestResourceNames();
      
        // Only the first name that contains the file name is used. The break below stops the scan,
        // so at most one resource stream is opened.
        foreach (String name in resourceStrings)
        {
          if (name.Contains(ctfFileName))
          {
            // The stream is not closed here. It is handed to MWMCR below, and this class keeps no
            // other reference to it.
            embeddedCtfStream = assembly.GetManifestResourceStream(name);
          
            // Leaving the loop right away keeps a later name that also contains the file name from
            // replacing the first match.
            break;
          }
        }
        // The runtime is built from the folder computed above and the embedded stream found by the
        // loop. Because the result goes into the static field, creating more PowerMeas instances
        // never creates more runtimes. All calls from all instances go through this one object.
        mcr= new MWMCR("",
                       ctfFilePath, embeddedCtfStream, true);
      }
      else
      {
        // An exception thrown from a static constructor reaches callers as a
        // TypeInitializationException. The type then stays unusable for the rest of the
        // application domain, and later uses of the class rethrow without running this block
        // again.
        throw new ApplicationException("MWArray assembly could not be initialized");
      }
    }
    
    
    /// <summary>
    /// Constructs a new instance of the PowerMeas class.
    /// </summary>
    public PowerMeas()
    {
    }
    #endregion Constructors
    
    #region Finalize

    /// <summary internal= "true">
    /// Class destructor called by the CLR garbage collector.
    /// </summary>
    ~PowerMeas()
    {
      // Passing false marks the finalizer path. In the dispose pattern, other managed objects may
      // already have been finalized by then and must not be touched on this path.
      Dispose(false);
    }
    #endregion Finalize

    #region Dispose

    /// <summary>
    /// Frees the native resources associated with this object
    /// </summary>
    public void Dispose()
    {
      // Passing true marks an explicit call, where managed members are still alive and may be
      // released by an override.
      Dispose(true);
      
      // The finalizer is suppressed only after Dispose(true) returns. If the cleanup throws, the
      // object is still finalized later.
      GC.SuppressFinalize(this);
    }
    
    /// <summary internal= "true">
    /// Internal dispose function
    /// </summary>
    protected virtual void Dispose(bool disposing)
    {
      // Only the first Dispose call changes state, so repeated calls, or a finalizer run after an
      // explicit Dispose, do nothing further. An override should call this base method so the flag
      // stays in step.
      if (! disposed)
      {
        // Nothing else is released here; the shared runtime in mcr is left for the other
        // instances.
        disposed= true;  
      }
    }
    #endregion Dispose
    
    #region Methods
    
    /// <summary>
    /// Provides a single output, 0-argument interface to the Deskew MATLAB function.
    /// </summary>
    public void Deskew()
    {
      // Zero outputs are requested and the returned array is dropped, so the void Deskew overloads
      // run the function only for its effects. To get values back, use a Deskew overload that
      // takes numArgsOut. The explicit empty array calls Deskew with nargin equal to 0.
      mcr.EvaluateFunction(0, "Deskew", new MWArray[]{});
    }
    
    
    /// <summary>
    /// Provides a single output, single-argument interface to the Deskew MATLAB function.
    /// </summary>
    /// <param name = "Voltage">M-by-N input MWArray.</param>
    public void Deskew(MWArray Voltage)
    {
      // Like the other void overloads, this discards anything Deskew returns. Voltage fills the
      // first input position.
      mcr.EvaluateFunction(0, "Deskew", Voltage);
    }
    
    
    /// <summary>
    /// Provides a single output, 2-argument interface to the Deskew MATLAB function.
    /// </summary>
    /// <param name = "Voltage">M-by-N input MWArray.</param>
    /// <param name = "Current">M-by-N input MWArray.</param>
    public void Deskew(MWArray Voltage, MWArray Current)
    {
      // Voltage and Current go in this order. Swapping the C# arguments swaps what the function
      // treats as voltage and current, and nothing here checks which is which.
      mcr.EvaluateFunction(0, "Deskew", Voltage, Current);
    }
    
    
    /// <summary>
    /// Provides a single output, 3-argument interface to the Deskew MATLAB function.
    /// </summary>
    /// <param name = "Voltage">M-by-N input MWArray.</param>
    /// <param name = "Current">M-by-N input MWArray.</param>
    /// <param name = "Time">M-by-N input MWArray.</param>
    public void Deskew(MWArray Voltage, MWArray Current, MWArray Time)
    {
      // Time is the third input. The function only sees it when Voltage and Current are passed
      // ahead of it.
      mcr.EvaluateFunction(0, "Deskew", Voltage, Current, Time);
    }
    
    
    /// <summary>
    /// Provides a single output, 4-argument interface to the Deskew MATLAB function.
    /// </summary>
    /// <param name = "Voltage">N-by-1 input MWArray.</param>
    /// <param name = "Current">N-by-1 input MWArray.</param>
    /// <param name = "Time">N-by-1 input MWArray.</param>
    /// <param name = "Vmean">M-by-N input MWArray.</param>
    public void Deskew(MWArray Voltage, MWArray Current, MWArray Time, MWArray Vmean)
    {
      // Inputs are matched by position alone. Vmean reaches the fourth slot only because Voltage,
      // Current and Time fill the first three.
      mcr.EvaluateFunction(0, "Deskew", Voltage, Current, Time, Vmean);
    }
    
    
    /// <summary>
    /// Provides a single output, 5-argument interface to the Deskew MATLAB function.
    /// </summary>
    /// <param name = "Voltage">N-by-1 input MWArray.</param>
    /// <param name = "Current">N-by-1 input MWArray.</param>
    /// <param name = "Time">N-by-1 input MWArray.</param>
    /// <param name = "Vmean">N-by-1 input MWArray.</param>
    /// <param name = "Imean">M-by-N input MWArray.</param>
    public void Deskew(MWArray Voltage, MWArray Current, MWArray Time, MWArray Vmean, 
                       MWArray Imean)
    {
      // Imean is the fifth input. Supplying it requires all four inputs before it, even if their
      // values would otherwise be left to the function.
      mcr.EvaluateFunction(0, "Deskew", Voltage, Current, Time, Vmean, 
                           Imean);
    }
    
    
    /// <summary>
    /// Provides a single output, 6-argument interface to the Deskew MATLAB function.
    /// </summary>
    /// <param name = "Voltage">N-by-1 input MWArray.</param>
    /// <param name = "Current">N-by-1 input MWArray.</param>
    /// <param name = "Time">N-by-1 input MWArray.</param>
    /// <param name = "Vmean">N-by-1 input MWArray.</param>
    /// <param name = "Imean">N-by-1 input MWArray.</param>
    /// <param name = "FilePath">Character array input.</param>
    public void Deskew(MWArray Voltage, MWArray Current, MWArray Time, MWArray Vmean, 
                       MWArray Imean, MWArray FilePath)
    {
      // FilePath travels as an MWArray like the other inputs. Its text must already be in a
      // character array, and no string conversion happens here.
      mcr.EvaluateFunction(0, "Deskew", Voltage, Current, Time, Vmean, 
                           Imean, FilePath);
    }
    
    
    /// <summary>
    /// Provides the standard 0-input interface to the Deskew MATLAB function.
    /// </summary>
    /// <param name = "numArgsOut">The desired number of function outputs.</param>
    /// <returns>An array of length "numArgsOut" containing the function outputs</returns>
    public MWArray[] Deskew(int numArgsOut)
    {
      // An int in first position selects this overload, so numArgsOut is never sent to MATLAB as
      // an input. To pass a number as the first MATLAB input, wrap it in an MWArray. Asking for
      // more outputs than Deskew defines fails in MATLAB.
      return mcr.EvaluateFunction(numArgsOut, "Deskew", new MWArray[]{});
    }
    
    
    /// <summary>
    /// Provides the standard 1-input interface to the Deskew MATLAB function.
    /// </summary>
    /// <param name = "numArgsOut">The desired number of function outputs.</param>
    /// <param name = "Voltage">M-by-N input MWArray</param>
    /// <returns>An array of length "numArgsOut" containing the function outputs</returns>
    public MWArray[] Deskew(int numArgsOut, MWArray Voltage)
    {
      // The returned array has numArgsOut entries, in the order the MATLAB function lists its
      // outputs. This class keeps no reference to them.
      return mcr.EvaluateFunction(numArgsOut, "Deskew", Voltage);
    }
    
    
    /// <summary>
    /// Provides the standard 2-input interface to the Deskew MATLAB function.
    /// </summary>
    /// <param name = "numArgsOut">The desired number of function outputs.</param>
    /// <param name = "Voltage">M-by-N input MWArray</param>
    /// <param name = "Current">M-by-N input MWArray</param>
    /// <returns>An array of length "numArgsOut" containing the function outputs</returns>
    public MWArray[] Deskew(int numArgsOut, MWArray Voltage, MWArray Current)
    {
      // Same output handling as the one-input form. Current goes to the second input position.
      return mcr.EvaluateFunction(numArgsOut, "Deskew", Voltage, Current);
    }
    
    
    /// <summary>
    /// Provides the standard 3-input interface to the Deskew MATLAB function.
    /// </summary>
    /// <param name = "numArgsOut">The desired number of function outputs.</param>
    /// <param name = "Voltage">M-by-N input MWArray</param>
    /// <param name = "Current">M-by-N input MWArray</param>
    /// <param name = "Time">M-by-N input MWArray</param>
    /// <returns>An array of length "numArgsOut" containing the function outputs</returns>
    public MWArray[] Deskew(int numArgsOut, MWArray Voltage, MWArray Current, MWArray Time)
    {
      // Voltage, Current and Time must be given in this order. The function receives exactly three
      // inputs.
      return mcr.EvaluateFunction(numArgsOut, "Deskew", Voltage, Current, Time);
    }
    
    
    /// <summary>
    /// Provides the standard 4-input interface to the Deskew MATLAB function.
    /// </summary>
    /// <param name = "numArgsOut">The desired number of function outputs.</param>
    /// <param name = "Voltage">N-by-1 input MWArray</param>
    /// <param name = "Current">N-by-1 input MWArray</param>
    /// <param name = "Time">N-by-1 input MWArray</param>
    /// <param name = "Vmean">M-by-N input MWArray</param>
    /// <returns>An array of length "numArgsOut" containing the function outputs</returns>
    public MWArray[] Deskew(int numArgsOut, MWArray Voltage, MWArray Current, MWArray Time, 
                            MWArray Vmean)
    {
      // Vmean is the fourth input. The three inputs before it must be passed even if only Vmean
      // differs from what the function would otherwise use.
      return mcr.EvaluateFunction(numArgsOut, "Deskew", Voltage, Current, Time, 
                           Vmean);
    }
    
    
    /// <summary>
    /// Provides the standard 5-input interface to the Deskew MATLAB function.
    /// </summary>
    /// <param name = "numArgsOut">The desired number of function outputs.</param>
    /// <param name = "Voltage">N-by-1 input MWArray</param>
    /// <param name = "Current">N-by-1 input MWArray</param>
    /// <param name = "Time">N-by-1 input MWArray</param>
    /// <param name = "Vmean">N-by-1 input MWArray</param>
    /// <param name = "Imean">M-by-N input MWArray</param>
    /// <returns>An array of length "numArgsOut" containing the function outputs</returns>
    public MWArray[] Deskew(int numArgsOut, MWArray Voltage, MWArray Current, MWArray Time, 
                            MWArray Vmean, MWArray Imean)
    {
      // With five inputs, Imean sits in the fifth position. The returned array still has exactly
      // numArgsOut entries.
      return mcr.EvaluateFunction(numArgsOut, "Deskew", Voltage, Current, Time, 
                           Vmean, Imean);
    }
    
    
    /// <summary>
    /// Provides the standard 6-input interface to the Deskew MATLAB function.
    /// </summary>
    /// <param name = "numArgsOut">The desired number of function outputs.</param>
    /// <param name = "Voltage">N-by-1 input MWArray</param>
    /// <param name = "Current">N-by-1 input MWArray</param>
    /// <param name = "Time">N-by-1 input MWArray</param>
    /// <param name = "Vmean">N-by-1 input MWArray</param>
    /// <param name = "Imean">N-by-1 input MWArray</param>
    /// <param name = "FilePath">Character array input</param>
    /// <returns>An array of length "numArgsOut" containing the function outputs</returns>
    public MWArray[] Deskew(int numArgsOut, MWArray Voltage, MWArray Current, MWArray Time, 
                            MWArray Vmean, MWArray Imean, MWArray FilePath)
    {
      // This is the largest Deskew form. All six inputs reach the function in the order written.
      return mcr.EvaluateFunction(numArgsOut, "Deskew", Voltage, Current, Time, 
                           Vmean, Imean, FilePath);
    }
    
    
    /// <summary>
    /// Provides a single output, 0-argument interface to the DutyCycle MATLAB function.
    /// </summary>
    /// <returns>MWArray containing the function output(s)</returns>
    public MWArray DutyCycle()
    {
      // This single-output form returns only the first output of DutyCycle. Any further outputs
      // need an overload that takes numArgsOut. The empty array calls DutyCycle with nargin equal
      // to 0.
      return mcr.EvaluateFunction("DutyCycle", new MWArray[]{});
    }
    
    
    /// <summary>
    /// Provides a single output, single-argument interface to the DutyCycle MATLAB function.
    /// </summary>
    /// <param name = "Voltage">N-by-1 voltage, can be a matrix of N-by-M</param>
    /// <returns>MWArray containing the function output(s)</returns>
    public MWArray DutyCycle(MWArray Voltage)
    {
      // Only the first output comes back. A Voltage with several columns is passed whole, and any
      // per-column work is done inside the function.
      return mcr.EvaluateFunction("DutyCycle", Voltage);
    }
    
    
    /// <summary>
    /// Provides a single output, 2-argument interface to the DutyCycle MATLAB function.
    /// </summary>
    /// <param name = "Voltage">N-by-1 voltage, can be a matrix of N-by-M</param>
    /// <param name = "Time">N-by-1 time</param>
    /// <returns>MWArray containing the function output(s)</returns>
    public MWArray DutyCycle(MWArray Voltage, MWArray Time)
    {
      // Time is the second input. Its row count N is expected to match Voltage's.
      return mcr.EvaluateFunction("DutyCycle", Voltage, Time);
    }
    
    
    /// <summary>
    /// Provides a single output, 3-argument interface to the DutyCycle MATLAB function.
    /// </summary>
    /// <param name = "Voltage">N-by-1 voltage, can be a matrix of N-by-M</param>
    /// <param name = "Time">N-by-1 time</param>
    /// <param name = "Reference">scalar value as voltage reference</param>
    /// <returns>MWArray containing the function output(s)</returns>
    public MWArray DutyCycle(MWArray Voltage, MWArray Time, MWArray Reference)
    {
      // Reference is the third input. Time must be supplied to reach it, even if the default time
      // base would do.
      return mcr.EvaluateFunction("DutyCycle", Voltage, Time, Reference);
    }
    
    
    /// <summary>
    /// Provides a single output, 4-argument interface to the DutyCycle MATLAB function.
    /// </summary>
    /// <param name = "Voltage">N-by-1 voltage, can be a matrix of N-by-M</param>
    /// <param name = "Time">N-by-1 time</param>
    /// <param name = "Reference">scalar value as voltage reference</param>
    /// <param name = "Edge">scalar value as voltage edge position (% of 1 period)</param>
    /// <returns>MWArray containing the function output(s)</returns>
    public MWArray DutyCycle(MWArray Voltage, MWArray Time, MWArray Reference, MWArray Edge)
    {
      // Edge can only be given with Reference, Time and Voltage in front of it, because inputs are
      // positional.
      return mcr.EvaluateFunction("DutyCycle", Voltage, Time, Reference, Edge);
    }
    
    
    /// <summary>
    /// Provides the standard 0-input interface to the DutyCycle MATLAB function.
    /// </summary>
    /// <param name = "numArgsOut">The desired number of function outputs.</param>
    /// <returns>An array of length "numArgsOut" containing the function outputs</returns>
    public MWArray[] DutyCycle(int numArgsOut)
    {
      // An int in first position binds to numArgsOut, not to Voltage. Asking for more outputs than
      // DutyCycle defines fails in MATLAB.
      return mcr.EvaluateFunction(numArgsOut, "DutyCycle", new MWArray[]{});
    }
    
    
    /// <summary>
    /// Provides the standard 1-input interface to the DutyCycle MATLAB function.
    /// </summary>
    /// <param name = "numArgsOut">The desired number of function outputs.</param>
    /// <param name = "Voltage">N-by-1 voltage, can be a matrix of N-by-M</param>
    /// <returns>An array of length "numArgsOut" containing the function outputs</returns>
    public MWArray[] DutyCycle(int numArgsOut, MWArray Voltage)
    {
      // The returned array holds numArgsOut entries in output order. Voltage is the only input
      // sent.
      return mcr.EvaluateFunction(numArgsOut, "DutyCycle", Voltage);
    }
    
    
    /// <summary>
    /// Provides the standard 2-input interface to the DutyCycle MATLAB function.
    /// </summary>
    /// <param name = "numArgsOut">The desired number of function outputs.</param>
    /// <param name = "Voltage">N-by-1 voltage, can be a matrix of N-by-M</param>
    /// <param name = "Time">N-by-1 time</param>
    /// <returns>An array of length "numArgsOut" containing the function outputs</returns>
    public MWArray[] DutyCycle(int numArgsOut, MWArray Voltage, MWArray Time)
    {
      // Two inputs are sent, Voltage then Time, and numArgsOut outputs are requested.
      return mcr.EvaluateFunction(numArgsOut, "DutyCycle", Voltage, Time);
    }
    
    
    /// <summary>
    /// Provides the standard 3-input interface to the DutyCycle MATLAB function.
    /// </summary>
    /// <param name = "numArgsOut">The desired number of function outputs.</param>
    /// <param name = "Voltage">N-by-1 voltage, can be a matrix of N-by-M</param>
    /// <param name = "Time">N-by-1 time</param>
    /// <param name = "Reference">scalar value as voltage reference</param>
    /// <returns>An array of length "numArgsOut" containing the function outputs</returns>
    public MWArray[] DutyCycle(int numArgsOut, MWArray Voltage, MWArray Time, MWArray Reference)
    {
      // Three inputs are sent in order. Reference is third and cannot be given without Time.
      return mcr.EvaluateFunction(numArgsOut, "DutyCycle", Voltage, Time, Reference);
    }
    
    
    /// <summary>
    /// Provides the standard 4-input interface to the DutyCycle MATLAB function.
    /// </summary>
    /// <param name = "numArgsOut">The desired number of function outputs.</param>
    /// <param name = "Voltage">N-by-1 voltage, can be a matrix of N-by-M</param>
    /// <param name = "Time">N-by-1 time</param>
    /// <param name = "Reference">scalar value as voltage reference</param>
    /// <param name = "Edge">scalar value as voltage edge position (% of 1 period)</param>
    /// <returns>An array of length "numArgsOut" containing the function outputs</returns>
    public MWArray[] DutyCycle(int numArgsOut, MWArray Voltage, MWArray Time, MWArray Reference, 
                               MWArray Edge)
    {
      // All four inputs are sent. Edge is last, so it can never be passed alone.
      return mcr.EvaluateFunction(numArgsOut, "DutyCycle", Voltage, Time, Reference, 
                           Edge);
    }
    
    
    /// <summary>
    /// Provides an interface for the DutyCycle function in which the input and output
    /// arguments are specified as an array of MWArrays.
    /// </summary>
    /// <param name = "numArgsOut">Number of output arguments</param>
    /// <param name = "argsOut">Array of MWArray output arguments</param>
    /// <param name = "argsIn">Array of MWArray input arguments</param>
    public void DutyCycle(int numArgsOut, ref MWArray[] argsOut, MWArray[] argsIn)
    {
      // argsOut is passed by ref, so the callee may replace the array. Read results from argsOut
      // after the call, not from a copy held before it. numArgsOut sets how many outputs are
      // requested, independently of the length of argsIn.
      mcr.EvaluateFunction("DutyCycle", numArgsOut, ref argsOut, argsIn);
    }
    
    
    /// <summary>
    /// Provides a single output, 0-argument interface to the FindFundamental MATLAB
    /// function.
    /// </summary>
    /// <returns>MWArray containing the function output(s)</returns>
    public MWArray FindFundamental()
    {
      // Only the first output of FindFundamental is returned. The function is called with no
      // inputs.
      return mcr.EvaluateFunction("FindFundamental", new MWArray[]{});
    }
    
    
    /// <summary>
    /// Provides a single output, single-argument interface to the FindFundamental MATLAB
    /// function.
    /// </summary>
    /// <param name = "y1">(String) 'PosEdge' or 'NegEdge' or (number) of Vgs threshold.</param>
    /// <returns>MWArray containing the function output(s)</returns>
    public MWArray FindFundamental(MWArray y1)
    {
      // y1 may hold either text or a number, and both travel as one MWArray. Nothing on this side
      // checks which kind was given.
      return mcr.EvaluateFunction("FindFundamental", y1);
    }
    
    
    /// <summary>
    /// Provides a single output, 2-argument interface to the FindFundamental MATLAB
    /// function.
    /// </summary>
    /// <param name = "y1">(String) 'PosEdge' or 'NegEdge' or (number) of Vgs threshold.</param>
    /// <param name = "x1">1-by-N Time vector of voltage.</param>
    /// <returns>MWArray containing the function output(s)</returns>
    public MWArray FindFundamental(MWArray y1, MWArray x1)
    {
      // x1 is the second input, after y1. Its length is expected to match the data it describes.
      return mcr.EvaluateFunction("FindFundamental", y1, x1);
    }
    
    
    /// <summary>
    /// Provides the standard 0-input interface to the FindFundamental MATLAB function.
    /// </summary>
    /// <param name = "numArgsOut">The desired number of function outputs.</param>
    /// <returns>An array of length "numArgsOut" containing the function outputs</returns>
    public MWArray[] FindFundamental(int numArgsOut)
    {
      // An int here binds to numArgsOut. To pass a numeric y1, it must be wrapped in an MWArray so
      // the one-input overload is chosen.
      return mcr.EvaluateFunction(numArgsOut, "FindFundamental", new MWArray[]{});
    }
    
    
    /// <summary>
    /// Provides the standard 1-input interface to the FindFundamental MATLAB function.
    /// </summary>
    /// <param name = "numArgsOut">The desired number of function outputs.</param>
    /// <param name = "y1">(String) 'PosEdge' or 'NegEdge' or (number) of Vgs threshold.</param>
    /// <returns>An array of length "numArgsOut" containing the function outputs</returns>
    public MWArray[] FindFundamental(int numArgsOut, MWArray y1)
    {
      // Returns numArgsOut outputs. y1 is the only input sent.
      return mcr.EvaluateFunction(numArgsOut, "FindFundamental", y1);
    }
    
    
    /// <summary>
    /// Provides the standard 2-input interface to the FindFundamental MATLAB function.
    /// </summary>
    /// <param name = "numArgsOut">The desired number of function outputs.</param>
    /// <param name = "y1">(String) 'PosEdge' or 'NegEdge' or (number) of Vgs threshold.</param>
    /// <param name = "x1">1-by-N Time vector of voltage.</param>
    /// <returns>An array of length "numArgsOut" containing the function outputs</returns>
    public MWArray[] FindFundamental(int numArgsOut, MWArray y1, MWArray x1)
    {
      // Two inputs are sent, y1 then x1.
      return mcr.EvaluateFunction(numArgsOut, "FindFundamental", y1, x1);
    }
    
    
    /// <summary>
    /// Provides an interface for the FindFundamental function in which the input and
    /// output arguments are specified as an array of MWArrays.
    /// </summary>
    /// <param name = "numArgsOut">Number of output arguments</param>
    /// <param name = "argsOut">Array of MWArray output arguments</param>
    /// <param name = "argsIn">Array of MWArray input arguments</param>
    public void FindFundamental(int numArgsOut, ref MWArray[] argsOut, MWArray[] argsIn)
    {
      // The callee may replace argsOut, since it is passed by ref. Read results from argsOut after
      // the call returns.
      mcr.EvaluateFunction("FindFundamental", numArgsOut, ref argsOut, argsIn);
    }
    
    
    /// <summary>
    /// Provides a single output, 0-argument interface to the Frequency MATLAB function.
    /// </summary>
    /// <returns>MWArray containing the function output(s)</returns>
    public MWArray Frequency()
    {
      // Only the first output of Frequency comes back. The function is called with no inputs.
      return mcr.EvaluateFunction("Frequency", new MWArray[]{});
    }
    
    
    /// <summary>
    /// Provides a single output, single-argument interface to the Frequency MATLAB
    /// function.
    /// </summary>
    /// <param name = "Voltage">N-by-1 voltage, can be a matrix of N-by-M</param>
    /// <returns>MWArray containing the function output(s)</returns>
    public MWArray Frequency(MWArray Voltage)
    {
      // Only the first output is returned. Voltage fills the first input position.
      return mcr.EvaluateFunction("Frequency", Voltage);
    }
    
    
    /// <summary>
    /// Provides a single output, 2-argument interface to the Frequency MATLAB function.
    /// </summary>
    /// <param name = "Voltage">N-by-1 voltage, can be a matrix of N-by-M</param>
    /// <param name = "Time">N-by-1 time</param>
    /// <returns>MWArray containing the function output(s)</returns>
    public MWArray Frequency(MWArray Voltage, MWArray Time)
    {
      // Time is the second input. It must be passed to reach any later input.
      return mcr.EvaluateFunction("Frequency", Voltage, Time);
    }
    
    
    /// <summary>
    /// Provides a single output, 3-argument interface to the Frequency MATLAB function.
    /// </summary>
    /// <param name = "Voltage">N-by-1 voltage, can be a matrix of N-by-M</param>
    /// <param name = "Time">N-by-1 time</param>
    /// <param name = "Reference">scalar value as voltage reference</param>
    /// <returns>MWArray containing the function output(s)</returns>
    public MWArray Frequency(MWArray Voltage, MWArray Time, MWArray Reference)
    {
      // Reference is third. Voltage and Time must come before it.
      return mcr.EvaluateFunction("Frequency", Voltage, Time, Reference);
    }
    
    
    /// <summary>
    /// Provides a single output, 4-argument interface to the Frequency MATLAB function.
    /// </summary>
    /// <param name = "Voltage">N-by-1 voltage, can be a matrix of N-by-M</param>
    /// <param name = "Time">N-by-1 time</param>
    /// <param name = "Reference">scalar value as voltage reference</param>
    /// <param name = "Edge">scalar value as voltage edge position (% of 1 period)</param>
    /// <returns>MWArray containing the function output(s)</returns>
    public MWArray Frequency(MWArray Voltage, MWArray Time, MWArray Reference, MWArray Edge)
    {
      // Edge is fourth and requires Voltage, Time and Reference ahead of it.
      return mcr.EvaluateFunction("Frequency", Voltage, Time, Reference, Edge);
    }
    
    
    /// <summary>
    /// Provides a single output, 5-argument interface to the Frequency MATLAB function.
    /// </summary>
    /// <param name = "Voltage">N-by-1 voltage, can be a matrix of N-by-M</param>
    /// <param name = "Time">N-by-1 time</param>
    /// <param name = "Reference">scalar value as voltage reference</param>
    /// <param name = "Edge">scalar value as voltage edge position (% of 1 period)</param>
    /// <param name = "Hysteresis">scalar or 1-by-2 vector for duty cycle measurement</param>
    /// <returns>MWArray containing the function output(s)</returns>
    public MWArray Frequency(MWArray Voltage, MWArray Time, MWArray Reference, MWArray Edge, 
                             MWArray Hysteresis)
    {
      // Hysteresis may be a scalar or a 1-by-2 vector. Either way it travels as a single MWArray
      // in the fifth position.
      return mcr.EvaluateFunction("Frequency", Voltage, Time, Reference, Edge, 
                           Hysteresis);
    }
    
    
    /// <summary>
    /// Provides a single output, 6-argument interface to the Frequency MATLAB function.
    /// </summary>
    /// <param name = "Voltage">N-by-1 voltage, can be a matrix of N-by-M</param>
    /// <param name = "Time">N-by-1 time</param>
    /// <param name = "Reference">scalar value as voltage reference</param>
    /// <param name = "Edge">scalar value as voltage edge position (% of 1 period)</param>
    /// <param name = "Hysteresis">scalar or 1-by-2 vector for duty cycle measurement</param>
    /// <param name = "PerformFFT">enable/disable FFT (default 1)</param>
    /// <returns>MWArray containing the function output(s)</returns>
    public MWArray Frequency(MWArray Voltage, MWArray Time, MWArray Reference, MWArray Edge, 
                             MWArray Hysteresis, MWArray PerformFFT)
    {
      // PerformFFT is the sixth and last input. Changing only that setting still requires passing
      // Reference, Edge and Hysteresis.
      return mcr.EvaluateFunction("Frequency", Voltage, Time, Reference, Edge, 
                           Hysteresis, PerformFFT);
    }
    
    
    /// <summary>
    /// Provides the standard 0-input interface to the Frequency MATLAB function.
    /// </summary>
    /// <param name = "numArgsOut">The desired number of function outputs.</param>
    /// <returns>An array of length "numArgsOut" containing the function outputs</returns>
    public MWArray[] Frequency(int numArgsOut)
    {
      // An int in first position binds to numArgsOut, not to Voltage.
      return mcr.EvaluateFunction(numArgsOut, "Frequency", new MWArray[]{});
    }
    
    
    /// <summary>
    /// Provides the standard 1-input interface to the Frequency MATLAB function.
    /// </summary>
    /// <param name = "numArgsOut">The desired number of function outputs.</param>
    /// <param name = "Voltage">N-by-1 voltage, can be a matrix of N-by-M</param>
    /// <returns>An array of length "numArgsOut" containing the function outputs</returns>
    public MWArray[] Frequency(int numArgsOut, MWArray Voltage)
    {
      // Returns numArgsOut outputs. Voltage is the only input sent.
      return mcr.EvaluateFunction(numArgsOut, "Frequency", Voltage);
    }
    
    
    /// <summary>
    /// Provides the standard 2-input interface to the Frequency MATLAB function.
    /// </summary>
    /// <param name = "numArgsOut">The desired number of function outputs.</param>
    /// <param name = "Voltage">N-by-1 voltage, can be a matrix of N-by-M</param>
    /// <param name = "Time">N-by-1 time</param>
    /// <returns>An array of length "numArgsOut" containing the function outputs</returns>
    public MWArray[] Frequency(int numArgsOut, MWArray Voltage, MWArray Time)
    {
      // Voltage then Time are sent, and numArgsOut outputs are requested.
      return mcr.EvaluateFunction(numArgsOut, "Frequency", Voltage, Time);
    }
    
    
    /// <summary>
    /// Provides the standard 3-input interface to the Frequency MATLAB function.
    /// </summary>
    /// <param name = "numArgsOut">The desired number of function outputs.</param>
    /// <param name = "Voltage">N-by-1 voltage, can be a matrix of N-by-M</param>
    /// <param name = "Time">N-by-1 time</param>
    /// <param name = "Reference">scalar value as voltage reference</param>
    /// <returns>An array of length "numArgsOut" containing the function outputs</returns>
    public MWArray[] Frequency(int numArgsOut, MWArray Voltage, MWArray Time, MWArray Reference)
    {
      // Three inputs are sent. Reference is third.
      return mcr.EvaluateFunction(numArgsOut, "Frequency", Voltage, Time, Reference);
    }
    
    
    /// <summary>
    /// Provides the standard 4-input interface to the Frequency MATLAB function.
    /// </summary>
    /// <param name = "numArgsOut">The desired number of function outputs.</param>
    /// <param name = "Voltage">N-by-1 voltage, can be a matrix of N-by-M</param>
    /// <param name = "Time">N-by-1 time</param>
    /// <param name = "Reference">scalar value as voltage reference</param>
    /// <param name = "Edge">scalar value as voltage edge position (% of 1 period)</param>
    /// <returns>An array of length "numArgsOut" containing the function outputs</returns>
    public MWArray[] Frequency(int numArgsOut, MWArray Voltage, MWArray Time, MWArray Reference, 
                               MWArray Edge)
    {
      // Four inputs are sent. Edge is fourth.
      return mcr.EvaluateFunction(numArgsOut, "Frequency", Voltage, Time, Reference, 
                           Edge);
    }
    
    
    /// <summary>
    /// Provides the standard 5-input interface to the Frequency MATLAB function.
    /// </summary>
    /// <param name = "numArgsOut">The desired number of function outputs.</param>
    /// <param name = "Voltage">N-by-1 voltage, can be a matrix of N-by-M</param>
    /// <param name = "Time">N-by-1 time</param>
    /// <param name = "Reference">scalar value as voltage reference</param>
    /// <param name = "Edge">scalar value as voltage edge position (% of 1 period)</param>
    /// <param name = "Hysteresis">scalar or 1-by-2 vector for duty cycle measurement</param>
    /// <returns>An array of length "numArgsOut" containing the function outputs</returns>
    public MWArray[] Frequency(int numArgsOut, MWArray Voltage, MWArray Time, MWArray Reference, 
                               MWArray Edge, MWArray Hysteresis)
    {
      // Hysteresis sits in the fifth position, after Edge.
      return mcr.EvaluateFunction(numArgsOut, "Frequency", Voltage, Time, Reference, 
                           Edge, Hysteresis);
    }
    
    
    /// <summary>
    /// Provides the standard 6-input interface to the Frequency MATLAB function.
    /// </summary>
    /// <param name = "numArgsOut">The desired number of function outputs.</param>
    /// <param name = "Voltage">N-by-1 voltage, can be a matrix of N-by-M</param>
    /// <param name = "Time">N-by-1 time</param>
    /// <param name = "Reference">scalar value as voltage reference</param>
    /// <param name = "Edge">scalar value as voltage edge position (% of 1 period)</param>
    /// <param name = "Hysteresis">scalar or 1-by-2 vector for duty cycle measurement</param>
    /// <param name = "PerformFFT">enable/disable FFT (default 1)</param>
    /// <returns>An array of length "numArgsOut" containing the function outputs</returns>
    public MWArray[] Frequency(int numArgsOut, MWArray Voltage, MWArray Time, MWArray Reference, 
                               MWArray Edge, MWArray Hysteresis, MWArray PerformFFT)
    {
      // All six inputs are sent, and PerformFFT is last.
      return mcr.EvaluateFunction(numArgsOut, "Frequency", Voltage, Time, Reference, 
                           Edge, Hysteresis, PerformFFT);
    }
    
    
    /// <summary>
    /// Provides an interface for the Frequency function in which the input and output
    /// arguments are specified as an array of MWArrays.
    /// </summary>
    /// <param name = "numArgsOut">Number of output arguments</param>
    /// <param name = "argsOut">Array of MWArray output arguments</param>
    /// <param name = "argsIn">Array of MWArray input arguments</param>
    public void Frequency(int numArgsOut, ref MWArray[] argsOut, MWArray[] argsIn)
    {
      // The callee may replace argsOut, since it is passed by ref. The number of outputs requested
      // comes from numArgsOut, not from the length of argsIn.
      mcr.EvaluateFunction("Frequency", numArgsOut, ref argsOut, argsIn);
    }
    
    
    /// <summary>
    /// Provides a single output, 0-argument interface to the HarmonicLimits MATLAB
    /// function.
    /// </summary>
    /// <returns>MWArray containing the function output(s)</returns>
    public MWArray HarmonicLimits()
    {
      // Only the first output of HarmonicLimits comes back. The function is called with no inputs.
      return mcr.EvaluateFunction("HarmonicLimits", new MWArray[]{});
    }
    
    
    /// <summary>
    /// Provides a single output, single-argument interface to the HarmonicLimits MATLAB
    /// function.
    /// </summary>
    /// <param name = "Type">Equipment Classification Type ("A", "B" , "C", or "D")</param>
    /// <returns>MWArray containing the function output(s)</returns>
    public MWArray HarmonicLimits(MWArray Type)
    {
      // Type goes to the function as an MWArray. Its class letter must already be encoded as
      // MATLAB text, and no string conversion is done here.
      return mcr.EvaluateFunction("HarmonicLimits", Type);
    }
    
    
    /// <summary>
    /// Provides a single output, 2-argument interface to the HarmonicLimits MATLAB
    /// function.
    /// </summary>
    /// <param name = "Type">Equipment Classification Type ("A", "B" , "C", or "D")</param>
    /// <param name = "PowerFactor">Power Factor</param>
    /// <returns>MWArray containing the function output(s)</returns>
    public MWArray HarmonicLimits(MWArray Type, MWArray PowerFactor)
    {
      // PowerFactor is the second input. Type must precede it.
      return mcr.EvaluateFunction("HarmonicLimits", Type, PowerFactor);
    }
    
    
    /// <summary>
    /// Provides a single output, 3-argument interface to the HarmonicLimits MATLAB
    /// function.
    /// </summary>
    /// <param name = "Type">Equipment Classification Type ("A", "B" , "C", or "D")</param>
    /// <param name = "PowerFactor">Power Factor</param>
    /// <param name = "TruePower">True Power</param>
    /// <returns>MWArray containing the function output(s)</returns>
    public MWArray HarmonicLimits(MWArray Type, MWArray PowerFactor, MWArray TruePower)
    {
      // TruePower is third. It can only be given together with Type and PowerFactor.
      return mcr.EvaluateFunction("HarmonicLimits", Type, PowerFactor, TruePower);
    }
    
    
    /// <summary>
    /// Provides a single output, 4-argument interface to the HarmonicLimits MATLAB
    /// function.
    /// </summary>
    /// <param name = "Type">Equipment Classification Type ("A", "B" , "C", or "D")</param>
    /// <param name = "PowerFactor">Power Factor</param>
    /// <param name = "TruePower">True Power</param>
    /// <param name = "CurrHarmonics">1-by-N Current Harmonics (amps)</param>
    /// <returns>MWArray containing the function output(s)</returns>
    public MWArray HarmonicLimits(MWArray Type, MWArray PowerFactor, MWArray TruePower, 
                                  MWArray CurrHarmonics)
    {
      // CurrHarmonics is the fourth input, a row of values. The three inputs before it must be
      // present.
      return mcr.EvaluateFunction("HarmonicLimits", Type, PowerFactor, TruePower, 
                           CurrHarmonics);
    }
    
    
    /// <summary>
    /// Provides a single output, 5-argument interface to the HarmonicLimits MATLAB
    /// function.
    /// </summary>
    /// <param name = "Type">Equipment Classification Type ("A", "B" , "C", or "D")</param>
    /// <param name = "PowerFactor">Power Factor</param>
    /// <param name = "TruePower">True Power</param>
    /// <param name = "CurrHarmonics">1-by-N Current Harmonics (amps)</param>
    /// <param name = "Unit">Unit of Harmonics ('rms' or 'percent') or 1</param>
    /// <returns>MWArray containing the function output(s)</returns>
    public MWArray HarmonicLimits(MWArray Type, MWArray PowerFactor, MWArray TruePower, 
                                  MWArray CurrHarmonics, MWArray Unit)
    {
      // Unit follows CurrHarmonics. It may be text or a number, and both travel as one MWArray.
      return mcr.EvaluateFunction("HarmonicLimits", Type, PowerFactor, TruePower, 
                           CurrHarmonics, Unit);
    }
    
    
    /// <summary>
    /// Provides a single output, 6-argument interface to the HarmonicLimits MATLAB
    /// function.
    /// </summary>
    /// <param name = "Type">Equipment Classification Type ("A", "B" , "C", or "D")</param>
    /// <param name = "PowerFactor">Power Factor</param>
    /// <param name = "TruePower">True Power</param>
    /// <param name = "CurrHarmonics">1-By-N Current Harmonics (amps)</param>
    /// <param name = "Unit">Unit of Harmonics ('rms' or 'percent') or 1</param>
    /// <param name = "VoltHarmonics">1-By-N Voltage Harmonics</param>
    /// <returns>MWArray containing the function output(s)</returns>
    public MWArray HarmonicLimits(MWArray Type, MWArray PowerFactor, MWArray TruePower, 
                                  MWArray CurrHarmonics, MWArray Unit, MWArray VoltHarmonics)
    {
      // VoltHarmonics is sixth. Supplying it requires Unit too, even when the unit would otherwise
      // be left to the function.
      return mcr.EvaluateFunction("HarmonicLimits", Type, PowerFactor, TruePower, 
                           CurrHarmonics, Unit, VoltHarmonics);
    }
    
    
    /// <summary>
    /// Provides the standard 0-input interface to the HarmonicLimits MATLAB function.
    /// </summary>
    /// <param name = "numArgsOut">The desired number of function outputs.</param>
    /// <returns>An array of length "numArgsOut" containing the function outputs</returns>
    public MWArray[] HarmonicLimits(int numArgsOut)
    {
      // An int in first position binds to numArgsOut, not to Type.
      return mcr.EvaluateFunction(numArgsOut, "HarmonicLimits", new MWArray[]{});
    }
    
    
    /// <summary>
    /// Provides the standard 1-input interface to the HarmonicLimits MATLAB function.
    /// </summary>
    /// <param name = "numArgsOut">The desired number of function outputs.</param>
    /// <param name = "Type">Equipment Classification Type ("A", "B" , "C", or "D")</param>
    /// <returns>An array of length "numArgsOut" containing the function outputs</returns>
    public MWArray[] HarmonicLimits(int numArgsOut, MWArray Type)
    {
      // Returns numArgsOut outputs, with Type as the only input.
      return mcr.EvaluateFunction(numArgsOut, "HarmonicLimits", Type);
    }
    
    
    /// <summary>
    /// Provides the standard 2-input interface to the HarmonicLimits MATLAB function.
    /// </summary>
    /// <param name = "numArgsOut">The desired number of function outputs.</param>
    /// <param name = "Type">Equipment Classification Type ("A", "B" , "C", or "D")</param>
    /// <param name = "PowerFactor">Power Factor</param>
    /// <returns>An array of length "numArgsOut" containing the function outputs</returns>
    public MWArray[] HarmonicLimits(int numArgsOut, MWArray Type, MWArray PowerFactor)
    {
      // Type then PowerFactor are sent.
      return mcr.EvaluateFunction(numArgsOut, "HarmonicLimits", Type, PowerFactor);
    }
    
    
    /// <summary>
    /// Provides the standard 3-input interface to the HarmonicLimits MATLAB function.
    /// </summary>
    /// <param name = "numArgsOut">The desired number of function outputs.</param>
    /// <param name = "Type">Equipment Classification Type ("A", "B" , "C", or "D")</param>
    /// <param name = "PowerFactor">Power Factor</param>
    /// <param name = "TruePower">True Power</param>
    /// <returns>An array of length "numArgsOut" containing the function outputs</returns>
    public MWArray[] HarmonicLimits(int numArgsOut, MWArray Type, MWArray PowerFactor, 
                                    MWArray TruePower)
    {
      // Three inputs are sent in order, with TruePower last.
      return mcr.EvaluateFunction(numArgsOut, "HarmonicLimits", Type, PowerFactor, 
                           TruePower);
    }
    
    
    /// <summary>
    /// Provides the standard 4-input interface to the HarmonicLimits MATLAB function.
    /// </summary>
    /// <param name = "numArgsOut">The desired number of function outputs.</param>
    /// <param name = "Type">Equipment Classification Type ("A", "B" , "C", or "D")</param>
    /// <param name = "PowerFactor">Power Factor</param>
    /// <param name = "TruePower">True Power</param>
    /// <param name = "CurrHarmonics">1-by-N Current Harmonics (amps)</param>
    /// <returns>An array of length "numArgsOut" containing the function outputs</returns>
    public MWArray[] HarmonicLimits(int numArgsOut, MWArray Type, MWArray PowerFactor, 
                                    MWArray TruePower, MWArray CurrHarmonics)
    {
      // Four inputs are sent. CurrHarmonics is fourth.
      return mcr.EvaluateFunction(numArgsOut, "HarmonicLimits", Type, PowerFactor, 
                           TruePower, CurrHarmonics);
    }
    
    
    /// <summary>
    /// Provides the standard 5-input interface to the HarmonicLimits MATLAB function.
    /// </summary>
    /// <param name = "numArgsOut">The desired number of function outputs.</param>
    /// <param name = "Type">Equipment Classification Type ("A", "B" , "C", or "D")</param>
    /// <param name = "PowerFactor">Power Factor</param>
    /// <param name = "TruePower">True Power</param>
    /// <param name = "CurrHarmonics">1-by-N Current Harmonics (amps)</param>
    /// <param name = "Unit">Unit of Harmonics ('rms' or 'percent') or 1</param>
    /// <returns>An array of length "numArgsOut" containing the function outputs</returns>
    public MWArray[] HarmonicLimits(int numArgsOut, MWArray Type, MWArray PowerFactor, 
                                    MWArray TruePower, MWArray CurrHarmonics, MWArray Unit)
    {
      // Five inputs are sent. Unit is fifth.
      return mcr.EvaluateFunction(numArgsOut, "HarmonicLimits", Type, PowerFactor, 
                           TruePower, CurrHarmonics, Unit);
    }
    
    
    /// <summary>
    /// Provides the standard 6-input interface to the HarmonicLimits MATLAB function.
    /// </summary>
    /// <param name = "numArgsOut">The desired number of function outputs.</param>
    /// <param name = "Type">Equipment Classification Type ("A", "B" , "C", or "D")</param>
    /// <param name = "PowerFactor">Power Factor</param>
    /// <param name = "TruePower">True Power</param>
    /// <param name = "CurrHarmonics">1-By-N Current Harmonics (amps)</param>
    /// <param name = "Unit">Unit of Harmonics ('rms' or 'percent') or 1</param>
    /// <param name = "VoltHarmonics">1-By-N Voltage Harmonics</param>
    /// <returns>An array of length "numArgsOut" containing the function outputs</returns>
    public MWArray[] HarmonicLimits(int numArgsOut, MWArray Type, MWArray PowerFactor, 
                                    MWArray TruePower, MWArray CurrHarmonics, MWArray Unit, 
                                    MWArray VoltHarmonics)
    {
      // All six inputs are sent, and VoltHarmonics is last.
      return mcr.EvaluateFunction(numArgsOut, "HarmonicLimits", Type, PowerFactor, 
                           TruePower, CurrHarmonics, Unit, VoltHarmonics);
    }
    
    
    /// <summary>
    /// Provides an interface for the HarmonicLimits function in which the input and
    /// output arguments are specified as an array of MWArrays.
    /// </summary>
    /// <param name = "numArgsOut">Number of output arguments</param>
    /// <param name = "argsOut">Array of MWArray output arguments</param>
    /// <param name = "argsIn">Array of MWArray input arguments</param>
    public void HarmonicLimits(int numArgsOut, ref MWArray[] argsOut, MWArray[] argsIn)
    {
      // The callee may replace argsOut, since it is passed by ref. Read the results from it after
      // the call.
      mcr.EvaluateFunction("HarmonicLimits", numArgsOut, ref argsOut, argsIn);
    }
    
    
    /// <summary>
    /// Provides a single output, 0-argument interface to the Harmonics MATLAB function.
    /// </summary>
    /// <returns>MWArray containing the function output(s)</returns>
    public MWArray Harmonics()
    {
      // Only the first output of Harmonics comes back. The function is called with no inputs.
      return mcr.EvaluateFunction("Harmonics", new MWArray[]{});
    }
    
    
    /// <summary>
    /// Provides a single output, single-argument interface to the Harmonics MATLAB
    /// function.
    /// </summary>
    /// <param name = "Voltage">N-by-1 voltage, can be a matrix of N-by-M</param>
    /// <returns>MWArray containing the function output(s)</returns>
    public MWArray Harmonics(MWArray Voltage)
    {
      // Only the first output is returned. Voltage is the first input.
      return mcr.EvaluateFunction("Harmonics", Voltage);
    }
    
    
    /// <summary>
    /// Provides a single output, 2-argument interface to the Harmonics MATLAB function.
    /// </summary>
    /// <param name = "Voltage">N-by-1 voltage, can be a matrix of N-by-M</param>
    /// <param name = "Current">N-by-1 current, can be a matrix of N-by-M</param>
    /// <returns>MWArray containing the function output(s)</returns>
    public MWArray Harmonics(MWArray Voltage, MWArray Current)
    {
      // Current is second. Voltage and Current are expected to have the same shape.
      return mcr.EvaluateFunction("Harmonics", Voltage, Current);
    }
    
    
    /// <summary>
    /// Provides a single output, 3-argument interface to the Harmonics MATLAB function.
    /// </summary>
    /// <param name = "Voltage">N-by-1 voltage, can be a matrix of N-by-M</param>
    /// <param name = "Current">N-by-1 current, can be a matrix of N-by-M</param>
    /// <param name = "Time">N-by-1 time</param>
    /// <returns>MWArray containing the function output(s)</returns>
    public MWArray Harmonics(MWArray Voltage, MWArray Current, MWArray Time)
    {
      // Time is third. It must be passed to reach LineFreq and later inputs.
      return mcr.EvaluateFunction("Harmonics", Voltage, Current, Time);
    }
    
    
    /// <summary>
    /// Provides a single output, 4-argument interface to the Harmonics MATLAB function.
    /// </summary>
    /// <param name = "Voltage">N-by-1 voltage, can be a matrix of N-by-M</param>
    /// <param name = "Current">N-by-1 current, can be a matrix of N-by-M</param>
    /// <param name = "Time">N-by-1 time</param>
    /// <param name = "LineFreq">Line frequency, for ex, 50 or 60(Hz)</param>
    /// <returns>MWArray containing the function output(s)</returns>
    public MWArray Harmonics(MWArray Voltage, MWArray Current, MWArray Time, MWArray LineFreq)
    {
      // LineFreq is fourth and goes over as given. Nothing on this side limits it to particular
      // values.
      return mcr.EvaluateFunction("Harmonics", Voltage, Current, Time, LineFreq);
    }
    
    
    /// <summary>
    /// Provides a single output, 5-argument interface to the Harmonics MATLAB function.
    /// </summary>
    /// <param name = "Voltage">N-by-1 voltage, can be a matrix of N-by-M</param>
    /// <param name = "Current">N-by-1 current, can be a matrix of N-by-M</param>
    /// <param name = "Time">N-by-1 time</param>
    /// <param name = "LineFreq">Line frequency, for ex, 50 or 60(Hz)</param>
    /// <param name = "Window">Window type: 'Hamming' (default), 'Hann' or 'Rectangle'</param>
    /// <returns>MWArray containing the function output(s)</returns>
    public MWArray Harmonics(MWArray Voltage, MWArray Current, MWArray Time, MWArray LineFreq, 
                             MWArray Window)
    {
      // Window is fifth. Its name must already be MATLAB text inside the MWArray.
      return mcr.EvaluateFunction("Harmonics", Voltage, Current, Time, LineFreq, 
                           Window);
    }
    
    
    /// <summary>
    /// Provides a single output, 6-argument interface to the Harmonics MATLAB function.
    /// </summary>
    /// <param name = "Voltage">N-by-1 voltage, can be a matrix of N-by-M</param>
    /// <param name = "Current">N-by-1 current, can be a matrix of N-by-M</param>
    /// <param name = "Time">N-by-1 time</param>
    /// <param name = "LineFreq">Line frequency, for ex, 50 or 60(Hz)</param>
    /// <param name = "Window">Window type: 'Hamming' (default), 'Hann' or 'Rectangle'</param>
    /// <param name = "TruePower">Watt</param>
    /// <returns>MWArray containing the function output(s)</returns>
    public MWArray Harmonics(MWArray Voltage, MWArray Current, MWArray Time, MWArray LineFreq, 
                             MWArray Window, MWArray TruePower)
    {
      // TruePower is sixth, so giving it requires Window as well, even when the usual window is
      // wanted.
      return mcr.EvaluateFunction("Harmonics", Voltage, Current, Time, LineFreq, 
                           Window, TruePower);
    }
    
    
    /// <summary>
    /// Provides the standard 0-input interface to the Harmonics MATLAB function.
    /// </summary>
    /// <param name = "numArgsOut">The desired number of function outputs.</param>
    /// <returns>An array of length "numArgsOut" containing the function outputs</returns>
    public MWArray[] Harmonics(int numArgsOut)
    {
      // An int in first position binds to numArgsOut.
      return mcr.EvaluateFunction(numArgsOut, "Harmonics", new MWArray[]{});
    }
    
    
    /// <summary>
    /// Provides the standard 1-input interface to the Harmonics MATLAB function.
    /// </summary>
    /// <param name = "numArgsOut">The desired number of function outputs.</param>
    /// <param name = "Voltage">N-by-1 voltage, can be a matrix of N-by-M</param>
    /// <returns>An array of length "numArgsOut" containing the function outputs</returns>
    public MWArray[] Harmonics(int numArgsOut, MWArray Voltage)
    {
      // Returns numArgsOut outputs, with Voltage as the only input.
      return mcr.EvaluateFunction(numArgsOut, "Harmonics", Voltage);
    }
    
    
    /// <summary>
    /// Provides the standard 2-input interface to the Harmonics MATLAB function.
    /// </summary>
    /// <param name = "numArgsOut">The desired number of function outputs.</param>
    /// <param name = "Voltage">N-by-1 voltage, can be a matrix of N-by-M</param>
    /// <param name = "Current">N-by-1 current, can be a matrix of N-by-M</param>
    /// <returns>An array of length "numArgsOut" containing the function outputs</returns>
    public MWArray[] Harmonics(int numArgsOut, MWArray Voltage, MWArray Current)
    {
      // Voltage then Current are sent.
      return mcr.EvaluateFunction(numArgsOut, "Harmonics", Voltage, Current);
    }
    
    
    /// <summary>
    /// Provides the standard 3-input interface to the Harmonics MATLAB function.
    /// </summary>
    /// <param name = "numArgsOut">The desired number of function outputs.</param>
    /// <param name = "Voltage">N-by-1 voltage, can be a matrix of N-by-M</param>
    /// <param name = "Current">N-by-1 current, can be a matrix of N-by-M</param>
    /// <param name = "Time">N-by-1 time</param>
    /// <returns>An array of length "numArgsOut" containing the function outputs</returns>
    public MWArray[] Harmonics(int numArgsOut, MWArray Voltage, MWArray Current, MWArray Time)
    {
      // Three inputs are sent. Time is third.
      return mcr.EvaluateFunction(numArgsOut, "Harmonics", Voltage, Current, Time);
    }
    
    
    /// <summary>
    /// Provides the standard 4-input interface to the Harmonics MATLAB function.
    /// </summary>
    /// <param name = "numArgsOut">The desired number of function outputs.</param>
    /// <param name = "Voltage">N-by-1 voltage, can be a matrix of N-by-M</param>
    /// <param name = "Current">N-by-1 current, can be a matrix of N-by-M</param>
    /// <param name = "Time">N-by-1 time</param>
    /// <param name = "LineFreq">Line frequency, for ex, 50 or 60(Hz)</param>
    /// <returns>An array of length "numArgsOut" containing the function outputs</returns>
    public MWArray[] Harmonics(int numArgsOut, MWArray Voltage, MWArray Current, MWArray Time, 
                               MWArray LineFreq)
    {
      // Four inputs are sent. LineFreq is fourth.
      return mcr.EvaluateFunction(numArgsOut, "Harmonics", Voltage, Current, Time, 
                           LineFreq);
    }
    
    
    /// <summary>
    /// Provides the standard 5-input interface to the Harmonics MATLAB function.
    /// </summary>
    /// <param name = "numArgsOut">The desired number of function outputs.</param>
    /// <param name = "Voltage">N-by-1 voltage, can be a matrix of N-by-M</param>
    /// <param name = "Current">N-by-1 current, can be a matrix of N-by-M</param>
    /// <param name = "Time">N-by-1 time</param>
    /// <param name = "LineFreq">Line frequency, for ex, 50 or 60(Hz)</param>
    /// <param name = "Window">Window type: 'Hamming' (default), 'Hann' or 'Rectangle'</param>
    /// <returns>An array of length "numArgsOut" containing the function outputs</returns>
    public MWArray[] Harmonics(int numArgsOut, MWArray Voltage, MWArray Current, MWArray Time, 
                               MWArray LineFreq, MWArray Window)
    {
      // Five inputs are sent. Window is fifth.
      return mcr.EvaluateFunction(numArgsOut, "Harmonics", Voltage, Current, Time, 
                           LineFreq, Window);
    }
    
    
    /// <summary>
    /// Provides the standard 6-input interface to the Harmonics MATLAB function.
    /// </summary>
    /// <param name = "numArgsOut">The desired number of function outputs.</param>
    /// <param name = "Voltage">N-by-1 voltage, can be a matrix of N-by-M</param>
    /// <param name = "Current">N-by-1 current, can be a matrix of N-by-M</param>
    /// <param name = "Time">N-by-1 time</param>
    /// <param name = "LineFreq">Line frequency, for ex, 50 or 60(Hz)</param>
    /// <param name = "Window">Window type: 'Hamming' (default), 'Hann' or 'Rectangle'</param>
    /// <param name = "TruePower">Watt</param>
    /// <returns>An array of length "numArgsOut" containing the function outputs</returns>
    public MWArray[] Harmonics(int numArgsOut, MWArray Voltage, MWArray Current, MWArray Time, 
                               MWArray LineFreq, MWArray Window, MWArray TruePower)
    {
      // All six inputs are sent, and TruePower is last.
      return mcr.EvaluateFunction(numArgsOut, "Harmonics", Voltage, Current, Time, 
                           LineFreq, Window, TruePower);
    }
    
    
    /// <summary>
    /// Provides an interface for the Harmonics function in which the input and output
    /// arguments are specified as an array of MWArrays.
    /// </summary>
    /// <param name = "numArgsOut">Number of output arguments</param>
    /// <param name = "argsOut">Array of MWArray output arguments</param>
    /// <param name = "argsIn">Array of MWArray input arguments</param>
    public void Harmonics(int numArgsOut, ref MWArray[] argsOut, MWArray[] argsIn)
    {
      // The callee may replace argsOut, since it is passed by ref. Read the results from it after
      // the call.
      mcr.EvaluateFunction("Harmonics", numArgsOut, ref argsOut, argsIn);
    }
    
    
    /// <summary>
    /// Provides a single output, 0-argument interface to the Inrush MATLAB function.
    /// </summary>
    /// <returns>MWArray containing the function output(s)</returns>
    public MWArray Inrush()
    {
      // Only the first output of Inrush comes back. The function is called with no inputs.
      return mcr.EvaluateFunction("Inrush", new MWArray[]{});
    }
    
    
    /// <summary>
    /// Provides a single output, single-argument interface to the Inrush MATLAB function.
    /// </summary>
    /// <param name = "Voltage">N-by-1 voltage, can be a matrix of N-by-M</param>
    /// <returns>MWArray containing the function output(s)</returns>
    public MWArray Inrush(MWArray Voltage)
    {
      // Only the first output is returned. Voltage is the only input.
      return mcr.EvaluateFunction("Inrush", Voltage);
    }
    
    
    /// <summary>
    /// Provides a single output, 2-argument interface to the Inrush MATLAB function.
    /// </summary>
    /// <param name = "Voltage">N-by-1 voltage, can be a matrix of N-by-M</param>
    /// <param name = "Current">N-by-1 current, can be a matrix of N-by-M</param>
    /// <returns>MWArray containing the function output(s)</returns>
    public MWArray Inrush(MWArray Voltage, MWArray Current)
    {
      // Current is second, after Voltage.
      return mcr.EvaluateFunction("Inrush", Voltage, Current);
    }
    
    
    /// <summary>
    /// Provides a single output, 3-argument interface to the Inrush MATLAB function.
    /// </summary>
    /// <param name = "Voltage">N-by-1 voltage, can be a matrix of N-by-M</param>
    /// <param name = "Current">N-by-1 current, can be a matrix of N-by-M</param>
    /// <param name = "Time">N-by-1 time</param>
    /// <returns>MWArray containing the function output(s)</returns>
    public MWArray Inrush(MWArray Voltage, MWArray Current, MWArray Time)
    {
      // Time is third. Its row count is expected to match the voltage and current data.
      return mcr.EvaluateFunction("Inrush", Voltage, Current, Time);
    }
    
    
    /// <summary>
    /// Provides the standard 0-input interface to the Inrush MATLAB function.
    /// </summary>
    /// <param name = "numArgsOut">The desired number of function outputs.</param>
    /// <returns>An array of length "numArgsOut" containing the function outputs</returns>
    public MWArray[] Inrush(int numArgsOut)
    {
      // An int in first position binds to numArgsOut, not to Voltage.
      return mcr.EvaluateFunction(numArgsOut, "Inrush", new MWArray[]{});
    }
    
    
    /// <summary>
    /// Provides the standard 1-input interface to the Inrush MATLAB function.
    /// </summary>
    /// <param name = "numArgsOut">The desired number of function outputs.</param>
    /// <param name = "Voltage">N-by-1 voltage, can be a matrix of N-by-M</param>
    /// <returns>An array of length "numArgsOut" containing the function outputs</returns>
    public MWArray[] Inrush(int numArgsOut, MWArray Voltage)
    {
      // Returns numArgsOut outputs, with Voltage as the only input.
      return mcr.EvaluateFunction(numArgsOut, "Inrush", Voltage);
    }
    
    
    /// <summary>
    /// Provides the standard 2-input interface to the Inrush MATLAB function.
    /// </summary>
    /// <param name = "numArgsOut">The desired number of function outputs.</param>
    /// <param name = "Voltage">N-by-1 voltage, can be a matrix of N-by-M</param>
    /// <param name = "Current">N-by-1 current, can be a matrix of N-by-M</param>
    /// <returns>An array of length "numArgsOut" containing the function outputs</returns>
    public MWArray[] Inrush(int numArgsOut, MWArray Voltage, MWArray Current)
    {
      // Voltage then Current are sent.
      return mcr.EvaluateFunction(numArgsOut, "Inrush", Voltage, Current);
    }
    
    
    /// <summary>
    /// Provides the standard 3-input interface to the Inrush MATLAB function.
    /// </summary>
    /// <param name = "numArgsOut">The desired number of function outputs.</param>
    /// <param name = "Voltage">N-by-1 voltage, can be a matrix of N-by-M</param>
    /// <param name = "Current">N-by-1 current, can be a matrix of N-by-M</param>
    /// <param name = "Time">N-by-1 time</param>
    /// <returns>An array of length "numArgsOut" containing the function outputs</returns>
    public MWArray[] Inrush(int numArgsOut, MWArray Voltage, MWArray Current, MWArray Time)
    {
      // All three inputs are sent in order.
      return mcr.EvaluateFunction(numArgsOut, "Inrush", Voltage, Current, Time);
    }
    
    
    /// <summary>
    /// Provides an interface for the Inrush function in which the input and output
    /// arguments are specified as an array of MWArrays.
    /// </summary>
    /// <param name = "numArgsOut">Number of output arguments</param>
    /// <param name = "argsOut">Array of MWArray output arguments</param>
    /// <param name = "argsIn">Array of MWArray input arguments</param>
    public void Inrush(int numArgsOut, ref MWArray[] argsOut, MWArray[] argsIn)
    {
      // The callee may replace argsOut, since it is passed by ref. Read the results from it after
      // the call.
      mcr.EvaluateFunction("Inrush", numArgsOut, ref argsOut, argsIn);
    }
    
    
    /// <summary>
    /// Provides a single output, 0-argument interface to the LoadData MATLAB function.
    /// </summary>
    /// <returns>MWArray containing the function output(s)</returns>
    public MWArray LoadData()
    {
      // Only the first output of LoadData comes back. The function is called with no inputs.
      return mcr.EvaluateFunction("LoadData", new MWArray[]{});
    }
    
    
    /// <summary>
    /// Provides a single output, single-argument interface to the LoadData MATLAB
    /// function.
    /// </summary>
    /// <param name = "DataFile">xlsx file path</param>
    /// <returns>MWArray containing the function output(s)</returns>
    public MWArray LoadData(MWArray DataFile)
    {
      // DataFile reaches the function unchanged, as an MWArray. The path must already be MATLAB
      // text, and nothing here checks that the file exists.
      return mcr.EvaluateFunction("LoadData", DataFile);
    }
    
    
    /// <summary>
    /// Provides the standard 0-input interface to the LoadData MATLAB function.
    /// </summary>
    /// <param name = "numArgsOut">The desired number of function outputs.</param>
    /// <returns>An array of length "numArgsOut" containing the function outputs</returns>
    public MWArray[] LoadData(int numArgsOut)
    {
      // An int in first position binds to numArgsOut.
      return mcr.EvaluateFunction(numArgsOut, "LoadData", new MWArray[]{});
    }
    
    
    /// <summary>
    /// Provides the standard 1-input interface to the LoadData MATLAB function.
    /// </summary>
    /// <param name = "numArgsOut">The desired number of function outputs.</param>
    /// <param name = "DataFile">xlsx file path</param>
    /// <returns>An array of length "numArgsOut" containing the function outputs</returns>
    public MWArray[] LoadData(int numArgsOut, MWArray DataFile)
    {
      // Returns numArgsOut outputs, with DataFile as the only input.
      return mcr.EvaluateFunction(numArgsOut, "LoadData", DataFile);
    }
    
    
    /// <summary>
    /// Provides an interface for the LoadData function in which the input and output
    /// arguments are specified as an array of MWArrays.
    /// </summary>
    /// <param name = "numArgsOut">Number of output arguments</param>
    /// <param name = "argsOut">Array of MWArray output arguments</param>
    /// <param name = "argsIn">Array of MWArray input arguments</param>
    public void LoadData(int numArgsOut, ref MWArray[] argsOut, MWArray[] argsIn)
    {
      // The callee may replace argsOut, since it is passed by ref. Read the results from it after
      // the call.
      mcr.EvaluateFunction("LoadData", numArgsOut, ref argsOut, argsIn);
    }
    
    
    /// <summary>
    /// Provides a single output, 0-argument interface to the OverallLoss MATLAB function.
    /// </summary>
    /// <returns>MWArray containing the function output(s)</returns>
    public MWArray OverallLoss()
    {
      // Only the first output of OverallLoss comes back. The function is called with no inputs.
      return mcr.EvaluateFunction("OverallLoss", new MWArray[]{});
    }
    
    
    /// <summary>
    /// Provides a single output, single-argument interface to the OverallLoss MATLAB
    /// function.
    /// </summary>
    /// <param name = "In_Voltage">Input voltage: N-by-1 voltage, can be a matrix of N-by-M</param>
    /// <returns>MWArray containing the function output(s)</returns>
    public MWArray OverallLoss(MWArray In_Voltage)
    {
      // Only the first output is returned. In_Voltage is the first input.
      return mcr.EvaluateFunction("OverallLoss", In_Voltage);
    }
    
    
    /// <summary>
    /// Provides a single output, 2-argument interface to the OverallLoss MATLAB function.
    /// </summary>
    /// <param name = "In_Voltage">Input voltage: N-by-1 voltage, can be a matrix of N-by-M</param>
    /// <param name = "In_Current">Input current: N-by-1 current, can be a matrix of N-by-M</param>
    /// <returns>MWArray containing the function output(s)</returns>
    public MWArray OverallLoss(MWArray In_Voltage, MWArray In_Current)
    {
      // In_Current is second. In_Voltage and In_Current are expected to share a shape.
      return mcr.EvaluateFunction("OverallLoss", In_Voltage, In_Current);
    }
    
    
    /// <summary>
    /// Provides a single output, 3-argument interface to the OverallLoss MATLAB function.
    /// </summary>
    /// <param name = "In_Voltage">Input voltage: N-by-1 voltage, can be a matrix of N-by-M</param>
    /// <param name = "In_Current">Input current: N-by-1 current, can be a matrix of N-by-M</param>
    /// <param name = "Time">N-by-1 time</param>
    /// <returns>MWArray containing the function output(s)</returns>
    public MWArray OverallLoss(MWArray In_Voltage, MWArray In_Current, MWArray Time)
    {
      // Time is third, after both data inputs.
      return mcr.EvaluateFunction("OverallLoss", In_Voltage, In_Current, Time);
    }
    
    
    /// <summary>
    /// Provides the standard 0-input interface to the OverallLoss MATLAB function.
    /// </summary>
    /// <param name = "numArgsOut">The desired number of function outputs.</param>
    /// <returns>An array of length "numArgsOut" containing the function outputs</returns>
    public MWArray[] OverallLoss(int numArgsOut)
    {
      // An int in first position binds to numArgsOut.
      return mcr.EvaluateFunction(numArgsOut, "OverallLoss", new MWArray[]{});
    }
    
    
    /// <summary>
    /// Provides the standard 1-input interface to the OverallLoss MATLAB function.
    /// </summary>
    /// <param name = "numArgsOut">The desired number of function outputs.</param>
    /// <param name = "In_Voltage">Input voltage: N-by-1 voltage, can be a matrix of N-by-M</param>
    /// <returns>An array of length "numArgsOut" containing the function outputs</returns>
    public MWArray[] OverallLoss(int numArgsOut, MWArray In_Voltage)
    {
      // Returns numArgsOut outputs, with In_Voltage as the only input.
      return mcr.EvaluateFunction(numArgsOut, "OverallLoss", In_Voltage);
    }
    
    
    /// <summary>
    /// Provides the standard 2-input interface to the OverallLoss MATLAB function.
    /// </summary>
    /// <param name = "numArgsOut">The desired number of function outputs.</param>
    /// <param name = "In_Voltage">Input voltage: N-by-1 voltage, can be a matrix of N-by-M</param>
    /// <param name = "In_Current">Input current: N-by-1 current, can be a matrix of N-by-M</param>
    /// <returns>An array of length "numArgsOut" containing the function outputs</returns>
    public MWArray[] OverallLoss(int numArgsOut, MWArray In_Voltage, MWArray In_Current)
    {
      // In_Voltage then In_Current are sent.
      return mcr.EvaluateFunction(numArgsOut, "OverallLoss", In_Voltage, In_Current);
    }
    
    
    /// <summary>
    /// Provides the standard 3-input interface to the OverallLoss MATLAB function.
    /// </summary>
    /// <param name = "numArgsOut">The desired number of function outputs.</param>
    /// <param name = "In_Voltage">Input voltage: N-by-1 voltage, can be a matrix of N-by-M</param>
    /// <param name = "In_Current">Input current: N-by-1 current, can be a matrix of N-by-M</param>
    /// <param name = "Time">N-by-1 time</param>
    /// <returns>An array of length "numArgsOut" containing the function outputs</returns>
    public MWArray[] OverallLoss(int numArgsOut, MWArray In_Voltage, MWArray In_Current, 
                                 MWArray Time)
    {
      // All three inputs are sent in order.
      return mcr.EvaluateFunction(numArgsOut, "OverallLoss", In_Voltage, In_Current, 
                           Time);
    }
    
    
    /// <summary>
    /// Provides an interface for the OverallLoss function in which the input and output
    /// arguments are specified as an array of MWArrays.
    /// </summary>
    /// <param name = "numArgsOut">Number of output arguments</param>
    /// <param name = "argsOut">Array of MWArray output arguments</param>
    /// <param name = "argsIn">Array of MWArray input arguments</param>
    public void OverallLoss(int numArgsOut, ref MWArray[] argsOut, MWArray[] argsIn)
    {
      // The callee may replace argsOut, since it is passed by ref. Read the results from it after
      // the call.
      mcr.EvaluateFunction("OverallLoss", numArgsOut, ref argsOut, argsIn);
    }
    
    
    /// <summary>
    /// Provides a single output, 0-argument interface to the Period MATLAB function.
    /// </summary>
    /// <returns>MWArray containing the function output(s)</returns>
    public MWArray Period()
    {
      // Only the first output of Period comes back. The function is called with no inputs.
      return mcr.EvaluateFunction("Period", new MWArray[]{});
    }
    
    
    /// <summary>
    /// Provides a single output, single-argument interface to the Period MATLAB function.
    /// </summary>
    /// <param name = "Voltage">N-by-1 voltage, can be a matrix of N-by-M</param>
    /// <returns>MWArray containing the function output(s)</returns>
    public MWArray Period(MWArray Voltage)
    {
      // Only the first output is returned. Voltage is the first input.
      return mcr.EvaluateFunction("Period", Voltage);
    }
    
    
    /// <summary>
    /// Provides a single output, 2-argument interface to the Period MATLAB function.
    /// </summary>
    /// <param name = "Voltage">N-by-1 voltage, can be a matrix of N-by-M</param>
    /// <param name = "Time">N-by-1 time</param>
    /// <returns>MWArray containing the function output(s)</returns>
    public MWArray Period(MWArray Voltage, MWArray Time)
    {
      // Time is second, after Voltage.
      return mcr.EvaluateFunction("Period", Voltage, Time);
    }
    
    
    /// <summary>
    /// Provides a single output, 3-argument interface to the Period MATLAB function.
    /// </summary>
    /// <param name = "Voltage">N-by-1 voltage, can be a matrix of N-by-M</param>
    /// <param name = "Time">N-by-1 time</param>
    /// <param name = "Reference">scalar value as voltage reference</param>
    /// <returns>MWArray containing the function output(s)</returns>
    public MWArray Period(MWArray Voltage, MWArray Time, MWArray Reference)
    {
      // Reference is third. Time must be supplied to reach it.
      return mcr.EvaluateFunction("Period", Voltage, Time, Reference);
    }
    
    
    /// <summary>
    /// Provides a single output, 4-argument interface to the Period MATLAB function.
    /// </summary>
    /// <param name = "Voltage">N-by-1 voltage, can be a matrix of N-by-M</param>
    /// <param name = "Time">N-by-1 time</param>
    /// <param name = "Reference">scalar value as voltage reference</param>
    /// <param name = "Edge">scalar value as voltage edge position (% of 1 period)</param>
    /// <returns>MWArray containing the function output(s)</returns>
    public MWArray Period(MWArray Voltage, MWArray Time, MWArray Reference, MWArray Edge)
    {
      // Edge is fourth. It needs all three inputs before it.
      return mcr.EvaluateFunction("Period", Voltage, Time, Reference, Edge);
    }
    
    
    /// <summary>
    /// Provides the standard 0-input interface to the Period MATLAB function.
    /// </summary>
    /// <param name = "numArgsOut">The desired number of function outputs.</param>
    /// <returns>An array of length "numArgsOut" containing the function outputs</returns>
    public MWArray[] Period(int numArgsOut)
    {
      // An int in first position binds to numArgsOut.
      return mcr.EvaluateFunction(numArgsOut, "Period", new MWArray[]{});
    }
    
    
    /// <summary>
    /// Provides the standard 1-input interface to the Period MATLAB function.
    /// </summary>
    /// <param name = "numArgsOut">The desired number of function outputs.</param>
    /// <param name = "Voltage">N-by-1 voltage, can be a matrix of N-by-M</param>
    /// <returns>An array of length "numArgsOut" containing the function outputs</returns>
    public MWArray[] Period(int numArgsOut, MWArray Voltage)
    {
      // Returns numArgsOut outputs, with Voltage as the only input.
      return mcr.EvaluateFunction(numArgsOut, "Period", Voltage);
    }
    
    
    /// <summary>
    /// Provides the standard 2-input interface to the Period MATLAB function.
    /// </summary>
    /// <param name = "numArgsOut">The desired number of function outputs.</param>
    /// <param name = "Voltage">N-by-1 voltage, can be a matrix of N-by-M</param>
    /// <param name = "Time">N-by-1 time</param>
    /// <returns>An array of length "numArgsOut" containing the function outputs</returns>
    public MWArray[] Period(int numArgsOut, MWArray Voltage, MWArray Time)
    {
      // Voltage then Time are sent.
      return mcr.EvaluateFunction(numArgsOut, "Period", Voltage, Time);
    }
    
    
    /// <summary>
    /// Provides the standard 3-input interface to the Period MATLAB function.
    /// </summary>
    /// <param name = "numArgsOut">The desired number of function outputs.</param>
    /// <param name = "Voltage">N-by-1 voltage, can be a matrix of N-by-M</param>
    /// <param name = "Time">N-by-1 time</param>
    /// <param name = "Reference">scalar value as voltage reference</param>
    /// <returns>An array of length "numArgsOut" containing the function outputs</returns>
    public MWArray[] Period(int numArgsOut, MWArray Voltage, MWArray Time, MWArray Reference)
    {
      // Three inputs are sent. Reference is third.
      return mcr.EvaluateFunction(numArgsOut, "Period", Voltage, Time, Reference);
    }
    
    
    /// <summary>
    /// Provides the standard 4-input interface to the Period MATLAB function.
    /// </summary>
    /// <param name = "numArgsOut">The desired number of function outputs.</param>
    /// <param name = "Voltage">N-by-1 voltage, can be a matrix of N-by-M</param>
    /// <param name = "Time">N-by-1 time</param>
    /// <param name = "Reference">scalar value as voltage reference</param>
    /// <param name = "Edge">scalar value as voltage edge position (% of 1 period)</param>
    /// <returns>An array of length "numArgsOut" containing the function outputs</returns>
    public MWArray[] Period(int numArgsOut, MWArray Voltage, MWArray Time, MWArray Reference, 
                            MWArray Edge)
    {
      // All four inputs are sent, and Edge is last.
      return mcr.EvaluateFunction(numArgsOut, "Period", Voltage, Time, Reference, 
                           Edge);
    }
    
    
    /// <summary>
    /// Provides an interface for the Period function in which the input and output
    /// arguments are specified as an array of MWArrays.
    /// </summary>
    /// <param name = "numArgsOut">Number of output arguments</param>
    /// <param name = "argsOut">Array of MWArray output arguments</param>
    /// <param name = "argsIn">Array of MWArray input arguments</param>
    public void Period(int numArgsOut, ref MWArray[] argsOut, MWArray[] argsIn)
    {
      // The callee may replace argsOut, since it is passed by ref. Read the results from it after
      // the call.
      mcr.EvaluateFunction("Period", numArgsOut, ref argsOut, argsIn);
    }
    
    
    /// <summary>
    /// Provides a single output, 0-argument interface to the PhaseMeasurement MATLAB
    /// function.
    /// </summary>
    /// <returns>MWArray containing the function output(s)</returns>
    public MWArray PhaseMeasurement()
    {
      // Only the first output of PhaseMeasurement comes back. The function is called with no
      // inputs.
      return mcr.EvaluateFunction("PhaseMeasurement", new MWArray[]{});
    }
    
    
    /// <summary>
    /// Provides a single output, single-argument interface to the PhaseMeasurement MATLAB
    /// function.
    /// </summary>
    /// <param name = "In_Voltage">Input voltage: N-by-1 voltage, can be a matrix of N-by-M</param>
    /// <returns>MWArray containing the function output(s)</returns>
    public MWArray PhaseMeasurement(MWArray In_Voltage)
    {
      // Only the first output is returned. In_Voltage is the first input.
      return mcr.EvaluateFunction("PhaseMeasurement", In_Voltage);
    }
    
    
    /// <summary>
    /// Provides a single output, 2-argument interface to the PhaseMeasurement MATLAB
    /// function.
    /// </summary>
    /// <param name = "In_Voltage">Input voltage: N-by-1 voltage, can be a matrix of N-by-M</param>
    /// <param name = "In_Current">Input current: N-by-1 current, can be a matrix of N-by-M</param>
    /// <returns>MWArray containing the function output(s)</returns>
    public MWArray PhaseMeasurement(MWArray In_Voltage, MWArray In_Current)
    {
      // In_Current is second, after In_Voltage.
      return mcr.EvaluateFunction("PhaseMeasurement", In_Voltage, In_Current);
    }
    
    
    /// <summary>
    /// Provides a single output, 3-argument interface to the PhaseMeasurement MATLAB
    /// function.
    /// </summary>
    /// <param name = "In_Voltage">Input voltage: N-by-1 voltage, can be a matrix of N-by-M</param>
    /// <param name = "In_Current">Input current: N-by-1 current, can be a matrix of N-by-M</param>
    /// <param name = "Time">N-by-1 time</param>
    /// <returns>MWArray containing the function output(s)</returns>
    public MWArray PhaseMeasurement(MWArray In_Voltage, MWArray In_Current, MWArray Time)
    {
      // Time is third, after both data inputs.
      return mcr.EvaluateFunction("PhaseMeasurement", In_Voltage, In_Current, Time);
    }
    
    
    /// <summary>
    /// Provides the standard 0-input interface to the PhaseMeasurement MATLAB function.
    /// </summary>
    /// <param name = "numArgsOut">The desired number of function outputs.</param>
    /// <returns>An array of length "numArgsOut" containing the function outputs</returns>
    public MWArray[] PhaseMeasurement(int numArgsOut)
    {
      // An int in first position binds to numArgsOut.
      return mcr.EvaluateFunction(numArgsOut, "PhaseMeasurement", new MWArray[]{});
    }
    
    
    /// <summary>
    /// Provides the standard 1-input interface to the PhaseMeasurement MATLAB function.
    /// </summary>
    /// <param name = "numArgsOut">The desired number of function outputs.</param>
    /// <param name = "In_Voltage">Input voltage: N-by-1 voltage, can be a matrix of N-by-M</param>
    /// <returns>An array of length "numArgsOut" containing the function outputs</returns>
    public MWArray[] PhaseMeasurement(int numArgsOut, MWArray In_Voltage)
    {
      // Returns numArgsOut outputs, with In_Voltage as the only input.
      return mcr.EvaluateFunction(numArgsOut, "PhaseMeasurement", In_Voltage);
    }
    
    
    /// <summary>
    /// Provides the standard 2-input interface to the PhaseMeasurement MATLAB function.
    /// </summary>
    /// <param name = "numArgsOut">The desired number of function outputs.</param>
    /// <param name = "In_Voltage">Input voltage: N-by-1 voltage, can be a matrix of N-by-M</param>
    /// <param name = "In_Current">Input current: N-by-1 current, can be a matrix of N-by-M</param>
    /// <returns>An array of length "numArgsOut" containing the function outputs</returns>
    public MWArray[] PhaseMeasurement(int numArgsOut, MWArray In_Voltage, MWArray In_Current)
    {
      // In_Voltage then In_Current are sent.
      return mcr.EvaluateFunction(numArgsOut, "PhaseMeasurement", In_Voltage, In_Current);
    }
    
    
    /// <summary>
    /// Provides the standard 3-input interface to the PhaseMeasurement MATLAB function.
    /// </summary>
    /// <param name = "numArgsOut">The desired number of function outputs.</param>
    /// <param name = "In_Voltage">Input voltage: N-by-1 voltage, can be a matrix of N-by-M</param>
    /// <param name = "In_Current">Input current: N-by-1 current, can be a matrix of N-by-M</param>
    /// <param name = "Time">N-by-1 time</param>
    /// <returns>An array of length "numArgsOut" containing the function outputs</returns>
    public MWArray[] PhaseMeasurement(int numArgsOut, MWArray In_Voltage, MWArray In_Current, 
                                      MWArray Time)
    {
      // All three inputs are sent in order.
      return mcr.EvaluateFunction(numArgsOut, "PhaseMeasurement", In_Voltage, In_Current, 
                           Time);
    }
    
    
    /// <summary>
    /// Provides an interface for the PhaseMeasurement function in which the input and
    /// output arguments are specified as an array of MWArrays.
    /// </summary>
    /// <param name = "numArgsOut">Number of output arguments</param>
    /// <param name = "argsOut">Array of MWArray output arguments</param>
    /// <param name = "argsIn">Array of MWArray input arguments</param>
    public void PhaseMeasurement(int numArgsOut, ref MWArray[] argsOut, MWArray[] argsIn)
    {
      // The callee may replace argsOut, since it is passed by ref. Read the results from it after
      // the call.
      mcr.EvaluateFunction("PhaseMeasurement", numArgsOut, ref argsOut, argsIn);
    }
    
    
    /// <summary>
    /// Provides a single output, 0-argument interface to the PosWidth MATLAB function.
    /// </summary>
    /// <returns>MWArray containing the function output(s)</returns>
    public MWArray PosWidth()
    {
      // Only the first output of PosWidth comes back. The function is called with no inputs.
      return mcr.EvaluateFunction("PosWidth", new MWArray[]{});
    }
    
    
    /// <summary>
    /// Provides a single output, single-argument interface to the PosWidth MATLAB
    /// function.
    /// </summary>
    /// <param name = "Voltage">N-by-1 voltage, can be a matrix of N-by-M</param>
    /// <returns>MWArray containing the function output(s)</returns>
    public MWArray PosWidth(MWArray Voltage)
    {
      // Only the first output is returned. Voltage is the first input.
      return mcr.EvaluateFunction("PosWidth", Voltage);
    }
    
    
    /// <summary>
    /// Provides a single output, 2-argument interface to the PosWidth MATLAB function.
    /// </summary>
    /// <param name = "Voltage">N-by-1 voltage, can be a matrix of N-by-M</param>
    /// <param name = "Time">N-by-1 time</param>
    /// <returns>MWArray containing the function output(s)</returns>
    public MWArray PosWidth(MWArray Voltage, MWArray Time)
    {
      // Time is second, after Voltage.
      return mcr.EvaluateFunction("PosWidth", Voltage, Time);
    }
    
    
    /// <summary>
    /// Provides a single output, 3-argument interface to the PosWidth MATLAB function.
    /// </summary>
    /// <param name = "Voltage">N-by-1 voltage, can be a matrix of N-by-M</param>
    /// <param name = "Time">N-by-1 time</param>
    /// <param name = "Reference">scalar value as voltage reference</param>
    /// <returns>MWArray containing the function output(s)</returns>
    public MWArray PosWidth(MWArray Voltage, MWArray Time, MWArray Reference)
    {
      // Reference is third. Time must come before it.
      return mcr.EvaluateFunction("PosWidth", Voltage, Time, Reference);
    }
    
    
    /// <summary>
    /// Provides a single output, 4-argument interface to the PosWidth MATLAB function.
    /// </summary>
    /// <param name = "Voltage">N-by-1 voltage, can be a matrix of N-by-M</param>
    /// <param name = "Time">N-by-1 time</param>
    /// <param name = "Reference">scalar value as voltage reference</param>
    /// <param name = "Edge">scalar value as voltage edge position (% of 1 period)</param>
    /// <returns>MWArray containing the function output(s)</returns>
    public MWArray PosWidth(MWArray Voltage, MWArray Time, MWArray Reference, MWArray Edge)
    {
      // Edge is fourth. It needs Voltage, Time and Reference in front of it.
      return mcr.EvaluateFunction("PosWidth", Voltage, Time, Reference, Edge);
    }
    
    
    /// <summary>
    /// Provides the standard 0-input interface to the PosWidth MATLAB function.
    /// </summary>
    /// <param name = "numArgsOut">The desired number of function outputs.</param>
    /// <returns>An array of length "numArgsOut" containing the function outputs</returns>
    public MWArray[] PosWidth(int numArgsOut)
    {
      // An int in first position binds to numArgsOut.
      return mcr.EvaluateFunction(numArgsOut, "PosWidth", new MWArray[]{});
    }
    
    
    /// <summary>
    /// Provides the standard 1-input interface to the PosWidth MATLAB function.
    /// </summary>
    /// <param name = "numArgsOut">The desired number of function outputs.</param>
    /// <param name = "Voltage">N-by-1 voltage, can be a matrix of N-by-M</param>
    /// <returns>An array of length "numArgsOut" containing the function outputs</returns>
    public MWArray[] PosWidth(int numArgsOut, MWArray Voltage)
    {
      // Returns numArgsOut outputs, with Voltage as the only input.
      return mcr.EvaluateFunction(numArgsOut, "PosWidth", Voltage);
    }
    
    
    /// <summary>
    /// Provides the standard 2-input interface to the PosWidth MATLAB function.
    /// </summary>
    /// <param name = "numArgsOut">The desired number of function outputs.</param>
    /// <param name = "Voltage">N-by-1 voltage, can be a matrix of N-by-M</param>
    /// <param name = "Time">N-by-1 time</param>
    /// <returns>An array of length "numArgsOut" containing the function outputs</returns>
    public MWArray[] PosWidth(int numArgsOut, MWArray Voltage, MWArray Time)
    {
      // Voltage then Time are sent.
      return mcr.EvaluateFunction(numArgsOut, "PosWidth", Voltage, Time);
    }
    
    
    /// <summary>
    /// Provides the standard 3-input interface to the PosWidth MATLAB function.
    /// </summary>
    /// <param name = "numArgsOut">The desired number of function outputs.</param>
    /// <param name = "Voltage">N-by-1 voltage, can be a matrix of N-by-M</param>
    /// <param name = "Time">N-by-1 time</param>
    /// <param name = "Reference">scalar value as voltage reference</param>
    /// <returns>An array of length "numArgsOut" containing the function outputs</returns>
    public MWArray[] PosWidth(int numArgsOut, MWArray Voltage, MWArray Time, MWArray Reference)
    {
      // Three inputs are sent. Reference is third.
      return mcr.EvaluateFunction(numArgsOut, "PosWidth", Voltage, Time, Reference);
    }
    
    
    /// <summary>
    /// Provides the standard 4-input interface to the PosWidth MATLAB function.
    /// </summary>
    /// <param name = "numArgsOut">The desired number of function outputs.</param>
    /// <param name = "Voltage">N-by-1 voltage, can be a matrix of N-by-M</param>
    /// <param name = "Time">N-by-1 time</param>
    /// <param name = "Reference">scalar value as voltage reference</param>
    /// <param name = "Edge">scalar value as voltage edge position (% of 1 period)</param>
    /// <returns>An array of length "numArgsOut" containing the function outputs</returns>
    public MWArray[] PosWidth(int numArgsOut, MWArray Voltage, MWArray Time, MWArray Reference, 
                              MWArray Edge)
    {
      // All four inputs are sent, and Edge is last.
      return mcr.EvaluateFunction(numArgsOut, "PosWidth", Voltage, Time, Reference, 
                           Edge);
    }
    
    
    /// <summary>
    /// Provides an interface for the PosWidth function in which the input and output
    /// arguments are specified as an array of MWArrays.
    /// </summary>
    /// <param name = "numArgsOut">Number of output arguments</param>
    /// <param name = "argsOut">Array of MWArray output arguments</param>
    /// <param name = "argsIn">Array of MWArray input arguments</param>
    public void PosWidth(int numArgsOut, ref MWArray[] argsOut, MWArray[] argsIn)
    {
      // The callee may replace argsOut, since it is passed by ref. Read the results from it after
      // the call.
      mcr.EvaluateFunction("PosWidth", numArgsOut, ref argsOut, argsIn);
    }
    
    
    /// <summary>
    /// Provides a single output, 0-argument interface to the PowerLoss MATLAB function.
    /// </summary>
    /// <returns>MWArray containing the function output(s)</returns>
    public MWArray PowerLoss()
    {
      // Only the first output of PowerLoss comes back. The function is called with no inputs.
      return mcr.EvaluateFunction("PowerLoss", new MWArray[]{});
    }
    
    
    /// <summary>
    /// Provides a single output, single-argument interface to the PowerLoss MATLAB
    /// function.
    /// </summary>
    /// <param name = "Voltage">N-by-1 voltage, can be a matrix of N-by-M</param>
    /// <returns>MWArray containing the function output(s)</returns>
    public MWArray PowerLoss(MWArray Voltage)
    {
      // Only the first output is returned. Voltage is the first input.
      return mcr.EvaluateFunction("PowerLoss", Voltage);
    }
    
    
    /// <summary>
    /// Provides a single output, 2-argument interface to the PowerLoss MATLAB function.
    /// </summary>
    /// <param name = "Voltage">N-by-1 voltage, can be a matrix of N-by-M.</param>
    /// <param name = "Current">N-by-1 current, can be a matrix of N-by-M.</param>
    /// <returns>MWArray containing the function output(s)</returns>
    public MWArray PowerLoss(MWArray Voltage, MWArray Current)
    {
      // Current is second. Voltage and Current are expected to share a shape.
      return mcr.EvaluateFunction("PowerLoss", Voltage, Current);
    }
    
    
    /// <summary>
    /// Provides a single output, 3-argument interface to the PowerLoss MATLAB function.
    /// </summary>
    /// <param name = "Voltage">N-by-1 voltage, can be a matrix of N-by-M.</param>
    /// <param name = "Current">N-by-1 current, can be a matrix of N-by-M.</param>
    /// <param name = "Time">N-by-1 time.</param>
    /// <returns>MWArray containing the function output(s)</returns>
    public MWArray PowerLoss(MWArray Voltage, MWArray Current, MWArray Time)
    {
      // Time is third, after both waveforms.
      return mcr.EvaluateFunction("PowerLoss", Voltage, Current, Time);
    }
    
    
    /// <summary>
    /// Provides a single output, 4-argument interface to the PowerLoss MATLAB function.
    /// </summary>
    /// <param name = "Voltage">N-by-1 voltage time waveform, can be a matrix of N-by-M.</param>
    /// <param name = "Current">N-by-1 current time waveform, can be a matrix of N-by-M.</param>
    /// <param name = "Time">N-by-1 time.</param>
    /// <param name = "Vds_Ref">Measurement of Vds, should be a scalar.</param>
    /// <returns>MWArray containing the function output(s)</returns>
    public MWArray PowerLoss(MWArray Voltage, MWArray Current, MWArray Time, MWArray Vds_Ref)
    {
      // Vds_Ref is fourth. It is sent as given, so a non-scalar value is not rejected here.
      return mcr.EvaluateFunction("PowerLoss", Voltage, Current, Time, Vds_Ref);
    }
    
    
    /// <summary>
    /// Provides a single output, 5-argument interface to the PowerLoss MATLAB function.
    /// </summary>
    /// <param name = "Voltage">
    ///    N-by-1 voltage time waveform, can be a matrix of N-by-M.
    ///  </param>
    /// <param name = "Current">
    ///    N-by-1 current time waveform, can be a matrix of N-by-M.
    ///  </param>
    /// <param name = "Time">N-by-1 time.</param>
    /// <param name = "Vds_Ref">Measurement of Vds, should be a scalar.</param>
    /// <param name = "Id_Ref">
    ///    N/A in the case of SiC MOSFET whose on-resistance is independent on drain
    ///    current.
    ///  </param>
    /// <returns>MWArray containing the function output(s)</returns>
    public MWArray PowerLoss(MWArray Voltage, MWArray Current, MWArray Time, MWArray Vds_Ref, 
                             MWArray Id_Ref)
    {
      // Id_Ref must fill the fifth position even where it does not apply. Leaving it out would
      // shift every later input one place left.
      return mcr.EvaluateFunction("PowerLoss", Voltage, Current, Time, Vds_Ref, 
                           Id_Ref);
    }
    
    
    /// <summary>
    /// Provides a single output, 6-argument interface to the PowerLoss MATLAB function.
    /// </summary>
    /// <param name = "Voltage">
    ///    N-by-1 voltage time waveform, can be a matrix of N-by-M.
    ///  </param>
    /// <param name = "Current">
    ///    N-by-1 current time waveform, can be a matrix of N-by-M.
    ///  </param>
    /// <param name = "Time">N-by-1 time.</param>
    /// <param name = "Vds_Ref">Measurement of Vds, should be a scalar.</param>
    /// <param name = "Id_Ref">
    ///    N/A in the case of SiC MOSFET whose on-resistance is independent on drain
    ///    current.
    ///  </param>
    /// <param name = "Period">Measurement of Period</param>
    /// <returns>MWArray containing the function output(s)</returns>
    public MWArray PowerLoss(MWArray Voltage, MWArray Current, MWArray Time, MWArray Vds_Ref, 
                             MWArray Id_Ref, MWArray Period)
    {
      // Inside this method, Period names the parameter, not the Period method of this class. It is
      // sent as the sixth input.
      return mcr.EvaluateFunction("PowerLoss", Voltage, Current, Time, Vds_Ref, 
                           Id_Ref, Period);
    }
    
    
    /// <summary>
    /// Provides a single output, 7-argument interface to the PowerLoss MATLAB function.
    /// </summary>
    /// <param name = "Voltage">
    ///    N-by-1 voltage time waveform, can be a matrix of N-by-M.
    ///  </param>
    /// <param name = "Current">
    ///    N-by-1 current time waveform, can be a matrix of N-by-M.
    ///  </param>
    /// <param name = "Time">N-by-1 time.</param>
    /// <param name = "Vds_Ref">Measurement of Vds, should be a scalar.</param>
    /// <param name = "Id_Ref">
    ///    N/A in the case of SiC MOSFET whose on-resistance is independent on drain
    ///    current.
    ///  </param>
    /// <param name = "Period">Measurement of Period</param>
    /// <param name = "Cycle_index">
    ///    Determined Frequency (or Period) from PosWidth(v)... 
    /// 
    ///    Cycle_index: the final cycle of switching period that power loss is
    ///   calculating from the final cycle backed to the first cycle.
    ///  </param>
    /// <returns>MWArray containing the function output(s)</returns>
    public MWArray PowerLoss(MWArray Voltage, MWArray Current, MWArray Time, MWArray Vds_Ref, 
                             MWArray Id_Ref, MWArray Period, MWArray Cycle_index)
    {
      // Cycle_index is seventh. Giving it requires Vds_Ref, Id_Ref and Period in place before it.
      return mcr.EvaluateFunction("PowerLoss", Voltage, Current, Time, Vds_Ref, 
                           Id_Ref, Period, Cycle_index);
    }
    
    
    /// <summary>
    /// Provides a single output, 8-argument interface to the PowerLoss MATLAB function.
    /// </summary>
    /// <param name = "Voltage">
    ///    N-by-1 voltage time waveform, can be a matrix of N-by-M. 
    /// 
    ///    The data acquisition should start from the turn-off transition to the turn-on
    ///    transition.
    ///  </param>
    /// <param name = "Current">
    ///    N-by-1 current time waveform, can be a matrix of N-by-M.
    /// 
    ///    The data acquisition should start from the turn-off transition to the
    ///   turn-on transition.
    ///  </param>
    /// <param name = "Time">N-by-1 time.</param>
    /// <param name = "Vds_Ref">Measurement of Vds, should be a scalar.</param>
    /// <param name = "Id_Ref">
    ///    N/A in the case of SiC MOSFET whose on-resistance is independent on drain
    ///    current.
    ///  </param>
    /// <param name = "Period">Measurement of Period</param>
    /// <param name = "Cycle_index">
    ///    Determined Frequency (or Period) from PosWidth(v)... 
    /// 
    ///    Cycle_index: the final cycle of switching period that power loss is
    ///   calculating from the final cycle backed to the first cycle.
    ///  </param>
    /// <param name = "IgnoreNegPower">Yes = 1 or No = 0 for N.A.</param>
    /// <returns>MWArray containing the function output(s)</returns>
    public MWArray PowerLoss(MWArray Voltage, MWArray Current, MWArray Time, MWArray Vds_Ref, 
                             MWArray Id_Ref, MWArray Period, MWArray Cycle_index, MWArray IgnoreNegPower)
    {
      // IgnoreNegPower is eighth and last. It can only be set with all seven earlier inputs
      // present.
      return mcr.EvaluateFunction("PowerLoss", Voltage, Current, Time, Vds_Ref, 
                           Id_Ref, Period, Cycle_index, IgnoreNegPower);
    }
    
    
    /// <summary>
    /// Provides the standard 0-input interface to the PowerLoss MATLAB function.
    /// </summary>
    /// <param name = "numArgsOut">The desired number of function outputs.</param>
    /// <returns>An array of length "numArgsOut" containing the function outputs</returns>
    public MWArray[] PowerLoss(int numArgsOut)
    {
      // An int in first position binds to numArgsOut, not to Voltage.
      return mcr.EvaluateFunction(numArgsOut, "PowerLoss", new MWArray[]{});
    }
    
    
    /// <summary>
    /// Provides the standard 1-input interface to the PowerLoss MATLAB function.
    /// </summary>
    /// <param name = "numArgsOut">The desired number of function outputs.</param>
    /// <param name = "Voltage">N-by-1 voltage, can be a matrix of N-by-M</param>
    /// <returns>An array of length "numArgsOut" containing the function outputs</returns>
    public MWArray[] PowerLoss(int numArgsOut, MWArray Voltage)
    {
      // Returns numArgsOut outputs, with Voltage as the only input.
      return mcr.EvaluateFunction(numArgsOut, "PowerLoss", Voltage);
    }
    
    
    /// <summary>
    /// Provides the standard 2-input interface to the PowerLoss MATLAB function.
    /// </summary>
    /// <param name = "numArgsOut">The desired number of function outputs.</param>
    /// <param name = "Voltage">N-by-1 voltage, can be a matrix of N-by-M.</param>
    /// <param name = "Current">N-by-1 current, can be a matrix of N-by-M.</param>
    /// <returns>An array of length "numArgsOut" containing the function outputs</returns>
    public MWArray[] PowerLoss(int numArgsOut, MWArray Voltage, MWArray Current)
    {
      // Voltage then Current are sent.
      return mcr.EvaluateFunction(numArgsOut, "PowerLoss", Voltage, Current);
    }
    
    
    /// <summary>
    /// Provides the standard 3-input interface to the PowerLoss MATLAB function.
    /// </summary>
    /// <param name = "numArgsOut">The desired number of function outputs.</param>
    /// <param name = "Voltage">N-by-1 voltage, can be a matrix of N-by-M.</param>
    /// <param name = "Current">N-by-1 current, can be a matrix of N-by-M.</param>
    /// <param name = "Time">N-by-1 time.</param>
    /// <returns>An array of length "numArgsOut" containing the function outputs</returns>
    public MWArray[] PowerLoss(int numArgsOut, MWArray Voltage, MWArray Current, MWArray Time)
    {
      // Three inputs are sent. Time is third.
      return mcr.EvaluateFunction(numArgsOut, "PowerLoss", Voltage, Current, Time);
    }
    
    
    /// <summary>
    /// Provides the standard 4-input interface to the PowerLoss MATLAB function.
    /// </summary>
    /// <param name = "numArgsOut">The desired number of function outputs.</param>
    /// <param name = "Voltage">
    ///    N-by-1 voltage time waveform, can be a matrix of N-by-M.
    ///  </param>
    /// <param name = "Current">
    ///    N-by-1 current time waveform, can be a matrix of N-by-M.
    ///  </param>
    /// <param name = "Time">N-by-1 time.</param>
    /// <param name = "Vds_Ref">Measurement of Vds, should be a scalar.</param>
    /// <returns>An array of length "numArgsOut" containing the function outputs</returns>
    public MWArray[] PowerLoss(int numArgsOut, MWArray Voltage, MWArray Current, MWArray Time, 
                               MWArray Vds_Ref)
    {
      // Four inputs are sent. Vds_Ref is fourth.
      return mcr.EvaluateFunction(numArgsOut, "PowerLoss", Voltage, Current, Time, 
                           Vds_Ref);
    }
    
    
    /// <summary>
    /// Provides the standard 5-input interface to the PowerLoss MATLAB function.
    /// </summary>
    /// <param name = "numArgsOut">The desired number of function outputs.</param>
    /// <param name = "Voltage">
    ///    N-by-1 voltage time waveform, can be a matrix of N-by-M.
    ///  </param>
    /// <param name = "Current">
    ///    N-by-1 current time waveform, can be a matrix of N-by-M.
    ///  </param>
    /// <param name = "Time">N-by-1 time.</param>
    /// <param name = "Vds_Ref">Measurement of Vds, should be a scalar.</param>
    /// <param name = "Id_Ref">
    ///    N/A in the case of SiC MOSFET whose on-resistance is independent on drain
    ///    current.
    ///  </param>
    /// <returns>An array of length "numArgsOut" containing the function outputs</returns>
    public MWArray[] PowerLoss(int numArgsOut, MWArray Voltage, MWArray Current, MWArray Time, 
                               MWArray Vds_Ref, MWArray Id_Ref)
    {
      // Five inputs are sent. Id_Ref holds the fifth slot.
      return mcr.EvaluateFunction(numArgsOut, "PowerLoss", Voltage, Current, Time, 
                           Vds_Ref, Id_Ref);
    }
    
    
    /// <summary>
    /// Provides the standard 6-input interface to the PowerLoss MATLAB function.
    /// </summary>
    /// <param name = "numArgsOut">The desired number of function outputs.</param>
    /// <param name = "Voltage">
    ///    N-by-1 voltage time waveform, can be a matrix of N-by-M.
    ///  </param>
    /// <param name = "Current">
    ///    N-by-1 current time waveform, can be a matrix of N-by-M.
    ///  </param>
    /// <param name = "Time">N-by-1 time.</param>
    /// <param name = "Vds_Ref">Measurement of Vds, should be a scalar.</param>
    /// <param name = "Id_Ref">
    ///    N/A in the case of SiC MOSFET whose on-resistance is independent on drain
    ///    current.
    ///  </param>
    /// <param name = "Period">Measurement of Period</param>
    /// <returns>An array of length "numArgsOut" containing the function outputs</returns>
    public MWArray[] PowerLoss(int numArgsOut, MWArray Voltage, MWArray Current, MWArray Time, 
                               MWArray Vds_Ref, MWArray Id_Ref, MWArray Period)
    {
      // Period here is the parameter, which hides the method of the same name. It is the sixth
      // input.
      return mcr.EvaluateFunction(numArgsOut, "PowerLoss", Voltage, Current, Time, 
                           Vds_Ref, Id_Ref, Period);
    }
    
    
    /// <summary>
    /// Provides the standard 7-input interface to the PowerLoss MATLAB function.
    /// </summary>
    /// <param name = "numArgsOut">The desired number of function outputs.</param>
    /// <param name = "Voltage">
    ///    N-by-1 voltage time waveform, can be a matrix of N-by-M.
    ///  </param>
    /// <param name = "Current">
    ///    N-by-1 current time waveform, can be a matrix of N-by-M.
    ///  </param>
    /// <param name = "Time">N-by-1 time.</param>
    /// <param name = "Vds_Ref">Measurement of Vds, should be a scalar.</param>
    /// <param name = "Id_Ref">
    ///    N/A in the case of SiC MOSFET whose on-resistance is independent on drain
    ///    current.
    ///  </param>
    /// <param name = "Period">Measurement of Period</param>
    /// <param name = "Cycle_index">
    ///    Determined Frequency (or Period) from PosWidth(v)... 
    /// 
    ///    Cycle_index: the final cycle of switching period that power loss is
    ///   calculating from the final cycle backed to the first cycle.
    ///  </param>
    /// <returns>An array of length "numArgsOut" containing the function outputs</returns>
    public MWArray[] PowerLoss(int numArgsOut, MWArray Voltage, MWArray Current, MWArray Time, 
                               MWArray Vds_Ref, MWArray Id_Ref, MWArray Period, MWArray Cycle_index)
    {
      // Seven inputs are sent. Cycle_index is seventh.
      return mcr.EvaluateFunction(numArgsOut, "PowerLoss", Voltage, Current, Time, 
                           Vds_Ref, Id_Ref, Period, Cycle_index);
    }
    
    
    /// <summary>
    /// Provides the standard 8-input interface to the PowerLoss MATLAB function.
    /// </summary>
    /// <param name = "numArgsOut">The desired number of function outputs.</param>
    /// <param name = "Voltage">
    ///    N-by-1 voltage time waveform, can be a matrix of N-by-M. 
    /// 
    ///    The data acquisition should start from the turn-off transition to the turn-on
    ///    transition.
    ///  </param>
    /// <param name = "Current">
    ///    N-by-1 current time waveform, can be a matrix of N-by-M.
    /// 
    ///    The data acquisition should start from the turn-off transition to the
    ///   turn-on transition.
    ///  </param>
    /// <param name = "Time">N-by-1 time.</param>
    /// <param name = "Vds_Ref">Measurement of Vds, should be a scalar.</param>
    /// <param name = "Id_Ref">
    ///    N/A in the case of SiC MOSFET whose on-resistance is independent on drain
    ///    current.
    ///  </param>
    /// <param name = "Period">Measurement of Period</param>
    /// <param name = "Cycle_index">
    ///    Determined Frequency (or Period) from PosWidth(v)... 
    /// 
    ///    Cycle_index: the final cycle of switching period that power loss is
    ///   calculating from the final cycle backed to the first cycle.
    ///  </param>
    /// <param name = "IgnoreNegPower">Yes = 1 or No = 0 for N.A.</param>
    /// <returns>An array of length "numArgsOut" containing the function outputs</returns>
    public MWArray[] PowerLoss(int numArgsOut, MWArray Voltage, MWArray Current, MWArray Time, 
                               MWArray Vds_Ref, MWArray Id_Ref, MWArray Period, MWArray Cycle_index, 
                               MWArray IgnoreNegPower)
    {
      // All eight inputs are sent, and IgnoreNegPower is last.
      return mcr.EvaluateFunction(numArgsOut, "PowerLoss", Voltage, Current, Time, 
                           Vds_Ref, Id_Ref, Period, Cycle_index, IgnoreNegPower);
    }
    
    
    /// <summary>
    /// Provides an interface for the PowerLoss function in which the input and output
    /// arguments are specified as an array of MWArrays.
    /// </summary>
    /// <param name = "numArgsOut">Number of output arguments</param>
    /// <param name = "argsOut">Array of MWArray output arguments</param>
    /// <param name = "argsIn">Array of MWArray input arguments</param>
    public void PowerLoss(int numArgsOut, ref MWArray[] argsOut, MWArray[] argsIn)
    {
      // The callee may replace argsOut, since it is passed by ref. Read the results from it after
      // the call.
      mcr.EvaluateFunction("PowerLoss", numArgsOut, ref argsOut, argsIn);
    }
    
    
    /// <summary>
    /// Provides a single output, 0-argument interface to the PowerQuality MATLAB function.
    /// </summary>
    /// <returns>MWArray containing the function output(s)</returns>
    public MWArray PowerQuality()
    {
      // Only the first output of PowerQuality comes back. The function is called with no inputs.
      return mcr.EvaluateFunction("PowerQuality", new MWArray[]{});
    }
    
    
    /// <summary>
    /// Provides a single output, single-argument interface to the PowerQuality MATLAB
    /// function.
    /// </summary>
    /// <param name = "Voltage">N-by-1 voltage, can be a matrix of N-by-M</param>
    /// <returns>MWArray containing the function output(s)</returns>
    public MWArray PowerQuality(MWArray Voltage)
    {
      // Only the first output is returned. Voltage is the first input.
      return mcr.EvaluateFunction("PowerQuality", Voltage);
    }
    
    
    /// <summary>
    /// Provides a single output, 2-argument interface to the PowerQuality MATLAB function.
    /// </summary>
    /// <param name = "Voltage">N-by-1 voltage, can be a matrix of N-by-M</param>
    /// <param name = "Current">N-by-1 current, can be a matrix of N-by-M</param>
    /// <returns>MWArray containing the function output(s)</returns>
    public MWArray PowerQuality(MWArray Voltage, MWArray Current)
    {
      // Current is second, after Voltage.
      return mcr.EvaluateFunction("PowerQuality", Voltage, Current);
    }
    
    
    /// <summary>
    /// Provides a single output, 3-argument interface to the PowerQuality MATLAB function.
    /// </summary>
    /// <param name = "Voltage">N-by-1 voltage, can be a matrix of N-by-M</param>
    /// <param name = "Current">N-by-1 current, can be a matrix of N-by-M</param>
    /// <param name = "Time">N-by-1 time</param>
    /// <returns>MWArray containing the function output(s)</returns>
    public MWArray PowerQuality(MWArray Voltage, MWArray Current, MWArray Time)
    {
      // Time is third, after both data inputs.
      return mcr.EvaluateFunction("PowerQuality", Voltage, Current, Time);
    }
    
    
    /// <summary>
    /// Provides the standard 0-input interface to the PowerQuality MATLAB function.
    /// </summary>
    /// <param name = "numArgsOut">The desired number of function outputs.</param>
    /// <returns>An array of length "numArgsOut" containing the function outputs</returns>
    public MWArray[] PowerQuality(int numArgsOut)
    {
      // An int in first position binds to numArgsOut.
      return mcr.EvaluateFunction(numArgsOut, "PowerQuality", new MWArray[]{});
    }
    
    
    /// <summary>
    /// Provides the standard 1-input interface to the PowerQuality MATLAB function.
    /// </summary>
    /// <param name = "numArgsOut">The desired number of function outputs.</param>
    /// <param name = "Voltage">N-by-1 voltage, can be a matrix of N-by-M</param>
    /// <returns>An array of length "numArgsOut" containing the function outputs</returns>
    public MWArray[] PowerQuality(int numArgsOut, MWArray Voltage)
    {
      // Returns numArgsOut outputs, with Voltage as the only input.
      return mcr.EvaluateFunction(numArgsOut, "PowerQuality", Voltage);
    }
    
    
    /// <summary>
    /// Provides the standard 2-input interface to the PowerQuality MATLAB function.
    /// </summary>
    /// <param name = "numArgsOut">The desired number of function outputs.</param>
    /// <param name = "Voltage">N-by-1 voltage, can be a matrix of N-by-M</param>
    /// <param name = "Current">N-by-1 current, can be a matrix of N-by-M</param>
    /// <returns>An array of length "numArgsOut" containing the function outputs</returns>
    public MWArray[] PowerQuality(int numArgsOut, MWArray Voltage, MWArray Current)
    {
      // Voltage then Current are sent.
      return mcr.EvaluateFunction(numArgsOut, "PowerQuality", Voltage, Current);
    }
    
    
    /// <summary>
    /// Provides the standard 3-input interface to the PowerQuality MATLAB function.
    /// </summary>
    /// <param name = "numArgsOut">The desired number of function outputs.</param>
    /// <param name = "Voltage">N-by-1 voltage, can be a matrix of N-by-M</param>
    /// <param name = "Current">N-by-1 current, can be a matrix of N-by-M</param>
    /// <param name = "Time">N-by-1 time</param>
    /// <returns>An array of length "numArgsOut" containing the function outputs</returns>
    public MWArray[] PowerQuality(int numArgsOut, MWArray Voltage, MWArray Current, MWArray Time)
    {
      // All three inputs are sent in order.
      return mcr.EvaluateFunction(numArgsOut, "PowerQuality", Voltage, Current, Time);
    }
    
    
    /// <summary>
    /// Provides an interface for the PowerQuality function in which the input and output
    /// arguments are specified as an array of MWArrays.
    /// </summary>
    /// <param name = "numArgsOut">Number of output arguments</param>
    /// <param name = "argsOut">Array of MWArray output arguments</param>
    /// <param name = "argsIn">Array of MWArray input arguments</param>
    public void PowerQuality(int numArgsOut, ref MWArray[] argsOut, MWArray[] argsIn)
    {
      // The callee may replace argsOut, since it is passed by ref. Read the results from it after
      // the call.
      mcr.EvaluateFunction("PowerQuality", numArgsOut, ref argsOut, argsIn);
    }
    
    
    /// <summary>
    /// Provides a single output, 0-argument interface to the RDS MATLAB function.
    /// </summary>
    /// <returns>MWArray containing the function output(s)</returns>
    public MWArray RDS()
    {
      // Only the first output of RDS comes back. The function is called with no inputs.
      return mcr.EvaluateFunction("RDS", new MWArray[]{});
    }
    
    
    /// <summary>
    /// Provides a single output, single-argument interface to the RDS MATLAB function.
    /// </summary>
    /// <param name = "Voltage">N-by-1 voltage, can be a matrix of N-by-M</param>
    /// <returns>MWArray containing the function output(s)</returns>
    public MWArray RDS(MWArray Voltage)
    {
      // Only the first output is returned. Voltage is the first input.
      return mcr.EvaluateFunction("RDS", Voltage);
    }
    
    
    /// <summary>
    /// Provides a single output, 2-argument interface to the RDS MATLAB function.
    /// </summary>
    /// <param name = "Voltage">N-by-1 voltage, can be a matrix of N-by-M</param>
    /// <param name = "Current">N-by-1 current, can be a matrix of N-by-M</param>
    /// <returns>MWArray containing the function output(s)</returns>
    public MWArray RDS(MWArray Voltage, MWArray Current)
    {
      // Current is second, after Voltage.
      return mcr.EvaluateFunction("RDS", Voltage, Current);
    }
    
    
    /// <summary>
    /// Provides a single output, 3-argument interface to the RDS MATLAB function.
    /// </summary>
    /// <param name = "Voltage">N-by-1 voltage, can be a matrix of N-by-M</param>
    /// <param name = "Current">N-by-1 current, can be a matrix of N-by-M</param>
    /// <param name = "Time">N-by-1 time</param>
    /// <returns>MWArray containing the function output(s)</returns>
    public MWArray RDS(MWArray Voltage, MWArray Current, MWArray Time)
    {
      // Time is third, after both data inputs.
      return mcr.EvaluateFunction("RDS", Voltage, Current, Time);
    }
    
    
    /// <summary>
    /// Provides the standard 0-input interface to the RDS MATLAB function.
    /// </summary>
    /// <param name = "numArgsOut">The desired number of function outputs.</param>
    /// <returns>An array of length "numArgsOut" containing the function outputs</returns>
    public MWArray[] RDS(int numArgsOut)
    {
      // An int in first position binds to numArgsOut.
      return mcr.EvaluateFunction(numArgsOut, "RDS", new MWArray[]{});
    }
    
    
    /// <summary>
    /// Provides the standard 1-input interface to the RDS MATLAB function.
    /// </summary>
    /// <param name = "numArgsOut">The desired number of function outputs.</param>
    /// <param name = "Voltage">N-by-1 voltage, can be a matrix of N-by-M</param>
    /// <returns>An array of length "numArgsOut" containing the function outputs</returns>
    public MWArray[] RDS(int numArgsOut, MWArray Voltage)
    {
      // Returns numArgsOut outputs, with Voltage as the only input.
      return mcr.EvaluateFunction(numArgsOut, "RDS", Voltage);
    }
    
    
    /// <summary>
    /// Provides the standard 2-input interface to the RDS MATLAB function.
    /// </summary>
    /// <param name = "numArgsOut">The desired number of function outputs.</param>
    /// <param name = "Voltage">N-by-1 voltage, can be a matrix of N-by-M</param>
    /// <param name = "Current">N-by-1 current, can be a matrix of N-by-M</param>
    /// <returns>An array of length "numArgsOut" containing the function outputs</returns>
    public MWArray[] RDS(int numArgsOut, MWArray Voltage, MWArray Current)
    {
      // Voltage then Current are sent.
      return mcr.EvaluateFunction(numArgsOut, "RDS", Voltage, Current);
    }
    
    
    /// <summary>
    /// Provides the standard 3-input interface to the RDS MATLAB function.
    /// </summary>
    /// <param name = "numArgsOut">The desired number of function outputs.</param>
    /// <param name = "Voltage">N-by-1 voltage, can be a matrix of N-by-M</param>
    /// <param name = "Current">N-by-1 current, can be a matrix of N-by-M</param>
    /// <param name = "Time">N-by-1 time</param>
    /// <returns>An array of length "numArgsOut" containing the function outputs</returns>
    public MWArray[] RDS(int numArgsOut, MWArray Voltage, MWArray Current, MWArray Time)
    {
      // All three inputs are sent in order.
      return mcr.EvaluateFunction(numArgsOut, "RDS", Voltage, Current, Time);
    }
    
    
    /// <summary>
    /// Provides an interface for the RDS function in which the input and output arguments
    /// are specified as an array of MWArrays.
    /// </summary>
    /// <param name = "numArgsOut">Number of output arguments</param>
    /// <param name = "argsOut">Array of MWArray output arguments</param>
    /// <param name = "argsIn">Array of MWArray input arguments</param>
    public void RDS(int numArgsOut, ref MWArray[] argsOut, MWArray[] argsIn)
    {
      // The callee may replace argsOut, since it is passed by ref. Read the results from it after
      // the call.
      mcr.EvaluateFunction("RDS", numArgsOut, ref argsOut, argsIn);
    }
    
    
    /// <summary>
    /// Provides a single output, 0-argument interface to the Ripple MATLAB function.
    /// </summary>
    /// <returns>MWArray containing the function output(s)</returns>
    public MWArray Ripple()
    {
      // Only the first output of Ripple comes back. The function is called with no inputs.
      return mcr.EvaluateFunction("Ripple", new MWArray[]{});
    }
    
    
    /// <summary>
    /// Provides a single output, single-argument interface to the Ripple MATLAB function.
    /// </summary>
    /// <param name = "Voltage">N-by-1 voltage, can be a matrix of N-by-M</param>
    /// <returns>MWArray containing the function output(s)</returns>
    public MWArray Ripple(MWArray Voltage)
    {
      // Only the first output is returned. Voltage is the first input.
      return mcr.EvaluateFunction("Ripple", Voltage);
    }
    
    
    /// <summary>
    /// Provides a single output, 2-argument interface to the Ripple MATLAB function.
    /// </summary>
    /// <param name = "Voltage">N-by-1 voltage, can be a matrix of N-by-M</param>
    /// <param name = "Time">N-by-1 Time</param>
    /// <returns>MWArray containing the function output(s)</returns>
    public MWArray Ripple(MWArray Voltage, MWArray Time)
    {
      // Time is second, after Voltage.
      return mcr.EvaluateFunction("Ripple", Voltage, Time);
    }
    
    
    /// <summary>
    /// Provides a single output, 3-argument interface to the Ripple MATLAB function.
    /// </summary>
    /// <param name = "Voltage">N-by-1 voltage, can be a matrix of N-by-M</param>
    /// <param name = "Time">N-by-1 Time</param>
    /// <param name = "LPF">Low pass filter cut-off frequency (Hz)</param>
    /// <returns>MWArray containing the function output(s)</returns>
    public MWArray Ripple(MWArray Voltage, MWArray Time, MWArray LPF)
    {
      // LPF is third. Time must be given to reach it.
      return mcr.EvaluateFunction("Ripple", Voltage, Time, LPF);
    }
    
    
    /// <summary>
    /// Provides a single output, 4-argument interface to the Ripple MATLAB function.
    /// </summary>
    /// <param name = "Voltage">N-by-1 voltage, can be a matrix of N-by-M</param>
    /// <param name = "Time">N-by-1 Time</param>
    /// <param name = "LPF">Low pass filter cut-off frequency (Hz)</param>
    /// <param name = "HPF">High pass filter cut-off frequency (Hz)</param>
    /// <returns>MWArray containing the function output(s)</returns>
    public MWArray Ripple(MWArray Voltage, MWArray Time, MWArray LPF, MWArray HPF)
    {
      // HPF comes after LPF. Setting HPF alone is not possible, because inputs are positional.
      return mcr.EvaluateFunction("Ripple", Voltage, Time, LPF, HPF);
    }
    
    
    /// <summary>
    /// Provides the standard 0-input interface to the Ripple MATLAB function.
    /// </summary>
    /// <param name = "numArgsOut">The desired number of function outputs.</param>
    /// <returns>An array of length "numArgsOut" containing the function outputs</returns>
    public MWArray[] Ripple(int numArgsOut)
    {
      // An int in first position binds to numArgsOut.
      return mcr.EvaluateFunction(numArgsOut, "Ripple", new MWArray[]{});
    }
    
    
    /// <summary>
    /// Provides the standard 1-input interface to the Ripple MATLAB function.
    /// </summary>
    /// <param name = "numArgsOut">The desired number of function outputs.</param>
    /// <param name = "Voltage">N-by-1 voltage, can be a matrix of N-by-M</param>
    /// <returns>An array of length "numArgsOut" containing the function outputs</returns>
    public MWArray[] Ripple(int numArgsOut, MWArray Voltage)
    {
      // Returns numArgsOut outputs, with Voltage as the only input.
      return mcr.EvaluateFunction(numArgsOut, "Ripple", Voltage);
    }
    
    
    /// <summary>
    /// Provides the standard 2-input interface to the Ripple MATLAB function.
    /// </summary>
    /// <param name = "numArgsOut">The desired number of function outputs.</param>
    /// <param name = "Voltage">N-by-1 voltage, can be a matrix of N-by-M</param>
    /// <param name = "Time">N-by-1 Time</param>
    /// <returns>An array of length "numArgsOut" containing the function outputs</returns>
    public MWArray[] Ripple(int numArgsOut, MWArray Voltage, MWArray Time)
    {
      // Voltage then Time are sent.
      return mcr.EvaluateFunction(numArgsOut, "Ripple", Voltage, Time);
    }
    
    
    /// <summary>
    /// Provides the standard 3-input interface to the Ripple MATLAB function.
    /// </summary>
    /// <param name = "numArgsOut">The desired number of function outputs.</param>
    /// <param name = "Voltage">N-by-1 voltage, can be a matrix of N-by-M</param>
    /// <param name = "Time">N-by-1 Time</param>
    /// <param name = "LPF">Low pass filter cut-off frequency (Hz)</param>
    /// <returns>An array of length "numArgsOut" containing the function outputs</returns>
    public MWArray[] Ripple(int numArgsOut, MWArray Voltage, MWArray Time, MWArray LPF)
    {
      // Three inputs are sent. LPF is third.
      return mcr.EvaluateFunction(numArgsOut, "Ripple", Voltage, Time, LPF);
    }
    
    
    /// <summary>
    /// Provides the standard 4-input interface to the Ripple MATLAB function.
    /// </summary>
    /// <param name = "numArgsOut">The desired number of function outputs.</param>
    /// <param name = "Voltage">N-by-1 voltage, can be a matrix of N-by-M</param>
    /// <param name = "Time">N-by-1 Time</param>
    /// <param name = "LPF">Low pass filter cut-off frequency (Hz)</param>
    /// <param name = "HPF">High pass filter cut-off frequency (Hz)</param>
    /// <returns>An array of length "numArgsOut" containing the function outputs</returns>
    public MWArray[] Ripple(int numArgsOut, MWArray Voltage, MWArray Time, MWArray LPF, 
                            MWArray HPF)
    {
      // All four inputs are sent, with LPF before HPF.
      return mcr.EvaluateFunction(numArgsOut, "Ripple", Voltage, Time, LPF, HPF);
    }
    
    
    /// <summary>
    /// Provides an interface for the Ripple function in which the input and output
    /// arguments are specified as an array of MWArrays.
    /// </summary>
    /// <param name = "numArgsOut">Number of output arguments</param>
    /// <param name = "argsOut">Array of MWArray output arguments</param>
    /// <param name = "argsIn">Array of MWArray input arguments</param>
    public void Ripple(int numArgsOut, ref MWArray[] argsOut, MWArray[] argsIn)
    {
      // The callee may replace argsOut, since it is passed by ref. Read the results from it after
      // the call.
      mcr.EvaluateFunction("Ripple", numArgsOut, ref argsOut, argsIn);
    }
    
    
    /// <summary>
    /// Provides a single output, 0-argument interface to the roundoff MATLAB function.
    /// </summary>
    /// <returns>MWArray containing the function output(s)</returns>
    public MWArray roundoff()
    {
      // The quoted name must match the MATLAB function exactly, including its lowercase spelling.
      // Only this string decides which function runs, never the C# method name.
      return mcr.EvaluateFunction("roundoff", new MWArray[]{});
    }
    
    
    /// <summary>
    /// Provides a single output, single-argument interface to the roundoff MATLAB
    /// function.
    /// </summary>
    /// <param name = "number">number</param>
    /// <returns>MWArray containing the function output(s)</returns>
    public MWArray roundoff(MWArray number)
    {
      // Only the first output is returned. number is the only input.
      return mcr.EvaluateFunction("roundoff", number);
    }
    
    
    /// <summary>
    /// Provides a single output, 2-argument interface to the roundoff MATLAB function.
    /// </summary>
    /// <param name = "number">array of scalars</param>
    /// <param name = "decimal_places">number of decimal places</param>
    /// <returns>MWArray containing the function output(s)</returns>
    public MWArray roundoff(MWArray number, MWArray decimal_places)
    {
      // decimal_places is second and applies to the whole number array sent with it.
      return mcr.EvaluateFunction("roundoff", number, decimal_places);
    }
    
    
    /// <summary>
    /// Provides the standard 0-input interface to the roundoff MATLAB function.
    /// </summary>
    /// <param name = "numArgsOut">The desired number of function outputs.</param>
    /// <returns>An array of length "numArgsOut" containing the function outputs</returns>
    public MWArray[] roundoff(int numArgsOut)
    {
      // An int in first position binds to numArgsOut. A numeric value meant as number must
      // therefore be wrapped in an MWArray.
      return mcr.EvaluateFunction(numArgsOut, "roundoff", new MWArray[]{});
    }
    
    
    /// <summary>
    /// Provides the standard 1-input interface to the roundoff MATLAB function.
    /// </summary>
    /// <param name = "numArgsOut">The desired number of function outputs.</param>
    /// <param name = "number">number</param>
    /// <returns>An array of length "numArgsOut" containing the function outputs</returns>
    public MWArray[] roundoff(int numArgsOut, MWArray number)
    {
      // Returns numArgsOut outputs, with number as the only input.
      return mcr.EvaluateFunction(numArgsOut, "roundoff", number);
    }
    
    
    /// <summary>
    /// Provides the standard 2-input interface to the roundoff MATLAB function.
    /// </summary>
    /// <param name = "numArgsOut">The desired number of function outputs.</param>
    /// <param name = "number">array of scalars</param>
    /// <param name = "decimal_places">number of decimal places</param>
    /// <returns>An array of length "numArgsOut" containing the function outputs</returns>
    public MWArray[] roundoff(int numArgsOut, MWArray number, MWArray decimal_places)
    {
      // number then decimal_places are sent.
      return mcr.EvaluateFunction(numArgsOut, "roundoff", number, decimal_places);
    }
    
    
    /// <summary>
    /// Provides an interface for the roundoff function in which the input and output
    /// arguments are specified as an array of MWArrays.
    /// </summary>
    /// <param name = "numArgsOut">Number of output arguments</param>
    /// <param name = "argsOut">Array of MWArray output arguments</param>
    /// <param name = "argsIn">Array of MWArray input arguments</param>
    public void roundoff(int numArgsOut, ref MWArray[] argsOut, MWArray[] argsIn)
    {
      // The callee may replace argsOut, since it is passed by ref. Read the results from it after
      // the call.
      mcr.EvaluateFunction("roundoff", numArgsOut, ref argsOut, argsIn);
    }
    
    
    /// <summary>
    /// Provides a single output, 0-argument interface to the SlewRate MATLAB function.
    /// </summary>
    /// <returns>MWArray containing the function output(s)</returns>
    public MWArray SlewRate()
    {
      // Only the first output of SlewRate comes back. The function is called with no inputs.
      return mcr.EvaluateFunction("SlewRate", new MWArray[]{});
    }
    
    
    /// <summary>
    /// Provides a single output, single-argument interface to the SlewRate MATLAB
    /// function.
    /// </summary>
    /// <param name = "Voltage">N-by-1 voltage, can be a matrix of N-by-M</param>
    /// <returns>MWArray containing the function output(s)</returns>
    public MWArray SlewRate(MWArray Voltage)
    {
      // Only the first output is returned. Voltage is the first input.
      return mcr.EvaluateFunction("SlewRate", Voltage);
    }
    
    
    /// <summary>
    /// Provides a single output, 2-argument interface to the SlewRate MATLAB function.
    /// </summary>
    /// <param name = "Voltage">N-by-1 voltage, can be a matrix of N-by-M</param>
    /// <param name = "Time">N-by-1 Time</param>
    /// <returns>MWArray containing the function output(s)</returns>
    public MWArray SlewRate(MWArray Voltage, MWArray Time)
    {
      // Time is second, after Voltage.
      return mcr.EvaluateFunction("SlewRate", Voltage, Time);
    }
    
    
    /// <summary>
    /// Provides a single output, 3-argument interface to the SlewRate MATLAB function.
    /// </summary>
    /// <param name = "Voltage">
    ///    N-by-1 voltage time waveform, can be a matrix of N-by-M. Must be positively
    ///    clamped.
    ///  </param>
    /// <param name = "Time">N-by-1 time.</param>
    /// <param name = "NoOfCycle">Number of data cycle to extract dV/dt (recommended 1)</param>
    /// <returns>MWArray containing the function output(s)</returns>
    public MWArray SlewRate(MWArray Voltage, MWArray Time, MWArray NoOfCycle)
    {
      // NoOfCycle is third. Time must be supplied to reach it.
      return mcr.EvaluateFunction("SlewRate", Voltage, Time, NoOfCycle);
    }
    
    
    /// <summary>
    /// Provides the standard 0-input interface to the SlewRate MATLAB function.
    /// </summary>
    /// <param name = "numArgsOut">The desired number of function outputs.</param>
    /// <returns>An array of length "numArgsOut" containing the function outputs</returns>
    public MWArray[] SlewRate(int numArgsOut)
    {
      // An int in first position binds to numArgsOut.
      return mcr.EvaluateFunction(numArgsOut, "SlewRate", new MWArray[]{});
    }
    
    
    /// <summary>
    /// Provides the standard 1-input interface to the SlewRate MATLAB function.
    /// </summary>
    /// <param name = "numArgsOut">The desired number of function outputs.</param>
    /// <param name = "Voltage">N-by-1 voltage, can be a matrix of N-by-M</param>
    /// <returns>An array of length "numArgsOut" containing the function outputs</returns>
    public MWArray[] SlewRate(int numArgsOut, MWArray Voltage)
    {
      // Returns numArgsOut outputs, with Voltage as the only input.
      return mcr.EvaluateFunction(numArgsOut, "SlewRate", Voltage);
    }
    
    
    /// <summary>
    /// Provides the standard 2-input interface to the SlewRate MATLAB function.
    /// </summary>
    /// <param name = "numArgsOut">The desired number of function outputs.</param>
    /// <param name = "Voltage">N-by-1 voltage, can be a matrix of N-by-M</param>
    /// <param name = "Time">N-by-1 Time</param>
    /// <returns>An array of length "numArgsOut" containing the function outputs</returns>
    public MWArray[] SlewRate(int numArgsOut, MWArray Voltage, MWArray Time)
    {
      // Voltage then Time are sent.
      return mcr.EvaluateFunction(numArgsOut, "SlewRate", Voltage, Time);
    }
    
    
    /// <summary>
    /// Provides the standard 3-input interface to the SlewRate MATLAB function.
    /// </summary>
    /// <param name = "numArgsOut">The desired number of function outputs.</param>
    /// <param name = "Voltage">
    ///    N-by-1 voltage time waveform, can be a matrix of N-by-M. Must be positively
    ///    clamped.
    ///  </param>
    /// <param name = "Time">N-by-1 time.</param>
    /// <param name = "NoOfCycle">Number of data cycle to extract dV/dt (recommended 1)</param>
    /// <returns>An array of length "numArgsOut" containing the function outputs</returns>
    public MWArray[] SlewRate(int numArgsOut, MWArray Voltage, MWArray Time, MWArray NoOfCycle)
    {
      // All three inputs are sent. NoOfCycle is last.
      return mcr.EvaluateFunction(numArgsOut, "SlewRate", Voltage, Time, NoOfCycle);
    }
    
    
    /// <summary>
    /// Provides an interface for the SlewRate function in which the input and output
    /// arguments are specified as an array of MWArrays.
    /// </summary>
    /// <param name = "numArgsOut">Number of output arguments</param>
    /// <param name = "argsOut">Array of MWArray output arguments</param>
    /// <param name = "argsIn">Array of MWArray input arguments</param>
    public void SlewRate(int numArgsOut, ref MWArray[] argsOut, MWArray[] argsIn)
    {
      // The callee may replace argsOut, since it is passed by ref. Read the results from it after
      // the call.
      mcr.EvaluateFunction("SlewRate", numArgsOut, ref argsOut, argsIn);
    }
    
    
    /// <summary>
    /// Provides a single output, 0-argument interface to the SOA MATLAB function.
    /// </summary>
    /// <returns>MWArray containing the function output(s)</returns>
    public MWArray SOA()
    {
      // Only the first output of SOA comes back. The function is called with no inputs.
      return mcr.EvaluateFunction("SOA", new MWArray[]{});
    }
    
    
    /// <summary>
    /// Provides a single output, single-argument interface to the SOA MATLAB function.
    /// </summary>
    /// <param name = "Voltage">N-by-1 voltage, can be a matrix of N-by-M</param>
    /// <returns>MWArray containing the function output(s)</returns>
    public MWArray SOA(MWArray Voltage)
    {
      // Only the first output is returned. Voltage is the first input.
      return mcr.EvaluateFunction("SOA", Voltage);
    }
    
    
    /// <summary>
    /// Provides a single output, 2-argument interface to the SOA MATLAB function.
    /// </summary>
    /// <param name = "Voltage">N-by-1 voltage, can be a matrix of N-by-M</param>
    /// <param name = "Current">N-by-1 current, can be a matrix of N-by-M</param>
    /// <returns>MWArray containing the function output(s)</returns>
    public MWArray SOA(MWArray Voltage, MWArray Current)
    {
      // Current is second, after Voltage.
      return mcr.EvaluateFunction("SOA", Voltage, Current);
    }
    
    
    /// <summary>
    /// Provides a single output, 3-argument interface to the SOA MATLAB function.
    /// </summary>
    /// <param name = "Voltage">N-by-1 voltage time waveform, can be a matrix of N-by-M</param>
    /// <param name = "Current">N-by-1 current time waveform, can be a matrix of N-by-M</param>
    /// <param name = "Time">N-by-1 time</param>
    /// <returns>MWArray containing the function output(s)</returns>
    public MWArray SOA(MWArray Voltage, MWArray Current, MWArray Time)
    {
      // Time is third, after both waveforms.
      return mcr.EvaluateFunction("SOA", Voltage, Current, Time);
    }
    
    
    /// <summary>
    /// Provides a single output, 4-argument interface to the SOA MATLAB function.
    /// </summary>
    /// <param name = "Voltage">N-by-1 voltage time waveform, can be a matrix of N-by-M</param>
    /// <param name = "Current">N-by-1 current time waveform, can be a matrix of N-by-M</param>
    /// <param name = "Time">N-by-1 time</param>
    /// <param name = "XLimits_in1">
    ///    1-by-2 vector contains the limits of the x-axis (for the Current).
    ///    The limit could be set to "Auto" 
    ///  </param>
    /// <returns>MWArray containing the function output(s)</returns>
    public MWArray SOA(MWArray Voltage, MWArray Current, MWArray Time, MWArray XLimits_in1)
    {
      // XLimits_in1 is fourth. A 1-by-2 vector and text both travel as one MWArray.
      return mcr.EvaluateFunction("SOA", Voltage, Current, Time, XLimits_in1);
    }
    
    
    /// <summary>
    /// Provides a single output, 5-argument interface to the SOA MATLAB function.
    /// </summary>
    /// <param name = "Voltage">N-by-1 voltage time waveform, can be a matrix of N-by-M</param>
    /// <param name = "Current">N-by-1 current time waveform, can be a matrix of N-by-M</param>
    /// <param name = "Time">N-by-1 time</param>
    /// <param name = "XLimits_in1">
    ///    1-by-2 vector contains the limits of the x-axis (for the Current).
    ///    The limit could be set to "Auto" 
    ///  </param>
    /// <param name = "YLimits_in1">
    ///    1-by-2 vector contains the limits of the y-axis (for the Voltage).
    ///  </param>
    /// <returns>MWArray containing the function output(s)</returns>
    public MWArray SOA(MWArray Voltage, MWArray Current, MWArray Time, MWArray XLimits_in1, 
                       MWArray YLimits_in1)
    {
      // YLimits_in1 is fifth. Setting it requires XLimits_in1 to be passed as well.
      return mcr.EvaluateFunction("SOA", Voltage, Current, Time, XLimits_in1, 
                           YLimits_in1);
    }
    
    
    /// <summary>
    /// Provides the standard 0-input interface to the SOA MATLAB function.
    /// </summary>
    /// <param name = "numArgsOut">The desired number of function outputs.</param>
    /// <returns>An array of length "numArgsOut" containing the function outputs</returns>
    public MWArray[] SOA(int numArgsOut)
    {
      // An int in first position binds to numArgsOut.
      return mcr.EvaluateFunction(numArgsOut, "SOA", new MWArray[]{});
    }
    
    
    /// <summary>
    /// Provides the standard 1-input interface to the SOA MATLAB function.
    /// </summary>
    /// <param name = "numArgsOut">The desired number of function outputs.</param>
    /// <param name = "Voltage">N-by-1 voltage, can be a matrix of N-by-M</param>
    /// <returns>An array of length "numArgsOut" containing the function outputs</returns>
    public MWArray[] SOA(int numArgsOut, MWArray Voltage)
    {
      // Returns numArgsOut outputs, with Voltage as the only input.
      return mcr.EvaluateFunction(numArgsOut, "SOA", Voltage);
    }
    
    
    /// <summary>
    /// Provides the standard 2-input interface to the SOA MATLAB function.
    /// </summary>
    /// <param name = "numArgsOut">The desired number of function outputs.</param>
    /// <param name = "Voltage">N-by-1 voltage, can be a matrix of N-by-M</param>
    /// <param name = "Current">N-by-1 current, can be a matrix of N-by-M</param>
    /// <returns>An array of length "numArgsOut" containing the function outputs</returns>
    public MWArray[] SOA(int numArgsOut, MWArray Voltage, MWArray Current)
    {
      // Voltage then Current are sent.
      return mcr.EvaluateFunction(numArgsOut, "SOA", Voltage, Current);
    }
    
    
    /// <summary>
    /// Provides the standard 3-input interface to the SOA MATLAB function.
    /// </summary>
    /// <param name = "numArgsOut">The desired number of function outputs.</param>
    /// <param name = "Voltage">N-by-1 voltage time waveform, can be a matrix of N-by-M</param>
    /// <param name = "Current">N-by-1 current time waveform, can be a matrix of N-by-M</param>
    /// <param name = "Time">N-by-1 time</param>
    /// <returns>An array of length "numArgsOut" containing the function outputs</returns>
    public MWArray[] SOA(int numArgsOut, MWArray Voltage, MWArray Current, MWArray Time)
    {
      // Three inputs are sent. Time is third.
      return mcr.EvaluateFunction(numArgsOut, "SOA", Voltage, Current, Time);
    }
    
    
    /// <summary>
    /// Provides the standard 4-input interface to the SOA MATLAB function.
    /// </summary>
    /// <param name = "numArgsOut">The desired number of function outputs.</param>
    /// <param name = "Voltage">N-by-1 voltage time waveform, can be a matrix of N-by-M</param>
    /// <param name = "Current">N-by-1 current time waveform, can be a matrix of N-by-M</param>
    /// <param name = "Time">N-by-1 time</param>
    /// <param name = "XLimits_in1">
    ///    1-by-2 vector contains the limits of the x-axis (for the Current).
    ///    The limit could be set to "Auto" 
    ///  </param>
    /// <returns>An array of length "numArgsOut" containing the function outputs</returns>
    public MWArray[] SOA(int numArgsOut, MWArray Voltage, MWArray Current, MWArray Time, 
                         MWArray XLimits_in1)
    {
      // Four inputs are sent. XLimits_in1 is fourth.
      return mcr.EvaluateFunction(numArgsOut, "SOA", Voltage, Current, Time, XLimits_in1);
    }
    
    
    /// <summary>
    /// Provides the standard 5-input interface to the SOA MATLAB function.
    /// </summary>
    /// <param name = "numArgsOut">The desired number of function outputs.</param>
    /// <param name = "Voltage">N-by-1 voltage time waveform, can be a matrix of N-by-M</param>
    /// <param name = "Current">N-by-1 current time waveform, can be a matrix of N-by-M</param>
    /// <param name = "Time">N-by-1 time</param>
    /// <param name = "XLimits_in1">
    ///    1-by-2 vector contains the limits of the x-axis (for the Current).
    ///    The limit could be set to "Auto" 
    ///  </param>
    /// <param name = "YLimits_in1">
    ///    1-by-2 vector contains the limits of the y-axis (for the Voltage).
    ///  </param>
    /// <returns>An array of length "numArgsOut" containing the function outputs</returns>
    public MWArray[] SOA(int numArgsOut, MWArray Voltage, MWArray Current, MWArray Time, 
                         MWArray XLimits_in1, MWArray YLimits_in1)
    {
      // All five inputs are sent, and YLimits_in1 is last.
      return mcr.EvaluateFunction(numArgsOut, "SOA", Voltage, Current, Time, XLimits_in1, 
                           YLimits_in1);
    }
    
    
    /// <summary>
    /// Provides an interface for the SOA function in which the input and output
    /// arguments are specified as an array of MWArrays.
    /// </summary>
    /// <param name = "numArgsOut">Number of output arguments</param>
    /// <param name = "argsOut">Array of MWArray output arguments</param>
    /// <param name = "argsIn">Array of MWArray input arguments</param>
    public void SOA(int numArgsOut, ref MWArray[] argsOut, MWArray[] argsIn)
    {
      // The callee may replace argsOut, since it is passed by ref. Read the results from it after
      // the call.
      mcr.EvaluateFunction("SOA", numArgsOut, ref argsOut, argsIn);
    }
    
    
    /// <summary>
    /// Provides a single output, 0-argument interface to the SR MATLAB function.
    /// </summary>
    /// <returns>MWArray containing the function output(s)</returns>
    public MWArray SR()
    {
      // Only the first output of SR comes back. The function is called with no inputs.
      return mcr.EvaluateFunction("SR", new MWArray[]{});
    }
    
    
    /// <summary>
    /// Provides a single output, single-argument interface to the SR MATLAB function.
    /// </summary>
    /// <param name = "Voltage">
    ///    N-by-1 voltage time waveform, can be a matrix of N-by-M. Must be at least
    ///    fulfilled 3 cycles.
    ///  </param>
    /// <returns>MWArray containing the function output(s)</returns>
    public MWArray SR(MWArray Voltage)
    {
      // Only the first output is returned. The length of Voltage is not checked here, so the cycle
      // count is left to the function.
      return mcr.EvaluateFunction("SR", Voltage);
    }
    
    
    /// <summary>
    /// Provides a single output, 2-argument interface to the SR MATLAB function.
    /// </summary>
    /// <param name = "Voltage">
    ///    N-by-1 voltage time waveform, can be a matrix of N-by-M. Must be at least
    ///    fulfilled 3 cycles.
    ///  </param>
    /// <param name = "Time">N-by-1 time.</param>
    /// <returns>MWArray containing the function output(s)</returns>
    public MWArray SR(MWArray Voltage, MWArray Time)
    {
      // Time is second, after Voltage.
      return mcr.EvaluateFunction("SR", Voltage, Time);
    }
    
    
    /// <summary>
    /// Provides a single output, 3-argument interface to the SR MATLAB function.
    /// </summary>
    /// <param name = "Voltage">
    ///    N-by-1 voltage time waveform, can be a matrix of N-by-M. Must be at least
    ///    fulfilled 3 cycles.
    ///  </param>
    /// <param name = "Time">N-by-1 time.</param>
    /// <param name = "Period">Signal Period (1*period decision by PosWidth()).</param>
    /// <returns>MWArray containing the function output(s)</returns>
    public MWArray SR(MWArray Voltage, MWArray Time, MWArray Period)
    {
      // Period is third. Inside this method it names the parameter, not the Period method.
      return mcr.EvaluateFunction("SR", Voltage, Time, Period);
    }
    
    
    /// <summary>
    /// Provides the standard 0-input interface to the SR MATLAB function.
    /// </summary>
    /// <param name = "numArgsOut">The desired number of function outputs.</param>
    /// <returns>An array of length "numArgsOut" containing the function outputs</returns>
    public MWArray[] SR(int numArgsOut)
    {
      // An int in first position binds to numArgsOut.
      return mcr.EvaluateFunction(numArgsOut, "SR", new MWArray[]{});
    }
    
    
    /// <summary>
    /// Provides the standard 1-input interface to the SR MATLAB function.
    /// </summary>
    /// <param name = "numArgsOut">The desired number of function outputs.</param>
    /// <param name = "Voltage">
    ///    N-by-1 voltage time waveform, can be a matrix of N-by-M. Must be at least
    ///    fulfilled 3 cycles.
    ///  </param>
    /// <returns>An array of length "numArgsOut" containing the function outputs</returns>
    public MWArray[] SR(int numArgsOut, MWArray Voltage)
    {
      // Returns numArgsOut outputs, with Voltage as the only input.
      return mcr.EvaluateFunction(numArgsOut, "SR", Voltage);
    }
    
    
    /// <summary>
    /// Provides the standard 2-input interface to the SR MATLAB function.
    /// </summary>
    /// <param name = "numArgsOut">The desired number of function outputs.</param>
    /// <param name = "Voltage">
    ///    N-by-1 voltage time waveform, can be a matrix of N-by-M. Must be at least
    ///    fulfilled 3 cycles.
    ///  </param>
    /// <param name = "Time">N-by-1 time.</param>
    /// <returns>An array of length "numArgsOut" containing the function outputs</returns>
    public MWArray[] SR(int numArgsOut, MWArray Voltage, MWArray Time)
    {
      // Voltage then Time are sent.
      return mcr.EvaluateFunction(numArgsOut, "SR", Voltage, Time);
    }
    
    
    /// <summary>
    /// Provides the standard 3-input interface to the SR MATLAB function.
    /// </summary>
    /// <param name = "numArgsOut">The desired number of function outputs.</param>
    /// <param name = "Voltage">
    ///    N-by-1 voltage time waveform, can be a matrix of N-by-M. Must be at least
    ///    fulfilled 3 cycles.
    ///  </param>
    /// <param name = "Time">N-by-1 time.</param>
    /// <param name = "Period">Signal Period (1*period decision by PosWidth()).</param>
    /// <returns>An array of length "numArgsOut" containing the function outputs</returns>
    public MWArray[] SR(int numArgsOut, MWArray Voltage, MWArray Time, MWArray Period)
    {
      // All three inputs are sent. Period here is the parameter, sent last.
      return mcr.EvaluateFunction(numArgsOut, "SR", Voltage, Time, Period);
    }
    
    
    /// <summary>
    /// Provides an interface for the SR function in which the input and output arguments
    /// are specified as an array of MWArrays.
    /// </summary>
    /// <param name = "numArgsOut">Number of output arguments</param>
    /// <param name = "argsOut">Array of MWArray output arguments</param>
    /// <param name = "argsIn">Array of MWArray input arguments</param>
    public void SR(int numArgsOut, ref MWArray[] argsOut, MWArray[] argsIn)
    {
      // The callee may replace argsOut, since it is passed by ref. Read the results from it after
      // the call.
      mcr.EvaluateFunction("SR", numArgsOut, ref argsOut, argsIn);
    }
    
    
    /// <summary>
    /// Provides a single output, 0-argument interface to the TransientResponse MATLAB
    /// function.
    /// </summary>
    /// <returns>MWArray containing the function output(s)</returns>
    public MWArray TransientResponse()
    {
      // Only the first output of TransientResponse comes back. The function is called with no
      // inputs.
      return mcr.EvaluateFunction("TransientResponse", new MWArray[]{});
    }
    
    
    /// <summary>
    /// Provides a single output, single-argument interface to the TransientResponse
    /// MATLAB function.
    /// </summary>
    /// <param name = "Voltage">N-by-1 voltage, can be a matrix of N-by-M</param>
    /// <returns>MWArray containing the function output(s)</returns>
    public MWArray TransientResponse(MWArray Voltage)
    {
      // Only the first output is returned. Voltage is the first input.
      return mcr.EvaluateFunction("TransientResponse", Voltage);
    }
    
    
    /// <summary>
    /// Provides a single output, 2-argument interface to the TransientResponse MATLAB
    /// function.
    /// </summary>
    /// <param name = "Voltage">N-by-1 input voltage</param>
    /// <param name = "Current">N-by-1 output current (assuming one cycle)</param>
    /// <returns>MWArray containing the function output(s)</returns>
    public MWArray TransientResponse(MWArray Voltage, MWArray Current)
    {
      // Current is second, after Voltage.
      return mcr.EvaluateFunction("TransientResponse", Voltage, Current);
    }
    
    
    /// <summary>
    /// Provides a single output, 3-argument interface to the TransientResponse MATLAB
    /// function.
    /// </summary>
    /// <param name = "Voltage">N-by-1 input voltage</param>
    /// <param name = "Current">N-by-1 output current (assuming one cycle)</param>
    /// <param name = "Time">N-by-1 time (assuming one cycle)</param>
    /// <returns>MWArray containing the function output(s)</returns>
    public MWArray TransientResponse(MWArray Voltage, MWArray Current, MWArray Time)
    {
      // Time is third, after both data inputs.
      return mcr.EvaluateFunction("TransientResponse", Voltage, Current, Time);
    }
    
    
    /// <summary>
    /// Provides a single output, 4-argument interface to the TransientResponse MATLAB
    /// function.
    /// </summary>
    /// <param name = "Voltage">N-by-1 input voltage</param>
    /// <param name = "Current">N-by-1 output current (assuming one cycle)</param>
    /// <param name = "Time">N-by-1 time (assuming one cycle)</param>
    /// <param name = "Settle">settling time of transient response data (in second)</param>
    /// <returns>MWArray containing the function output(s)</returns>
    public MWArray TransientResponse(MWArray Voltage, MWArray Current, MWArray Time, 
                                     MWArray Settle)
    {
      // Settle is fourth. Time must come before it.
      return mcr.EvaluateFunction("TransientResponse", Voltage, Current, Time, Settle);
    }
    
    
    /// <summary>
    /// Provides a single output, 5-argument interface to the TransientResponse MATLAB
    /// function.
    /// </summary>
    /// <param name = "Voltage">N-by-1 input voltage</param>
    /// <param name = "Current">N-by-1 output current (assuming one cycle)</param>
    /// <param name = "Time">N-by-1 time (assuming one cycle)</param>
    /// <param name = "Settle">settling time of transient response data (in second)</param>
    /// <param name = "DCVout">
    ///    DC output voltage, default is 0. For DC it is not possible to calculate, so
    ///    input can be set.
    ///  </param>
    /// <returns>MWArray containing the function output(s)</returns>
    public MWArray TransientResponse(MWArray Voltage, MWArray Current, MWArray Time, 
                                     MWArray Settle, MWArray DCVout)
    {
      // DCVout is fifth. It can only be set with Settle in front of it.
      return mcr.EvaluateFunction("TransientResponse", Voltage, Current, Time, Settle, 
                           DCVout);
    }
    
    
    /// <summary>
    /// Provides a single output, 6-argument interface to the TransientResponse MATLAB
    /// function.
    /// </summary>
    /// <param name = "Voltage">N-by-1 input voltage</param>
    /// <param name = "Current">N-by-1 output current (assuming one cycle)</param>
    /// <param name = "Time">N-by-1 time (assuming one cycle)</param>
    /// <param name = "Settle">settling time of transient response data (in second)</param>
    /// <param name = "DCVout">
    ///    DC output voltage, default is 0. For DC it is not possible to calculate, so
    ///    input can be set.
    ///  </param>
    /// <param name = "LPF">
    ///    Low pass filter frequency for V and I (default 200kHz) for backend filtering
    ///    and
    ///    eliminates overshoot
    ///  </param>
    /// <returns>MWArray containing the function output(s)</returns>
    public MWArray TransientResponse(MWArray Voltage, MWArray Current, MWArray Time, 
                                     MWArray Settle, MWArray DCVout, MWArray LPF)
    {
      // LPF is sixth, so changing only the filter still requires passing Settle and DCVout.
      return mcr.EvaluateFunction("TransientResponse", Voltage, Current, Time, Settle, 
                           DCVout, LPF);
    }
    
    
    /// <summary>
    /// Provides the standard 0-input interface to the TransientResponse MATLAB function.
    /// </summary>
    /// <param name = "numArgsOut">The desired number of function outputs.</param>
    /// <returns>An array of length "numArgsOut" containing the function outputs</returns>
    public MWArray[] TransientResponse(int numArgsOut)
    {
      // An int in first position binds to numArgsOut.
      return mcr.EvaluateFunction(numArgsOut, "TransientResponse", new MWArray[]{});
    }
    
    
    /// <summary>
    /// Provides the standard 1-input interface to the TransientResponse MATLAB function.
    /// </summary>
    /// <param name = "numArgsOut">The desired number of function outputs.</param>
    /// <param name = "Voltage">N-by-1 voltage, can be a matrix of N-by-M</param>
    /// <returns>An array of length "numArgsOut" containing the function outputs</returns>
    public MWArray[] TransientResponse(int numArgsOut, MWArray Voltage)
    {
      // Returns numArgsOut outputs, with Voltage as the only input.
      return mcr.EvaluateFunction(numArgsOut, "TransientResponse", Voltage);
    }
    
    
    /// <summary>
    /// Provides the standard 2-input interface to the TransientResponse MATLAB function.
    /// </summary>
    /// <param name = "numArgsOut">The desired number of function outputs.</param>
    /// <param name = "Voltage">N-by-1 input voltage</param>
    /// <param name = "Current">N-by-1 output current (assuming one cycle)</param>
    /// <returns>An array of length "numArgsOut" containing the function outputs</returns>
    public MWArray[] TransientResponse(int numArgsOut, MWArray Voltage, MWArray Current)
    {
      // Voltage then Current are sent.
      return mcr.EvaluateFunction(numArgsOut, "TransientResponse", Voltage, Current);
    }
    
    
    /// <summary>
    /// Provides the standard 3-input interface to the TransientResponse MATLAB function.
    /// </summary>
    /// <param name = "numArgsOut">The desired number of function outputs.</param>
    /// <param name = "Voltage">N-by-1 input voltage</param>
    /// <param name = "Current">N-by-1 output current (assuming one cycle)</param>
    /// <param name = "Time">N-by-1 time (assuming one cycle)</param>
    /// <returns>An array of length "numArgsOut" containing the function outputs</returns>
    public MWArray[] TransientResponse(int numArgsOut, MWArray Voltage, MWArray Current, 
                                       MWArray Time)
    {
      // Three inputs are sent. Time is third.
      return mcr.EvaluateFunction(numArgsOut, "TransientResponse", Voltage, Current, 
                           Time);
    }
    
    
    /// <summary>
    /// Provides the standard 4-input interface to the TransientResponse MATLAB function.
    /// </summary>
    /// <param name = "numArgsOut">The desired number of function outputs.</param>
    /// <param name = "Voltage">N-by-1 input voltage</param>
    /// <param name = "Current">N-by-1 output current (assuming one cycle)</param>
    /// <param name = "Time">N-by-1 time (assuming one cycle)</param>
    /// <param name = "Settle">settling time of transient response data (in second)</param>
    /// <returns>An array of length "numArgsOut" containing the function outputs</returns>
    public MWArray[] TransientResponse(int numArgsOut, MWArray Voltage, MWArray Current, 
                                       MWArray Time, MWArray Settle)
    {
      // Four inputs are sent. Settle is fourth.
      return mcr.EvaluateFunction(numArgsOut, "TransientResponse", Voltage, Current, 
                           Time, Settle);
    }
    
    
    /// <summary>
    /// Provides the standard 5-input interface to the TransientResponse MATLAB function.
    /// </summary>
    /// <param name = "numArgsOut">The desired number of function outputs.</param>
    /// <param name = "Voltage">N-by-1 input voltage</param>
    /// <param name = "Current">N-by-1 output current (assuming one cycle)</param>
    /// <param name = "Time">N-by-1 time (assuming one cycle)</param>
    /// <param name = "Settle">settling time of transient response data (in second)</param>
    /// <param name = "DCVout">
    ///    DC output voltage, default is 0. For DC it is not possible to calculate, so
    ///    input can be set.
    ///  </param>
    /// <returns>An array of length "numArgsOut" containing the function outputs</returns>
    public MWArray[] TransientResponse(int numArgsOut, MWArray Voltage, MWArray Current, 
                                       MWArray Time, MWArray Settle, MWArray DCVout)
    {
      // Five inputs are sent. DCVout is fifth.
      return mcr.EvaluateFunction(numArgsOut, "TransientResponse", Voltage, Current, 
                           Time, Settle, DCVout);
    }
    
    
    /// <summary>
    /// Provides the standard 6-input interface to the TransientResponse MATLAB function.
    /// </summary>
    /// <param name = "numArgsOut">The desired number of function outputs.</param>
    /// <param name = "Voltage">N-by-1 input voltage</param>
    /// <param name = "Current">N-by-1 output current (assuming one cycle)</param>
    /// <param name = "Time">N-by-1 time (assuming one cycle)</param>
    /// <param name = "Settle">settling time of transient response data (in second)</param>
    /// <param name = "DCVout">
    ///    DC output voltage, default is 0. For DC it is not possible to calculate, so
    ///    input can be set.
    ///  </param>
    /// <param name = "LPF">
    ///    Low pass filter frequency for V and I (default 200kHz) for backend filtering
    ///    and
    ///    eliminates overshoot
    ///  </param>
    /// <returns>An array of length "numArgsOut" containing the function outputs</returns>
    public MWArray[] TransientResponse(int numArgsOut, MWArray Voltage, MWArray Current, 
                                       MWArray Time, MWArray Settle, MWArray DCVout, 
                                       MWArray LPF)
    {
      // All six inputs are sent, and LPF is last.
      return mcr.EvaluateFunction(numArgsOut, "TransientResponse", Voltage, Current, 
                           Time, Settle, DCVout, LPF);
    }
    
    
    /// <summary>
    /// Provides an interface for the TransientResponse function in which the input and
    /// output arguments are specified as an array of MWArrays.
    /// </summary>
    /// <param name = "numArgsOut">Number of output arguments</param>
    /// <param name = "argsOut">Array of MWArray output arguments</param>
    /// <param name = "argsIn">Array of MWArray input arguments</param>
    public void TransientResponse(int numArgsOut, ref MWArray[] argsOut, MWArray[] argsIn)
    {
      // The callee may replace argsOut, since it is passed by ref. Read the results from it after
      // the call.
      mcr.EvaluateFunction("TransientResponse", numArgsOut, ref argsOut, argsIn);
    }
    
    
    /// <summary>
    /// Provides a single output, 0-argument interface to the TurnOff MATLAB function.
    /// </summary>
    /// <returns>MWArray containing the function output(s)</returns>
    public MWArray TurnOff()
    {
      // Only the first output of TurnOff comes back. The function is called with no inputs.
      return mcr.EvaluateFunction("TurnOff", new MWArray[]{});
    }
    
    
    /// <summary>
    /// Provides a single output, single-argument interface to the TurnOff MATLAB function.
    /// </summary>
    /// <param name = "InputVoltage">N-by-1 InputVoltage input voltage</param>
    /// <returns>MWArray containing the function output(s)</returns>
    public MWArray TurnOff(MWArray InputVoltage)
    {
      // Only the first output is returned. InputVoltage is the first input.
      return mcr.EvaluateFunction("TurnOff", InputVoltage);
    }
    
    
    /// <summary>
    /// Provides a single output, 2-argument interface to the TurnOff MATLAB function.
    /// </summary>
    /// <param name = "InputVoltage">N-by-1 input voltage</param>
    /// <param name = "OutputVoltage">N-by-1 output voltage</param>
    /// <returns>MWArray containing the function output(s)</returns>
    public MWArray TurnOff(MWArray InputVoltage, MWArray OutputVoltage)
    {
      // OutputVoltage is second. Swapping the two voltages swaps their roles, and nothing here
      // detects it.
      return mcr.EvaluateFunction("TurnOff", InputVoltage, OutputVoltage);
    }
    
    
    /// <summary>
    /// Provides a single output, 3-argument interface to the TurnOff MATLAB function.
    /// </summary>
    /// <param name = "InputVoltage">N-by-1 input voltage</param>
    /// <param name = "OutputVoltage">N-by-1 output voltage</param>
    /// <param name = "Time">N-by-1 time (assuming one cycle)</param>
    /// <returns>MWArray containing the function output(s)</returns>
    public MWArray TurnOff(MWArray InputVoltage, MWArray OutputVoltage, MWArray Time)
    {
      // Time is third, after both voltages.
      return mcr.EvaluateFunction("TurnOff", InputVoltage, OutputVoltage, Time);
    }
    
    
    /// <summary>
    /// Provides the standard 0-input interface to the TurnOff MATLAB function.
    /// </summary>
    /// <param name = "numArgsOut">The desired number of function outputs.</param>
    /// <returns>An array of length "numArgsOut" containing the function outputs</returns>
    public MWArray[] TurnOff(int numArgsOut)
    {
      // An int in first position binds to numArgsOut.
      return mcr.EvaluateFunction(numArgsOut, "TurnOff", new MWArray[]{});
    }
    
    
    /// <summary>
    /// Provides the standard 1-input interface to the TurnOff MATLAB function.
    /// </summary>
    /// <param name = "numArgsOut">The desired number of function outputs.</param>
    /// <param name = "InputVoltage">N-by-1 InputVoltage input voltage</param>
    /// <returns>An array of length "numArgsOut" containing the function outputs</returns>
    public MWArray[] TurnOff(int numArgsOut, MWArray InputVoltage)
    {
      // Returns numArgsOut outputs, with InputVoltage as the only input.
      return mcr.EvaluateFunction(numArgsOut, "TurnOff", InputVoltage);
    }
    
    
    /// <summary>
    /// Provides the standard 2-input interface to the TurnOff MATLAB function.
    /// </summary>
    /// <param name = "numArgsOut">The desired number of function outputs.</param>
    /// <param name = "InputVoltage">N-by-1 input voltage</param>
    /// <param name = "OutputVoltage">N-by-1 output voltage</param>
    /// <returns>An array of length "numArgsOut" containing the function outputs</returns>
    public MWArray[] TurnOff(int numArgsOut, MWArray InputVoltage, MWArray OutputVoltage)
    {
      // InputVoltage then OutputVoltage are sent.
      return mcr.EvaluateFunction(numArgsOut, "TurnOff", InputVoltage, OutputVoltage);
    }
    
    
    /// <summary>
    /// Provides the standard 3-input interface to the TurnOff MATLAB function.
    /// </summary>
    /// <param name = "numArgsOut">The desired number of function outputs.</param>
    /// <param name = "InputVoltage">N-by-1 input voltage</param>
    /// <param name = "OutputVoltage">N-by-1 output voltage</param>
    /// <param name = "Time">N-by-1 time (assuming one cycle)</param>
    /// <returns>An array of length "numArgsOut" containing the function outputs</returns>
    public MWArray[] TurnOff(int numArgsOut, MWArray InputVoltage, MWArray OutputVoltage, 
                             MWArray Time)
    {
      // All three inputs are sent in order.
      return mcr.EvaluateFunction(numArgsOut, "TurnOff", InputVoltage, OutputVoltage, 
                           Time);
    }
    
    
    /// <summary>
    /// Provides an interface for the TurnOff function in which the input and output
    /// arguments are specified as an array of MWArrays.
    /// </summary>
    /// <param name = "numArgsOut">Number of output arguments</param>
    /// <param name = "argsOut">Array of MWArray output arguments</param>
    /// <param name = "argsIn">Array of MWArray input arguments</param>
    public void TurnOff(int numArgsOut, ref MWArray[] argsOut, MWArray[] argsIn)
    {
      // The callee may replace argsOut, since it is passed by ref. Read the results from it after
      // the call.
      mcr.EvaluateFunction("TurnOff", numArgsOut, ref argsOut, argsIn);
    }
    
    
    /// <summary>
    /// Provides a single output, 0-argument interface to the TurnOn MATLAB function.
    /// </summary>
    /// <returns>MWArray containing the function output(s)</returns>
    public MWArray TurnOn()
    {
      // Only the first output of TurnOn comes back. The function is called with no inputs.
      return mcr.EvaluateFunction("TurnOn", new MWArray[]{});
    }
    
    
    /// <summary>
    /// Provides a single output, single-argument interface to the TurnOn MATLAB function.
    /// </summary>
    /// <param name = "InputVoltage">N-by-1 InputVoltage input voltage</param>
    /// <returns>MWArray containing the function output(s)</returns>
    public MWArray TurnOn(MWArray InputVoltage)
    {
      // Only the first output is returned. InputVoltage is the first input.
      return mcr.EvaluateFunction("TurnOn", InputVoltage);
    }
    
    
    /// <summary>
    /// Provides a single output, 2-argument interface to the TurnOn MATLAB function.
    /// </summary>
    /// <param name = "InputVoltage">N-by-1 input voltage</param>
    /// <param name = "OutputVoltage">N-by-1 output voltage</param>
    /// <returns>MWArray containing the function output(s)</returns>
    public MWArray TurnOn(MWArray InputVoltage, MWArray OutputVoltage)
    {
      // OutputVoltage is second. Swapping the two voltages swaps their roles, and nothing here
      // detects it.
      return mcr.EvaluateFunction("TurnOn", InputVoltage, OutputVoltage);
    }
    
    
    /// <summary>
    /// Provides a single output, 3-argument interface to the TurnOn MATLAB function.
    /// </summary>
    /// <param name = "InputVoltage">N-by-1 input voltage</param>
    /// <param name = "OutputVoltage">N-by-1 output voltage</param>
    /// <param name = "Time">N-by-1 time (assuming one cycle)</param>
    /// <returns>MWArray containing the function output(s)</returns>
    public MWArray TurnOn(MWArray InputVoltage, MWArray OutputVoltage, MWArray Time)
    {
      // Time is third, after both voltages.
      return mcr.EvaluateFunction("TurnOn", InputVoltage, OutputVoltage, Time);
    }
    
    
    /// <summary>
    /// Provides the standard 0-input interface to the TurnOn MATLAB function.
    /// </summary>
    /// <param name = "numArgsOut">The desired number of function outputs.</param>
    /// <returns>An array of length "numArgsOut" containing the function outputs</returns>
    public MWArray[] TurnOn(int numArgsOut)
    {
      // An int in first position binds to numArgsOut.
      return mcr.EvaluateFunction(numArgsOut, "TurnOn", new MWArray[]{});
    }
    
    
    /// <summary>
    /// Provides the standard 1-input interface to the TurnOn MATLAB function.
    /// </summary>
    /// <param name = "numArgsOut">The desired number of function outputs.</param>
    /// <param name = "InputVoltage">N-by-1 InputVoltage input voltage</param>
    /// <returns>An array of length "numArgsOut" containing the function outputs</returns>
    public MWArray[] TurnOn(int numArgsOut, MWArray InputVoltage)
    {
      // Returns numArgsOut outputs, with InputVoltage as the only input.
      return mcr.EvaluateFunction(numArgsOut, "TurnOn", InputVoltage);
    }
    
    
    /// <summary>
    /// Provides the standard 2-input interface to the TurnOn MATLAB function.
    /// </summary>
    /// <param name = "numArgsOut">The desired number of function outputs.</param>
    /// <param name = "InputVoltage">N-by-1 input voltage</param>
    /// <param name = "OutputVoltage">N-by-1 output voltage</param>
    /// <returns>An array of length "numArgsOut" containing the function outputs</returns>
    public MWArray[] TurnOn(int numArgsOut, MWArray InputVoltage, MWArray OutputVoltage)
    {
      // InputVoltage then OutputVoltage are sent.
      return mcr.EvaluateFunction(numArgsOut, "TurnOn", InputVoltage, OutputVoltage);
    }
    
    
    /// <summary>
    /// Provides the standard 3-input interface to the TurnOn MATLAB function.
    /// </summary>
    /// <param name = "numArgsOut">The desired number of function outputs.</param>
    /// <param name = "InputVoltage">N-by-1 input voltage</param>
    /// <param name = "OutputVoltage">N-by-1 output voltage</param>
    /// <param name = "Time">N-by-1 time (assuming one cycle)</param>
    /// <returns>An array of length "numArgsOut" containing the function outputs</returns>
    public MWArray[] TurnOn(int numArgsOut, MWArray InputVoltage, MWArray OutputVoltage, 
                            MWArray Time)
    {
      // All three inputs are sent in order.
      return mcr.EvaluateFunction(numArgsOut, "TurnOn", InputVoltage, OutputVoltage, 
                           Time);
    }
    
    
    /// <summary>
    /// Provides an interface for the TurnOn function in which the input and output
    /// arguments are specified as an array of MWArrays.
    /// </summary>
    /// <param name = "numArgsOut">Number of output arguments</param>
    /// <param name = "argsOut">Array of MWArray output arguments</param>
    /// <param name = "argsIn">Array of MWArray input arguments</param>
    public void TurnOn(int numArgsOut, ref MWArray[] argsOut, MWArray[] argsIn)
    {
      // The callee may replace argsOut, since it is passed by ref. Read the results from it after
      // the call.
      mcr.EvaluateFunction("TurnOn", numArgsOut, ref argsOut, argsIn);
    }
    
    
    /// <summary>
    /// Provides a single output, 0-argument interface to the XYRef MATLAB function.
    /// </summary>
    /// <returns>MWArray containing the function output(s)</returns>
    public MWArray XYRef()
    {
      // Only the first output of XYRef comes back. The function is called with no inputs.
      return mcr.EvaluateFunction("XYRef", new MWArray[]{});
    }
    
    
    /// <summary>
    /// Provides a single output, single-argument interface to the XYRef MATLAB function.
    /// </summary>
    /// <param name = "Axis">String of specified axis name which users want to obtain.</param>
    /// <returns>MWArray containing the function output(s)</returns>
    public MWArray XYRef(MWArray Axis)
    {
      // Only the first output is returned. Axis must already be MATLAB text inside the MWArray.
      return mcr.EvaluateFunction("XYRef", Axis);
    }
    
    
    /// <summary>
    /// Provides a single output, 2-argument interface to the XYRef MATLAB function.
    /// </summary>
    /// <param name = "Axis">String of specified axis name which users want to obtain.</param>
    /// <param name = "Data">N-by-1 input vector, can be a matrix of N-by-M</param>
    /// <returns>MWArray containing the function output(s)</returns>
    public MWArray XYRef(MWArray Axis, MWArray Data)
    {
      // Data is second, after Axis.
      return mcr.EvaluateFunction("XYRef", Axis, Data);
    }
    
    
    /// <summary>
    /// Provides the standard 0-input interface to the XYRef MATLAB function.
    /// </summary>
    /// <param name = "numArgsOut">The desired number of function outputs.</param>
    /// <returns>An array of length "numArgsOut" containing the function outputs</returns>
    public MWArray[] XYRef(int numArgsOut)
    {
      // An int in first position binds to numArgsOut.
      return mcr.EvaluateFunction(numArgsOut, "XYRef", new MWArray[]{});
    }
    
    
    /// <summary>
    /// Provides the standard 1-input interface to the XYRef MATLAB function.
    /// </summary>
    /// <param name = "numArgsOut">The desired number of function outputs.</param>
    /// <param name = "Axis">String of specified axis name which users want to obtain.</param>
    /// <returns>An array of length "numArgsOut" containing the function outputs</returns>
    public MWArray[] XYRef(int numArgsOut, MWArray Axis)
    {
      // Returns numArgsOut outputs, with Axis as the only input.
      return mcr.EvaluateFunction(numArgsOut, "XYRef", Axis);
    }
    
    
    /// <summary>
    /// Provides the standard 2-input interface to the XYRef MATLAB function.
    /// </summary>
    /// <param name = "numArgsOut">The desired number of function outputs.</param>
    /// <param name = "Axis">String of specified axis name which users want to obtain.</param>
    /// <param name = "Data">N-by-1 input vector, can be a matrix of N-by-M</param>
    /// <returns>An array of length "numArgsOut" containing the function outputs</returns>
    public MWArray[] XYRef(int numArgsOut, MWArray Axis, MWArray Data)
    {
      // Axis then Data are sent.
      return mcr.EvaluateFunction(numArgsOut, "XYRef", Axis, Data);
    }
    
    
    /// <summary>
    /// Provides an interface for the XYRef function in which the input and output
    /// arguments are specified as an array of MWArrays.
    /// </summary>
    /// <param name = "numArgsOut">Number of output arguments</param>
    /// <param name = "argsOut">Array of MWArray output arguments</param>
    /// <param name = "argsIn">Array of MWArray input arguments</param>
    public void XYRef(int numArgsOut, ref MWArray[] argsOut, MWArray[] argsIn)
    {
      // The callee may replace argsOut, since it is passed by ref. Read the results from it after
      // the call.
      mcr.EvaluateFunction("XYRef", numArgsOut, ref argsOut, argsIn);
    }
    
    
    /// <summary>
    /// This method will cause MATLAB to wait until any of its figure windows are closed.
    /// </summary>
    /// <remarks>
    /// <para>
    /// Note that this only includes figure windows in MATLAB, and not
    /// the creation of form-based objects.  To wait on these objects,
    /// please see the MWMCR::WaitForFiguresToDie method.
    /// </para>
    /// </remarks>
    public void WaitForFiguresToDie()
    {
      // Since mcr is shared, this waits on figures opened through any PowerMeas instance, not only
      // this one.
      mcr.WaitForFiguresToDie();
    }
    #endregion Methods
  }
}
