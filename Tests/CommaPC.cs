using System;
using System.Globalization;
using System.Threading;

namespace Tests
{
    /// <summary>
    /// Test helper: runs an action as on a PC whose culture has comma decimals.
    /// </summary>
    public static class CommaPC
    {
        /// <summary>
        /// Runs the action in the de-DE culture, on this thread and on the threads started
        /// meanwhile (the core's run, the steps' dialogs).
        /// </summary>
        public static void Run(Action action)
        {
            CultureInfo culture = Thread.CurrentThread.CurrentCulture;
            Thread.CurrentThread.CurrentCulture = CultureInfo.DefaultThreadCurrentCulture = new CultureInfo("de-DE");
            try
            {
                action();
            }
            finally
            {
                Thread.CurrentThread.CurrentCulture = culture;
                CultureInfo.DefaultThreadCurrentCulture = null;
            }
        }
    }
}
