using System;
using System.Runtime.Serialization;

namespace Keysight.STF.Type
{
    /// <summary>
    /// The framework's own error; the module errors below derive from it.
    /// </summary>
    [Serializable]
    public class STFException : Exception
    {
        public STFException(string message) : base(message) { }
        public STFException(string message, Exception innerException) : base(message, innerException) { }
        protected STFException(SerializationInfo info, StreamingContext context) : base(info, context) { }
    }

    /// <summary>
    /// An error of the script module: the app's script files or step libraries.
    /// </summary>
    [Serializable]
    public class ScriptException : STFException
    {
        public ScriptException(string message) : base(message) { }
        public ScriptException(string message, Exception innerException) : base(message, innerException) { }
        protected ScriptException(SerializationInfo info, StreamingContext context) : base(info, context) { }
    }

    /// <summary>
    /// An error of the data module: variables, results and projects.
    /// </summary>
    [Serializable]
    public class DataException : STFException
    {
        public DataException(string message) : base(message) { }
        public DataException(string message, Exception innerException) : base(message, innerException) { }
        protected DataException(SerializationInfo info, StreamingContext context) : base(info, context) { }
    }

    /// <summary>
    /// An error of the device module: the instrument connection and its I/O.
    /// </summary>
    [Serializable]
    public class DeviceException : STFException
    {
        public DeviceException(string message) : base(message) { }
        public DeviceException(string message, Exception innerException) : base(message, innerException) { }
        protected DeviceException(SerializationInfo info, StreamingContext context) : base(info, context) { }
    }

    /// <summary>
    /// An error of the report module.
    /// </summary>
    [Serializable]
    public class ReportException : STFException
    {
        public ReportException(string message) : base(message) { }
        public ReportException(string message, Exception innerException) : base(message, innerException) { }
        protected ReportException(SerializationInfo info, StreamingContext context) : base(info, context) { }
    }
}
