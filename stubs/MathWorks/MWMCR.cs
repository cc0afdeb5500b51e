// Stand-in for the MATLAB runtime's component host (MathWorks.MATLAB.NET.Utility.MWMCR), which
// cannot be had here. It holds no measurement logic: it runs a function by calling the C# method
// of that name in the assembly that constructed it, a public static method
// "MWArray[] Name(int numArgsOut, MWArray[] args)" of a public static class.
using System;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;
using MathWorks.MATLAB.NET.Arrays;

namespace MathWorks.MATLAB.NET.Utility
{
    public class MWMCR
    {
        private readonly Assembly m_Component;

        /// <summary>
        /// True once the array side is loaded; nothing here needs starting first.
        /// </summary>
        public static bool MCRAppInitialized
        {
            get { return true; }
        }

        /// <summary>
        /// Binds to the functions of the calling assembly. The path and the embedded archive
        /// stream are not needed, because the functions are compiled into that assembly.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public MWMCR(string componentId, string componentPath, Stream embeddedCtfStream, bool isLibrary)
        {
            m_Component = Assembly.GetCallingAssembly();
        }

        /// <summary>
        /// Runs the function for its first output only.
        /// </summary>
        public MWArray EvaluateFunction(string functionName, params MWArray[] argsIn)
        {
            return EvaluateFunction(1, functionName, argsIn)[0];
        }

        /// <summary>
        /// Runs the function and returns its first numArgsOut outputs.
        /// </summary>
        public MWArray[] EvaluateFunction(int numArgsOut, string functionName, params MWArray[] argsIn)
        {
            MethodInfo function = FindFunction(functionName);
            MWArray[] outputs;
            try
            {
                outputs = (MWArray[])function.Invoke(null, new object[] { numArgsOut, argsIn ?? new MWArray[0] });
            }
            catch (TargetInvocationException e)
            {
                ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                throw;
            }
            if (numArgsOut > outputs.Length)
                throw new ArgumentException(functionName + " gives " + outputs.Length + " outputs; " + numArgsOut + " were asked for.");
            MWArray[] result = new MWArray[numArgsOut];
            Array.Copy(outputs, result, numArgsOut);
            return result;
        }

        /// <summary>
        /// Runs the function and puts its first numArgsOut outputs in argsOut.
        /// </summary>
        public void EvaluateFunction(string functionName, int numArgsOut, ref MWArray[] argsOut, MWArray[] argsIn)
        {
            argsOut = EvaluateFunction(numArgsOut, functionName, argsIn);
        }

        /// <summary>
        /// The functions open no figure windows, so there is nothing to wait for.
        /// </summary>
        public void WaitForFiguresToDie()
        {
        }

        private MethodInfo FindFunction(string functionName)
        {
            foreach (Type type in m_Component.GetExportedTypes())
            {
                MethodInfo method = type.GetMethod(functionName, BindingFlags.Public | BindingFlags.Static, null,
                                                   new Type[] { typeof(int), typeof(MWArray[]) }, null);
                if (method != null && method.ReturnType == typeof(MWArray[]))
                    return method;
            }
            throw new MissingMethodException("No function named " + functionName + " in " + m_Component.GetName().Name + ".");
        }
    }
}
