// Stand-in for the VISA COM I/O library (Ivi.Visa.Interop), which cannot be had here.
// It holds only the members the application calls and does the I/O for real over TCP:
// an address TCPIP<n>::<host>::<port>::SOCKET opens a socket session; writes are newline
// terminated, reads end at a newline or are an IEEE-488.2 definite-length block. Failures throw
// COMException with the HRESULTs VISA COM gives (0x8004xxxx from the VISA status 0xBFFFxxxx).
// FindRsrc lists the resources named in the VISA_RESOURCES environment variable (';' separated).
using System;
using System.Collections.Generic;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using System.Text;
using System.Text.RegularExpressions;

namespace Ivi.Visa.Interop
{
    public enum AccessMode { NO_LOCK = 0 }

    public enum IEEEBinaryType { BinaryType_UI1 = 1 }

    /// <summary>
    /// A message-based session: its I/O timeout in milliseconds (0 fails at once, a negative value
    /// waits without limit) and Close.
    /// </summary>
    public interface IMessage
    {
        int Timeout { get; set; }
        void Close();
    }

    public interface FormattedIO488
    {
        IMessage IO { get; set; }
        void WriteString(string data, bool flushAndEND);
        string ReadString();
        object ReadIEEEBlock(IEEEBinaryType type, bool seekToBlock, bool flushToEND);
    }

    public interface IResourceManager3
    {
        IMessage Open(string resourceName, AccessMode mode, int openTimeout, string optionString);
        string[] FindRsrc(string expression);
    }

    internal static class VisaError
    {
        public const int RSRC_NFOUND = unchecked((int)0x80040011);
        public const int TMO = unchecked((int)0x80040015);
        public const int INV_SETUP = unchecked((int)0x8004003A);
        public const int CONN_LOST = unchecked((int)0x800400A6);
        public const int INV_RSRC_NAME = unchecked((int)0x8004000E);
    }

    /// <summary>
    /// A TCP socket session with its own receive buffer.
    /// </summary>
    internal sealed class SocketSession : IMessage
    {
        private readonly Socket m_Socket;
        private readonly byte[] m_Buffer = new byte[65536];
        private int m_Start, m_End;

        public int Timeout { get; set; }

        public SocketSession(Socket socket, int timeout)
        {
            m_Socket = socket;
            Timeout = timeout;
        }

        public void Close()
        {
            m_Socket.Close();
        }

        public void Write(string data)
        {
            byte[] bytes = Encoding.ASCII.GetBytes(data);
            try
            {
                m_Socket.Send(bytes);
            }
            catch (Exception ex) when (ex is SocketException || ex is ObjectDisposedException)
            {
                throw new COMException("Connection lost: " + ex.Message, VisaError.CONN_LOST);
            }
        }

        /// <summary>
        /// Returns the next received byte, waiting at most Timeout for it.
        /// </summary>
        public byte ReadByte()
        {
            if (m_Start == m_End)
            {
                int wait = Timeout < 0 ? -1 : (int)Math.Min(Timeout * 1000L, int.MaxValue);
                int n;
                try
                {
                    if (!m_Socket.Poll(wait, SelectMode.SelectRead))
                        throw new COMException("Timeout expired before operation completed.", VisaError.TMO);
                    n = m_Socket.Receive(m_Buffer);
                }
                catch (Exception ex) when (ex is SocketException || ex is ObjectDisposedException)
                {
                    throw new COMException("Connection lost: " + ex.Message, VisaError.CONN_LOST);
                }
                if (n == 0)
                    throw new COMException("Connection lost: closed by the instrument.", VisaError.CONN_LOST);
                m_Start = 0;
                m_End = n;
            }
            return m_Buffer[m_Start++];
        }
    }

    public class FormattedIO488Class : FormattedIO488
    {
        public IMessage IO { get; set; }

        private SocketSession Session
        {
            get
            {
                SocketSession session = IO as SocketSession;
                if (session == null)
                    throw new COMException("No session is open.", VisaError.INV_SETUP);
                return session;
            }
        }

        /// <summary>
        /// Sends the text; with flushAndEND the message is ended by a newline.
        /// </summary>
        public void WriteString(string data, bool flushAndEND)
        {
            Session.Write(flushAndEND ? data + "\n" : data);
        }

        /// <summary>
        /// Reads up to and including the next newline.
        /// </summary>
        public string ReadString()
        {
            SocketSession session = Session;
            StringBuilder text = new StringBuilder();
            byte b;
            do
            {
                b = session.ReadByte();
                text.Append((char)b);
            } while (b != (byte)'\n');
            return text.ToString();
        }

        /// <summary>
        /// Reads a definite-length block (#&lt;n&gt;&lt;n digits of length&gt;&lt;bytes&gt;) and returns, as VISA
        /// COM does for BinaryType_UI1, its bytes as sent (byte[]); the caller puts the words
        /// together. seekToBlock skips what comes before the '#'; flushToEND reads on through the
        /// newline that ends the message.
        /// </summary>
        public object ReadIEEEBlock(IEEEBinaryType type, bool seekToBlock, bool flushToEND)
        {
            SocketSession session = Session;
            byte b = session.ReadByte();
            while (seekToBlock && b != (byte)'#')
                b = session.ReadByte();
            if (b != (byte)'#')
                throw new COMException("No IEEE-488.2 block header.", VisaError.INV_SETUP);
            int digits = session.ReadByte() - '0';
            if (digits < 1 || digits > 9)
                throw new COMException("Indefinite or malformed IEEE-488.2 block.", VisaError.INV_SETUP);
            int length = 0;
            for (int i = 0; i < digits; i++)
                length = length * 10 + (session.ReadByte() - '0');
            byte[] data = new byte[length];
            for (int i = 0; i < length; i++)
                data[i] = session.ReadByte();
            if (flushToEND)
            {
                while (session.ReadByte() != (byte)'\n')
                {
                }
            }
            return data;
        }
    }

    public class ResourceManagerClass : IResourceManager3
    {
        /// <summary>
        /// The environment variable that names the resources FindRsrc lists.
        /// </summary>
        public const string RESOURCES_VARIABLE = "VISA_RESOURCES";

        /// <summary>
        /// Opens a session for TCPIP&lt;n&gt;::&lt;host&gt;::&lt;port&gt;::SOCKET, waiting at most openTimeout
        /// for the connection. Its I/O timeout is the option string's "Timeout = n", else VISA's
        /// 2000 ms.
        /// </summary>
        public IMessage Open(string resourceName, AccessMode mode, int openTimeout, string optionString)
        {
            string[] parts = (resourceName ?? "").Split(new string[] { "::" }, StringSplitOptions.None);
            int port;
            if (parts.Length != 4 || !parts[0].StartsWith("TCPIP", StringComparison.OrdinalIgnoreCase)
                || !parts[3].Equals("SOCKET", StringComparison.OrdinalIgnoreCase) || !int.TryParse(parts[2], out port))
            {
                throw new COMException("Invalid or unsupported resource name: " + resourceName, VisaError.INV_RSRC_NAME);
            }
            Socket socket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
            socket.NoDelay = true;
            try
            {
                IAsyncResult pending = socket.BeginConnect(parts[1], port, null, null);
                if (!pending.AsyncWaitHandle.WaitOne(openTimeout < 0 ? -1 : openTimeout))
                    throw new COMException("Timeout opening " + resourceName, VisaError.TMO);
                socket.EndConnect(pending);
            }
            catch (SocketException ex)
            {
                socket.Close();
                throw new COMException("Resource not found: " + resourceName + " (" + ex.Message + ")", VisaError.RSRC_NFOUND);
            }
            catch (COMException)
            {
                socket.Close();
                throw;
            }
            Match option = Regex.Match(optionString ?? "", @"Timeout\s*=\s*(-?\d+)", RegexOptions.IgnoreCase);
            return new SocketSession(socket, option.Success ? int.Parse(option.Groups[1].Value) : 2000);
        }

        /// <summary>
        /// Lists the resources the VISA_RESOURCES variable names. They are this machine's configured
        /// instruments, so the expression is not matched against them. Like VISA, it throws when
        /// there are none.
        /// </summary>
        public string[] FindRsrc(string expression)
        {
            List<string> found = new List<string>();
            foreach (string name in (Environment.GetEnvironmentVariable(RESOURCES_VARIABLE) ?? "").Split(';'))
            {
                if (name.Trim().Length > 0)
                    found.Add(name.Trim());
            }
            if (found.Count == 0)
                throw new COMException("No resources found: " + RESOURCES_VARIABLE + " names none.", VisaError.RSRC_NFOUND);
            return found.ToArray();
        }
    }
}
