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
        /// with the columns the DAOs use; the gateway makes them in production.
        /// </summary>
        public static void CreateDayTables(DateTime day)
        {
            string d = day.ToString("yyyyMMdd");
            Run("DROP TABLE IF EXISTS LG_SM_" + d);
            Run("DROP TABLE IF EXISTS LG_RM_" + d);
            Run("CREATE TABLE LG_SM_" + d + " (AP_MID VARCHAR2(64), OP_MID VARCHAR2(64), AP_ID NUMBER(10), OP_ID NUMBER(10), " +
                "SP_ID VARCHAR2(64), CLIENT_ID VARCHAR2(64), EXT_NO VARCHAR2(64), ACCESS_CODE VARCHAR2(64), MOBILE VARCHAR2(64), " +
                "PK_TOTAL NUMBER(10), PK_NUMBER NUMBER(10), TPPID NUMBER(10), TPUDHI NUMBER(10), PRIORITY NUMBER(10), RD_FLAG NUMBER(10), " +
                "MSG_FORMAT NUMBER(10), MSG_LENGTH NUMBER(10), MSG_CONTENT VARCHAR2(4000), AP_RESULT NUMBER(10), AP_SUBMIT_TIME DATE, " +
                "OP_RESULT NUMBER(10), OP_SUBMIT_TIME DATE, OP_DELIVER_TIME DATE, STAT VARCHAR2(32), AP_FEE_COUNT NUMBER(10), " +
                "OP_FEE_COUNT NUMBER(10), STATUS NUMBER(10), RESENDSTATUS NUMBER(10), RESENDFLAG NUMBER(10))");
            Run("CREATE TABLE LG_RM_" + d + " (AP_MID VARCHAR2(64), OP_MID VARCHAR2(64), AP_ID NUMBER(10), OP_ID NUMBER(10), " +
                "SP_ID VARCHAR2(64), CLIENT_ID VARCHAR2(64), ACCESS_CODE VARCHAR2(64), MOBILE VARCHAR2(64), STAT VARCHAR2(32), " +
                "SUBMIT_TIME VARCHAR2(32), DONE_TIME VARCHAR2(32), REPORT_TIME DATE, EXT_MSG VARCHAR2(1000))");
        }

        public static void Clear(params string[] tables)
        {
            foreach (string t in tables)
                Run("DELETE FROM " + t);
        }
    }
}
