using System;
using System.Globalization;
using Oracle.DataAccess.Client;

namespace Common
{
    /// <summary>
    /// Reads columns of the current row by name, case-blind. A column absent from the result, or
    /// NULL, gives the default.
    /// </summary>
    public class OracleReaderWrapper
    {
        private readonly OracleDataReader reader;

        public OracleReaderWrapper(OracleDataReader reader)
        {
            this.reader = reader;
        }

        private object Value(string column)
        {
            for (int i = 0; i < reader.FieldCount; i++)
                if (string.Equals(reader.GetName(i), column, StringComparison.OrdinalIgnoreCase))
                    return reader.IsDBNull(i) ? null : reader.GetValue(i);
            return null;
        }

        public int GetInt(string column, int def = 0)
        {
            object v = Value(column);
            return v == null ? def : Convert.ToInt32(v, CultureInfo.InvariantCulture);
        }

        public long GetInt64(string column, long def)
        {
            object v = Value(column);
            return v == null ? def : Convert.ToInt64(v, CultureInfo.InvariantCulture);
        }

        public string GetString(string column, string def = "")
        {
            object v = Value(column);
            return v == null ? def : Convert.ToString(v, CultureInfo.InvariantCulture);
        }

        /// <summary>Dates written as text (TO_CHAR) are parsed; NULL gives DateTime.MinValue.</summary>
        public DateTime GetDateTime(string column)
        {
            object v = Value(column);
            return v == null ? DateTime.MinValue : Convert.ToDateTime(v, CultureInfo.InvariantCulture);
        }
    }
}
