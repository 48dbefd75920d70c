using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace Settings
{
    /// <summary>
    /// Raised with the originating connection and the text it received.
    /// </summary>
    public delegate void LineReceive(UserConnection sender, string Data);

    /// <summary>
    /// One accepted scanner connection, read line by line (CR, LF or CRLF) on its own
    /// background thread.
    /// </summary>
    public class UserConnection
    {
        private TcpClient m_client = null;

        /// <summary>
        /// Raised once for each line the peer sends, without its line ending.
        /// </summary>
        public event LineReceive LineReceived;

        /// <summary>
        /// The remote IP address of the peer.
        /// </summary>
        public string IP { get; }

        /// <summary>
        /// Attaches the handler before reading starts, so the first line sent is not lost.
        /// </summary>
        public UserConnection(TcpClient client, LineReceive handler)
        {
            m_client = client;
            IP = ((IPEndPoint)client.Client.RemoteEndPoint).Address.ToString();
            LineReceived += handler;
            new Thread(Read) { IsBackground = true }.Start();
        }

        /// <summary>
        /// Reads until the peer closes, then closes the client.
        /// </summary>
        private void Read()
        {
            var line = new StringBuilder();
            var afterCR = false;
            try
            {
                var reader = new StreamReader(m_client.GetStream());
                int c;
                while ((c = reader.Read()) >= 0)
                {
                    // The LF of a CRLF ends nothing more.
                    if (c == '\n' && afterCR)
                    {
                        afterCR = false;
                        continue;
                    }
                    afterCR = c == '\r';
                    if (c == '\r' || c == '\n')
                    {
                        LineReceived?.Invoke(this, line.ToString());
                        line.Clear();
                    }
                    else
                    {
                        line.Append((char)c);
                    }
                }
                if (line.Length > 0)
                    LineReceived?.Invoke(this, line.ToString());
            }
            catch (IOException)
            {
            }
            finally
            {
                m_client.Close();
            }
        }
    }
}
