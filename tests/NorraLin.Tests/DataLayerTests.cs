/*
 * Runs DataLayer against the live database named by the settings connection string, so the server
 * must be up with the schema in place. Each test makes fresh Guid serials, codes or locations, so
 * rows left by earlier runs or by other tests cannot match its queries. Insert writes master rows
 * straight through MySqlHelper, without going through DataLayer, and StationTests reuses it and
 * Cnn.
 */
using System;
using System.Data;
using System.Linq;
using CustomClass;
using MySql.Data.MySqlClient;
using Xunit;

namespace NorraLin.Tests
{
    /// <summary>
    /// DataLayer against the MariaDB of the schema; each test uses its own serials and locations.
    /// </summary>
    public class DataLayerTests
    {
        internal static readonly string Cnn = Properties.Settings.Default.ConnectionString;
        private readonly DataLayer m_data = new DataLayer(Cnn);

        internal static void Insert(string sql, string code)
        {
            MySqlHelper.ExecuteNonQuery(Cnn, sql, new MySqlParameter("@code", code));
        }

        [Fact]
        public void CheckDbConn_TrueOnlyForTheRunningServer()
        {
            Assert.True(m_data.checkDB_Conn(Cnn));
            // Nothing listens on port 1, and the malformed string below must also give false
            // rather than throw, as Program.Main relies on.
            Assert.False(m_data.checkDB_Conn("server=localhost;port=1;user id=norralin"));
            Assert.False(m_data.checkDB_Conn("not a connection string"));
        }

        [Fact]
        public void SavedSerial_IsFoundAtItsLocationOnly()
        {
            var serial = Guid.NewGuid().ToString();
            Assert.True(m_data.Save(serial, "A", "A", "OK", "Main", "L1", "", "127.0.0.1"));
            Assert.Single(m_data.CheckSerial(serial, "L1").Rows);
            Assert.Empty(m_data.CheckSerial(serial, "L2").Rows);
        }

        [Fact]
        public void Total_CountsTodayForOneScanner()
        {
            var location = Guid.NewGuid().ToString();
            // A location with no rows yields DBNull for both counts, not zero.
            var none = m_data.Total("127.0.0.1", location, "Main").Rows[0];
            Assert.Equal(DBNull.Value, none["c_ok"]);
            Assert.Equal(DBNull.Value, none["c_ng"]);
            m_data.Save(Guid.NewGuid().ToString(), "A", "A", "OK", "Main", location, "", "127.0.0.1");
            m_data.Save(Guid.NewGuid().ToString(), "B", "A", "NG", "Main", location, "Wrong code", "127.0.0.1");
            m_data.Save(Guid.NewGuid().ToString(), "A", "A", "OK", "Main", location, "", "127.0.0.2");
            var total = m_data.Total("127.0.0.1", location, "Main").Rows[0];
            Assert.Equal(1, Convert.ToInt32(total["c_ok"]));
            Assert.Equal(1, Convert.ToInt32(total["c_ng"]));
        }

        [Fact]
        public void GetMaster_MainReadsMasterData_OtherLinesTheSubTable()
        {
            var code = Guid.NewGuid().ToString();
            Insert("INSERT INTO master_data (matr_code, motor_part) VALUES (@code, 'part')", code);
            Insert("INSERT INTO master_data_sub (matr_code, motor_raw) VALUES (@code, 'raw')", code);
            // Single fails if the code is missing or listed twice; "Main" reads master_data, while
            // "Sub" reads master_data_sub.
            var main = m_data.GetMaster("Main").Rows.Cast<DataRow>().Single(row => (string)row["matr_code"] == code);
            Assert.Equal("part", main["motor_part"]);
            var sub = m_data.GetMaster("Sub").Rows.Cast<DataRow>().Single(row => (string)row["matr_code"] == code);
            Assert.Equal("raw", sub["motor_raw"]);
        }
    }
}
