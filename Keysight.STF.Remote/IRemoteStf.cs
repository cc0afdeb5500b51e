using System;
using System.IO;

namespace Keysight.STF.Remote
{
    /// <summary>
    /// The remote interface of the test engine, served by the application as the well-known
    /// object "STFRM" and reached by clients through <see cref="RemoteStfUtilities.GetRemoteStf"/>.
    /// </summary>
    public interface IRemoteStf
    {
        Version RemoteInterfaceVersion { get; }
        Version ApplicationVersion { get; }
        string ApplicationName { get; }
        bool Running { get; }
        bool OfflineMode { get; set; }
        bool SuppressMessages { get; set; }
        CustomPromptAction ConnectionPromptAction { get; set; }
        bool SuppressSimpleMessages { get; set; }
        bool SuppressDataInputMessages { get; set; }
        MessageEventArgs[] SuppressedMessages { get; }
        string ProjectPath { get; }
        bool DebugMode { get; set; }
        string SelectedTestGroup { get; set; }
        string[] SelectedTests { get; set; }
        EmailInfo RunEmail { get; set; }
        bool RunEmailEnabled { get; set; }

        void Ping();
        bool ConnectOscilloscope(string visaAddress);
        ScopeInfo GetConnectedOscilloscopeInfo();
        object[] GetAllOptions(string elementName);
        object[] GetAllOptionsForMember(string elementGroupName, string memberName);
        object[] GetCurrentOptions(string elementName);
        string GetConfig(string configVariable);
        void SetConfig(string configVariable, string configValue);
        void Run();
        bool Stop();
        FileStream GetRemoteFile(string remoteFileFullPath);
        ResultContainer GetResults();
        ResultContainer GetResultsCustom(ResultOptions options);
        void ClearAllResults();
        string SaveProject(string projectName);
        string SaveProjectCustom(SaveProjectOptions saveProjectOptions);
        void OpenProject(string projectName);
        void OpenProjectCustom(OpenProjectOptions options);
        void NewProject(bool discardUnsavedSettingsAndResults);
        void Exit(bool discardUnsavedChangesAndResults, bool restorePreviousScopeSetup);
        void ReceiveRemoteResponse(MessageEventArgs args);

        event EventHandler<RemoteStfEventArgs> ValidateClientsEvent;
        event EventHandler<RemoteStfEventArgs> PingEvent;
        event EventHandler<MessageEventArgs> MessageEvent;
        event EventHandler<TestListChangedEventArgs> TestListChangedEvent;
        event EventHandler ResultsChangedEvent;
        event EventHandler<RemoteStfEventArgs> RunStoppingEvent;
        event EventHandler<RemoteStfEventArgs> ClosingEvent;
    }

    /// <summary>
    /// Arguments of the server's notification events.
    /// </summary>
    [Serializable]
    public class RemoteStfEventArgs : EventArgs
    {
        public string MessageFromServer { get; set; }
    }

    /// <summary>
    /// Arguments of the event raised when the server's test list changes.
    /// </summary>
    [Serializable]
    public class TestListChangedEventArgs : EventArgs
    {
    }

    /// <summary>
    /// What the connection prompt does when a run needs a connection.
    /// </summary>
    public enum CustomPromptAction
    {
        Show,
        Hide,
        Cancel
    }

    /// <summary>
    /// The interface a scope is connected through.
    /// </summary>
    public enum ScopeInfoInterfaceTypes
    {
        LAN,
        GPIB,
        USB,
        Serial,
        Other
    }

    /// <summary>
    /// When a configuration may be changed.
    /// </summary>
    public enum ConfigConnectionMode
    {
        NoChange,
        Disconnected,
        Edit
    }

    /// <summary>
    /// Marks the method that creates the remote server proxy.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method)]
    public sealed class ActivatorMethodAttribute : Attribute
    {
    }

    /// <summary>
    /// Marks the method that creates an event sink.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method)]
    public sealed class EventSinkFactoryMethodAttribute : Attribute
    {
    }
}
