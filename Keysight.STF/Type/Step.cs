using System;
using System.Xml;
using System.Xml.Serialization;

namespace Keysight.STF.Type
{
	/// <summary>
	/// Base for a serializable test step; the framework injects its APIs through SetAPI before
	/// PerformStep runs.
	/// </summary>
	public abstract class Step
	{        
		private string m_Action;
		private string m_RunIfExpression;
        private bool m_CancelStep = false;
        private EventHandler m_StepCancelEventHandler = null;
        private IFrameworkDeviceAPI m_DeviceAPI = null;
        private IFrameworkDataAPI m_DataAPI = null;
        private IFrameworkUIAPI m_InterfaceAPI = null;
        private IFrameworkTestAPI m_TestAPI = null;
        private IFrameworkReportAPI m_ReportAPI = null;
        
		[XmlAttribute("action")]
		public string Action { get { return m_Action; } set { m_Action = value; } }
		[XmlAttribute("runif")]
        public string RunIf { get { return m_RunIfExpression; } set { m_RunIfExpression = value; } }
        /// <summary>
        /// Custom accessors put subscribers on a private delegate that only CancelTests raises.
        /// </summary>
        public event EventHandler CancelStep { add { m_StepCancelEventHandler += value; } remove { m_StepCancelEventHandler -= value; } }
        protected IFrameworkDeviceAPI DeviceAPI { get { return m_DeviceAPI; } }
        protected IFrameworkDataAPI DataAPI { get { return m_DataAPI; } }
        protected IFrameworkUIAPI UserInterfaceAPI { get { return m_InterfaceAPI; } }
        protected IFrameworkTestAPI TestAPI { get { return m_TestAPI; } }
        protected IFrameworkReportAPI ReportAPI { get { return m_ReportAPI; } }
        protected bool CancelledStep { get { return m_CancelStep; } }
        
		/// <summary>
		/// The overloads are chosen by argument type, so each call sets only one API and leaves the
		/// others as they were.
		/// </summary>
		public void SetAPI(IFrameworkDataAPI data)
        {
            m_DataAPI = data;
        }

		public void SetAPI(IFrameworkDeviceAPI device)
        {
            m_DeviceAPI = device;
        }

		public void SetAPI(IFrameworkUIAPI ui)
        {
            m_InterfaceAPI = ui;
        }

        public void SetAPI(IFrameworkTestAPI test)
        {
            m_TestAPI = test;
        }

        public void SetAPI(IFrameworkReportAPI report)
        {
            m_ReportAPI = report;
        }

        /// <summary>
        /// Evaluate runif condition
        /// </summary>
        /// <returns>This function will return actual value of run if expression. If run if is not configured, "1.0"(true) is return.</returns>
        public bool EvaluateRunIf()
		{
			bool shouldRun = false;

			// A step with no runif expression always runs.
			if ( string.IsNullOrEmpty(RunIf) == false )
			{
                // Needs DataAPI set first; without it this throws a NullReferenceException.
                double result = DataAPI.EvaluateExpression(RunIf);
				// Only an exact 1.0 runs the step; 0.0 and every other result give false.
				if ( result == 1.0 )
				{
					shouldRun = true;
				}
				else if ( result == 0.0 )
				{
					shouldRun = false;
				}
			}
			else
			{
				shouldRun = true;
			}

			return shouldRun;
		}

		/// <summary>
		/// This function indicates to the step being cancel and do not call ReportProgress(...) function again.
		/// </summary>
        /// <param name="cancel">set to true to indicates to step to cancel</param>
		public void SetCancelStep(bool cancel)
		{
            // Only sets the flag; the step has to read CancelledStep itself and stop.
            m_CancelStep = cancel;
		}

		/// <summary>
		/// This function is called by the step to indicate to the system that the test/step should be canceled.
		/// Not for application instrument.
		/// </summary>
        protected virtual void CancelTests()
        {
            if (m_StepCancelEventHandler != null)
            {
                // Raised with null event args, so handlers must not rely on them.
                m_StepCancelEventHandler(this, null);
            }
        }

        public abstract bool PerformStep();
	}
}
