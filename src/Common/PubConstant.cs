using System.Text;

namespace Common
{
    public static class PubConstant
    {
        /// <summary>
        /// Wraps sql in ROWNUM paging: page pageIndex (from 1) of pageSize rows.
        /// </summary>
        public static StringBuilder doOracleSql(int pageIndex, int pageSize, int recordCount, string sql)
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("SELECT * FROM (SELECT t_page.*, ROWNUM AS RN FROM (").Append(sql);
            sb.Append(") t_page WHERE ROWNUM <= ").Append(pageIndex * pageSize);
            sb.Append(") t_rows WHERE RN > ").Append((pageIndex - 1) * pageSize);
            return sb;
        }

        /// <summary>Wraps sql so that it gives at most maxRows rows.</summary>
        public static StringBuilder doOracleSql(int maxRows, string sql)
        {
            return new StringBuilder("SELECT * FROM (").Append(sql).Append(") t_rows WHERE ROWNUM <= ").Append(maxRows);
        }
    }
}
