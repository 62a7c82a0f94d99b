using System;
using Common;
using Oracle.DataAccess.Client;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Dao.Tests
{
    /// <summary>Raw SQL on the stand-in, for setting up and checking what the DAOs do.</summary>
    public static class Db
    {
        public static int Run(string sql, params OracleParameter[] parms) => OracleHelper.ExecuteSql(sql, OracleHelper.Connection, parms);

        public static object Scalar(string sql, params OracleParameter[] parms) => OracleHelper.ExecuteScalar(sql, OracleHelper.Connection, parms);

        /// <summary>
        /// Creates (anew) the gateway's per-day tables LG_SM_yyyyMMdd and LG_RM_yyyyMMdd for day,
        /// through the gateway's stand-in gw_day_tables (stubs/compat.sql).
        /// </summary>
        public static void CreateDayTables(DateTime day)
        {
            string d = day.ToString("yyyyMMdd");
            Run("DROP TABLE IF EXISTS LG_SM_" + d);
            Run("DROP TABLE IF EXISTS LG_RM_" + d);
            Run("CALL gw_day_tables(:D)", new OracleParameter(":D", d));
        }

        public static void Clear(params string[] tables)
        {
            foreach (string t in tables)
                Run("DELETE FROM " + t);
        }
    }
}
