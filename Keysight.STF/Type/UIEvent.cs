using System;
using Keysight.STF.Remote;

namespace Keysight.STF.Type
{
    /// <summary>
    /// Base class for user event hooks; the framework gives it its API objects through the internal
    /// SetAPI overloads, and until that happens the protected accessors return null.
    /// </summary>
    public class STFEvent
    {
        private IFrameworkDataAPI m_DataAPI;
        private IFrameworkUIAPI m_InterfaceAPI;
        private IFrameworkDeviceAPI m_DeviceAPI;
        public STFEvent() { }

        internal void SetAPI(IFrameworkDeviceAPI device)
        {
            m_DeviceAPI = device;
        }
        internal void SetAPI(IFrameworkDataAPI data)
        {
            m_DataAPI = data;
        }

        internal void SetAPI(IFrameworkUIAPI ui)
        {
            m_InterfaceAPI = ui;
        }

        /// <summary>
        /// Subclasses reach the framework's UI, data and device services through these accessors.
        /// </summary>
        protected IFrameworkUIAPI UserInterfaceAPI
        {
            get { return m_InterfaceAPI; }
        }

        protected IFrameworkDataAPI DataAPI
        {
            get { return m_DataAPI; }
        }

        protected IFrameworkDeviceAPI  DeviceAPI
        {
            get { return m_DeviceAPI; }
        }
    }
    /// <summary>
    /// Application lifecycle hooks. Each one does nothing by default, and only those a subclass
    /// needs have to be overridden.
    /// </summary>
    public class AppEvent : STFEvent
    {
        public AppEvent() { }

        /// <summary>
        /// This event is called when the application is started.
        /// </summary>
        public virtual void OnAppStartup()
        {
        }

		/// <summary>
		/// This event is called when the application is exited
		/// </summary>
        public virtual void OnAppExit()
        {
        }
        
        /// <summary>
        /// This event is called when then application is starting to load project.
        /// The event is called before when developer customized application startup process.
        /// </summary>
        public virtual void OnStartLoadProject()
        {
        }

        /// <summary>
        /// This event is called when then application finish loading project.
        /// The event is called after when developer customized application startup process.
        /// </summary>
        public virtual void OnEndLoadProject()
        {
        }

        /// <summary>
        /// This event is called before any test start to run.
        /// </summary>
        public virtual void OnStartRunTest()
        {
        }
    }

    /// <summary>
    /// UI interaction hooks; each one does nothing unless a subclass overrides it.
    /// </summary>
    public class UIEvent : STFEvent
    {
        public UIEvent() {}

        /// <summary>
        /// This event is called when the attribute results selection changed
        /// </summary>
        public virtual void OnAttributeResultsSelectionChanged() { }

        /// <summary>
        /// This event is called when the pass fail results selection changed
        /// </summary>
        public virtual void OnPassFailResultsSelectionChanged() { }

        /// <summary>
        /// This event is invoke, if a mask point is clicked.  
        /// </summary>
        public virtual void OnMaskPointClicked() { }
        /// <summary>
        /// This event is invoke, if a waveform reference cursor is moved.  
        /// </summary>
        public virtual void OnWaveformCursorChanged() { }
    }
}
