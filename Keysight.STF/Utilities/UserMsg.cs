/*
 * Shows a message or asks a question in one of three ways: through a local MessageBox, through a
 * handler that a remote client supplies, or not at all when suppression is on. Each of Tell and
 * Ask has an overload that picks an owner window from the current process, then hands it to an
 * overload that builds the MessageEventArgs with the application name in the caption. When
 * IsRemote is set and simple messages are suppressed, Tell records an OK response and Ask takes a
 * canned answer from the regex map; both checks run before the args are pushed onto a five-slot
 * history, newest first. When remote with a handler, Ask expects ReceiveRemoteResponse to store a
 * matching response while the handler runs. All state is static and shared by every caller;
 * Initialize sets the application name and PreRemoteRun clears the history.
 */
namespace Keysight.STF.Utilities
{
    using System;
    using System.Collections;
    using System.Text.RegularExpressions;
    using System.Windows.Forms;

    using Keysight.STF.Remote;
    using Keysight.STF.Remote.Exceptions;

    public class UserMsg
    {
        /// <summary>
        /// Pairs a message pattern with a canned button result and data string. GetAutoResponse
        /// returns the first entry whose pattern matches.
        /// </summary>
        private struct MessageAutoResponse
        {
            private readonly string mMessageRegEx;
            private readonly DialogResult mAutoResponse;
            private readonly string mData;

            public string MessageRegEx { get { return this.mMessageRegEx; } }
            public DialogResult DialogResult { get { return this.mAutoResponse; } }
            public string Data { get { return this.mData; } }

            public MessageAutoResponse(string messageRegEx, DialogResult autoResponse, string data)
            {
                this.mMessageRegEx = messageRegEx;
                this.mAutoResponse = autoResponse;
                this.mData = data;
            }
        }

        /// <summary>
        /// Size of the suppressed-message history; index 0 holds the newest entry.
        /// </summary>
        private readonly static int MAX_NUM_SUPPRESSED_MESSAGE = 5;
        /// <summary>
        /// Holds MessageAutoResponse entries, scanned in insertion order. If no entry matches a
        /// suppressed question, Ask throws.
        /// </summary>
        private readonly static ArrayList m_MessageAutoResponseMap = new ArrayList();

        public enum EMsgType
        {
            Unknown,
            Event,
            Info,
            Warning,
            Error,
            InternalError,
            Always
        };

        /// <summary>
        /// Starts at Unknown.
        /// </summary>
        private static UserMsg.EMsgType seReportingLevel = UserMsg.EMsgType.Unknown;

        /// <summary>
        /// The button result and data taken from a matched remote response.
        /// </summary>
        private struct UserResponsePair
        {
            private readonly DialogResult mDialogResult;
            private readonly string mData;

            public DialogResult DialogResult { get { return this.mDialogResult; } }
            public string Data { get { return this.mData; } }

            public UserResponsePair(DialogResult dialogResult, string data) { this.mDialogResult = dialogResult; this.mData = data; }
        }

        /// <summary>
        /// The event returns a handler rather than being one: each remote message asks the
        /// subscriber for the current handler, and a null result falls back to a local message box.
        /// </summary>
        public delegate System.EventHandler<MessageEventArgs> GetAppMessageEventDelegate();
        public static event GetAppMessageEventDelegate OnGetAppMessageEventHandler;

        /// <summary>
        /// Set by ReceiveRemoteResponse. Ask clears it before calling the remote handler, so only a
        /// response stored during that call can be read.
        /// </summary>
        private static MessageEventArgs m_MessageArgs = null;
        private static bool m_IsRemote = false;
        private static bool m_SuppressAllMessages = false;
        private static bool m_SuppressSimpleMessages = false;
        private static bool m_SuppressDataInputMessages = false;
        private static readonly MessageEventArgs[] m_SuppressedMessages = new MessageEventArgs[MAX_NUM_SUPPRESSED_MESSAGE];
        private static string m_AppName = string.Empty;

        private enum GetWindow_Cmd : uint
        {
            GW_HWNDFIRST = 0,
            GW_HWNDLAST = 1,
            GW_HWNDNEXT = 2,
            GW_HWNDPREV = 3,
            GW_OWNER = 4,
            GW_CHILD = 5,
            GW_ENABLEDPOPUP = 6
        }

        /// <summary>
        /// Called with GW_ENABLEDPOPUP (6) to find an enabled popup owned by the main window.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("user32.dll")]
        private static extern IntPtr GetWindow(IntPtr hWnd, uint uCmd);

        public static bool IsRemote { get { return m_IsRemote; } set { m_IsRemote = value; } }

        public static EMsgType ReportingLevel
        {
            get { return seReportingLevel; }
            set { seReportingLevel = value; }
        }

        public static bool RemoteSuppressAllMessages { get { return m_SuppressAllMessages; } set { m_SuppressAllMessages = value; } }
        /// <summary>
        /// Reads true whenever RemoteSuppressAllMessages is true, whatever its own flag holds; the
        /// data-input property below works the same way.
        /// </summary>
        public static bool RemoteSuppressSimpleMessages
        {
            get
            {
                if (RemoteSuppressAllMessages) return true;
                return m_SuppressSimpleMessages;
            }
            set { m_SuppressSimpleMessages = value; }
        }
        public static bool RemoteSuppressDataInputMessages
        {
            get
            {
                if (RemoteSuppressAllMessages) return true;
                return m_SuppressDataInputMessages;
            }
            set { m_SuppressDataInputMessages = value; }
        }

        /// <summary>
        /// Returns the live array, not a copy, so callers see later pushes and purges.
        /// </summary>
        public static MessageEventArgs[] RemoteSuppressedMessages { get { return m_SuppressedMessages; } }

        public static void Initialize(string strAppName)
        {
            m_AppName = strAppName;
        }

        /// <summary>
        /// Info maps to "Information", while Unknown and Always fall to the default and give "".
        /// </summary>
        public static string ToString(EMsgType eMsgType)
        {
            switch (eMsgType)
            {
                case EMsgType.Event: return "Event";
                case EMsgType.Info: return "Information";
                case EMsgType.Warning: return "Warning";
                case EMsgType.Error: return "Error";
                case EMsgType.InternalError: return "Internal Error";
                default: return "";
            }
        }

        /// <summary>
        /// Error shows the Hand icon. Event, InternalError, Unknown and Always get no icon.
        /// </summary>
        public static MessageBoxIcon ToIcon(EMsgType eMsgType)
        {
            switch (eMsgType)
            {
                case EMsgType.Info: return MessageBoxIcon.Information;
                case EMsgType.Warning: return MessageBoxIcon.Warning;
                case EMsgType.Error: return MessageBoxIcon.Hand;
                default: return MessageBoxIcon.None;
            }
        }

        public static void Tell(string strMessage, EMsgType eReportingLevel)
        {
            Tell(strMessage, "", eReportingLevel);
        }
        
        public static void Tell(string strMessage, string strCaption, EMsgType eReportingLevel)
        {
            // Find the first visible window of the parent process
            IntPtr hwnd_cp = System.Diagnostics.Process.GetCurrentProcess().MainWindowHandle;
            // Prefers an enabled popup owned by the main window so the box sits above any open
            // dialog; falls back to the main window handle, and to no owner when there is no window.
            IntPtr hwnd_popup = GetWindow(hwnd_cp, (uint)GetWindow_Cmd.GW_ENABLEDPOPUP);
            Window32Wrapper owner = null;
            if (hwnd_popup != System.IntPtr.Zero)
                owner = new Window32Wrapper(hwnd_popup);
            else if (hwnd_cp != System.IntPtr.Zero)
                owner = new Window32Wrapper(hwnd_cp);
            Tell(owner, strMessage, strCaption, eReportingLevel);
        }

        public static void Tell(IWin32Window owner, string strMessage, string strCaption, EMsgType eReportingLevel)
        {
            // Suppression applies only in remote mode; locally a box is always shown.
            bool suppressed = (IsRemote && RemoteSuppressSimpleMessages);
            bool isLocal = true;
            var args = new MessageEventArgs();

            args.Message = strMessage;
            // With application name "App", caption "Run" gives "App : Run", and an empty caption
            // gives "App " with a trailing space. Ask builds "App: Run" and "App" instead.
            var capSeparator = (strCaption == "" || String.IsNullOrEmpty(strCaption)) ? "" : ": ";
            args.Caption = m_AppName + " " + capSeparator + strCaption;
            args.Buttons = MessageBoxButtons.OK;
            args.Icon = ToIcon(eReportingLevel);
            args.DefaultButton = MessageBoxDefaultButton.Button1;
            if (suppressed)
            {
                // OK is the only button, so OK is recorded as the response without asking anyone.
                args.Response = DialogResult.OK;
                PushSuppressedUserMessage(args);
            }
            else
            {
                // In remote mode with no handler available, isLocal stays true and the local box
                // is shown.
                if (IsRemote)
                {
                    var appMessageEventHandler = GetAppMessageEventHandler();
                    isLocal = (appMessageEventHandler == null);
                    if (!isLocal)
                    {
                        // The prefix is added before the handler sees the args, so any response it
                        // returns must carry the same prefixed caption.
                        args.Caption = "[Remote]" + args.Caption;
                        TryAppMessageEventHandler(appMessageEventHandler, args);
                    }
                }
                if (isLocal)
                {
                    MessageBox.Show(owner, args.Message, args.Caption, args.Buttons, args.Icon, args.DefaultButton);
                }
            }
        }

        public static DialogResult Ask(string strMessage, string strCaption, MessageBoxButtons mbb, MessageBoxDefaultButton mbdb)
        {
            // Find the first visible window of the parent process
            IntPtr hwnd_cp = System.Diagnostics.Process.GetCurrentProcess().MainWindowHandle;
            IntPtr hwnd_popup = GetWindow(hwnd_cp, (uint)GetWindow_Cmd.GW_ENABLEDPOPUP);
            Window32Wrapper owner = null;
            if (hwnd_popup != System.IntPtr.Zero)
                owner = new Window32Wrapper(hwnd_popup);
            else if (hwnd_cp != System.IntPtr.Zero)
                owner = new Window32Wrapper(hwnd_cp);
            return Ask(owner, strMessage, strCaption, mbb, mbdb);
        }

        public static DialogResult Ask(IWin32Window owner, string strMessage, string strCaption, MessageBoxButtons mbb, MessageBoxDefaultButton mbdb)
        {
            bool suppressed = (IsRemote && RemoteSuppressSimpleMessages);
            bool isLocal = true;
            MessageEventArgs args = new MessageEventArgs();

            args.Message = strMessage;
            // With application name "App", caption "Run" gives "App: Run", and an empty caption
            // gives just "App".
            var captionSuffix = (strCaption == "" || String.IsNullOrEmpty(strCaption)) ? "" : ": " + strCaption;
            args.Caption = m_AppName + captionSuffix;
            args.Buttons = mbb;
            args.Icon = MessageBoxIcon.Question;
            args.DefaultButton = mbdb;

            DialogResult dr = DialogResult.None;

            if (suppressed)
            {
                // GetAutoResponse throws when no pattern matches, so the action aborts instead of
                // being answered. ValidateResponse then rejects a canned answer that doesn't fit
                // the buttons, such as OK for a YesNo question. The message is pushed onto the
                // history only after both checks pass.
                dr = GetAutoResponse(args.Message).DialogResult;
                args.Response = dr;
                ValidateResponse(args);
                PushSuppressedUserMessage(args);
            }
            else
            {
                if (IsRemote)
                {
                    var appMessageEventHandler = GetAppMessageEventHandler();
                    isLocal = (appMessageEventHandler == null);
                    if (!isLocal)
                    {
                        m_MessageArgs = null;
                        args.Caption = "[Remote]" + args.Caption;
                        TryAppMessageEventHandler(appMessageEventHandler, args);
                        // The handler must have called ReceiveRemoteResponse with args whose
                        // message, caption, buttons, icon and default button equal these.
                        // Otherwise ExtractResponse throws and Ask returns nothing.
                        dr = ExtractResponse(args, m_MessageArgs).DialogResult;
                    }
                }
                if (isLocal)
                {
                    dr = MessageBox.Show(owner, args.Message, args.Caption, args.Buttons, args.Icon, args.DefaultButton);
                }
            }
            return dr;
        }

        /// <summary>
        /// The response is validated before it is stored, so an invalid response throws and leaves
        /// the previously stored args in place.
        /// </summary>
        public static void ReceiveRemoteResponse(MessageEventArgs args)
        {
            ValidateResponse(args);
            m_MessageArgs = args;
        }

        public static void PreRemoteRun()
        {
            PurgeSuppressedUserMessages();
        }

        private static System.EventHandler<MessageEventArgs> GetAppMessageEventHandler()
        {
            if (OnGetAppMessageEventHandler != null)
            {
                // If several subscribers are attached, the handler returned is the one from the
                // last subscriber invoked.
                return OnGetAppMessageEventHandler();
            }
            return null;
        }

        private static void PurgeSuppressedUserMessages()
        {
            for (int i = 0; i < MAX_NUM_SUPPRESSED_MESSAGE; i++)
            {
                m_SuppressedMessages[i] = null;
            }
        }

        private static void TryAppMessageEventHandler(EventHandler<MessageEventArgs> ameHandler, MessageEventArgs args)
        {
            try
            {
                // The handler is called with a null sender and the same args object that Tell or
                // Ask built.
                ameHandler(null, args);
            }
            catch (Exception ex)
            {
                // Only text is carried forward: the handler method, the exception type and
                // message, and the app message. The original exception object is not passed on.
                string msg = "Client's AppMessageEvent handler\n"
                            + ameHandler.Method
                            + "\n\nthrew exception: \n" + ex.GetType()
                            + ": " + ex.Message
                            + "\n\nApp message event was:\n" + args.Message;
                throw new ClientCallbackErrorException(msg);
            }
        }
        
        private static MessageAutoResponse GetAutoResponse(string message)
        {
            foreach (MessageAutoResponse mar in m_MessageAutoResponseMap)
            {
                // Regex.IsMatch looks for a match anywhere in the message, so a pattern matches
                // part of a message unless it is anchored.
                if (Regex.IsMatch(message, mar.MessageRegEx))
                {
                    return mar;
                }
            }
            throw new UserMessageResponseErrorException("Action aborted because a message requiring user input was suppressed: '" + message + "'");
        }

        private static UserResponsePair ExtractResponse(MessageEventArgs args, MessageEventArgs argsWithResponse)
        {
            // Response and Data are not compared; they are what gets extracted. A null argument or
            // any field that differs takes the error branch.
            if (null != args && null != argsWithResponse
                && args.Message == argsWithResponse.Message
                && args.Caption == argsWithResponse.Caption
                && args.Buttons == argsWithResponse.Buttons
                && args.Icon == argsWithResponse.Icon
                && args.DefaultButton == argsWithResponse.DefaultButton) 
            {
                return new UserResponsePair(argsWithResponse.Response, argsWithResponse.Data);
            }
            else
            {
                // This Tell goes through the normal path, so in remote mode it may itself be
                // suppressed or sent to the client handler before the ArgumentException is thrown.
                UserMsg.Tell("Response received from remote user for unknown message", EMsgType.InternalError);
                throw new System.ArgumentException();
            }
        }

        private static void ValidateResponse(MessageEventArgs args)
        {
            bool valid = true;
            // Each case lists the results that the button set can produce; any button value not
            // listed throws ArgumentOutOfRangeException instead of being judged.
            switch (args.Buttons)
            {
                case MessageBoxButtons.AbortRetryIgnore:
                    if (   (args.Response != DialogResult.Abort)
                        && (args.Response != DialogResult.Retry)
                        && (args.Response != DialogResult.Ignore))
                    {
                        valid = false;
                    }
                    break;
                case MessageBoxButtons.OK:
                    if (args.Response != DialogResult.OK)
                    {
                        valid = false;
                    }
                    break;
                case MessageBoxButtons.OKCancel:
                    if (   (args.Response != DialogResult.OK) 
                        && (args.Response != DialogResult.Cancel))
                    {
                        valid = false;
                    }
                    break;
                case MessageBoxButtons.RetryCancel:
                    if (   (args.Response != DialogResult.Retry)
                        && (args.Response != DialogResult.Cancel))
                    {
                        valid = false;
                    }
                    break;
                case MessageBoxButtons.YesNo:
                    if (   (args.Response != DialogResult.Yes) 
                        && (args.Response != DialogResult.No))
                    {
                        valid = false;
                    }
                    break;
                case MessageBoxButtons.YesNoCancel:
                    if (   (args.Response != DialogResult.Yes) 
                        && (args.Response != DialogResult.No) 
                        && (args.Response != DialogResult.Cancel))
                    {
                        valid = false;
                    }
                    break;
                default:
                    throw new ArgumentOutOfRangeException("Unhandled button type in UserMsg.ValidateResponse: " + args.Buttons);
            }
            if (!valid)
            {
                // The exception text names the message, the allowed button set and the response
                // received.
                var msg = "Invalid response for query.\n\n" +
                            "Message = " + args.Message + "\n" +
                            "Valid responses = " + args.Buttons + "\n" +
                            "Response received = " + args.Response;
                throw new UserMessageResponseErrorException(msg);
            }
        }

        private static void PushSuppressedUserMessage(MessageEventArgs args)
        {
            // Shifts each entry down one slot, dropping the one at index 4, then puts the new args
            // at index 0. After six pushes, slot 0 holds the sixth message, slot 4 holds the
            // second, and the first is gone.
            for (int i=(MAX_NUM_SUPPRESSED_MESSAGE-1); i>0; i--)
            {
                m_SuppressedMessages[i] = m_SuppressedMessages[i - 1];
            }
            m_SuppressedMessages[0] = args;
        }
    }
}
