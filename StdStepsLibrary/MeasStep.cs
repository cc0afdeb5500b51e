using System;
using Keysight.STF.Type;
using System.Xml.Serialization;
using System.Text.RegularExpressions;
using System.Threading;

namespace StdStepsLibrary
{
    /// <summary>
    /// MeasStep is based on CommandStep. Used to measure a command. Unlike Commandstep, we 
    /// have the option to check for valid return
    /// </summary>
    public class MeasStep : Step
    {
        // WaitForValid var
        private bool m_WaitForValid = false;
        // Max no of Attempts to query for valid return
        private int m_MaxAttempts;
        // Waiting interval between queries
        private int m_WaitInterval = 1000;                  // in millisec
        // Invalid value
        private const double INVALID_VALUE = 9.999999e+37;

        public bool WaitForValid
        {
            get { return m_WaitForValid; }
            set { m_WaitForValid = value; }
        }

        public int MaxAttempts
        {
            get { return m_MaxAttempts; }
            set { m_MaxAttempts = value; }
        }

        public int WaitInterval
        {
            get { return m_WaitInterval; }
            set { m_WaitInterval = value; }
        }

        public MeasStep()
        {
        }

        public override bool PerformStep()
        {
            return DoScopeQuery(Action);
        }

        public bool DoScopeQuery(string cmd)
        {
            bool retVal = false;

            try
            {
                Regex instrCmd = new Regex(@"^\s*%(.*):([^%]*)%\s*=\s*(.*)$", RegexOptions.None);
                Match matchCmd = instrCmd.Match(cmd);
                if (!matchCmd.Success)
                {
                    throw new STFException("Invalid query expression: " + cmd);
                }

                // Group 1 may contain colons; the name is the text after the last colon.
                string varName = matchCmd.Groups[2].Value;
                String query    = DataAPI.SubsituteExpression(matchCmd.Groups[3].Value);

                // The *OPC? reply is discarded so a stale reply still in the queue is not read as
                // the measurement.
                DeviceAPI.QueryDevice("*OPC?\n");                   // flush output queue - get rid of "13" garbage

                // do the query
                string response = DeviceAPI.QueryDevice(query);
                if (response == null)
                {
                    throw new STFException("timeout issuing query: " + query);
                }

                // wait for a valid reading
                if (WaitForValid == true)
                {
                    // MaxAttempts counts the first query, so 3 means up to two retries,
                    // WaitInterval milliseconds apart; zero or one means no retry.
                    int i = 1;
                    double result = double.Parse(response);
                    while ((result == INVALID_VALUE) && (i < MaxAttempts))
                    {
                        System.Threading.Thread.Sleep(WaitInterval);
                        response = DeviceAPI.QueryDevice(query);
                        result = double.Parse(response);
                        i++;
                    }
                }     

                DataAPI.AssignExpression("%" + matchCmd.Groups[1].Value + ":" + varName + "%=" + response);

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
