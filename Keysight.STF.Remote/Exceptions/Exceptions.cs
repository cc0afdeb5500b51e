using System;
using System.Runtime.Serialization;

namespace Keysight.STF.Remote.Exceptions
{
    /// <summary>
    /// The remote test engine could not be reached.
    /// </summary>
    [Serializable]
    public class TestEngineNotFoundException : Exception
    {
        public TestEngineNotFoundException() : base("The remote test engine could not be reached.") { }
        protected TestEngineNotFoundException(SerializationInfo info, StreamingContext context) : base(info, context) { }
    }

    /// <summary>
    /// A client's callback handler failed.
    /// </summary>
    [Serializable]
    public class ClientCallbackErrorException : Exception
    {
        public ClientCallbackErrorException(string message) : base(message) { }
        protected ClientCallbackErrorException(SerializationInfo info, StreamingContext context) : base(info, context) { }
    }

    /// <summary>
    /// A message needing the user's answer got none that fits it.
    /// </summary>
    [Serializable]
    public class UserMessageResponseErrorException : Exception
    {
        public UserMessageResponseErrorException(string message) : base(message) { }
        protected UserMessageResponseErrorException(SerializationInfo info, StreamingContext context) : base(info, context) { }
    }

    /// <summary>
    /// A configuration was read or set in a way it does not allow.
    /// </summary>
    [Serializable]
    public class InvalidConfigActionException : Exception
    {
        public InvalidConfigActionException(string message) : base(message) { }
        public InvalidConfigActionException(string message, Exception innerException) : base(message, innerException) { }
        protected InvalidConfigActionException(SerializationInfo info, StreamingContext context) : base(info, context) { }
    }

    /// <summary>
    /// The server is not configured for the requested action.
    /// </summary>
    [Serializable]
    public class InvalidConfigurationException : Exception
    {
        public InvalidConfigurationException(string message) : base(message) { }
        protected InvalidConfigurationException(SerializationInfo info, StreamingContext context) : base(info, context) { }
    }
}
