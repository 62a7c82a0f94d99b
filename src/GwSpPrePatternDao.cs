/*
 * Reads and writes GW_SP_PREPATTERN rows through the shared OracleHelper connection and maps each
 * row onto a GwSpPrePattern. The single-row lookup and the paged list both pass reader rows to
 * ReadInfo. Inserts, updates and deletes report success as a positive affected-row count. The
 * paged list runs a count query first, then reuses the same WHERE text and parameters, with an
 * ORDER BY added, for the page query. A separate query counts rows still at audit status 0,
 * narrowed by SQL the caller supplies.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data;
using Model;
using Oracle.DataAccess.Client;
using Common;

namespace Dao
{
    /// <summary>
    /// The class has no fields, so instances carry no state between calls.
    /// </summary>
    public class GwSpPrePatternDao : IDisposable
    {
        public GwSpPrePattern Get(string patternID)
        {
            GwSpPrePattern pattern = new GwSpPrePattern();
            // A null, empty or "0" id skips the database and returns an entity that ReadInfo never
            // filled. The same unfilled entity comes back when no row matches, so callers cannot
            // tell the two cases apart with a null check.
            if (string.IsNullOrEmpty(patternID) || string.Equals("0", patternID)) return pattern;

            using (OracleDataReader Reader = OracleHelper.ExecuteReader(string.Format("select * from GW_SP_PREPATTERN where PATTERN_ID=:PatternID"), OracleHelper.Connection, new OracleParameter(":PatternID", patternID)))
            {
                if (Reader.Read()) { ReadInfo(Reader, pattern); return pattern; }
            }

            return pattern;
        }

        /// <summary>
        /// 把当前reader所指行的数据填充到GwSpPrePattern实体
        /// </summary>
        private bool ReadInfo(OracleDataReader reader, GwSpPrePattern g)
        {
            // Maps all nine columns of the current row and passes most reads a fallback value. It
            // always returns true, so the loop in GetSpPrePatternList keeps every row it reads.
            OracleReaderWrapper Reader = new OracleReaderWrapper(reader);

            g.PatternID = Reader.GetInt("PATTERN_ID", 0);
            g.ClientID = Reader.GetString("CLIENT_ID", "");
            g.SpID = Reader.GetString("SP_ID", "");
            g.PatternContent = Reader.GetString("PATTERN_CONTENT", "");
            g.CreateTime = Reader.GetDateTime("CREATE_TIME");
            g.AuditTime = Reader.GetDateTime("AUDIT_TIME");
            g.AuditStatus = Reader.GetInt("AUDIT_STATUS", 0);
            g.AuditRemark = Reader.GetString("AUDIT_REMARK", "");
            g.OperateAccount = Reader.GetString("OPERATE_ACCOUNT", "");
            return true;
        }

        /// <summary>
        /// Changes only the SP and the content of an existing pattern and leaves the audit fields
        /// alone. It returns false when no row has this id.
        /// </summary>
        public bool UpdateSpPrePattern(int patternID, string spid, string patternContent)
        {
            return OracleHelper.ExecuteSql(@"update GW_SP_PREPATTERN set SP_ID=:SP_ID,PATTERN_CONTENT=:PATTERN_CONTENT where PATTERN_ID=:PATTERN_ID", OracleHelper.Connection,
                 new OracleParameter(":SP_ID", spid), new OracleParameter(":PATTERN_CONTENT", patternContent), new OracleParameter(":PATTERN_ID", patternID)) > 0;
        }

        /// <summary>
        /// Records an audit decision and stamps AUDIT_TIME with the local clock at the moment of
        /// the call, not with a time from the caller.
        /// </summary>
        public bool UpdateSpPrePatternStatus(int patternID, int auditStatus, string auditRemark, string operateAccount)
        {
            return OracleHelper.ExecuteSql(@"update GW_SP_PREPATTERN set AUDIT_STATUS=:AUDIT_STATUS,AUDIT_REMARK=:AUDIT_REMARK,OPERATE_ACCOUNT=:OPERATE_ACCOUNT,AUDIT_TIME=:AUDIT_TIME where PATTERN_ID=:PATTERN_ID", OracleHelper.Connection,
                 new OracleParameter(":AUDIT_STATUS", auditStatus), new OracleParameter(":AUDIT_REMARK", auditRemark), new OracleParameter(":OPERATE_ACCOUNT", operateAccount), new OracleParameter("AUDIT_TIME", DateTime.Now), new OracleParameter(":PATTERN_ID", patternID)) > 0;
        }

        /// <summary>
        /// The id comes from GW_SP_PREPATTERN_SEQ, so o.PatternID is ignored. Audit time, remark
        /// and operator are not written here, unlike in AddAutoCheck.
        /// </summary>
        public bool Add(GwSpPrePattern o)
        {
            return OracleHelper.ExecuteSql(@"INSERT INTO GW_SP_PREPATTERN
            (
                PATTERN_ID,CLIENT_ID,SP_ID,PATTERN_CONTENT,CREATE_TIME,AUDIT_STATUS
            )
            VALUES
            (
                GW_SP_PREPATTERN_SEQ.nextval,:CLIENT_ID,:SP_ID,:PATTERN_CONTENT,:CREATE_TIME,:AUDIT_STATUS
            )", OracleHelper.Connection,
            new OracleParameter(":CLIENT_ID", o.ClientID),
            new OracleParameter(":SP_ID", o.SpID),
            new OracleParameter(":PATTERN_CONTENT", o.PatternContent),
            new OracleParameter(":CREATE_TIME", o.CreateTime),
            new OracleParameter(":AUDIT_STATUS", o.AuditStatus)) > 0;
        }
        /// <summary>
        /// Does the same insert as Add, plus AUDIT_REMARK, OPERATE_ACCOUNT and AUDIT_TIME from the
        /// entity, so a row can be created already carrying an audit result.
        /// </summary>
        public bool AddAutoCheck(GwSpPrePattern o)
        {
            return OracleHelper.ExecuteSql(@"INSERT INTO GW_SP_PREPATTERN
 (
 PATTERN_ID,CLIENT_ID,SP_ID,PATTERN_CONTENT,CREATE_TIME,AUDIT_STATUS,Audit_Remark,Operate_Account,AUDIT_TIME 
 )
 VALUES
 (
 GW_SP_PREPATTERN_SEQ.nextval,:CLIENT_ID,:SP_ID,:PATTERN_CONTENT,:CREATE_TIME,:AUDIT_STATUS,:Audit_Remark,:Operate_Account,:AUDIT_TIME
 )", OracleHelper.Connection,
     new OracleParameter(":CLIENT_ID", o.ClientID),
     new OracleParameter(":SP_ID", o.SpID),
     new OracleParameter(":PATTERN_CONTENT", o.PatternContent),
     new OracleParameter(":CREATE_TIME", o.CreateTime),
     new OracleParameter(":AUDIT_STATUS", o.AuditStatus),
     new OracleParameter(":Audit_Remark", o.AuditRemark),
     new OracleParameter(":Operate_Account", o.OperateAccount),
     new OracleParameter(":AUDIT_TIME", o.AuditTime)) > 0;
        }
        public bool Delete(string patternID)
        {
            // Uses the same guard as Get: null, empty or "0" returns false without touching the
            // table.
            if (string.IsNullOrEmpty(patternID) || string.Equals("0", patternID)) return false;

            return OracleHelper.ExecuteSql(string.Format("delete from GW_SP_PREPATTERN where PATTERN_ID=:PATTERN_ID"), OracleHelper.Connection, new OracleParameter(":PATTERN_ID", patternID)) > 0;
        }

        /// <summary>
        /// Filters combine with AND. spid and clientid match as substrings, and auditStatus filters
        /// only when it is zero or more, so -1 lists every status. recordCount receives the total
        /// number of matches before paging and is passed on to PubConstant.doOracleSql with
        /// pageIndex and pageSize.
        /// </summary>
        public List<GwSpPrePattern> GetSpPrePatternList(string spid, int auditStatus,string clientid, out int recordCount, int pageSize /*每页显示多少行*/, int pageIndex /*当前页数*/)
        {
            recordCount = 0;
            List<GwSpPrePattern> ret = new List<GwSpPrePattern>();
            try
            { 
                StringBuilder sb=new StringBuilder();
                // The 1=1 lets each optional filter be appended with a leading "and", whichever
                // filters apply.
                sb.Append("from GW_SP_PREPATTERN where 1=1");
                // Each filter has a fixed slot in this array, and the same array is passed to both
                // queries. Slots for filters that were not added stay null.
                OracleParameter[] param=new OracleParameter[4];
                if (!string.IsNullOrEmpty(spid))
                {
                    param[0] = new OracleParameter(":SpID", OracleDbType.NVarchar2); ;
                    // Wildcards are added here in C#, so spid "12" becomes "%12%" and matches any
                    // SP_ID containing 12.
                    param[0].Value = "%"+spid+"%";
                    sb.Append(" and SP_ID like :SpID");
                }
                if (auditStatus>=0)
                {
                    param[1] = new OracleParameter(":AuditStatus", OracleDbType.Int32); ;
                    param[1].Value = auditStatus;
                    sb.Append(" and AUDIT_STATUS=:AuditStatus");
                }
                if (!string.IsNullOrEmpty(clientid))
                {
                    param[2] = new OracleParameter(":ClientID", OracleDbType.NVarchar2); ;
                    param[2].Value = "%" + clientid + "%";
                    sb.Append(" and CLIENT_ID like :ClientID");
                }
                //获取总条数
                using (OracleDataReader Reader = OracleHelper.ExecuteReader("select count(*) as count " + sb.ToString(), OracleHelper.Connection, param))
                {
                    // count(*) yields a single row, so this loop sets recordCount once.
                    while (Reader.Read())
                        recordCount = ReadCount(Reader);//取总条数
                }
                // The ORDER BY goes to the page query only, where it gives a stable page order;
                // Oracle rejects it beside count(*).
                sb.Append(" order by PATTERN_ID DESC");
                //获取符合条件的结果列表
                using (OracleDataReader Reader = OracleHelper.ExecuteReader(PubConstant.doOracleSql(pageIndex, pageSize, recordCount, "select * " + sb.ToString()).ToString(), OracleHelper.Connection, param))
                {
                    while (Reader.Read())
                    {
                        GwSpPrePattern pattern = new GwSpPrePattern();
                        if (ReadInfo(Reader, pattern))
                            ret.Add(pattern);
                    }
                }
            }
            catch (Exception ex)
            {
                // On any failure the error is logged and the rows gathered so far are returned.
                // recordCount keeps whatever value it had reached.
                LogHelper.Error("GetSpPrePatternList ERROR:" + ex);
                return ret;
            }
            return ret;
        }

        /// <summary>
        /// Counts rows still at AUDIT_STATUS 0 and returns the number as a "count" entry in a
        /// dictionary inside the list.
        /// </summary>
        public List<Dictionary<string,object>> GetSpPrePatternAudit(string permissionsSQL)
        {
            var list = new List<Dictionary<string, object>>();
            StringBuilder sb = new StringBuilder();
            sb.Append(" SELECT COUNT(1) COUNT " );
            sb.Append(" FROM GW_SP_PREPATTERN WHERE Audit_Status =0 ");
            // permissionsSQL is appended right after the WHERE condition, so it must be empty or
            // begin with its own AND clause.
            sb.Append(permissionsSQL);
            using (OracleDataReader Reader = OracleHelper.ExecuteReader(sb.ToString(), OracleHelper.Connection))
            {
                
                while(Reader!=null&&Reader.Read())
                {
                    OracleReaderWrapper reader = new OracleReaderWrapper(Reader);
                    int count = reader.GetInt("COUNT", 0);
                    var dic = new Dictionary<string, object>();
                    dic.Add("count",count);
                    list.Add(dic);
                }
            }
            return list;
        }

        /// <summary>
        /// 把当前reader所指行的数据转换为分页总数
        /// </summary>
        private int ReadCount(OracleDataReader reader)
        {
            OracleReaderWrapper Reader = new OracleReaderWrapper(reader);
            // Reads the column aliased count in the count query built by GetSpPrePatternList, with
            // 0 as the fallback.
            int temp = Reader.GetInt("count", 0);
            return temp;
        }

        /// <summary>
        /// Empty because the class opens nothing of its own; each call uses
        /// OracleHelper.Connection.
        /// </summary>
        public void Dispose()
        {

        }
    }
}
