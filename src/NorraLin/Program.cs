using System;
using System.Data;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using CustomClass;
using NorraLin.Data;
using Settings;

namespace NorraLin
{
    /// <summary>
    /// The scanning station: checks each scanner line against the chosen material code, records
    /// it and shows today's totals.
    /// </summary>
    public static class Program
    {
        private static DataLayer m_dataLayer = null;
        private static string m_code = null;

        /// <summary>
        /// With no argument lists the line's master data; with a material code listens for scanners.
        /// </summary>
        public static int Main(string[] args)
        {
            var settings = Properties.Settings.Default;
            StringConnection.ConnectionString = settings.ConnectionString;
            // The check runs first, on its own connection, since a malformed string already
            // fails in the DataLayer constructor.
            if (!new DataLayer(string.Empty).checkDB_Conn(StringConnection.ConnectionString))
            {
                Console.WriteLine("The database cannot be reached.");
                return 1;
            }
            m_dataLayer = new DataLayer(StringConnection.ConnectionString);
            var master = m_dataLayer.GetMaster(settings.Line);
            if (args.Length == 0)
            {
                foreach (DataRow row in master.Rows)
                    Console.WriteLine(string.Join("\t", row.ItemArray));
                return 0;
            }
            if (!master.Rows.Cast<DataRow>().Any(row => row["matr_code"].ToString() == args[0]))
            {
                Console.WriteLine("Material code " + args[0] + " is not in the master data of line " + settings.Line + ".");
                return 1;
            }
            m_code = args[0];
            var listener = new TcpListener(IPAddress.Any, settings.Port);
            listener.Start();
            Console.WriteLine("Checking " + m_code + ", listening on port " + settings.Port + ".");
            while (true)
                new UserConnection(listener.AcceptTcpClient(), OnLineReceive);
        }

        /// <summary>
        /// Handles one "serial,code" line; the DataLayer calls are serialised, since scanners
        /// arrive on separate threads.
        /// </summary>
        private static void OnLineReceive(UserConnection sender, string Data)
        {
            var parts = Data.Split(',');
            if (parts.Length < 2 || parts[0] == "" || parts[1] == "")
            {
                Console.WriteLine(sender.IP + ": not a serial,code line: " + Data);
                return;
            }
            var serial = parts[0];
            var code = parts[1];
            var settings = Properties.Settings.Default;
            lock (m_dataLayer)
            {
                if (m_dataLayer.CheckSerial(serial, settings.Location).Rows.Count > 0)
                {
                    Console.WriteLine(sender.IP + ": serial " + serial + " was already scanned at " + settings.Location + ".");
                    return;
                }
                var status = code == m_code ? "OK" : "NG";
                m_dataLayer.Save(serial, code, m_code, status, settings.Line, settings.Location, status == "OK" ? "" : "Wrong code", sender.IP);
                var total = m_dataLayer.Total(sender.IP, settings.Location, settings.Line).Rows[0];
                Console.WriteLine(sender.IP + ": " + serial + " " + status + " - today OK " + total["c_ok"] + ", NG " + total["c_ng"]);
            }
        }
    }
}
