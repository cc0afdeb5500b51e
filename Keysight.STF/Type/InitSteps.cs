/*
 * Groups the step lists used at start-up: starter, offline and timebase steps as plain Step
 * arrays, plus online steps that pair a device model with its own setup steps. Every array stays
 * null until it is assigned.
 */
using System;
using System.Xml.Serialization;

namespace Keysight.STF.Type
{
	public class InitSteps
	{
		private Step[] m_StarterSteps = null;
		private Step[] m_OfflineSteps = null;
		private Step[] m_TimebaseSteps = null;
		private OnlineStep[] m_OnlineSteps = null;

		public Step[] StarterSteps
		{
			get { return m_StarterSteps; }
			set { m_StarterSteps = value; }
		}

		public Step[] OfflineSteps
		{
			get { return m_OfflineSteps; }
			set { m_OfflineSteps = value; }
		}

		public OnlineStep[] OnlineSteps
		{
			get { return m_OnlineSteps; }
			set { m_OnlineSteps = value; }
		}

		public Step[] TimebaseSteps
		{
			get { return m_TimebaseSteps; }
			set { m_TimebaseSteps = value; }
		}
	}
}
