// Stand-in for ODP.NET's Oracle.DataAccess.Client, which can't be had here. It holds only the
// types and members that src/ and Common call, and hands each statement on to MySqlConnector and
// MariaDB in Oracle mode (see OracleSql for what it rewrites first). Not Oracle's code.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Linq;
using System.Text.RegularExpressions;
using MySqlConnector;

namespace Oracle.DataAccess.Client
{
    public enum OracleDbType { Int32, Varchar2, NVarchar2, Date, TimeStamp, Clob }

    public enum OracleBulkCopyOptions { UseInternalTransaction = 1 }

    public class OracleParameter
    {
        public OracleParameter(string name, object value) { ParameterName = name; Value = value; }

        public OracleParameter(string name, OracleDbType type) { ParameterName = name; OracleDbType = type; }

        /// <summary>
        /// direction is ignored in this stub, unlike ODP.NET, which stores it as the parameter's
        /// Direction so output and return values can come back.
        /// </summary>
        public OracleParameter(string name, OracleDbType type, object value, ParameterDirection direction) : this(name, type) { Value = value; }

        public string ParameterName { get; set; }
        public object Value { get; set; }
        public OracleDbType? OracleDbType { get; set; }

        internal string Key => ParameterName.TrimStart(':').Trim().ToUpperInvariant();

        // The value as the declared type binds it: text in an Int32 parameter fails as on Oracle.
        internal object BoundValue()
        {
            if (Value == null || Value is DBNull)
                return DBNull.Value;
            switch (OracleDbType)
            {
                case Client.OracleDbType.Int32: return Convert.ToInt32(Value);
                case Client.OracleDbType.Date:
                case Client.OracleDbType.TimeStamp: return Convert.ToDateTime(Value);
                case null: return Value;
                default: return Convert.ToString(Value);
            }
        }
    }

    public class OracleConnection : IDisposable
    {
        internal readonly MySqlConnection Inner;

        public OracleConnection(string connectionString) { Inner = new MySqlConnection(connectionString); }

        public void Open() => Inner.Open();
        public void Close() => Inner.Close();
        public void Dispose() => Inner.Dispose();
        public OracleTransaction BeginTransaction() => new OracleTransaction(Inner.BeginTransaction());
    }

    public class OracleTransaction : IDisposable
    {
        internal readonly MySqlTransaction Inner;

        internal OracleTransaction(MySqlTransaction inner) { Inner = inner; }

        public void Commit() => Inner.Commit();
        public void Rollback() => Inner.Rollback();
        public void Dispose() => Inner.Dispose();
    }

    public class OracleCommand
    {
        public OracleCommand(string commandText, OracleConnection connection)
        {
            CommandText = commandText;
            Connection = connection;
        }

        public string CommandText { get; set; }
        public OracleConnection Connection { get; set; }
        public OracleTransaction Transaction { get; set; }
        // Oracle binds by position unless BindByName is set.
        public bool BindByName { get; set; }
        public List<OracleParameter> Parameters { get; } = new List<OracleParameter>();

        public int ExecuteNonQuery()
        {
            // Oracle undoes all the work of an anonymous block that fails; MariaDB commits each of
            // its statements, so outside a transaction the block runs in one of its own.
            MySqlTransaction own = Transaction == null && AnonymousBlock.IsMatch(CommandText) ? Connection.Inner.BeginTransaction() : null;
            using (own)
            using (MySqlCommand c = Build(own))
            {
                int n = c.ExecuteNonQuery();
                own?.Commit();
                return n;
            }
        }

        private static readonly Regex AnonymousBlock = new Regex(@"^\s*(BEGIN|DECLARE)\b", RegexOptions.IgnoreCase);

        public object ExecuteScalar() { using (MySqlCommand c = Build()) return c.ExecuteScalar(); }

        public OracleDataReader ExecuteReader(CommandBehavior behavior) => new OracleDataReader(Build().ExecuteReader(behavior));

        private MySqlCommand Build(MySqlTransaction transaction = null)
        {
            List<string> names = new List<string>();
            MySqlCommand c = new MySqlCommand(OracleSql.Translate(CommandText, names), Connection.Inner, transaction ?? Transaction?.Inner);
            for (int i = 0; i < names.Count; i++)
            {
                OracleParameter p = BindByName ? Parameters.FirstOrDefault(x => x.Key == names[i]) : Parameters.ElementAtOrDefault(i);
                if (p == null)
                    throw new InvalidOperationException("not all variables bound: :" + names[i]);
                c.Parameters.AddWithValue("@p" + i, p.BoundValue());
            }
            return c;
        }
    }

    public class OracleDataReader : DbDataReader
    {
        private readonly MySqlDataReader inner;

        internal OracleDataReader(MySqlDataReader inner) { this.inner = inner; }

        public override bool Read() => inner.Read();
        public override bool NextResult() => inner.NextResult();
        public override void Close() => inner.Close();
        protected override void Dispose(bool disposing) { if (disposing) inner.Dispose(); }
        public override int FieldCount => inner.FieldCount;
        public override bool HasRows => inner.HasRows;
        public override bool IsClosed => inner.IsClosed;
        public override int RecordsAffected => inner.RecordsAffected;
        public override int Depth => inner.Depth;
        public override object this[int ordinal] => inner[ordinal];
        public override object this[string name] => inner[name];
        public override string GetName(int ordinal) => inner.GetName(ordinal);
        public override int GetOrdinal(string name) => inner.GetOrdinal(name);
        public override string GetDataTypeName(int ordinal) => inner.GetDataTypeName(ordinal);
        public override Type GetFieldType(int ordinal) => inner.GetFieldType(ordinal);
        public override DataTable GetSchemaTable() => inner.GetSchemaTable();
        public override object GetValue(int ordinal) => inner.GetValue(ordinal);
        public override int GetValues(object[] values) => inner.GetValues(values);
        public override bool IsDBNull(int ordinal) => inner.IsDBNull(ordinal);
        public override string GetString(int ordinal) => inner.GetString(ordinal);
        public override bool GetBoolean(int ordinal) => Convert.ToBoolean(inner.GetValue(ordinal));
        public override byte GetByte(int ordinal) => Convert.ToByte(inner.GetValue(ordinal));
        public override char GetChar(int ordinal) => inner.GetChar(ordinal);
        public override short GetInt16(int ordinal) => Convert.ToInt16(inner.GetValue(ordinal));
        public override int GetInt32(int ordinal) => Convert.ToInt32(inner.GetValue(ordinal));
        public override long GetInt64(int ordinal) => Convert.ToInt64(inner.GetValue(ordinal));
        public override float GetFloat(int ordinal) => Convert.ToSingle(inner.GetValue(ordinal));
        public override double GetDouble(int ordinal) => Convert.ToDouble(inner.GetValue(ordinal));
        public override decimal GetDecimal(int ordinal) => Convert.ToDecimal(inner.GetValue(ordinal));
        public override DateTime GetDateTime(int ordinal) => inner.GetDateTime(ordinal);
        public override Guid GetGuid(int ordinal) => inner.GetGuid(ordinal);
        public override long GetBytes(int ordinal, long dataOffset, byte[] buffer, int bufferOffset, int length) => inner.GetBytes(ordinal, dataOffset, buffer, bufferOffset, length);
        public override long GetChars(int ordinal, long dataOffset, char[] buffer, int bufferOffset, int length) => inner.GetChars(ordinal, dataOffset, buffer, bufferOffset, length);
        public override IEnumerator GetEnumerator() => inner.GetEnumerator();
    }

    public class OracleBulkCopyColumnMappingCollection : List<KeyValuePair<string, string>>
    {
        public void Add(string sourceColumn, string destinationColumn) => Add(new KeyValuePair<string, string>(sourceColumn, destinationColumn));
    }

    // Writes the mapped columns of each row with one INSERT a row; under UseInternalTransaction
    // all rows go in one transaction.
    public class OracleBulkCopy : IDisposable
    {
        private readonly string connectionString;
        private readonly OracleBulkCopyOptions options;

        public OracleBulkCopy(string connectionString, OracleBulkCopyOptions options)
        {
            this.connectionString = connectionString;
            this.options = options;
        }

        public string DestinationTableName { get; set; }
        public OracleBulkCopyColumnMappingCollection ColumnMappings { get; } = new OracleBulkCopyColumnMappingCollection();
        /// <summary>
        /// BatchSize is stored but never read in this stub, unlike ODP.NET, where it sets how many
        /// rows go to the server in each batch.
        /// </summary>
        public int BatchSize { get; set; }
        public int BulkCopyTimeout { get; set; }

        public void WriteToServer(DataTable table)
        {
            using (MySqlConnection conn = new MySqlConnection(connectionString))
            {
                conn.Open();
                MySqlTransaction tran = options == OracleBulkCopyOptions.UseInternalTransaction ? conn.BeginTransaction() : null;
                string sql = "INSERT INTO " + DestinationTableName + "(" + string.Join(",", ColumnMappings.Select(m => m.Value)) +
                    ") VALUES(" + string.Join(",", ColumnMappings.Select((m, i) => "@p" + i)) + ")";
                using (MySqlCommand cmd = new MySqlCommand(sql, conn, tran))
                {
                    if (BulkCopyTimeout > 0)
                        cmd.CommandTimeout = BulkCopyTimeout;
                    foreach (DataRow row in table.Rows)
                    {
                        cmd.Parameters.Clear();
                        for (int i = 0; i < ColumnMappings.Count; i++)
                            cmd.Parameters.AddWithValue("@p" + i, row[ColumnMappings[i].Key]);
                        cmd.ExecuteNonQuery();
                    }
                }
                tran?.Commit();
            }
        }

        /// <summary>
        /// Close and Dispose do nothing in this stub, because WriteToServer opens and disposes its
        /// own connection each time; ODP.NET's OracleBulkCopy releases its resources here.
        /// </summary>
        public void Close() { }

        public void Dispose() { }
    }
}
