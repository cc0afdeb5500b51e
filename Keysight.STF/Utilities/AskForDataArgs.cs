namespace Keysight.STF.Utilities
{
    /// <summary>
    /// Carries the message and caption for a request that asks the user for data.
    /// </summary>
    public class AskForDataArgs
    {
        private string mMessage;
        private string mCaption;
        /// <summary>
        /// Defaults to true.
        /// </summary>
        private bool mWrap = true;

        // For GetStringArgs, this is the message for the user
        public string Message
        {
            get { return mMessage; }
            set { this.mMessage = value; }
        }

        // For GetStringArgs, this is the caption for the user
        public string Caption
        {
            get { return mCaption; }
            set { this.mCaption = value; }
        }

        // True if message should be wrapped when displayed, false if message is preformatted
        public bool Wrap
        {
            get { return mWrap; }
            set { this.mWrap = value; }
        }
    }
}
