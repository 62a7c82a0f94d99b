/*
 * Reads status-report rows from per-day LG_RM_ tables, whose name suffix comes from the date
 * argument, and writes event and resend rows through OracleHelper. Each query method builds one
 * WHERE clause, runs a count(*) over it first, then reuses the same clause and parameter array for
 * the row query, so the count and the rows see the same filters. One method bulk-copies matching
 * rows into GW_RM_RESEND. Another returns delivered and failed counts grouped by chosen columns. A
 * third returns one page of rows mapped to GwRm. ReadCount and ReadInfo turn reader rows into a
 * count or a GwRm.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Data;
using Oracle.DataAccess.Client;
using System.Data.Common;

using Model;
using Common;

namespace Dao
{
    public class GwRmDao : IDisposable
    {
        /// <summary>
        /// 添加数据进入GW_Event_log表，提供重传
        /// </summary>
        /// <param name="content"></param>
        /// <returns></returns>
        public bool Add(string content)
        {
            // Queues a resend event: the id comes from GW_EVENT_LOG_SEQ, the time from SYSDATE,
            // the assignee and type are fixed codes, and HANDLE_FLAG starts at 0. Returns true
            // when at least one row was inserted; database errors are not caught here.
            string sql = "INSERT INTO GW_EVENT_LOG(EVENT_ID,ASSIGNED_TO,EVENT_TYPE,CONTENT,EVENT_TIME,HANDLE_FLAG)"
                       + "VALUES(GW_EVENT_LOG_SEQ.NEXTVAL,'SMEXC','RMRESEND',:CONTENT,SYSDATE,0)";
            OracleParameter[] prams = { new OracleParameter(":CONTENT",content) };
            return OracleHelper.ExecuteSql(sql, OracleHelper.Connection, prams) > 0;
        }

        /// <summary>
        /// Empty because the class holds no fields or connections; every call goes through
        /// OracleHelper's static members.
        /// </summary>
        public void Dispose() { }

        /// <summary>
        /// Turns the date argument into the suffix of a per-day table name. It removes hyphens,
        /// then requires every remaining character to be a digit, so input like 12-34 yields 1234
        /// while any letter, space or other sign throws ArgumentException. A null argument fails at
        /// Replace with NullReferenceException.
        /// </summary>
        private static string GetTableDate(string sDate)
        {
            string tabledate = sDate.Replace("-", "");
            foreach (char c in tabledate)
            {
                if (c < '0' || c > '9')
                    throw new ArgumentException("Invalid date.", "sDate");
            }
            return tabledate;
        }

        /// <summary>
        /// 加载推送列表
        /// </summary>
        /// <param name="sDate"></param>
        /// <param name="beginTime"></param>
        /// <param name="endTime"></param>
        /// <param name="ApID"></param>
        /// <param name="OpID"></param>
        /// <param name="SpID"></param>
        /// <param name="ClientID"></param>
        /// <param name="DestnationId"></param>
        /// <param name="recordcount"></param>
        /// <returns></returns>
        public int loadGwRmPushList(string sDate, string beginTime, string endTime, string ApID, string OpID, string SpID, string ClientID, string DestnationId, out int recordcount)
        {
            // Called outside any try block, so a bad date throws to the caller before any query
            // runs.
            string tabledate = GetTableDate(sDate);
            recordcount = 0;
            StringBuilder strSql = new StringBuilder();
            // The clause starts with 1=1 so each optional filter below can be appended as " and
            // ..." without tracking whether it is the first one.
            strSql.Append("from LG_RM_").Append(tabledate).Append(" where 1=1 ");

            // Each filter owns a fixed slot: 0 AP_ID, 1 OP_ID, 2 SP_ID, 3 MOBILE, 4 CLIENT_ID, 5
            // and 6 the time bounds. Slots for filters left empty stay null, and the same array is
            // passed to both the count query and the row query.
            OracleParameter[] parm = new OracleParameter[7];
            if (!String.IsNullOrEmpty(ApID))
            {
                parm[0] = new OracleParameter(":ApID", OracleDbType.Varchar2);
                parm[0].Value = ApID;
                strSql.Append(" and AP_ID=:ApID");
            }
            if (!String.IsNullOrEmpty(OpID))
            {
                parm[1] = new OracleParameter(":OpID", OracleDbType.Varchar2);
                parm[1].Value = OpID;
                strSql.Append(" and OP_ID=:OpID");
            }
            if (!String.IsNullOrEmpty(SpID))
            {
                parm[2] = new OracleParameter(":SpID", OracleDbType.Varchar2);
                parm[2].Value = SpID;
                strSql.Append(" and SP_ID=:SpID");
            }
            if (!String.IsNullOrEmpty(DestnationId))
            {
                parm[3] = new OracleParameter(":DestnationId", OracleDbType.Varchar2);
                parm[3].Value = DestnationId;
                strSql.Append(" and MOBILE=:DestnationId");
            }
            if (!String.IsNullOrEmpty(ClientID))
            {
                parm[4] = new OracleParameter(":CLIENT_ID", OracleDbType.Varchar2);
                parm[4].Value = ClientID;
                strSql.Append(" and CLIENT_ID=:CLIENT_ID");
            }
            // The time bounds are always bound: sDate is joined with each time and parsed by
            // DateTime.Parse, which throws FormatException on text it cannot read. BETWEEN
            // includes both ends.
            parm[5] = new OracleParameter(":BEGIN_TIME", OracleDbType.TimeStamp);
            parm[5].Value = DateTime.Parse(sDate + " " + beginTime);

            parm[6] = new OracleParameter(":END_TIME", OracleDbType.TimeStamp);
            parm[6].Value = DateTime.Parse(sDate + " " + endTime);
            strSql.Append(" and REPORT_TIME BETWEEN :BEGIN_TIME AND :END_TIME");

            // The count runs on the same clause as the row query, less its ORDER BY, so
            // recordcount matches the rows read below.
            using (OracleDataReader hReader = OracleHelper.ExecuteReader("select count(*) as count " + strSql.ToString(), OracleHelper.Connection, parm))
            {
                // count(*) yields one row, so the loop body runs once and ReadCount reads the
                // alias "count"; if ReadCount fails it returns 0.
                while (hReader.Read())
                {
                    recordcount = ReadCount(hReader);
                }
            }
            strSql.Append(" ORDER BY REPORT_TIME DESC");
            // Loads every matching row into memory at once, newest REPORT_TIME first, with no
            // paging.
            DataTable dt = OracleHelper.Execute("select * " + strSql.ToString(), OracleHelper.Connection, parm);
            int num = 0;
            // The copy uses OraclePrepareConnection, a different connection member from the one
            // used for reading. UseInternalTransaction wraps each batch in its own transaction.
            using (OracleBulkCopy copy = new OracleBulkCopy(OracleHelper.OraclePrepareConnection, OracleBulkCopyOptions.UseInternalTransaction))
            {
                copy.DestinationTableName = "GW_RM_RESEND";
                // Source and destination columns share names, and only these thirteen columns are
                // copied, so any other LG_RM_ column is left out of GW_RM_RESEND.
                copy.ColumnMappings.Add("AP_MID", "AP_MID");
                copy.ColumnMappings.Add("OP_MID", "OP_MID");
                copy.ColumnMappings.Add("AP_ID", "AP_ID");
                copy.ColumnMappings.Add("OP_ID", "OP_ID");
                copy.ColumnMappings.Add("SP_ID", "SP_ID");
                copy.ColumnMappings.Add("CLIENT_ID", "CLIENT_ID");
                copy.ColumnMappings.Add("ACCESS_CODE", "ACCESS_CODE");
                copy.ColumnMappings.Add("MOBILE", "MOBILE");
                copy.ColumnMappings.Add("STAT", "STAT");
                copy.ColumnMappings.Add("SUBMIT_TIME", "SUBMIT_TIME");
                copy.ColumnMappings.Add("DONE_TIME", "DONE_TIME");
                copy.ColumnMappings.Add("REPORT_TIME", "REPORT_TIME");
                copy.ColumnMappings.Add("EXT_MSG", "EXT_MSG");
                // With this size, a table under 1,000,000 rows is sent as a single batch.
                copy.BatchSize = 1000000;//复制到数据库每页的条数
                try
                {
                    // A null or empty result skips the copy and the method returns 0, while
                    // recordcount still holds the count.
                    if (dt != null && dt.Rows.Count > 0)
                    {
                        copy.WriteToServer(dt);
                        // Set only after WriteToServer returns; a failed copy is logged and thrown
                        // again.
                        num = dt.Rows.Count;
                    }
                }
                catch (Exception e)
                {
                    LogHelper.Error(e);
                    throw;
                }
                finally
                {
                    if (copy != null)
                    {
                        copy.Close();
                    }
                }
                copy.Dispose();
            }
            return num;
        }

        /// <summary>
        /// 加载状态报告
        /// </summary>
        /// <param name="ApID"></param>
        /// <param name="OpID"></param>
        /// <param name="SpID"></param>
        /// <param name="DestnationId"></param>
        /// <param name="sDate"></param>
        /// <param name="beginTime"></param>
        /// <param name="endTime"></param>
        /// <param name="so"></param>
        /// <returns></returns>
        public System.Data.DataTable LoadInfoList(string ApID, string OpID, string SpID, string DestnationId, string sDate, string beginTime, string endTime,StatisOption so)
        {
            string tabledate = GetTableDate(sDate);
            StringBuilder whereSql = new StringBuilder();
            StringBuilder whereLgSql = new StringBuilder();
            // Each flag set in so does two things. It adds the column to the outer SELECT and
            // GROUP BY through placeholders {0} to {2}. Through whereSql and whereLgSql it also
            // ties the b and c subqueries to the outer row's value of that column, so each group
            // gets its own counts.
            if ((so & StatisOption.APID )== StatisOption.APID)
            {
                whereSql.Append(" and a.ap_id=b.ap_id");
                whereLgSql.Append(" and a.ap_id=c.ap_id");
            }
            if ((so & StatisOption.OPID) == StatisOption.OPID)
            {
                whereSql.Append(" and a.op_id=b.op_id");
                whereLgSql.Append(" and a.op_id=c.op_id");
            }
            if ((so & StatisOption.SpID) == StatisOption.SpID)
            {
                whereSql.Append(" and a.sp_id=b.sp_id");
                whereLgSql.Append(" and a.sp_id=c.sp_id");
            }
            

            // Placeholders: {0}{1}{2} are the optional ",AP_ID", ",OP_ID" and ",SP_ID" columns,
            // {3} and {4} the correlation clauses, and {5} the table suffix. Every filter uses the
            // form (COL=:P OR :P IS NULL), so a null argument turns that filter off; with ApID
            // null, for example, AP_ID is not restricted. GROUP BY 1 groups by a constant, so with
            // no flag set all matching rows collapse into one result row, and if no row matches
            // the result has no rows.
            string sql = string.Format(
            @"SELECT 1,
            (select count(*) from LG_RM_{5} b where STAT = 'DELIVRD' AND (AP_ID=:AP_ID OR :AP_ID IS NULL) AND (OP_ID=:OP_ID OR :OP_ID IS NULL) AND (SP_ID=:SP_ID OR :SP_ID IS NULL) AND (MOBILE=:DestnationId OR :DestnationId IS NULL) AND REPORT_TIME BETWEEN :BEGIN_TIME AND :END_TIME {3}) as DELIVRD,
            (select count(*) from LG_RM_{5} c where STAT <> 'DELIVRD' AND (AP_ID=:AP_ID OR :AP_ID IS NULL) AND (OP_ID=:OP_ID OR :OP_ID IS NULL) AND (SP_ID=:SP_ID OR :SP_ID IS NULL) AND (MOBILE=:DestnationId OR :DestnationId IS NULL) AND REPORT_TIME BETWEEN :BEGIN_TIME AND :END_TIME {4}) as FAIL
            {0}{1}{2}
            FROM LG_RM_{5} a WHERE (AP_ID=:AP_ID OR :AP_ID IS NULL) AND (OP_ID=:OP_ID OR :OP_ID IS NULL) AND (SP_ID=:SP_ID OR :SP_ID IS NULL) AND (MOBILE=:DestnationId OR :DestnationId IS NULL) AND REPORT_TIME BETWEEN :BEGIN_TIME AND :END_TIME GROUP BY 1{0}{1}{2}", (so&StatisOption.APID) == StatisOption.APID?",AP_ID":"",(so&StatisOption.OPID) == StatisOption.OPID?",OP_ID":"",(so&StatisOption.SpID) == StatisOption.SpID?",SP_ID":"",whereSql.ToString(),whereLgSql.ToString(), tabledate);

            // Parameters are built inline here rather than in fixed slots. Convert.ToDateTime
            // throws FormatException on unreadable date or time text, and GetTableDate throws
            // ArgumentException; neither is caught in this method.
            return OracleHelper.Execute(sql, OracleHelper.Connection, new OracleParameter[]{
                new OracleParameter(":AP_ID",ApID),new OracleParameter(":OP_ID",OpID),
                new OracleParameter(":SP_ID",SpID),new OracleParameter(":DestnationId",DestnationId),
                new OracleParameter(":BEGIN_TIME",Convert.ToDateTime(sDate + " " + beginTime)),
                new OracleParameter(":END_TIME",Convert.ToDateTime(sDate + " " + endTime)) });
        }

        /// <summary>
        /// Returns one page of report rows as GwRm objects and sets recordcount to the total number
        /// of matching rows. The whole body sits in a try, so a bad date, a parse error or a
        /// database error is logged and yields whatever list was built so far, often empty.
        /// </summary>
        public List<GwRm> LoadInfoList(string ApID, string ClientID,string OpID, string SpID, string DestnationId, string sDate, string beginTime, string endTime, out int recordcount, int pageSize, int PageIndex)
        {
            List<GwRm> retList = new List<GwRm>();
            recordcount = 0;
            try
            {
                string tabledate = GetTableDate(sDate);
                StringBuilder strSql = new StringBuilder();
                strSql.Append("from LG_RM_").Append(tabledate).Append(" where 1=1");
                

                OracleParameter[] parm = new OracleParameter[7];
                // These null-and-empty checks match String.IsNullOrEmpty, and the slot order is
                // the same as in loadGwRmPushList.
                if (ApID!=null && ApID!="")
                {
                    parm[0] = new OracleParameter(":ApID", OracleDbType.Varchar2);
                    parm[0].Value = ApID;
                    strSql.Append(" and AP_ID=:ApID");
                }
                if (OpID!=null && OpID!="")
                {
                    parm[1] = new OracleParameter(":OpID", OracleDbType.Varchar2);
                    parm[1].Value = OpID;
                    strSql.Append(" and OP_ID=:OpID");
                }
                if (!String.IsNullOrEmpty(SpID))
                {
                    parm[2] = new OracleParameter(":SpID", OracleDbType.Varchar2);
                    parm[2].Value = SpID;
                    strSql.Append(" and SP_ID=:SpID");
                }
                if (DestnationId!=null && DestnationId!="")
                {
                    parm[3] = new OracleParameter(":DestnationId", OracleDbType.Varchar2);
                    parm[3].Value = DestnationId;
                    strSql.Append(" and MOBILE=:DestnationId");
                }
                if (!String.IsNullOrEmpty(ClientID))
                {
                    parm[4] = new OracleParameter(":CLIENT_ID", OracleDbType.Varchar2);
                    parm[4].Value = ClientID;
                    strSql.Append(" and CLIENT_ID=:CLIENT_ID");
                }

                parm[5] = new OracleParameter(":BEGIN_TIME", OracleDbType.TimeStamp);
                parm[5].Value = DateTime.Parse(sDate + " " + beginTime);

                parm[6] = new OracleParameter(":END_TIME", OracleDbType.TimeStamp);
                parm[6].Value = DateTime.Parse(sDate + " " + endTime);

                strSql.Append(" and REPORT_TIME BETWEEN :BEGIN_TIME AND :END_TIME");

                // The total must be known before the row query runs, because it is one of the
                // inputs to the paging wrapper below.
                using (OracleDataReader hReader = OracleHelper.ExecuteReader("select count(*) as count " + strSql.ToString(), OracleHelper.Connection, parm))
                {
                    while (hReader.Read())
                    {
                        recordcount = ReadCount(hReader);
                    }
                }
                strSql.Append(" ORDER BY REPORT_TIME DESC");

                // PubConstant.doOracleSql takes the page index, page size, total count and the
                // ordered query; the text it returns is what runs, with the same parameter array.
                using (OracleDataReader hReader = OracleHelper.ExecuteReader(PubConstant.doOracleSql(PageIndex, pageSize, recordcount, "select * " + strSql.ToString()).ToString(), OracleHelper.Connection, parm))
                {
                    while (hReader.Read())
                    {
                        GwRm obj = new GwRm();
                        // ReadInfo returns true on every path, so each row read becomes a list
                        // entry.
                        if (ReadInfo(hReader, obj))
                        {
                            retList.Add(obj);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                LogHelper.Error(e);
                return retList;
            }
            return retList;
        }

        /// <summary>
        /// 读取记录总数
        /// </summary>
        /// <param name="reader"></param>
        /// <returns></returns>
        private int ReadCount(OracleDataReader reader)
        {
            // Reads the column aliased "count" by the callers' count(*) queries, defaulting to 0.
            // Any exception is logged and also gives 0, so a failed count looks like an empty
            // result.
            OracleReaderWrapper ow = new OracleReaderWrapper(reader);
            int recordCount = 0;
            try
            {
                recordCount = ow.GetInt("count", 0);
            }
            catch (Exception e)
            {
                LogHelper.Error(e);
                return 0;
            }
            return recordCount;
        }

        /// <summary>
        /// 读取信息
        /// </summary>
        /// <param name="reader"></param>
        /// <param name="o"></param>
        /// <returns></returns>
        private bool ReadInfo(OracleDataReader reader, GwRm o)
        {
            // Fills o from the current row by column name. AP_ID and OP_ID are read as integers
            // with default 0, SUBMIT_TIME and DONE_TIME as strings, and REPORT_TIME as a DateTime;
            // string columns default to empty.
            OracleReaderWrapper or = new OracleReaderWrapper(reader);
            o.APMID = or.GetString("AP_MID", string.Empty);
            o.OPMID = or.GetString("OP_MID", string.Empty);
            o.ClientID = or.GetString("CLIENT_ID", string.Empty);
            o.SPID = or.GetString("SP_ID", string.Empty);
            o.ApID = or.GetInt("AP_ID", 0);
            o.OpID = or.GetInt("OP_ID", 0);
            o.AccessCode = or.GetString("ACCESS_CODE", "");
            o.Mobile = or.GetString("MOBILE", "");
            o.Stat = or.GetString("STAT", "");
            o.SubmitTime = or.GetString("SUBMIT_TIME", "");
            o.DoneTime = or.GetString("DONE_TIME", "");
            o.ReportTime = or.GetDateTime("REPORT_TIME");
            o.ExtMsg = or.GetString("EXT_MSG", "");
            return true;
        }
    }
}
