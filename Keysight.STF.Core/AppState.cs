using System;

namespace Keysight.STF.Core
{

    /// <summary>
    /// Application State object to keep track of application current state.
    /// </summary>
    public static class AppState
    {
        /// <summary>
        /// Gets and sets connected to instrument flag.
        /// </summary>
        public static bool ConnectedToInstrument
        {
            get { return m_ConnectedToInstrument; }
            set 
            {
                m_ConnectedToInstrument = value;
            }
        }

        static bool m_ConnectedToInstrument = false;

        /// <summary>
        /// Gets and sets license scope lock flag.
        /// Gets all active instrument license state flag.
        /// </summary>
        public static bool LicenseScopeLock
        {
            get { return m_LicenseScopeLock; }
            set 
            { 
                m_LicenseScopeLock = value;
                // Both license setters raise the event with the combined PC and scope state, so
                // listeners learn whether both locks hold, not which flag changed.
                FireLicenseChanged(LicensePCLock && LicenseScopeLock);
            }
        }

        static bool m_LicenseScopeLock = false;

        /// <summary>
        /// Gets and sets PC license lock flag.
        /// </summary>
        public static bool LicensePCLock
        {
            get { return m_LicensePCLock; }
            set 
            { 
                m_LicensePCLock = value;
                FireLicenseChanged(LicensePCLock && LicenseScopeLock);
            }
        }

        static bool m_LicensePCLock = false;
        /// <summary>
        /// Gets and sets project changed flag.
        /// </summary>
        static bool m_ProjectChanged = true;

        /// <summary>
        /// Gets and sets isDebug flag.
        /// </summary>
        static bool m_IsDebug = false;

        /// <summary>
        /// Gets and sets Timebase mode flag.
        /// </summary>
        static bool m_TimebaseMode = false;

        /// <summary>
        /// Gets and sets Configuration Advanced mode flag.
        /// </summary>
        static bool m_ConfigAdvancedMode = false;

        /// <summary>
        /// Gets and sets test report availability flag.
        /// </summary>
        static bool m_HasReport = false;
        /// <summary>
        /// Gets and sets new project flag.
        /// </summary>
        static bool m_NewProject = true;

        /// <summary>
        /// Starts in online mode, so TestManager checks the connection unless timebase mode is on.
        /// </summary>
        static bool m_OnlineMode = true;

        static bool m_IsRemoting = false;

        static string m_WorkingDirectory = "";

        /// <summary>
        /// Gets and sets new project status.
        /// </summary>
        public static bool NewProject
        {
            get { return m_NewProject; }
            set { m_NewProject = value; }
        }

        /// <summary>
        /// Gets and sets project changed status.
        /// </summary>
        public static bool ProjectChanged
        {
            get { return m_ProjectChanged; }
            set { m_ProjectChanged = value; }
        }

        /// <summary>
        /// Gets and sets for IsDebug status.
        /// </summary>
        public static bool IsDebugMode
        {
            get { return m_IsDebug; }
            set { m_IsDebug = value; }
        }

        public static bool OnlineMode
        {
            get { return m_OnlineMode; }
            set 
            {
                m_OnlineMode = value;
                FireOnlineModeChanged(value);
            }
        }

        public static bool IsRemoting
        {
            get { return m_IsRemoting; }
            set 
            {
                m_IsRemoting = value;
                FireRemotingStatusChanged(value);
            }
        }

        public static string WorkingDirectory
        {
            get { return m_WorkingDirectory; }
            set { m_WorkingDirectory = value; }
        }

        /// <summary>
        /// Gets and sets for Timebase Gui mode. (false=online, true=timebase).
        /// </summary>
        public static bool TimebaseMode
        {
            get { return m_TimebaseMode; }
            set 
            {
                m_TimebaseMode = value;
                FireTimebaseModeChanged(value);
            }
        }

        /// <summary>
        /// Gets and sets for Configuration Advanced mode. (false=Basic, true=Advanced).
        /// </summary>
        public static bool ConfigAdvancedMode
        {
            get { return m_ConfigAdvancedMode; }
            set
            {
                m_ConfigAdvancedMode = value;
                FireConfigAdvancedModeChanged(value);
            }
        }

        /// <summary>
        /// Gets and sets whether test report is available.
        /// </summary>
        public static bool HasReport
        {
            get { return m_HasReport; }
            set 
            {
                m_HasReport = value;
                FireReportStatusChanged(value);
            }
                
        }

        /// <summary>
        /// Event for relaying of TimebaseMode state change.
        /// </summary>
        public static event EventHandler OnTimebaseModeChanged;

        /// <summary>
        /// Event for relaying of OnlineMode state change.
        /// </summary>
        public static event EventHandler OnOnlineModeChanged;

        /// <summary>
        /// Event for relaying of license ready for testing.
        /// </summary>
        public static event EventHandler OnLicenseChanged;

        /// <summary>
        /// Event for relaying of ConfigAdvancedMode state change.
        /// </summary>
        public static event EventHandler OnConfigAdvancedModeChanged;
        /// <summary>
        /// Event for relaying of HasReport state change.
        /// </summary>
        public static event EventHandler OnReportStatusChanged;

        public static event EventHandler OnRemotingChanged;



        private static void FireRemotingStatusChanged(bool value)
        {
            if (OnRemotingChanged != null)
            {
                // All the Fire methods pass the new bool boxed as the sender and null args, so
                // handlers must read the value from the sender. Handlers run on the thread that
                // set the property.
                OnRemotingChanged(value, null);
            }
        }

        private static void FireReportStatusChanged(bool value)
        {
            if (OnReportStatusChanged != null)
            {
                OnReportStatusChanged(value, null);
            }
        }

        private static void FireTimebaseModeChanged(bool value)
        {
            if (OnTimebaseModeChanged != null)
            {
                OnTimebaseModeChanged(value, null);
            }
        }

        private static void FireOnlineModeChanged(bool value)
        {
            if (OnOnlineModeChanged != null)
            {
                OnOnlineModeChanged(value, null);
            }
        }

        private static void FireLicenseChanged(bool value)
        {
            if (OnLicenseChanged != null)
            {
                OnLicenseChanged(value, null);
            }
        }

        private static void FireConfigAdvancedModeChanged(bool value)
        {
            if (OnConfigAdvancedModeChanged != null)
            {
                OnConfigAdvancedModeChanged(value, null);
            }
        }
    }
}
