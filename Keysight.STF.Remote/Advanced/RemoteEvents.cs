/*
 * Keeps process-wide static properties, each holding a delegate for one remote event; setting a
 * property replaces what it held. Only the results-changed event is raised here. That handler is
 * copied to a local before the null check, so a concurrent set to null between check and call
 * cannot cause a null invocation.
 */
using System;

namespace Keysight.STF.Remote.Advanced
{
    /// <summary>
    /// Holds the client handlers of the server's remote events, one handler for each event.
    /// </summary>
    public static class RemoteEvents
    {
        public static EventHandler<RemoteStfEventArgs> ValidateClientsEventHandlers { get; set; }
        public static EventHandler<RemoteStfEventArgs> PingEventHandlers { get; set; }
        public static EventHandler<RemoteStfEventArgs> RunStoppingEventHandlers { get; set; }
        public static EventHandler<RemoteStfEventArgs> AppClosingEventHandlers { get; set; }
        public static EventHandler<MessageEventArgs> AppMessageEventHandlers { get; set; }
        public static EventHandler<TestListChangedEventArgs> TestListChangedEventHandlers { get; set; }
        public static EventHandler ResultsChangedEventHandlers { get; set; }

        public static void FireResultsChangedEvent()
        {
            EventHandler handlers = ResultsChangedEventHandlers;
            if (handlers != null)
                handlers(null, EventArgs.Empty);
        }
    }
}
