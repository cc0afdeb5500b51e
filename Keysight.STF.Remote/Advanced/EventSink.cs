/*
 * Base class for a remoting event sink that records whether server messages are copied to the
 * client and hands the actual switch to a derived class through an abstract property. Returning
 * null from InitializeLifetimeService gives the remoted object an unlimited lease. The class also
 * carries the standard dispose pattern, with a guard flag against repeated disposal.
 */
using Keysight.STF.Remote.Exceptions;
using System;
using System.ComponentModel;
using System.Linq;
using System.Security.Permissions;
using System.Xml.Serialization;
using System.Windows.Forms;
using System.Net.Sockets;

namespace Keysight.STF.Remote.Advanced
{
    /// <summary>
    /// Provides a base implementation of the EventSink object.
    /// </summary>
    public abstract class EventSink : MarshalByRefObject, IDisposable
    {
        #region PUBLIC PROPERTIES

        /// <summary>
        /// Gets or sets whether to get a copy of messages from the server in the client.
        /// </summary>
        public bool RedirectMessagesToClient
        {
            get { return mRedirectMessagesToClient; }
            set
            {
                // Assigning the current value does nothing, so the derived setter is not called
                // again.
                if (mRedirectMessagesToClient == value)
                    return;

                try
                {
                    // The derived setter runs first, and the cached field changes only if it
                    // succeeds, so a failure keeps the old value.
                    RedirectMessagesToClientImp = value;
                    mRedirectMessagesToClient = value;
                }
                catch(SocketException)
                {
                    // A socket failure is reported to callers as the test engine not being found.
                    throw new TestEngineNotFoundException();
                }
            }
        }

        #endregion

        #region PUBLIC CONSTRUCTORS/DESTRUCTORS

        /// <summary>
        /// Destroys this instance.
        /// </summary>
        [Browsable(false)]
        ~EventSink()
        {
            // The finalizer passes false.
            Dispose(false);
        }

        /// <summary>
        /// Releases all resources used by this instance.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            // Once disposed explicitly, the finalizer no longer needs to run.
            GC.SuppressFinalize(this);
        }

        #endregion

        #region PUBLIC METHODS

        /// <inheritdoc/>
        [SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.Infrastructure)]
        [Browsable(false)]
        public override object InitializeLifetimeService() { return null; }

        #endregion

        #region PRIVATE METHODS
        [Browsable(false)]
        protected virtual void Dispose(bool isDisposing)
        {
            // Repeated calls return early.
            if (mAlreadyDisposed)
                return;

            // Setting the flag inside finally keeps a thread abort from skipping it.
            try { } finally { mAlreadyDisposed = true; }
        }

        #endregion

        #region PRIVATE PROPERTIES

        private bool mAlreadyDisposed = false;
        private bool mRedirectMessagesToClient = false;

        /// <summary>
        /// Derived classes perform the real change here and may throw SocketException.
        /// </summary>
        protected abstract bool RedirectMessagesToClientImp { get; set; }

        #endregion
    }
}
