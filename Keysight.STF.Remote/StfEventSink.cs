using System;
using System.Collections;
using System.Net;
using System.Net.Sockets;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Tcp;
using System.Runtime.Serialization.Formatters;
using System.Windows.Forms;
using Keysight.STF.Remote.Advanced;

namespace Keysight.STF.Remote
{
    /// <summary>
    /// Event sink of a remote client: when messages are redirected to the client it receives the
    /// server's message boxes, shows each on the owner form's thread and sends the user's answer
    /// back to the server.
    /// </summary>
    public class StfEventSink : EventSink
    {
        private const string CALLBACK_CHANNEL_NAME = "STFEventSink";
        private readonly IRemoteStf m_Server;
        private readonly Form m_Owner;
        private bool m_Subscribed = false;

        public StfEventSink(IRemoteStf stfServer, Form owner, string ipAddress)
        {
            m_Server = stfServer;
            m_Owner = owner;
            RegisterCallbackChannel(ipAddress);
        }

        /// <summary>
        /// Server events call back into this process, so it needs a channel that listens on the
        /// local address that reaches the server.
        /// </summary>
        private static void RegisterCallbackChannel(string ipAddress)
        {
            if (ChannelServices.GetChannel(CALLBACK_CHANNEL_NAME) != null)
                return;
            string localAddress;
            using (Socket probe = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp))
            {
                probe.Connect(ipAddress, 9888);
                localAddress = ((IPEndPoint)probe.LocalEndPoint).Address.ToString();
            }
            IDictionary properties = new Hashtable();
            properties["name"] = CALLBACK_CHANNEL_NAME;
            properties["port"] = 0;
            properties["bindTo"] = localAddress;
            properties["machineName"] = localAddress;
            BinaryServerFormatterSinkProvider serverProvider = new BinaryServerFormatterSinkProvider();
            serverProvider.TypeFilterLevel = TypeFilterLevel.Full;
            ChannelServices.RegisterChannel(new TcpChannel(properties, new BinaryClientFormatterSinkProvider(), serverProvider), false);
        }

        protected override bool RedirectMessagesToClientImp
        {
            get { return m_Subscribed; }
            set
            {
                if (value)
                    m_Server.MessageEvent += OnServerMessage;
                else
                    m_Server.MessageEvent -= OnServerMessage;
                m_Subscribed = value;
            }
        }

        /// <summary>
        /// Called by the server for each message box; public so that remoting can call it.
        /// </summary>
        public void OnServerMessage(object sender, MessageEventArgs args)
        {
            args.Response = (DialogResult)m_Owner.Invoke(new Func<DialogResult>(
                () => MessageBox.Show(m_Owner, args.Message, args.Caption, args.Buttons, args.Icon, args.DefaultButton)));
            m_Server.ReceiveRemoteResponse(args);
        }

        protected override void Dispose(bool isDisposing)
        {
            if (isDisposing && m_Subscribed)
                RedirectMessagesToClientImp = false;
            base.Dispose(isDisposing);
        }
    }
}
