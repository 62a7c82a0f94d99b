/*
 * Reads SMS send statistics from Oracle through OracleHelper and shapes them for reports, charts
 * and five-minute monitoring. The report and chart methods aggregate the GW_SM_STATIS_V3 table,
 * while the two realtime methods join the account tables to today's LG_SM_yyyyMMdd log table. Each
 * method builds its SQL, runs it on OracleHelper.Connection with bound parameters, and reads rows
 * through OracleReaderWrapper, passing a fallback value for each column. The methods share no
 * state, so they can be called in any order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Common;
using Oracle.DataAccess.Client;
using System.Data;

namespace Dao
{
    /// <summary>
    /// Bit flags that are combined with | to choose extra grouping columns; Query tests the APID,
    /// OPID, ClientID and SpID bits one at a time.
    /// </summary>
    public enum StatisOption
    {
        /// <summary>
        /// With None, Query adds no grouping column, so rows are grouped only by the formatted
        /// STATIS_TIME.
        /// </summary>
        None = 0,
        /// <summary>
        /// AP账号ID
        /// </summary>
        APID = 0x01,
        /// <summary>
        /// OP账号ID
        /// </summary>
        OPID = 0x02,
        /// <summary>
        /// 服务商ID
        /// </summary>
        SpID = 0x04,
        /// <summary>
        /// 客户账号ID
        /// </summary>
        ClientID = 0x08,
        /// <summary>
        /// 省份
        /// </summary> 
        Province = 0x10,
    }

    /// <summary>
    /// Holds no fields, and Dispose is empty, so a using block around it releases nothing of its
    /// own.
    /// </summary>
    public class GwStatisV3Dao : IDisposable
    {

        public void Dispose()
        {
        }

        /// <summary>
        /// 获取30天统计信息
        /// </summary>
        public DataTable Query(string clientID)
        {
            // The inner query sums the six AP status columns for each STATIS_TIME of one client,
            // newest first. ROWNUM is assigned before ORDER BY at the same query level, so the
            // filter sits outside the ordered subquery: it keeps the 30 most recent distinct
            // STATIS_TIME values, and the outer ORDER BY then returns them oldest first. NVL turns
            // an all-null sum into 0.
            string sql = @"SELECT * FROM
(
select STATIS_TIME,
NVL(SUM(AP_STATUS0),0) as AP_STATUS0,
NVL(SUM(AP_STATUS1),0) as AP_STATUS1,
NVL(SUM(AP_STATUS2),0) as AP_STATUS2,
NVL(SUM(AP_STATUS3),0) as AP_STATUS3,
NVL(SUM(AP_STATUS4),0) as AP_STATUS4,
NVL(SUM(AP_STATUS5),0) as AP_STATUS5
 from GW_SM_STATIS_V3 where CLIENT_ID=:CLIENT_ID GROUP BY STATIS_TIME ORDER BY STATIS_TIME DESC) WHERE ROWNUM <= 30 ORDER BY STATIS_TIME ASC";
            // The client ID is the only bound value; the result is the whole DataTable, with at
            // most 30 rows.
            return OracleHelper.Execute(sql, OracleHelper.Connection, 
                new OracleParameter(":CLIENT_ID", clientID));
        }

        /// <summary>
        /// 统计接口
        /// </summary>
        /// <remarks>
        /// <list type="?">
        /// <listheader>
        /// <description>修改历史</description>
        /// </listheader>
        /// <item><description>2012-1-19 优化SQL</description></item>
        /// </list>
        /// </remarks>
        public List<GwStatisV3Item> Query(DateTime startTime, DateTime endTime, string clientID, string spID, string apID, string opID, string timeExpression, string permissionsSQL, StatisOption so)
        {
            // Each filter has the form (COL=:X OR :X IS NULL), so a filter with a NULL bound value
            // matches every row. The time range uses BETWEEN, which includes both the start and
            // the end time.
            var list = new List<GwStatisV3Item>();

            var sqlBuilder = new StringBuilder();
            // {0} is an Oracle date mask used both as the row label and as the GROUP BY key. With
            // 'YYYYMMDD', every STATIS_TIME on one day becomes one TITLE and one group. Single
            // quotes are doubled so the mask stays inside its quoted literal, and a null mask
            // becomes empty. {1} to {4} put the same flag columns into SELECT and GROUP BY; for
            // example, so = APID|SpID (0x05) yields ",AP_ID" and ",SP_ID". {5} is permissionsSQL,
            // appended as-is after the last WHERE condition, so it has to begin with a connective
            // such as AND.
            sqlBuilder.Append(string.Format(@"SELECT TO_CHAR(STATIS_TIME,'{0}') AS TITLE {1}{2}{3}{4},
SUM(AP_STATUS0) AP_STATUS0,
SUM(AP_STATUS1) AP_STATUS1,
SUM(AP_STATUS2) AP_STATUS2,
SUM(AP_STATUS3) AP_STATUS3,
SUM(AP_STATUS4) AP_STATUS4,
SUM(AP_STATUS5) AP_STATUS5,
SUM(OP_STATUS0) OP_STATUS0,
SUM(OP_STATUS1) OP_STATUS1,
SUM(OP_STATUS2) OP_STATUS2,
SUM(OP_STATUS3) OP_STATUS3,
SUM(OP_STATUS4) OP_STATUS4,
SUM(OP_STATUS5) OP_STATUS5 
FROM GW_SM_STATIS_V3 WHERE (SP_ID=:SP_ID OR :SP_ID IS NULL) AND (CLIENT_ID=:CLIENT_ID OR :CLIENT_ID IS NULL) AND (AP_ID=:AP_ID OR :AP_ID IS NULL) AND (OP_ID=:OP_ID OR :OP_ID IS NULL)  AND STATIS_TIME BETWEEN :START_TIME AND :END_TIME {5} GROUP BY TO_CHAR(STATIS_TIME,'{0}') {1}{2}{3}{4} ", 
(timeExpression ?? "").Replace("'", "''"), ((so & StatisOption.APID) == StatisOption.APID) ? ",AP_ID" : "", ((so & StatisOption.OPID) == StatisOption.OPID) ? ",OP_ID" : "", ((so & StatisOption.ClientID) == StatisOption.ClientID) ? ",CLIENT_ID" : "",
((so & StatisOption.SpID) == StatisOption.SpID) ? ",SP_ID" : "", permissionsSQL));

            // Column 1 is the TITLE text, so rows sort as strings; this matches time order only
            // when the mask puts the larger units first.
            sqlBuilder.Append(" ORDER BY 1 ASC ");
  
            using (OracleDataReader reader = OracleHelper.ExecuteReader(sqlBuilder.ToString(), OracleHelper.Connection,
                new OracleParameter(":START_TIME", startTime), new OracleParameter(":END_TIME", endTime), new OracleParameter(":SP_ID", spID), new OracleParameter(":CLIENT_ID", clientID),
                new OracleParameter(":AP_ID", apID), new OracleParameter(":OP_ID", opID)))
            {
                // Running totals row labelled "合计". It is appended after the loop even when no
                // rows are read, so the list always ends with it, holding zeros in that case.
                GwStatisV3Item sumItem = new GwStatisV3Item();
                sumItem.Title = "合计";
                // A null reader is treated as an empty result.
                while (reader != null && reader.Read())
                {
                    GwStatisV3Item item = new GwStatisV3Item();
                    OracleReaderWrapper wrapper = new OracleReaderWrapper(reader);

                    item.Title = wrapper.GetString("TITLE", "");
                    // AP_ID, OP_ID, SP_ID and CLIENT_ID are in the result only when their flag is
                    // set in so. Otherwise the item gets whatever the wrapper returns for an
                    // absent column, with 0 or "" passed as the fallback.
                    item.APID = wrapper.GetInt("AP_ID", 0);
                    item.OPID = wrapper.GetInt("OP_ID", 0);
                    item.SpID = wrapper.GetString("SP_ID", "");
                    item.ClientID = wrapper.GetString("CLIENT_ID", "");
                    item.APStatus0 =wrapper.GetInt("AP_STATUS0", 0);
                    item.APStatus1 = wrapper.GetInt("AP_STATUS1", 0);
                    item.APStatus2 = wrapper.GetInt("AP_STATUS2", 0);
                    item.APStatus3 = wrapper.GetInt("AP_STATUS3", 0);
                    item.APStatus4 = wrapper.GetInt("AP_STATUS4", 0);
                    item.APStatus5 = wrapper.GetInt("AP_STATUS5", 0);
                    item.OPStatus0 =wrapper.GetInt("OP_STATUS0", 0);
                    item.OPStatus1 = wrapper.GetInt("OP_STATUS1", 0);
                    item.OPStatus2 = wrapper.GetInt("OP_STATUS2", 0);
                    item.OPStatus3 = wrapper.GetInt("OP_STATUS3", 0);
                    item.OPStatus4 = wrapper.GetInt("OP_STATUS4", 0);
                    item.OPStatus5 = wrapper.GetInt("OP_STATUS5", 0);

                    list.Add(item);

                    // The totals add up every grouped row, so the sum row covers the whole
                    // filtered range whatever grouping was chosen; its ID fields keep their
                    // defaults.
                    sumItem.APStatus0 += item.APStatus0;
                    sumItem.APStatus1 += item.APStatus1;
                    sumItem.APStatus2 += item.APStatus2;
                    sumItem.APStatus3 += item.APStatus3;
                    sumItem.APStatus4 += item.APStatus4;
                    sumItem.APStatus5 += item.APStatus5;
                    sumItem.OPStatus0 += item.OPStatus0;
                    sumItem.OPStatus1 += item.OPStatus1;
                    sumItem.OPStatus2 += item.OPStatus2;
                    sumItem.OPStatus3 += item.OPStatus3;
                    sumItem.OPStatus4 += item.OPStatus4;
                    sumItem.OPStatus5 += item.OPStatus5;
                }
                list.Add(sumItem);
            }

            return list;
        }

        /// <summary>
        /// 获取OP 5分钟统计
        /// </summary>
        /// <remarks>
        /// <list type="?">
        /// <listheader>
        /// <description>修改历史</description>
        /// </listheader>
        /// <item><description>2013-03-09 查询分表统计结果</description></item>
        /// </list>
        /// </remarks>
        public List<GwRealtimeStatisItemOut> GetRealtimeStatis5mOut()
        {
            // Lists every OP with OP_STATUS=1 and its traffic from the last five minutes, together
            // with the alarm thresholds stored with that OP.
            List<GwRealtimeStatisItemOut> list = new List<GwRealtimeStatisItemOut>();
            // The log table name is LG_SM_ plus today's local date, so a window that crosses
            // midnight reads only today's table. 5.0/1440 is five minutes as a fraction of a day:
            // 5 of the 1440 minutes. Rows with STATUS=4 count as success and rows with STATUS=5 as
            // failed. The LEFT JOIN with NVL keeps OPs with no traffic and gives them zero counts.
            using (var reader = OracleHelper.ExecuteReader(string.Format(@"select A.*,NVL(b.OP_OUT_COUNT,0) OP_OUT_COUNT,NVL(B.OP_SUCCESS_COUNT,0) OP_SUCCESS_COUNT,NVL(b.OP_FAILED_COUNT,0) OP_FAILED_COUNT FROM GW_OP A LEFT JOIN
                    (select OP_ID,NVL(SUM(OP_FEE_COUNT),0) OP_OUT_COUNT,
	                    NVL(SUM(CASE WHEN STATUS=4 THEN OP_FEE_COUNT ELSE 0 END),0) OP_SUCCESS_COUNT,
	                    NVL(SUM(CASE WHEN STATUS=5 THEN OP_FEE_COUNT ELSE 0 END),0) OP_FAILED_COUNT
                    from LG_SM_{0} where OP_SUBMIT_TIME > SYSDATE - 5.0/1440 GROUP BY OP_ID) b ON A.OP_ID = b.OP_ID WHERE a.OP_STATUS=1 ORDER BY a.OP_ID ASC",DateTime.Now.ToString("yyyyMMdd")), OracleHelper.Connection))
            {
                while (reader != null && reader.Read())
                {
                    var wrapper = new OracleReaderWrapper(reader);
                    var opId = wrapper.GetInt("OP_ID", 0);
                    var opOutCount = wrapper.GetInt("OP_OUT_COUNT", 0);
                    var opSuccessCount = wrapper.GetInt("OP_SUCCESS_COUNT", 0);
                    var opFailedCount = wrapper.GetInt("OP_FAILED_COUNT", 0);

                    // ALARM_SETTING holds JSON. When parsing yields null, all three thresholds
                    // stay 0.
                    Newtonsoft.Json.Linq.JToken jToken = Newtonsoft.Json.JsonConvert.DeserializeObject<Newtonsoft.Json.Linq.JToken>(wrapper.GetString("ALARM_SETTING", ""));
                    var opOutThreshold = 0;
                    var opSuccessRatioThreshold = 0;
                    var opReportRatioThreshold = 0;
                    if (jToken != null)
                    {
                        opOutThreshold = jToken.Value<int>("opOutThreshold");
                        opSuccessRatioThreshold = jToken.Value<int>("opSuccessRatioThreshold");
                        opReportRatioThreshold = jToken.Value<int>("opReportRatioThreshold");
                    }

                    // One output item per GW_OP row, in OP_ID order.
                    list.Add(new GwRealtimeStatisItemOut() { OpID = opId, OpName = wrapper.GetString("OP_NAME", ""), OpOutCount = opOutCount, OpSuccessCount = opSuccessCount, OpFailedCount = opFailedCount, OpOutThreshold = opOutThreshold, OpSuccessRatioThreshold = opSuccessRatioThreshold,
                        OpReportRatioThreshold = opReportRatioThreshold
                    });
                }
            }

            return list;
        }

        /// <summary>
        /// 获取AP 5分钟统计
        /// </summary>
        /// <remarks>
        /// <list type="?">
        /// <listheader>
        /// <description>修改历史</description>
        /// </listheader>
        /// <item><description>2013-03-09 查询分表统计结果</description></item>
        /// </list>
        /// </remarks>
        public List<GwRealtimeStatisItemIn> GetRealtimeStatis5mIn()
        {
            // Lists every GW_AP row with no status filter and no ORDER BY. For each AP it gives
            // the fee count submitted in the last five minutes of today's log table, and the part
            // of it still in STATUS=0.
            List<GwRealtimeStatisItemIn> list = new List<GwRealtimeStatisItemIn>();
            using (var reader = OracleHelper.ExecuteReader(string.Format(@"select A.*,NVL(B.AP_IN_COUNT,0) AP_IN_COUNT,NVL(b.AP_PENDING_COUNT,0) AP_PENDING_COUNT FROM GW_AP A LEFT JOIN
                        (SELECT AP_ID,NVL(SUM(AP_FEE_COUNT),0) AP_IN_COUNT, NVL(SUM(CASE WHEN STATUS=0 THEN AP_FEE_COUNT ELSE 0 END),0) AP_PENDING_COUNT FROM LG_SM_{0} where AP_SUBMIT_TIME > SYSDATE - 5.0/1440 GROUP BY AP_ID) b ON A.AP_ID = b.AP_ID",
DateTime.Now.ToString("yyyyMMdd")), OracleHelper.Connection))
            {
                while (reader != null && reader.Read())
                {
                    var wrapper = new OracleReaderWrapper(reader);
                    var apId = wrapper.GetInt("AP_ID", 0);
                    var apInCount = wrapper.GetInt("AP_IN_COUNT", 0);
                    var apPendingCount = wrapper.GetInt("AP_PENDING_COUNT", 0);
                    var apName = wrapper.GetString("AP_NAME", "");

                    Newtonsoft.Json.Linq.JToken jToken = Newtonsoft.Json.JsonConvert.DeserializeObject<Newtonsoft.Json.Linq.JToken>(wrapper.GetString("ALARM_SETTING", ""));
                    var apInThreshold = 0;
                    // Without a parsed setting, the pending threshold defaults to int.MaxValue,
                    // while the input threshold defaults to 0.
                    var apPendingThreshold = int.MaxValue;
                    if (jToken != null)
                    {
                        apInThreshold = jToken.Value<int>("apInThreshold");
                        apPendingThreshold = jToken.Value<int>("apPendingThreshold");
                    }
                    list.Add(new GwRealtimeStatisItemIn() { ApID = apId, ApName = apName, ApInCount = apInCount, ApPendingCount = apPendingCount, ApInThreshold = apInThreshold, ApPendingThreshold = apPendingThreshold });
                }
            }

            return list;
        }

        /// <summary>
        /// 日发送量 点击柱状图下跳
        /// </summary>
        public List<Dictionary<string, object>> GetActiveClientDay(string permissionsSQL)
        {
            // Gives today's total sends per client with the company name, largest total first.
            List<Dictionary<string, object>> result = new List<Dictionary<string, object>>();

            var sqlBuilder = new StringBuilder();
            // The outer ap_status0 is the sum of all six AP status columns, reusing the first
            // column's name. The "ap_status0" dictionary key therefore carries that total.
            sqlBuilder.Append(" SELECT client_id, company, create_time, SUM(ap_status0 ) ap_status0  FROM ( ");
            sqlBuilder.Append(" SELECT V3.client_id, gc.COMPANY, TO_CHAR(V3.create_time, 'yyyyMMdd') create_time, (ap_status0 + ap_status1 + ap_status2 + ap_status3 + ap_status4 + ap_status5) ap_status0   ");
            sqlBuilder.Append(" FROM (SELECT * FROM GW_SM_STATIS_V3  ");
            sqlBuilder.Append(" WHERE 1=1 ");
            // Filters on CREATE_TIME, not STATIS_TIME, by comparing its YYYYMMDD text with today's
            // date string bound below.
            sqlBuilder.Append(" AND TO_CHAR(create_time, 'yyyyMMdd')=:CREATE_TIME ");
            // permissionsSQL is inserted inside the subquery over GW_SM_STATIS_V3, so it can refer
            // only to that table's columns and must begin with a connective.
            sqlBuilder.Append(permissionsSQL);
            sqlBuilder.Append(" ) V3 ");
            // The LEFT JOIN keeps clients with no gw_client row; their company is null and is read
            // as "".
            sqlBuilder.Append(" LEFT JOIN gw_client gc on gc.client_id = V3.client_id ");
            sqlBuilder.Append(" ) aa ");
            sqlBuilder.Append(" GROUP BY client_id, company, create_time ");
            sqlBuilder.Append(" ORDER BY ap_status0 DESC ");

            using (OracleDataReader reader = OracleHelper.ExecuteReader(sqlBuilder.ToString(), OracleHelper.Connection,
                new OracleParameter(":CREATE_TIME", DateTime.Now.ToString("yyyyMMdd"))))
            {
                while (reader != null && reader.Read())
                {
                    OracleReaderWrapper wrapper = new OracleReaderWrapper(reader);

                    string clientId = wrapper.GetString("CLIENT_ID", "");
                    string company = wrapper.GetString("COMPANY", "");
                    int apStatus0 = wrapper.GetInt("AP_STATUS0", 0);

                    Dictionary<string, object> dic = new Dictionary<string, object>();
                    dic.Add("clientId", clientId);
                    dic.Add("company", company);
                    dic.Add("ap_status0", apStatus0);

                    result.Add(dic);
                }
            }

            return result;
        }

        /// <summary>
        /// OP点击柱状图下跳
        /// </summary>
        public List<Dictionary<string, object>> GetOpSendDay(string permissionsSQL)
        {
            // Same shape as GetActiveClientDay, but it groups by OP and totals the six OP status
            // columns under the op_status0 name.
            List<Dictionary<string, object>> result = new List<Dictionary<string, object>>();

            var sqlBuilder = new StringBuilder();
            sqlBuilder.Append(" SELECT OP_ID, OP_NAME, create_time, SUM(op_status0 ) op_status0  FROM ( ");
            sqlBuilder.Append(" SELECT V3.op_id, gwo.op_name, TO_CHAR(V3.create_time, 'yyyyMMdd') create_time, (op_status0 + op_status1 + op_status2 + op_status3 + op_status4 + op_status5) op_status0   ");
            sqlBuilder.Append(" FROM (SELECT * FROM GW_SM_STATIS_V3  ");
            sqlBuilder.Append(" WHERE 1=1 ");
            sqlBuilder.Append(" AND TO_CHAR(create_time, 'yyyyMMdd')=:CREATE_TIME ");
            sqlBuilder.Append(permissionsSQL);
            sqlBuilder.Append(" ) V3 ");
            sqlBuilder.Append(" LEFT JOIN gw_op gwo on gwo.op_id = V3.op_id ");
            sqlBuilder.Append(" ) aa ");
            sqlBuilder.Append(" GROUP BY op_id, op_name, create_time ");
            sqlBuilder.Append(" ORDER BY op_status0 DESC ");

            using (OracleDataReader reader = OracleHelper.ExecuteReader(sqlBuilder.ToString(), OracleHelper.Connection,
                new OracleParameter(":CREATE_TIME", DateTime.Now.ToString("yyyyMMdd"))))
            {
                while (reader != null && reader.Read())
                {
                    OracleReaderWrapper wrapper = new OracleReaderWrapper(reader);

                    // OP_ID is read as a string here, while the realtime methods read it with
                    // GetInt.
                    string opId = wrapper.GetString("OP_ID", "");
                    string opName = wrapper.GetString("OP_NAME", "");
                    int opStatus0 = wrapper.GetInt("OP_STATUS0", 0);

                    Dictionary<string, object> dic = new Dictionary<string, object>();
                    dic.Add("opId", opId);
                    dic.Add("opName", opName);
                    dic.Add("op_status0", opStatus0);

                    result.Add(dic);
                }
            }

            return result;
        }

        /// <summary>
        /// 业务类型点击柱状图下跳
        /// </summary>
        public List<Dictionary<string, object>> GetProductSendDay(string permissionsSQL)
        {
            // Goes from each row's SP to its product through two LEFT JOINs. Rows without a
            // matching SP or product get a null product and are grouped together.
            List<Dictionary<string, object>> result = new List<Dictionary<string, object>>();

            var sqlBuilder = new StringBuilder();
            sqlBuilder.Append(" SELECT PRODUCT_ID, PRODUCT_NAME, create_time, SUM(ap_status0 ) ap_status0  FROM ( ");
            sqlBuilder.Append(" SELECT gs.product_id, gp.name product_name, TO_CHAR(V3.create_time, 'yyyyMMdd') create_time, (ap_status0 + ap_status1 + ap_status2 + ap_status3 + ap_status4 + ap_status5) ap_status0   ");
            sqlBuilder.Append(" FROM (SELECT * FROM GW_SM_STATIS_V3  ");
            sqlBuilder.Append(" WHERE 1=1 ");
            sqlBuilder.Append(" AND TO_CHAR(create_time, 'yyyyMMdd')=:CREATE_TIME ");
            sqlBuilder.Append(permissionsSQL);
            sqlBuilder.Append(" ) V3 ");
            sqlBuilder.Append(" LEFT JOIN gw_sp gs on gs.sp_id = V3.sp_id ");
            sqlBuilder.Append(" LEFT JOIN gw_product gp on gp.id = gs.product_id ");
            sqlBuilder.Append(" ) aa ");
            sqlBuilder.Append(" GROUP BY PRODUCT_ID, PRODUCT_NAME, create_time ");
            sqlBuilder.Append(" ORDER BY ap_status0 DESC ");

            using (OracleDataReader reader = OracleHelper.ExecuteReader(sqlBuilder.ToString(), OracleHelper.Connection,
                new OracleParameter(":CREATE_TIME", DateTime.Now.ToString("yyyyMMdd"))))
            {
                while (reader != null && reader.Read())
                {
                    OracleReaderWrapper wrapper = new OracleReaderWrapper(reader);

                    // A null PRODUCT_ID or PRODUCT_NAME comes back as "" through the fallback.
                    string productId = wrapper.GetString("PRODUCT_ID", "");
                    string productName = wrapper.GetString("PRODUCT_NAME", "");
                    int apStatus0 = wrapper.GetInt("AP_STATUS0", 0);

                    Dictionary<string, object> dic = new Dictionary<string, object>();
                    dic.Add("productId", productId);
                    dic.Add("productName", productName);
                    dic.Add("ap_status0", apStatus0);

                    result.Add(dic);
                }
            }

            return result;
        }
        /// <summary>
        /// 获得从某一天开始，用户短信发送量累计，包括成功和失败的
        /// </summary>
        public int GetTotalCount(string clientID,DateTime dateTime)
        {
            // Sums all six AP statuses from the given time onward, including that time, with no
            // upper bound. NVL returns 0 when the client has no rows.
            string sql = @"SELECT NVL(SUM(AP_STATUS0 + AP_STATUS1 + AP_STATUS2 + AP_STATUS3 + AP_STATUS4 + AP_STATUS5),0) FROM  GW_SM_STATIS_V3 WHERE CLIENT_ID=:CLIENT_ID AND STATIS_TIME >= :STATIS_TIME";

            // Convert.ToInt32 throws OverflowException if the sum is outside the Int32 range.
            return System.Convert.ToInt32(OracleHelper.ExecuteScalar(sql, OracleHelper.Connection, new OracleParameter(":CLIENT_ID", clientID), new OracleParameter(":STATIS_TIME", dateTime)));
        }

        public System.Data.DataTable GetClientCount(string clientID)
        {
            // Returns one row per distinct SP_ID the client has statistics for.
            string sql = "select sp_id from GW_SM_STATIS_V3 where CLIENT_ID=:CLIENT_ID group by sp_id";
            return OracleHelper.Execute(sql, OracleHelper.Connection, new OracleParameter(":CLIENT_ID", clientID));
        }
    }
}
