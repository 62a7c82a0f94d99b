/*
 * Sums the counter columns of GW_SM_STATIS into GwStatisItem records, one per time bucket and
 * chosen grouping columns, and appends a total row at the end. Each query formats STATIS_TIME with
 * a TO_CHAR pattern to form the TITLE bucket and sums the eight counters. The reader loop maps
 * each row through OracleReaderWrapper and adds every counter into the running total. The full
 * Query takes its grouping columns from StatisOption flags and an OP_ID filter built by
 * CreateCondition. The short Query uses a fixed daily pattern and groups by SP_ID only.
 */
using System;
using System.Data;
using System.Collections.Generic;
using System.Text;
using Oracle.DataAccess.Client;
using Common;

namespace Dao
{

    /// <summary>
    /// One result row, where Title holds the formatted time bucket or the total label and the Cnt
    /// properties hold summed counters.
    /// </summary>
    public class GwStatisItem
    {
        public string Title { get; set; }
        public int APID { get; set; }
        public int OPID { get; set; }
        public string SpID { get; set; }
        public string ClientID { get; set; }
        public int CntDELIVRD { get; set; }
        public int CntSUBMITED { get; set; }
        public int CntDEDUCTED { get; set; }
        public int CntUnknown { get; set; }
        public int CntTOTAL { get; set; }
        public int CntREJECTED { get; set; }
        public int CntAPFAILED { get; set; }
        public int CntOPFAILED { get; set; }
    }

    public class GwStatisDao : IDisposable
    {
        /// <summary>
        /// Builds an OR list that starts with 1=0 so each value can be prefixed with OR, e.g.
        /// {"3","x","5"} gives (1=0 OR OP_ID='3' OR OP_ID='5'). Entries that do not parse as
        /// integers are dropped, so only parsed numbers reach the SQL. An empty array yields (1=0),
        /// which matches no rows, and a null array throws in the foreach.
        /// </summary>
        string CreateCondition(string key, string[] sArray)
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("(1=0");
            foreach (string v in sArray)
            {
                int val = 0;
                if (int.TryParse(v, out val))
                {
                    sb.Append(" OR " + key + "='" + val.ToString() + "'");
                }

            }
            sb.Append(")");
            return sb.ToString();
        }


        /// <summary>
        /// 查询
        /// </summary>
        /// <param name="startTime">起始时间</param>
        /// <param name="endTime">终止时间</param>
        /// <param name="clientID">客户端编号</param>
        /// <param name="spID">运营商编号</param>
        /// <param name="apID">应用编号</param>
        /// <param name="opIDArray">运营商网关编号</param>       
        /// <param name="timeExpression">时间格式表达式</param>
        /// <param name="so">统计选项，比如是否按照客户端编号统计等等</param>
        public List<GwStatisItem> Query(DateTime startTime, DateTime endTime, string clientID, string spID, string apID, string[] opIDArray, string timeExpression, StatisOption so)
        {
            List<GwStatisItem> result = new List<GwStatisItem>();
            // Single quotes in timeExpression are doubled so the pattern stays inside the TO_CHAR
            // literal, and a pattern such as YYYY-MM groups per month. Each StatisOption flag adds
            // its column to both the select list and the GROUP BY, which keeps the two aligned.
            string sql = string.Format("SELECT TO_CHAR(STATIS_TIME,'{0}') AS TITLE {1}{2}{3}{4},SUM(CNT_TOTAL) CNT_TOTAL,SUM(CNT_REJECTED) CNT_REJECTED,SUM(CNT_DELIVRD) CNT_DELIVRD,SUM(CNT_SUBMITED) CNT_SUBMITED,SUM(CNT_DEDUCTED) CNT_DEDUCTED,SUM(CNT_APFAILED) CNT_APFAILED,SUM(CNT_OPFAILED) CNT_OPFAILED,SUM(CNT_UNKNOWN) CNT_UNKNOWN FROM GW_SM_STATIS WHERE (SP_ID=:SP_ID OR :SP_ID IS NULL) AND (CLIENT_ID=:CLIENT_ID OR :CLIENT_ID IS NULL) AND (AP_ID=:AP_ID OR :AP_ID IS NULL) AND {5}  AND STATIS_TIME BETWEEN :START_TIME AND :END_TIME GROUP BY TO_CHAR(STATIS_TIME,'{0}') {1}{2}{3}{4} ORDER BY 1 ASC",
            (timeExpression ?? "").Replace("'", "''"),
            (so & StatisOption.APID) == StatisOption.APID ? ",AP_ID" : "",
            (so & StatisOption.OPID) == StatisOption.OPID ? ",OP_ID" : "",
            (so & StatisOption.ClientID) == StatisOption.ClientID ? ",CLIENT_ID" : "",
            (so & StatisOption.SpID) == StatisOption.SpID ? ",SP_ID" : "",
            CreateCondition("OP_ID", opIDArray));
            sql = sql.Replace("TO_CHAR(STATIS_TIME,'" + timeExpression + "')", "TO_CHAR(STATIS_TIME,'" + (timeExpression ?? "").Replace("'", "''") + "')");

            // A null SP_ID, CLIENT_ID or AP_ID turns that filter off through its IS NULL branch;
            // Oracle treats an empty string as null, so empty values turn it off too.
            OracleParameter[] ps = new OracleParameter[]
            {
                new OracleParameter(":START_TIME",startTime),
                new OracleParameter(":END_TIME",endTime),
                new OracleParameter(":SP_ID",spID),
                new OracleParameter(":CLIENT_ID",clientID),
                new OracleParameter(":AP_ID",apID)
            };
            using (OracleDataReader reader = OracleHelper.ExecuteReader(sql, OracleHelper.Connection, ps))
            {
                // The total row collects the counter sums while rows are read and is added last,
                // so the list contains it even when no rows match. Its ID properties keep their
                // default values.
                GwStatisItem total = new GwStatisItem();
                total.Title = "合计";
                while (reader != null && reader.Read())
                {
                    OracleReaderWrapper r = new OracleReaderWrapper(reader);
                    GwStatisItem item = new GwStatisItem();
                    item.Title = r.GetString("TITLE", "");
                    item.APID = r.GetInt("AP_ID", 0);
                    item.OPID = r.GetInt("OP_ID", 0);
                    item.SpID = r.GetString("SP_ID", "");
                    item.ClientID = r.GetString("CLIENT_ID", "");
                    item.CntDEDUCTED = r.GetInt("CNT_DEDUCTED", 0);
                    item.CntDELIVRD = r.GetInt("CNT_DELIVRD", 0);
                    item.CntAPFAILED = r.GetInt("CNT_APFAILED", 0);
                    item.CntOPFAILED = r.GetInt("CNT_OPFAILED", 0);
                    item.CntSUBMITED = r.GetInt("CNT_SUBMITED", 0);
                    item.CntREJECTED = r.GetInt("CNT_REJECTED", 0);
                    item.CntTOTAL = r.GetInt("CNT_TOTAL", 0);
                    item.CntUnknown = r.GetInt("CNT_UNKNOWN", 0);
                    result.Add(item);

                    total.CntDEDUCTED += item.CntDEDUCTED;
                    total.CntDELIVRD += item.CntDELIVRD;
                    total.CntAPFAILED += item.CntAPFAILED;
                    total.CntOPFAILED += item.CntOPFAILED;
                    total.CntSUBMITED += item.CntSUBMITED;
                    total.CntUnknown += item.CntUnknown;
                    total.CntTOTAL += item.CntTOTAL;
                    total.CntREJECTED += item.CntREJECTED;
                }
                result.Add(total);
            }
            return result;
        }

        /// <summary>
        /// The class holds no fields, so there is nothing to release.
        /// </summary>
        public void Dispose()
        {
            
        }
       
        /// <summary>
        /// 简单查询
        /// </summary>
        /// <param name="begindate">起始时间</param>
        /// <param name="enddate">终止时间</param>
        /// <param name="clientid">客户端编号</param>
        /// <param name="spid">运营商编号</param>
        public List<GwStatisItem> Query(DateTime begindate, DateTime enddate, string clientid, string spid)
        {
            // Uses daily buckets and groups by SP_ID only. Unlike the full Query, CLIENT_ID has no
            // IS NULL branch, so a null or empty clientid matches no rows.
            string timeExpression = "YYYY-MM-DD";
            List<GwStatisItem> result = new List<GwStatisItem>();
            // Only the SpID flag is set, so the format below adds just SP_ID to the select list
            // and the GROUP BY.
            StatisOption so = StatisOption.SpID;
            
            string sql = string.Format("SELECT TO_CHAR(STATIS_TIME,'{0}') AS TITLE {1}{2}{3}{4},SUM(CNT_TOTAL) CNT_TOTAL,SUM(CNT_REJECTED) CNT_REJECTED,SUM(CNT_DELIVRD) CNT_DELIVRD,SUM(CNT_SUBMITED) CNT_SUBMITED,SUM(CNT_DEDUCTED) CNT_DEDUCTED,SUM(CNT_APFAILED) CNT_APFAILED,SUM(CNT_OPFAILED) CNT_OPFAILED,SUM(CNT_UNKNOWN) CNT_UNKNOWN FROM GW_SM_STATIS WHERE CLIENT_ID=:CLIENT_ID AND (SP_ID=:SP_ID OR :SP_ID IS NULL)  AND STATIS_TIME BETWEEN :START_TIME AND :END_TIME GROUP BY TO_CHAR(STATIS_TIME,'{0}') {1}{2}{3}{4} ORDER BY 1 ASC",
            timeExpression,
            (so & StatisOption.APID) == StatisOption.APID ? ",AP_ID" : "",
            (so & StatisOption.OPID) == StatisOption.OPID ? ",OP_ID" : "",
            (so & StatisOption.ClientID) == StatisOption.ClientID ? ",CLIENT_ID" : "",
            (so & StatisOption.SpID) == StatisOption.SpID ? ",SP_ID" : "");

            OracleParameter[] ps = new OracleParameter[]
            {
                new OracleParameter(":START_TIME",begindate),
                new OracleParameter(":END_TIME",enddate),
                new OracleParameter(":SP_ID",spid),
                new OracleParameter(":CLIENT_ID",clientid)
            };
            using (OracleDataReader reader = OracleHelper.ExecuteReader(sql, OracleHelper.Connection, ps))
            {
                // Unlike the full Query, this total row gets empty strings for SpID and ClientID
                // instead of leaving them null.
                GwStatisItem total = new GwStatisItem();
                total.Title = "合计";
                total.SpID = "";
                total.ClientID = "";
                while (reader != null && reader.Read())
                {
                    OracleReaderWrapper r = new OracleReaderWrapper(reader);
                    GwStatisItem item = new GwStatisItem();
                    item.Title = r.GetString("TITLE", "");
                    item.APID = r.GetInt("AP_ID", 0);
                    item.OPID = r.GetInt("OP_ID", 0);
                    item.SpID = r.GetString("SP_ID", "");
                    item.ClientID = r.GetString("CLIENT_ID", "");
                    item.CntDEDUCTED = r.GetInt("CNT_DEDUCTED", 0);
                    item.CntDELIVRD = r.GetInt("CNT_DELIVRD", 0);
                    item.CntAPFAILED = r.GetInt("CNT_APFAILED", 0);
                    item.CntOPFAILED = r.GetInt("CNT_OPFAILED", 0);
                    item.CntSUBMITED = r.GetInt("CNT_SUBMITED", 0);
                    item.CntREJECTED = r.GetInt("CNT_REJECTED", 0);
                    item.CntTOTAL = r.GetInt("CNT_TOTAL", 0);
                    item.CntUnknown = r.GetInt("CNT_UNKNOWN", 0);
                    result.Add(item);

                    total.CntDEDUCTED += item.CntDEDUCTED;
                    total.CntDELIVRD += item.CntDELIVRD;
                    total.CntAPFAILED += item.CntAPFAILED;
                    total.CntOPFAILED += item.CntOPFAILED;
                    total.CntSUBMITED += item.CntSUBMITED;
                    total.CntUnknown += item.CntUnknown;
                    total.CntTOTAL += item.CntTOTAL;
                    total.CntREJECTED += item.CntREJECTED;
                }
                result.Add(total);
            }
            return result;
        }


    }
}
