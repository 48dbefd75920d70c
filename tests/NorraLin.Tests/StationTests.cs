/*
 * Sends scanner lines over loopback sockets. One test feeds UserConnection directly, and the
 * others run Program.Main, which needs the database and a free settings port.
 */
using System;
using System.Collections.Concurrent;
using System.Data;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using CustomClass;
using Settings;
using Xunit;

namespace NorraLin.Tests
{
    /// <summary>
    /// Scanner lines over loopback, through UserConnection alone and through Program.Main.
    /// </summary>
    public class StationTests
    {
        [Fact]
        public void UserConnection_RaisesEachLineInOrderWithItsSender()
        {
            // Port 0 lets the system pick a free port.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            using (var client = new TcpClient())
            {
                client.Connect(IPAddress.Loopback, ((IPEndPoint)listener.LocalEndpoint).Port);
                // Bytes are written before UserConnection exists. CRLF, LF and CR must each end
                // one line, giving three lines.
                client.GetStream().Write(Encoding.ASCII.GetBytes("a,1\r\nb,2\nc,3\r"));
                var lines = new BlockingCollection<string>();
                UserConnection sender = null;
                var connection = new UserConnection(listener.AcceptTcpClient(), (s, data) => { sender = s; lines.Add(data); });
                foreach (var expected in new[] { "a,1", "b,2", "c,3" })
                {
                    // The timeout makes a missing line fail the test instead of hanging it.
                    Assert.True(lines.TryTake(out var line, 5000));
                    Assert.Equal(expected, line);
                }
                Assert.Same(connection, sender);
                Assert.Equal("127.0.0.1", connection.IP);
            }
        }

        [Fact]
        public void Main_RecordsOkAndNg_RefusesARepeatedSerial()
        {
            var code = Guid.NewGuid().ToString();
            DataLayerTests.Insert("INSERT INTO master_data (matr_code) VALUES (@code)", code);
            // Main never returns once listening; a background thread does not keep the test
            // process alive.
            new Thread(() => Program.Main(new[] { code })) { IsBackground = true }.Start();
            TcpClient client = null;
            // Retries until the listener is up; the when filter lets the exception escape after 50
            // tries, about 10 seconds.
            for (var i = 0; client == null; i++)
            {
                try
                {
                    client = new TcpClient("localhost", Properties.Settings.Default.Port);
                }
                catch (SocketException) when (i < 50)
                {
                    Thread.Sleep(200);
                }
            }
            var ok = Guid.NewGuid().ToString();
            var ng = Guid.NewGuid().ToString();
            // The second line repeats the OK serial and must be refused; the third has code X, so
            // it must be saved as NG.
            client.GetStream().Write(Encoding.ASCII.GetBytes(ok + "," + code + "\r\n" + ok + "," + code + "\r\n" + ng + ",X\r\n"));
            var data = new DataLayer(DataLayerTests.Cnn);
            // The NG line is sent last, so once its row appears the earlier lines have been
            // handled.
            for (var i = 0; i < 50 && data.CheckSerial(ng, "Station1").Rows.Count == 0; i++)
                Thread.Sleep(200);
            // Drops the first column and keeps eight in the order Save takes them; Single also
            // proves the repeat was not saved.
            string Row(string serial) => string.Join(",", Assert.Single(data.CheckSerial(serial, "Station1").Rows.Cast<DataRow>()).ItemArray.Skip(1).Take(8));
            Assert.Equal(ok + "," + code + "," + code + ",OK,Main,Station1,,127.0.0.1", Row(ok));
            Assert.Equal(ng + ",X," + code + ",NG,Main,Station1,Wrong code,127.0.0.1", Row(ng));
        }

        [Fact]
        public void Main_ReturnsOneForACodeNotInTheMaster()
        {
            // An unknown code returns 1 after the database check, before any listener starts.
            Assert.Equal(1, Program.Main(new[] { Guid.NewGuid().ToString() }));
        }
    }
}
