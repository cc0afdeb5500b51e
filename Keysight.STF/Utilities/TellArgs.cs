/*
 * Carries a message type, text, caption and wrap flag for displaying a message. The type starts as
 * Unknown, the first EMsgType member, and text and caption start null.
 */
namespace Keysight.STF.Utilities
{
    public class TellArgs
    {
        private UserMsg.EMsgType mMessageType;
        private string mMessage;
        private string mCaption;
        /// <summary>
        /// Wrap starts true, so a message is wrapped unless a caller turns it off.
        /// </summary>
        private bool mWrap = true;

        public UserMsg.EMsgType MessageType
        {
            get { return mMessageType; }
            set { this.mMessageType = value; }
        }

        // For TellArgs, just the message to display
        public string Message
        {
            get { return mMessage; }
            set { this.mMessage = value; }
        }

        // For TellArgs, just the caption to display
        public string Caption
        {
            get { return mCaption; }
            set { this.mCaption = value; }
        }

        public bool Wrap
        {
            get { return mWrap; }
            set { this.mWrap = value; }
        }

        public TellArgs()
        {
        }
    }
}
