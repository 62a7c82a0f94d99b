/*
 * Returns the size and usage in megabytes of two named Oracle tablespaces as a DataTable, joining
 * per-tablespace byte sums from dba_free_space and dba_data_files.
 */
using Common;
using Oracle.DataAccess.Client;
using System;
using System.Data;

namespace Dao
{
    public class GwUtilityDao : IDisposable
    {
        public DataTable GetTableSpaceStatis()
        {
            // Used_Pct is (1 - free/total)*100 rounded to two places: 400 MB total with 100 MB
            // free gives Used_MB 300 and Used_Pct 75. A tablespace with no free-space rows drops
            // out of the join.
            string sql = string.Concat(new string[]
            {
                "select total.tablespace_name,\r\n　　round(total.MB, 2) as Total_MB,\r\n　　round(total.MB - free.MB, 2) as Used_MB,\r\n　　round((1 - free.MB / total.MB) * 100, 2) as Used_Pct\r\n　　from (select tablespace_name, sum(bytes) / 1024 / 1024 as MB\r\n　　from dba_free_space\r\n　　group by tablespace_name) free,\r\n　　(select tablespace_name, sum(bytes) / 1024 / 1024 as MB\r\n　　from dba_data_files\r\n　　group by tablespace_name) total\r\n　　where free.tablespace_name = total.tablespace_name AND total.tablespace_name in ('SMGWLOG','SMGWDAT')",
                ""
            });
            return OracleHelper.Execute(sql, OracleHelper.Connection, new OracleParameter[0]);
        }
        public void Dispose()
        {
        }
    }
}
