using System;
using Keysight.STF.Type;
using System.Xml.Serialization;
using System.Windows.Forms;
using Keysight.STF.Utilities;

namespace StdStepsLibrary
{
    /// <summary>
    /// Shows a message box or ask dialog and stores the pressed button's name in
    /// MessageBoxStepResult.
    /// </summary>
    public class MessageBoxStep : Step
    {
        private string m_Title = "";
        private string m_Message = "";
        private string m_Buttons = "OK";
        private string m_DefaultButton = "";
        private string m_MessageType = "ALWAYS";
        /// <summary>
        /// Fixed variable name, so each message box overwrites the previous result.
        /// </summary>
        private const string STR_VARIABLE_NAME = "MessageBoxStepResult";
        private bool m_PerformInCursorMeas = true;

        public string Title
        {
            get { return m_Title; }
            set { m_Title = value; }
        }

        public string Message
        {
            get { return m_Message; }
            set { m_Message = value; }
        }

        public string Buttons
        {
            get { return m_Buttons; }
            set { m_Buttons = value; }
        }

        public string DefaultButton
        {
            get { return m_DefaultButton; }
            set { m_DefaultButton = value; }
        }

        public string MessageType
        {
            get { return m_MessageType; }
            set { m_MessageType = value; }
        }

        [XmlAttribute("acqgating")]
        public bool PerformAcqGating
        {
            get { return m_PerformInCursorMeas; }
            set { m_PerformInCursorMeas = value; }
        }

        /// <summary>
        /// Vanilla constructor
        /// </summary>
        public MessageBoxStep()
        {
        }

        /// <summary>
        /// Base method to execute steps: some steps contain logic to validate their parameters before calling
        /// their specific method
        /// </summary>
        /// <returns></returns>
        public override bool PerformStep()
        {

            // if we are in acquisition gating, use the cursors
            if (!PerformAcqGating && TestAPI.IsAcqGating())
            {
                return true;
            }

            // substitute in the title and message strings
            string subsTitle = DataAPI.SubsituteExpression(Title);
            string subsMessage = DataAPI.SubsituteExpression(Message);

            // retrieve the buttons
            string subsButtons = DataAPI.SubsituteExpression(Buttons);
            MessageBoxButtons buttons = MessageBoxButtons.OK;
            try
            {
                // parse the string to get the buttons
                // should be values 'OK,OKCancel,AbortRetryIgnore,YesNoCancel,YesNo,RetryCancel'
                // (case insensitive)
                buttons = (MessageBoxButtons)Enum.Parse(typeof(MessageBoxButtons), subsButtons, true);
            }
            catch (ArgumentException e)
            {
                // give a warning and throw exception
                UserMsg.Tell("Unknown message box button type: " + subsButtons,
                    "Bad parameter", UserMsg.EMsgType.Error);
                throw new STFException("Unknown message box button type: " + subsButtons, e);
            }

            // retrieve the default button
            string subsDefaultButton = DataAPI.SubsituteExpression(DefaultButton);
            // An empty default is given the last button for question sets and the first for
            // single-answer sets, so a stray Enter picks Cancel, No or Ignore.
            switch (buttons)
            {
                case MessageBoxButtons.AbortRetryIgnore:
                    {
                        // ensure that we have a default button
                        if (subsDefaultButton == "")
                        {
                            subsDefaultButton = "Button3";
                        }
                    }
                    break;

                case MessageBoxButtons.OK:
                    {
                        // ensure that we have a default button
                        if (subsDefaultButton == "")
                        {
                            subsDefaultButton = "Button1";
                        }
                    }
                    break;

                case MessageBoxButtons.OKCancel:
                    {
                        // ensure that we have a default button
                        if (subsDefaultButton == "")
                        {
                            subsDefaultButton = "Button2";
                        }
                    }
                    break;

                case MessageBoxButtons.RetryCancel:
                    {
                        // ensure that we have a default button
                        if (subsDefaultButton == "")
                        {
                            subsDefaultButton = "Button2";
                        }
                    }
                    break;

                case MessageBoxButtons.YesNo:
                    {
                        // ensure that we have a default button
                        if (subsDefaultButton == "")
                        {
                            subsDefaultButton = "Button2";
                        }
                    }
                    break;

                case MessageBoxButtons.YesNoCancel:
                    {
                        // ensure that we have a default button
                        if (subsDefaultButton == "")
                        {
                            subsDefaultButton = "Button3";
                        }
                    }
                    break;

                // Reached for numeric enum values or button sets added to MessageBoxButtons later.
                default:
                    {
                        // should never get here but...
                        // give a warning and throw exception
                        UserMsg.Tell("Unknown message box button type: " + subsButtons,
                            "Bad parameter", UserMsg.EMsgType.Error);
                        throw new STFException("Unknown message box type: " + subsButtons);
                    }
            }

            MessageBoxDefaultButton defaultButton = MessageBoxDefaultButton.Button1;
            try
            {
                // parse the string to get the default button
                // should be values 'Button1,Button2,Button3' and the buttons depends on
                // whoch set of buttons you ahve chosen
                // (case insensitive)
                defaultButton = (MessageBoxDefaultButton)Enum.Parse(typeof(MessageBoxDefaultButton), subsDefaultButton, true);
            }
            catch (ArgumentException e)
            {
                // give a warning and throw exception
                UserMsg.Tell("Unknown message box default button: " + subsDefaultButton,
                    "Bad parameter", UserMsg.EMsgType.Error);
                throw new STFException("Unknown message box default button: " + subsDefaultButton, e);
            }

            // retrieve the message type
            string subsMessageType = DataAPI.SubsituteExpression(MessageType);
            UserMsg.EMsgType emsgType = UserMsg.EMsgType.Info;
            try
            {
                // parse the string to get the message type
                // should be values 'Debug,Info,Warning,Error,Pass,Fail,Exception,Purge,Hidden'
                // (case insensitive)
                emsgType = (UserMsg.EMsgType)Enum.Parse(typeof(UserMsg.EMsgType), subsMessageType, true);
            }
            catch (ArgumentException e)
            {
                // give a warning and throw exception
                UserMsg.Tell("Unknown message type: " + subsMessageType,
                    "Bad parameter", UserMsg.EMsgType.Error);
                throw new STFException("Unknown message type: " + subsMessageType, e);
            }

            // Display the Message box and record the results to a local variable
            DialogResult theResult = DialogResult.None;
            // With OK only, Tell is used and the stored result is "None", not "OK".
            if (buttons == MessageBoxButtons.OK)
            {
                UserMsg.Tell(subsMessage, subsTitle, emsgType);
            }
            else
            {
                // Button sets other than OK use Ask, which takes no message type, so MessageType
                // applies only to OK boxes.
                theResult = UserMsg.Ask(subsMessage, subsTitle, buttons, defaultButton);
            }

            // Save the results of the MessageBox call to an STF variable
            DataAPI.SetVar(STR_VARIABLE_NAME, theResult.ToString());

            return true;
        }
    }
}
