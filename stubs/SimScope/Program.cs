// Stand-in for the oscilloscope's LAN socket interface: a TCP server on the loopback address that
// passes each newline-terminated program message to the simulated Scope and sends its reply, ended
// by a newline. Usage: SimScope.exe <port> [settings file]; port 0 picks a free port.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace SimScope
{
    public sealed class Server : IDisposable
    {
        private static readonly Encoding s_Bytes = Encoding.GetEncoding("ISO-8859-1");
        private readonly Scope m_Scope;
        private readonly TcpListener m_Listener;
        private readonly List<TcpClient> m_Clients = new List<TcpClient>();

        public Server(Scope scope, int port)
        {
            m_Scope = scope;
            // Listens on the loopback address only, so only clients on this machine can connect; a
            // scope on a LAN also takes connections from other hosts.
            m_Listener = new TcpListener(IPAddress.Loopback, port);
        }

        /// <summary>
        /// The port listened on, known once started.
        /// </summary>
        public int Port
        {
            get { return ((IPEndPoint)m_Listener.LocalEndpoint).Port; }
        }

        public void Start()
        {
            m_Listener.Start();
            new Thread(Accept) { IsBackground = true, Name = "SimScope accept" }.Start();
        }

        /// <summary>
        /// Stops listening and drops every open session.
        /// </summary>
        public void Dispose()
        {
            m_Listener.Stop();
            lock (m_Clients)
            {
                foreach (TcpClient client in m_Clients)
                    client.Close();
                m_Clients.Clear();
            }
        }

        private void Accept()
        {
            try
            {
                while (true)
                {
                    TcpClient client = m_Listener.AcceptTcpClient();
                    lock (m_Clients)
                        m_Clients.Add(client);
                    new Thread(() => Serve(client)) { IsBackground = true, Name = "SimScope session" }.Start();
                }
            }
            catch (Exception ex) when (ex is SocketException || ex is ObjectDisposedException)
            {
                // The listener was stopped.
            }
        }

        private void Serve(TcpClient client)
        {
            try
            {
                client.NoDelay = true;
                NetworkStream stream = client.GetStream();
                StringBuilder line = new StringBuilder();
                byte[] buffer = new byte[4096];
                int n;
                while ((n = stream.Read(buffer, 0, buffer.Length)) > 0)
                {
                    for (int i = 0; i < n; i++)
                    {
                        if (buffer[i] != (byte)'\n')
                        {
                            line.Append((char)buffer[i]);
                            continue;
                        }
                        string reply;
                        lock (m_Scope)
                            reply = m_Scope.Handle(line.ToString().TrimEnd('\r'));
                        line.Clear();
                        if (reply != null)
                        {
                            byte[] bytes = s_Bytes.GetBytes(reply + "\n");
                            stream.Write(bytes, 0, bytes.Length);
                        }
                    }
                }
            }
            catch (Exception ex) when (ex is IOException || ex is SocketException || ex is ObjectDisposedException)
            {
                // The session ended.
            }
            finally
            {
                client.Close();
                lock (m_Clients)
                    m_Clients.Remove(client);
            }
        }
    }

    public static class Program
    {
        public static int Main(string[] args)
        {
            int port;
            if (args.Length < 1 || !int.TryParse(args[0], out port))
            {
                Console.Error.WriteLine("usage: SimScope.exe <port> [settings file]");
                return 2;
            }
            string path = args.Length > 1 ? args[1]
                : Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "simscope.settings");
            Scope scope = new Scope(Settings.Load(path));
            Server server = new Server(scope, port);
            server.Start();
            Console.WriteLine("SimScope listening on TCPIP0::127.0.0.1::" + server.Port + "::SOCKET (settings " + path + ")");
            Thread.Sleep(Timeout.Infinite);
            return 0;
        }
    }
}
