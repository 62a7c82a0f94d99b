/*
 * Every call builds its command through PrepareCommand, on a connection string the caller passes.
 * ExecuteSql and ExecuteScalar open and dispose their connection inside the call. ExecuteReader
 * hands its open connection to the reader it returns. Execute copies such a reader into a
 * DataTable, so the connection is closed before it returns. ExecuteSqlTran runs a list of
 * statements on one connection and one transaction. ToCountSql and ToPagerSql only build text,
 * wrapping a query for a total count or for one ROWNUM page.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Oracle.DataAccess.Client;

namespace Common
{
    /// <summary>
    /// Runs SQL on the Oracle database. Each call opens its own connection from a connection
    /// string, binds its parameters by name and skips null entries in the parameter array.
    /// </summary>
    public static class OracleHelper
    {
        /// <summary>The connection string, from the setting GW_DB_CONNECTION.</summary>
        public static string Connection
        {
            // The variable is read on every access, so a change takes effect on the next call;
            // when it is unset, the fixed local default string is used.
            get { return Environment.GetEnvironmentVariable("GW_DB_CONNECTION") ?? "Data Source=127.0.0.1;Port=3307;Database=gw;User Id=gw;Password=gw"; }
        }

        /// <summary>The connection string for bulk copies, from GW_DB_PREPARE_CONNECTION; the main one when unset.</summary>
        public static string OraclePrepareConnection
        {
            // Falls back to Connection, so with neither variable set both properties give the same
            // default string.
            get { return Environment.GetEnvironmentVariable("GW_DB_PREPARE_CONNECTION") ?? Connection; }
        }

        private static OracleCommand PrepareCommand(string sql, OracleConnection conn, OracleParameter[] parms)
        {
            OracleCommand cmd = new OracleCommand(sql, conn);
            // With BindByName, parameters match placeholders by name, so their order in parms need
            // not follow their order in the SQL.
            cmd.BindByName = true;
            if (parms != null)
                foreach (OracleParameter p in parms)
                    if (p != null)
                        cmd.Parameters.Add(p);
            return cmd;
        }

        /// <summary>The reader closes its connection when it is disposed.</summary>
        public static OracleDataReader ExecuteReader(string sql, string connection, params OracleParameter[] parms)
        {
            // The connection is not in a using block because on success it must stay open for the
            // returned reader. CommandBehavior.CloseConnection closes it when the reader is closed
            // or disposed.
            OracleConnection conn = new OracleConnection(connection);
            try
            {
                conn.Open();
                return PrepareCommand(sql, conn, parms).ExecuteReader(CommandBehavior.CloseConnection);
            }
            catch
            {
                // Closed here only on failure, since no reader exists yet to close it; the
                // exception is then rethrown unchanged.
                conn.Close();
                throw;
            }
        }

        /// <summary>Returns the number of rows affected.</summary>
        public static int ExecuteSql(string sql, string connection, params OracleParameter[] parms)
        {
            // The using block closes the connection as soon as the affected-row count is returned.
            using (OracleConnection conn = new OracleConnection(connection))
            {
                conn.Open();
                return PrepareCommand(sql, conn, parms).ExecuteNonQuery();
            }
        }

        public static object ExecuteScalar(string sql, string connection, params OracleParameter[] parms)
        {
            using (OracleConnection conn = new OracleConnection(connection))
            {
                conn.Open();
                // Gives the first column of the first row; ADO.NET returns null when there are no
                // rows and DBNull when that value is NULL.
                return PrepareCommand(sql, conn, parms).ExecuteScalar();
            }
        }

        public static DataTable Execute(string sql, string connection, params OracleParameter[] parms)
        {
            DataTable table = new DataTable();
            // Disposing the reader also closes the connection ExecuteReader opened, so nothing
            // stays open once the table is loaded.
            using (OracleDataReader reader = ExecuteReader(sql, connection, parms))
                table.Load(reader);
            return table;
        }

        /// <summary>Runs every statement in one transaction; the first failure rolls all back.</summary>
        public static void ExecuteSqlTran(List<KeyValuePair<string, OracleParameter[]>> sqlList, string connection)
        {
            using (OracleConnection conn = new OracleConnection(connection))
            {
                conn.Open();
                using (OracleTransaction tran = conn.BeginTransaction())
                {
                    try
                    {
                        // Statements run in list order on the one connection; an empty list just
                        // commits an empty transaction.
                        foreach (KeyValuePair<string, OracleParameter[]> item in sqlList)
                        {
                            OracleCommand cmd = PrepareCommand(item.Key, conn, item.Value);
                            // Ties the command to tran, so its work is committed or rolled back
                            // together with the other statements.
                            cmd.Transaction = tran;
                            cmd.ExecuteNonQuery();
                        }
                        tran.Commit();
                    }
                    catch
                    {
                        // Rollback undoes the statements already run, and then the original
                        // exception is rethrown.
                        tran.Rollback();
                        throw;
                    }
                }
            }
        }

        public static string ToCountSql(string sql)
        {
            // Example: "SELECT ID FROM GW_OP" becomes "SELECT COUNT(*) FROM (SELECT ID FROM GW_OP)
            // t_count", the row count of the unpaged query.
            return "SELECT COUNT(*) FROM (" + sql + ") t_count";
        }

        public static string ToPagerSql(string sql, int pageIndex, int pageSize, int recordCount)
        {
            // For pageIndex 2 and pageSize 10, PubConstant keeps ROWNUM up to 20 in the inner
            // query and then RN above 10, so this gives rows 11 to 20 of sql in its own order.
            return PubConstant.doOracleSql(pageIndex, pageSize, recordCount, sql).ToString();
        }
    }
}
