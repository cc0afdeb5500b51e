/*
 * Picks one of two nested step lists by substituting and evaluating the Condition string, then
 * runs each step of the chosen list in order. Before a step runs, it gets its cancel flag cleared,
 * the same five APIs this step holds, and a CancelStep handler that calls CancelTests on this
 * step. While CancelledStep is true, the remaining steps are still wired and unwired but not
 * performed. The two lists are read from and written to XML as Steps and ElseSteps.
 */
using System;
using Keysight.STF.Type;
using System.Xml.Serialization;
using System.Collections;


namespace StdStepsLibrary
{
    /// <summary>
    /// Runs Steps when Condition evaluates to exactly 1.0, otherwise ElseSteps; a list never set is
    /// empty.
    /// </summary>
    public class ConditionalStep : Step
    {
        private ArrayList m_IfSteps = new ArrayList();
        private ArrayList m_ElseSteps = new ArrayList();
        private String m_Condition;

        [XmlArray("Steps"), XmlArrayItem("Step", typeof(Step))]
        public ArrayList Steps
        {
            get { return m_IfSteps; }
            set { m_IfSteps = value; }
        }

        [XmlArray("ElseSteps"), XmlArrayItem("Step", typeof(Step))]
        public ArrayList ElseSteps
        {
            get { return m_ElseSteps; }
            set { m_ElseSteps = value; }
        }

        public String Condition
        {
            get { return m_Condition; }
            set { m_Condition = value; }
        }

        /// <summary>
        /// Vanilla constructor
        /// </summary>
        public ConditionalStep()
        {
        }

        /// <summary>
        /// Base method to execute steps: some steps contain logic to validate their parameters before calling
        /// their specific method
        /// </summary>
        /// <returns></returns>
        public override bool PerformStep()
        {
            return DoEvalute();
        }


        /// <summary>
        /// Evalute the condition string format should be in %name1; = %name2
        /// </summary>
        /// <returns></returns>
        private bool DoEvalute()
        {
            bool retVal = false;

            try
            {
                string expr = DataAPI.SubsituteExpression(Condition);

                double result = DataAPI.EvaluateExpression(expr);
                // Exact equality, so 0.999 or 2.0 both select ElseSteps. For example, a condition
                // that evaluates to 2 runs the else branch.
                if (result == 1.0)
                {
                    // perform if steps
                    foreach (Step step in Steps)
                    {
                        // Each child gets the parent's APIs again on every run, so a step list
                        // loaded from XML needs no other setup.
                        step.SetCancelStep(false);
                        step.SetAPI(DeviceAPI);
                        step.SetAPI(DataAPI);
                        step.SetAPI(UserInterfaceAPI);
                        step.SetAPI(TestAPI);
                        step.SetAPI(ReportAPI);
                        // A cancel raised by the child reaches step_CancelStep and so cancels this
                        // step too; the matching unsubscribe uses an equal delegate, which removes
                        // this one.
                        step.CancelStep += new EventHandler(step_CancelStep);
                        // Checked per step, so a cancel raised by one child skips all later
                        // children in the list.
                        if (!CancelledStep)
                        {
                            step.PerformStep();
                        }
                        step.CancelStep -= new EventHandler(step_CancelStep);
                    }
                }
                else
                {
                    // perform else steps
                    foreach (Step step in ElseSteps)
                    {
                        step.SetCancelStep(false);
                        step.SetAPI(DeviceAPI);
                        step.SetAPI(DataAPI);
                        step.SetAPI(UserInterfaceAPI);
                        step.SetAPI(TestAPI);
                        step.SetAPI(ReportAPI);
                        step.CancelStep += new EventHandler(step_CancelStep);
                        if (!CancelledStep)
                        {
                            step.PerformStep();
                        }
                        step.CancelStep -= new EventHandler(step_CancelStep);
                    }
                }

                retVal = true;
            }
            catch
            {
                // The bare rethrow keeps the original exception and stack trace; when execution
                // gets past the try, the method always returns true.
                throw;
            }

            return retVal;
        }

        private void step_CancelStep(object sender, EventArgs e)
        {
            CancelTests();
        }

    }
}
