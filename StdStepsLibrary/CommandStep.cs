using System;
using Keysight.STF.Type;
using System.Xml.Serialization;
using System.Xml;
using System.Threading;

namespace StdStepsLibrary
{
    /// <summary>
    /// Summary description for CommandStep.
    /// </summary>
    public class CommandStep : Step
    {
        // The only variable used in commandstep
        private int m_Timeout = 20000;                              // Bump from 5s to 20s!

        [XmlAttribute("timeout")]
        public int Timeout
        {
            get { return m_Timeout; }
            set { m_Timeout = value; }
        }

        /// <summary>
        /// Vanilla CommandStep(). You have to call again xml loader to load tags and a new
        /// DoScopeCmd() module to work with everything that you have expanded, either tags 
        /// or this .cs module
        /// </summary>
        public CommandStep()
        {
        }

        public override bool PerformStep()
        {
            return DoScopeCmd(Action);
        }

        public bool DoScopeCmd(string command)
        {
            bool retVal = false;
            string cmd=string.Empty;

            try
            {
                DeviceAPI.SetTimeout( m_Timeout );

                // The status check runs on the unsubstituted text, so a command hidden in a
                // variable gets no status message.
                if (command.ToUpper().IndexOf(":DIG") != -1)
                {
                    UserInterfaceAPI.ChangeDisplayStatus("Attempting Scope Acquisition.  Please Wait...", "Acquiring Data...");
                }
                else if (command.ToUpper().IndexOf(":MTES:ALIGN") != -1)
                {
                    UserInterfaceAPI.ChangeDisplayStatus("Attempting Mask Align.  Please Wait...", "Aligning Mask...");
                }

                // Substitue first
                cmd = DataAPI.SubsituteExpression(command);

                // Do something
                if (cmd.IndexOf("?") != -1)
                {
                    DeviceAPI.QueryDevice(cmd);
                }
                else
                {
                    DeviceAPI.SendCommandToDevice(cmd);
                }

                retVal = true;
            }
            catch
            {
                throw;
            }

            return retVal;
        }
    }
}
