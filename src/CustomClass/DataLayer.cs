/*
 * Runs scan-history and master-data SQL against MySQL over one connection per instance. The
 * internal query methods pass parameterized SQL to two private helpers. QueryData returns a filled
 * DataTable, and ExecuteNonQuery returns an affected-row count. Each helper opens the shared
 * connection and closes it afterwards, even on failure, unless told it is already open.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using MySql.Data.MySqlClient;
using NorraLin.Data;

namespace CustomClass
{
    public class DataLayer
    {
        /// <summary>
        /// Replaced and disposed on every QueryData call; ExecuteNonQuery makes its own command.
        /// </summary>
        private MySqlCommand m_cmd = null;
        /// <summary>
        /// Shared by every query on this instance and closed between calls unless a caller passes
        /// isOpenedCnn as true.
        /// </summary>
        private MySqlConnection m_cnn = null;

        /// <summary>
        /// Nothing is opened here; the first query opens the connection.
        /// </summary>
        public DataLayer(string cnn)
        {
            m_cnn = new MySqlConnection(cnn);
        }

        /// <summary>
        /// True only when a fresh connection from conn_info opens. An ArgumentException or
        /// MySqlException gives false, other exceptions propagate, and m_cnn is untouched.
        /// </summary>
        public bool checkDB_Conn(string conn_info)
        {
            bool isConnected = false;
            MySqlConnection mySqlConnection = null;
            try
            {
                mySqlConnection = new MySqlConnection(conn_info);
                mySqlConnection.Open();
                isConnected = true;
            }
            catch (ArgumentException)
            {
            }
            catch (MySqlException mySqlEx)
            {
                string err_content = "Message: " + mySqlEx.Message + "\nSource: " + mySqlEx.Source + "\nNumber: " + mySqlEx.Number;

                isConnected = false;
                switch ((MySqlErrorCode)mySqlEx.Number)
                {
                    case MySqlErrorCode.UnableToConnectToHost:
                        break;
                    case MySqlErrorCode.None:
                        break;
                }

            }
            finally
            {
                // When the constructor or Open threw, the connection is null or not Open, so there
                // is nothing to close.
                if (mySqlConnection != null && mySqlConnection.State == ConnectionState.Open)
                {
                    mySqlConnection.Close();
                }
            }
            return isConnected;
        }

        /// <summary>
        /// With isOpenedCnn false, the connection must be closed on entry, since it is opened and
        /// closed here. Pass true to run several commands on a connection the caller opened and
        /// will close.
        /// </summary>
        private int ExecuteNonQuery(string query, bool isOpenedCnn = false, params MySqlParameter[] parameters)
        {
            try
            {
                if (!isOpenedCnn)
                    m_cnn.Open();
                MySqlCommand cmd = m_cnn.CreateCommand();
                cmd.CommandText = query;
                if (parameters != null)
                    cmd.Parameters.AddRange(parameters);
                int nRows = cmd.ExecuteNonQuery();
                if (!isOpenedCnn)
                    m_cnn.Close();

                return nRows;
            }
            catch (Exception ex)
            {
                if (!isOpenedCnn)
                    m_cnn.Close();
                throw ex;
            }
        }

        /// <summary>
        /// Same open/close rule as ExecuteNonQuery; parameters are bound before opening, and all
        /// result rows are copied into the returned table.
        /// </summary>
        private DataTable QueryData(string query, bool isOpenedCnn = false, params MySqlParameter[] parameters)
        {
            try
            {
                using (m_cmd = new MySqlCommand(query, m_cnn))
                {
                    if (parameters != null)
                        m_cmd.Parameters.AddRange(parameters);
                    if (!isOpenedCnn)
                        m_cnn.Open();
                    var dataAdapter = new MySqlDataAdapter(m_cmd);
                    var dataTable = new DataTable();
                    dataAdapter.Fill(dataTable);
                    if (!isOpenedCnn)
                        m_cnn.Close();
                    return dataTable;
                }
            }
            catch (Exception ex)
            {
                if (!isOpenedCnn)
                    m_cnn.Close();
                throw ex;
            }
        }
        #region Main DataLayer

        internal DataTable CheckSerial(string serial, string location)
        {
            // An empty table means no row holds this serial at this location.
            var sql = @"select * from bribenia_scan_history WHERE `serial`=@serial AND `location`=@location";
            return QueryData(sql, false,
                new MySqlParameter("@serial", serial),
                new MySqlParameter("@location", location));
        }
        
        internal bool Save(string serial, string code, string codeCompare, string status, string line, string location, string type, string ip)
        {
            // Both timestamps come from the server's NOW(), so they match on insert.
            var sql = @"INSERT INTO bribenia_scan_history(`serial`,`matr_code`,`matr_code_compare`,`m_status`,`line_nm`,`location`,`type_ng`,`ipscan`,`created`,`updated`) VALUES (@serial, @code, @codeCompare, @status, @line, @location, @type, @ip, NOW(), NOW());";
            // One inserted row gives 1, so success is true; failures throw rather than return
            // false.
            return ExecuteNonQuery(sql, false,
                new MySqlParameter("@serial", serial),
                new MySqlParameter("@code", code),
                new MySqlParameter("@codeCompare", codeCompare),
                new MySqlParameter("@status", status),
                new MySqlParameter("@line", line),
                new MySqlParameter("@location", location),
                new MySqlParameter("@type", type),
                new MySqlParameter("@ip", ip)) > 0;
        }

        internal DataTable Total(string ip, string location, string line)
        {
            // Counts today's NG and OK rows for one line, location and IP, with day bounds from
            // the local clock spliced into the text. SUM over no rows yields NULL, so both columns
            // come back as DBNull, not 0.
            var sql = @"SELECT SUM(CASE WHEN m_status = 'NG' THEN 1 ELSE 0 END) c_ng, SUM(CASE WHEN m_status = 'OK' THEN 1 ELSE 0 END) c_ok FROM `bribenia_scan_history` WHERE `line_nm`=@line AND `location`=@location AND `ipscan`=@ip AND `updated`>='" + DateTime.Now.ToString("yyyy-MM-dd") + " 00:00:00' AND `updated`<='" + DateTime.Now.ToString("yyyy-MM-dd") + " 23:59:59'";
            return QueryData(sql, false,
                new MySqlParameter("@line", line),
                new MySqlParameter("@location", location),
                new MySqlParameter("@ip", ip));
        }

        internal DataTable GetMaster(string line)
        {
            // Only exactly "Main" reads six columns from master_data; any other value reads four
            // from master_data_sub, so callers get different column sets.
            var sql = line == "Main" ? "SELECT mas.model_code, mas.matr_code, mas.motor_part, mas.pba_main, mas.damper, mas.matr_spec FROM master_data mas WHERE 1=1 ORDER BY mas.matr_code" : "SELECT mas.model_code, mas.matr_code, mas.motor_raw, mas.matr_spec FROM master_data_sub mas WHERE 1=1 ORDER BY mas.matr_code";
            return QueryData(sql);
        }
        #endregion
    }
}
