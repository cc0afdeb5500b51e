using System;
using Keysight.STF.Type;
using System.Xml.Serialization;
using System.Windows.Forms;
using System.Text.RegularExpressions;

namespace StdStepsLibrary
{
    /// <summary>
    /// Evaluates "%scope:name% = expression" after substitution and assigns the numeric result.
    /// </summary>
    public class ComputeStep : Step
    {
        /// <summary>
        /// Greedy patterns match the last min( or max( on the line; only min and margin are handled
        /// in DoMinMax. An argument of min or margin has balanced parentheses and no comma outside
        /// them, so the call matched is the innermost one.
        /// </summary>
        const string ARG = @"((?:[^(),]|\((?<o>)|\)(?<-o>)|(?(o),|(?!)))*(?(o)(?!)))";
        static Regex m_MinRegex = new Regex(@"^(.*)min\(" + ARG + "," + ARG + @"\)(.*)$",RegexOptions.Compiled);
        static Regex m_MaxRegex = new Regex(@"^(.*)max\((.*),(.*)\)(.*)$", RegexOptions.Compiled);
        static Regex m_AssignRegex = new Regex(@"^\s*%(.*):([^%]*)%\s*=\s*(.*)$",RegexOptions.Compiled);

        // Vanilla constructor
        public ComputeStep()
        {
        }


        public override bool PerformStep()
        {
            return DoComputeStep(Action);
        }


        public bool DoComputeStep(string compute)
        {
            bool retVal = false;

            try
            {
                string cmp_expr = compute;

                // match var assignment
                Match matchVar = m_AssignRegex.Match(cmp_expr);
                if (!matchVar.Success)
                {
                    throw new STFException("Invalid compute expression\n");
                }
                string varName = matchVar.Groups[2].Value;

                // substitute macros and variables
                cmp_expr = DataAPI.SubsituteExpression(matchVar.Groups[3].Value);

                // compute result
                double result = DataAPI.EvaluateExpression(cmp_expr);

 
               // assign result
                DataAPI.AssignExpression("%"+ matchVar.Groups[1].Value + ":" + varName + "%=" + result.ToString());
 
                retVal = true;
            }
            catch
            {
                throw;
            }

            return retVal;
        }

        public string DoMinMax(string input)
        {
            // Check for min function
            Match match = m_MinRegex.Match(input);
            if (match.Success)
            {
                // Innermost calls are resolved first and the string is scanned again until no
                // function is left; e.g. "1+min(2,5)" becomes "1+2".
                return DoMinMax(match.Groups[1].Value + Math.Min(DataAPI.EvaluateExpression(DoMinMax(match.Groups[2].Value)),
                    DataAPI.EvaluateExpression(DoMinMax(match.Groups[3].Value))) + match.Groups[4].Value);
            }

            // Check for margin function
            Regex marginRegex = new Regex(@"^(.*)margin\(" + ARG + "," + ARG + "," + ARG + @"\)(.*)$");
            match = marginRegex.Match(input);
            if (match.Success)
            {
                return DoMinMax(match.Groups[1].Value + Margin(DataAPI.EvaluateExpression(DoMinMax(match.Groups[2].Value)),
                    DataAPI.EvaluateExpression(DoMinMax(match.Groups[3].Value)),
                    DataAPI.EvaluateExpression(DoMinMax(match.Groups[4].Value))) + match.Groups[5].Value);
            }

            return input;
        }

        /// <summary>
        /// Distance outside [min,max], zero inside; e.g. val 7 with range 2..5 gives 2, val 1 gives
        /// 1.
        /// </summary>
        public double Margin(double val, double min, double max)
        {
            if (val <= min)
            {
                return min-val;
            }
            else if (val < max)
            {
                return 0.0;
            }
            else
            {
                return (val - max);
            }
        }
    }
}
