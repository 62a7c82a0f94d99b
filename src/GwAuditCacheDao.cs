/*
 * Reads and updates rows of the GW_AUDIT_CACHE table through OracleHelper. Each method builds its
 * SQL text, usually with bound parameters, and maps reader rows onto GwAuditCache objects through
 * OracleReaderWrapper. The listing queries group cached messages by hash code and content and
 * return the size of each group as CNT. Both paged listings run a count query first and then pass
 * that total into the pager query, using the same parameter array for both. GenerateOpIDsString
 * supplies the optional SP_ID filter prefix that both paged listings splice into their WHERE
 * clause. Status updates change every row that shares a hash code.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data;
using System.Text.RegularExpressions;
using Common;
using Model;
using Newtonsoft.Json;
using Oracle.DataAccess.Client;

namespace Dao
{
    public class GwAuditCacheDao : IDisposable
    {
        /// <summary>
        /// Integer arithmetic forms the product first and the division then truncates it, e.g.
        /// count 7 and percent 30 give 210 / 100 = 2. A product beyond int range overflows before
        /// the division.
        /// </summary>
        private int CalcDeductCount(int count, int deductPercent)
        {
            return count * deductPercent / 100;
        }

        public void Dispose()
        {

        }

        /// <summary>
        /// Picks distinct random row numbers in 0..totalCount-1 and joins them with commas. The
        /// result holds the smaller of count and totalCount numbers, so totalCount 5 and count 3
        /// could give "4,0,2". A zero or negative count or totalCount gives an empty string.
        /// </summary>
        private string GenerateDeductRownumString(int totalCount, int count)
        {
            Dictionary<int, int> rownum = new Dictionary<int, int>();
            Random ran = new Random();
            // The second bound stops the loop once every possible number is taken; without it, a
            // count above totalCount would never finish.
            while (rownum.Count < count && rownum.Count < totalCount)
            {
                int key = ran.Next(totalCount);
                // Repeated draws are skipped, so the dictionary acts as a set of distinct values.
                if (!rownum.ContainsKey(key))
                {
                    rownum.Add(key, key);
                }
            }
            StringBuilder sb = new StringBuilder();
            foreach (int i in rownum.Keys)
            {
                sb.AppendFormat("{0},", i);
            }
            // Drops the trailing comma left by the format above, and is skipped when nothing was
            // picked.
            if (sb.Length > 0)
            {
                sb.Remove(sb.Length - 1, 1);
            }

            return sb.ToString();
        }

        /// <summary>
        /// Keeps only runs of digits from the input and quotes each one, so "12, a7;x" becomes
        /// "ca.SP_ID IN ('12','7') AND ". The trailing AND lets callers place the result directly
        /// before their next condition, and null or empty input returns an empty string.
        /// </summary>
        private string GenerateOpIDsString(string selectedOpIDs)
        {
            if (string.IsNullOrEmpty(selectedOpIDs))
            {
                return string.Empty;
            }
            string ids = string.Join(",", Regex.Matches(selectedOpIDs, @"\d+").Cast<Match>().Select(m => "'" + m.Value + "'").ToArray());
            return String.Format("ca.SP_ID IN ({0}) AND ", ids);
        }
        public GwAuditCache GetAuditCache(string hashCode)
        {
            // Groups the rows for this hash code so that CNT counts the rows sharing it and the
            // other grouped columns.
            string sql = string.Format("SELECT COUNT(*) AS CNT, HASH_CODE,MSG_CONTENT,STRATEGY_ID,DEDUCT_PERCENT,sp_id,client_id FROM GW_AUDIT_CACHE WHERE HASH_CODE=:HASH_CODE GROUP BY  HASH_CODE,MSG_CONTENT,STRATEGY_ID,DEDUCT_PERCENT,sp_id,client_id");
            OracleParameter[] ps = new OracleParameter[]
            {
                new OracleParameter(":HASH_CODE",hashCode)
            };

            using (OracleDataReader reader = OracleHelper.ExecuteReader(sql, OracleHelper.Connection, ps))
            {
                // Returns from inside the loop, so only the first grouped row is used; when
                // nothing matches, the method falls through to null.
                while (reader != null && reader.Read())
                {
                    GwAuditCache item = new GwAuditCache();
                    OracleReaderWrapper w = new OracleReaderWrapper(reader);
                    item.StrategyID = w.GetInt("STRATEGY_ID", 0);
                    item.Content = w.GetString("MSG_CONTENT", "");
                    item.Cnt = w.GetInt("CNT", 0);
                    item.DeductPercent = w.GetInt("DEDUCT_PERCENT", 0);
                    item.SpID = w.GetString("sp_id", "");
                    item.ClientID = w.GetString("client_id", "");
                    return item;
                }
            }
            return null;
        }

        /// <summary>
        /// Returns one page of messages grouped by operator, SP, content, keyword and hash, and
        /// sets recordCount to the number of groups across all pages.
        /// </summary>
        public DataTable LoadCache(DateTime begin, DateTime end, int status, string content, string spids, out int recordCount, int pageSize, int pageIndex, string opname)
        {
            // An empty opname adds neither the operator-name condition nor the OP_NAME parameter;
            // a null opname is not equal to "", so it adds both.
            string sqlop = "";
            if (opname != "")
                sqlop = "and op.OP_NAME=:OP_NAME";
            // {0} is the optional SP_ID prefix, which ends in AND so it chains into the time range
            // condition; {1} places the operator-name condition at the end of the WHERE clause.
            string sql = string.Format("SELECT  op.op_name,ca.SP_ID,ca.OP_ID,ca.MSG_CONTENT,ca.KEYWORD,ca.HASH_CODE,COUNT(*) CNT FROM GW_AUDIT_CACHE ca left join gw_op op on ca.op_id=op.op_id WHERE  {0} ca.AP_SUBMIT_TIME BETWEEN :START_TIME AND :END_TIME AND (ca.MSG_CONTENT LIKE :CONTENT OR :CONTENT='%%') AND ca.AUDITING_STATUS=:AUDITING_STATUS {1} \r\n   GROUP BY ca.SP_ID,ca.OP_ID,ca.MSG_CONTENT,ca.KEYWORD,ca.HASH_CODE,op.op_name", GenerateOpIDsString(spids),sqlop);

            List<GwAuditCache> infoList = new List<GwAuditCache>();
            // An empty content becomes '%%', which the OR :CONTENT='%%' branch uses to let every
            // row through; otherwise content matches anywhere in MSG_CONTENT.
            OracleParameter[] ps = new OracleParameter[]
            {
                new OracleParameter(":START_TIME",begin),
                new OracleParameter(":END_TIME",end),
                new OracleParameter(":CONTENT","%"+content+"%"),
                new OracleParameter(":AUDITING_STATUS",status)
            };
            // Appended after the four base parameters, matching the position of :OP_NAME last in
            // the SQL.
            if (opname != "")
                ps = ps.Concat(new OracleParameter[] { new OracleParameter(":OP_NAME", opname) }).ToArray();
            // The count runs first because the pager SQL takes the total as input; both calls use
            // the same parameter array.
            recordCount = Convert.ToInt32(OracleHelper.ExecuteScalar(OracleHelper.ToCountSql(sql), OracleHelper.Connection, ps));
            return OracleHelper.Execute(OracleHelper.ToPagerSql(sql, pageIndex, pageSize, recordCount), OracleHelper.Connection, ps);

        }

        /// <summary>
        /// Returns at most 19 raw rows for one hash code within the time range, since ROWNUM &lt;
        /// 20 stops before the twentieth.
        /// </summary>
        public DataTable LoadDetail(DateTime startTime, DateTime endTime, string hashCode)
        {
            return OracleHelper.Execute("SELECT AP_SUBMIT_TIME,MSG_CONTENT,MOBILE,SP_ID,OP_ID FROM GW_AUDIT_CACHE WHERE HASH_CODE=:HASH_CODE AND AP_SUBMIT_TIME BETWEEN :START_TIME AND :END_TIME AND ROWNUM < 20", OracleHelper.Connection, new OracleParameter(":HASH_CODE", hashCode), new OracleParameter(":START_TIME", startTime), new OracleParameter(":END_TIME", endTime));
        }


        /// <summary>
        /// 按参数加载缓存审核列表
        /// </summary>
        /// <param name="spID">运营商编号</param>
        /// <param name="pattern">正则表达式</param>
        /// <returns>审核列表</returns>
        public List<GwAuditCache> LoadInfoList(string spID, string pattern)
        {
            List<GwAuditCache> infoList = new List<GwAuditCache>();
            // Newlines in the content are replaced with '*' before the regular expression is
            // applied, so the pattern sees the message as one line. Rows come back in ID order.
            string sql = "SELECT * FROM GW_AUDIT_CACHE WHERE SP_ID=:SP_ID AND  regexp_like(replace(msg_content,CHR(10),'*'),:REGEXP) ORDER BY ID ASC";
            OracleParameter[] ps = new OracleParameter[]
            {
                new OracleParameter(":SP_ID",spID),
                new OracleParameter(":REGEXP",pattern)
               
            };

            using (OracleDataReader reader = OracleHelper.ExecuteReader(sql, OracleHelper.Connection, ps))
            {
                while (reader != null && reader.Read())
                {
                    OracleReaderWrapper r = new OracleReaderWrapper(reader);
                    GwAuditCache item = new GwAuditCache();
                    item.StrategyID = r.GetInt("STRATEGY_ID", 0);
                    item.CreateTime = r.GetDateTime("AP_SUBMIT_TIME");
                    item.Content = r.GetString("MSG_CONTENT", "");
                    item.Cnt = r.GetInt("CNT", 0);
                    infoList.Add(item);
                }
            }
            return infoList;
        }

        /// <summary>
        /// 按条件加载缓存审核列表
        /// </summary>
        /// <returns>缓存审核列表</returns>
        public List<GwAuditCache> LoadInfoList(DateTime startTime, DateTime endTime, int auditingStatus, string content, string selectedOpIDs, out int recordcount, int pageSize, int pageIndex)
        {
            // Empty selectedOpIDs leaves out the SP_ID filter; the prefix refers to the ca alias
            // of the inner query.
            string opIDList = GenerateOpIDsString(selectedOpIDs);
            // Formats the submit time with literal 00 minutes and seconds, so rows group per hour,
            // e.g. 14:37:05 falls into the 14:00:00 bucket. Only AUDITING_MODE 1 or 2 rows are
            // included. ORDER BY 1 sorts by this fixed-width text, which follows time order.
            string sqlformat = "SELECT * FROM (SELECT TO_CHAR(AP_SUBMIT_TIME,'YYYY-MM-DD HH24:\"00\":\"00\"') as CREATE_TIME,COUNT(*) AS CNT,SP_ID,OP_ID,HASH_CODE, STRATEGY_ID,MSG_CONTENT, AUDITING_MODE,DEDUCT_PERCENT  FROM GW_AUDIT_CACHE ca WHERE {0} (MSG_CONTENT LIKE :CONTENT OR :CONTENT='%%') AND AP_SUBMIT_TIME BETWEEN :START_TIME AND :END_TIME AND AUDITING_MODE IN (1,2) and AUDITING_STATUS=:AUDITING_STATUS  GROUP BY TO_CHAR(AP_SUBMIT_TIME,'YYYY-MM-DD HH24:\"00\":\"00\"'),HASH_CODE,OP_ID, STRATEGY_ID,MSG_CONTENT,SP_ID,AUDITING_MODE,DEDUCT_PERCENT ORDER BY 1 ASC)";
            string sql = string.Format(sqlformat, opIDList);
            List<GwAuditCache> infoList = new List<GwAuditCache>();
            OracleParameter[] ps = new OracleParameter[]
            {
                new OracleParameter(":START_TIME",startTime),
                new OracleParameter(":END_TIME",endTime),
                new OracleParameter(":CONTENT","%"+content+"%"),
                new OracleParameter(":AUDITING_STATUS",auditingStatus)
            };
            // Counts the hourly groups before paging, and the same parameters serve both queries.
            recordcount = Convert.ToInt32(OracleHelper.ExecuteScalar(OracleHelper.ToCountSql(sql), OracleHelper.Connection, ps));
            using (OracleDataReader reader = OracleHelper.ExecuteReader(OracleHelper.ToPagerSql(sql, pageIndex, pageSize, recordcount), OracleHelper.Connection, ps))
            {
                while (reader != null && reader.Read())
                {
                    GwAuditCache messageCommand = new GwAuditCache();
                    // ReadInfo returns true for every row, so each row read is added.
                    if (ReadInfo(reader, messageCommand))
                    {
                        infoList.Add(messageCommand);
                    }
                }
            }
            return infoList;
        }
        /// <summary>
        /// 模拟测试，在主备应用上那个创建数据，然后跟随程序处理
        /// </summary>
        public bool MakeTest(string apID, int opID, string extNo, string extParams, string mobile, string content)
        {
            // Most columns get fixed literal values; the submit time comes from the database
            // clock, and status and mode come from the enum values bound below.
            const string sql = "INSERT INTO GW_AUDIT_CACHE(ID,AP_MID, AP_ID, OP_ID, SP_ID, CLIENT_ID, STRATEGY_ID, EXT_NO,EXT_PARAMS, MOBILE, PK_TOTAL, PK_NUMBER, TPPID, TPUDHI, PRIORITY, RD_FLAG, MSG_FORMAT, MSG_LENGTH, MSG_CONTENT, AP_RESULT, AP_SUBMIT_TIME, AUDITING_STATUS, AUDITING_MODE, DEDUCT_PERCENT, HASH_CODE, PRICE,ROUTER_TYPE,MCPM) \r\n" +
                               "VALUES(:ID,:AP_MID,:AP_ID,:OP_ID, 0, 0, 0,:EXT_NO,:EXT_PARAMS, :MOBILE, 1, 1, 0, 0, 0, 1, 8, :MSG_LENGTH, :MSG_CONTENT, 0, SYSDATE, :AUDITING_STATUS, :AUDITING_MODE, 0, 0, 0,1,99999)";
            // ID is the current time's ticks after subtracting 2010 years, multiplied by 1000,
            // while AP_MID is the unshifted tick count as text. MSG_LENGTH is two per character,
            // so a 10-character content gives 20.
            OracleParameter[] ps = new OracleParameter[]
            {
                new OracleParameter(":ID",(DateTime.Now.AddYears(-2010)).Ticks*1000),
                new OracleParameter(":AP_MID",DateTime.Now.Ticks.ToString()),
                new OracleParameter(":AP_ID",apID),
                new OracleParameter(":OP_ID",opID),
                new OracleParameter(":MOBILE",mobile),
                new OracleParameter(":EXT_NO",extNo),
                new OracleParameter(":EXT_PARAMS",extParams),
                new OracleParameter(":MSG_LENGTH",content.Length*2),
                new OracleParameter(":MSG_CONTENT",content),
                new OracleParameter(":AUDITING_STATUS",Convert.ToInt32(AuditingStatus.AUDIT_FAILED)),
                new OracleParameter(":AUDITING_MODE",Convert.ToInt32(AuditingMode.ByKeyword))
            };
            // True when at least one row was inserted.
            return OracleHelper.ExecuteSql(sql, OracleHelper.Connection, ps) > 0;
        }

        /// <summary>
        /// Maps a grouped listing row onto the given object, putting defaults in place of columns
        /// that come back empty, and always reports success.
        /// </summary>
        private bool ReadInfo(OracleDataReader reader, GwAuditCache o)
        {
            OracleReaderWrapper r = new OracleReaderWrapper(reader);
            o.HashCode = r.GetString("HASH_CODE", "FFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFF");
            o.StrategyID = r.GetInt("STRATEGY_ID", 0);
            o.Content = r.GetString("MSG_CONTENT", "");
            o.Cnt = r.GetInt("CNT", 0);
            o.DeductPercent = r.GetInt("DEDUCT_PERCENT", 0);
            // The stored integer is cast directly to the enum, so a value with no named member
            // still passes through.
            o.AuditingMode = (AuditingMode)r.GetInt("AUDITING_MODE", 0);
            o.CreateTime = r.GetDateTime("CREATE_TIME");
            o.SpID = r.GetString("SP_ID", "");
            o.OpID = r.GetString("OP_ID", "");
            return true;
        }

        /// <summary>
        /// Changes every row with this hash code at once and resets its submit time to the database
        /// clock; returns true when any row matched.
        /// </summary>
        public bool UpdateCacheStatus(string hashCode, AuditingStatus status)
        {
            const string sql = "UPDATE GW_AUDIT_CACHE SET AP_SUBMIT_TIME=SYSDATE,AUDITING_STATUS=:AUDITING_STATUS WHERE  HASH_CODE=:HASH_CODE";
            OracleParameter[] ps = new OracleParameter[]
            {
                new OracleParameter(":AUDITING_STATUS",(int)status),
                new OracleParameter(":HASH_CODE",hashCode)
            };
            return OracleHelper.ExecuteSql(sql, OracleHelper.Connection, ps) > 0;
        }

        /// <summary>
        /// Works like the overload above but also reassigns OP_ID and sets ROUTER_TYPE to 1 on
        /// every matching row.
        /// </summary>
        public bool UpdateCacheStatus(string hashCode, AuditingStatus status, int opID)
        {
            const string sql = "UPDATE GW_AUDIT_CACHE SET AP_SUBMIT_TIME=SYSDATE, AUDITING_STATUS=:AUDITING_STATUS,OP_ID=:OP_ID,ROUTER_TYPE=1 WHERE  HASH_CODE=:HASH_CODE";
            OracleParameter[] ps = new OracleParameter[]
            {
                new OracleParameter(":AUDITING_STATUS",(int)status),
                new OracleParameter(":HASH_CODE",hashCode),
                new OracleParameter(":OP_ID",opID)
            };
            return OracleHelper.ExecuteSql(sql, OracleHelper.Connection, ps) > 0;
        }

        /// <summary>
        /// Counts rows with AUDITING_STATUS 0 after appending permissionsSQL verbatim, so that text
        /// must begin with a connector such as AND. The aggregate yields a single row, so the list
        /// holds one entry keyed "count".
        /// </summary>
        public List<Dictionary<string, object>> GetSendAudit(string permissionsSQL)
        {
            List<Dictionary<string, object>> result = new List<Dictionary<string, object>>();
            System.Text.StringBuilder strSql = new System.Text.StringBuilder();
            strSql.Append(" SELECT COUNT(1) COUNT  FROM GW_AUDIT_CACHE WHERE AUDITING_STATUS =0 ");
            strSql.Append(permissionsSQL);
            using (OracleDataReader reader = OracleHelper.ExecuteReader(strSql.ToString(), OracleHelper.Connection))
            {
                while (reader != null && reader.Read())
                {
                    OracleReaderWrapper r = new OracleReaderWrapper(reader);
                    int count = r.GetInt("COUNT", 0);
                    Dictionary<string, object> item = new Dictionary<string, object>();
                    item.Add("count", count);
                    result.Add(item);
                }
            }
            return result;
        }

        /// <summary>
        /// Works like GetSendAudit but counts rows with AUDITING_STATUS 10.
        /// </summary>
        public List<Dictionary<string, object>> GetSendAuditTow(string permissionsSQL)
        {
            List<Dictionary<string, object>> result = new List<Dictionary<string, object>>();
            System.Text.StringBuilder strSql = new System.Text.StringBuilder();
            strSql.Append(" SELECT COUNT(1) COUNT  FROM GW_AUDIT_CACHE WHERE AUDITING_STATUS =10 ");
            strSql.Append(permissionsSQL);
            using (OracleDataReader reader = OracleHelper.ExecuteReader(strSql.ToString(), OracleHelper.Connection))
            {
                while (reader != null && reader.Read())
                {
                    OracleReaderWrapper r = new OracleReaderWrapper(reader);
                    int count = r.GetInt("COUNT", 0);
                    Dictionary<string, object> item = new Dictionary<string, object>();
                    item.Add("count", count);
                    result.Add(item);
                }
            }
            return result;
        }
    }
}
