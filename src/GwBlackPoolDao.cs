/*
 * Reads and writes blacklist pools in GW_BLACKPOOL and their mobile numbers in GW_BLACKPOOL_MOBILE
 * through OracleHelper, using OracleHelper.Connection for ordinary statements and
 * OraclePrepareConnection for the bulk imports. The list loaders and GetGwBlackPool map rows with
 * ReadInfo, so pool rows and joined mobile rows fill the same GwBlackPool model. Most changes to
 * mobile rows are paired with a GW_EVENT_LOG row of type BLACKPOOLMOBILE, either inside one PL/SQL
 * block or, for the dated import, as a separate statement after the bulk copy; Import(dt) leaves
 * that to Add_EventLog. Mobile removals are soft: IS_DELETED becomes 1 and MODIFY_TIME is
 * refreshed, so readers differ in whether deleted rows appear.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using Oracle.DataAccess.Client;
using Common;
using Model;
using Newtonsoft.Json.Linq;

namespace Dao
{
    /// <summary>
    /// Holds no fields or connections of its own; every method goes straight to OracleHelper, so an
    /// instance carries no state between calls.
    /// </summary>
    public class GwBlackPoolDao : IDisposable
    {
        /// <summary>
        /// Returns one page of pools whose name contains PoolName, highest POOL_ID first, and
        /// reports the total match count through recordcount. The count query runs first because
        /// its total is passed to PubConstant.doOracleSql to build the page query. A null or empty
        /// PoolName drops the name filter.
        /// </summary>
        public List<GwBlackPool> LoadInfoList(string PoolName, out int recordcount, int PageIndex, int pageSize)
        {
            List<GwBlackPool> list = new List<GwBlackPool>();
            recordcount = 0;
            try
            {
                StringBuilder sqlStr = new StringBuilder();
                sqlStr.Append("from GW_BLACKPOOL b where 1=1");
                // The one parameter array is bound to both the count query and the page query, so
                // the filter applies the same way to each.
                OracleParameter[] parms = new OracleParameter[1];
                if (PoolName != null && PoolName != "")
                {
                    parms[0] = new OracleParameter(":POOL_NAME", OracleDbType.Varchar2);
                    parms[0].Value = PoolName;
                    // Substring match: PoolName 'abc' matches a pool named 'xabcy'.
                    sqlStr.Append(" and POOL_NAME like '%'||:POOL_NAME||'%'");
                }

                using (OracleDataReader rd = OracleHelper.ExecuteReader("select count(*) as count " + sqlStr, OracleHelper.Connection, parms))
                {
                    // count(*) yields a single row, so this loop sets recordcount once.
                    while (rd.Read())
                    {
                        OracleReaderWrapper rdw = new OracleReaderWrapper(rd);
                        recordcount = rdw.GetInt("count");
                    }
                }
                // The ORDER BY goes to the page query only: Oracle rejects it beside count(*).
                sqlStr.Append(" order by POOL_ID DESC");

                // The scalar subquery counts GW_BLACKPOOL_MOBILE rows for each pool, soft-deleted
                // ones included, and is aliased BLACKPOOL_ID, so ReadInfo stores that count in
                // BlackPoolID rather than an id. A pool with three linked mobile rows comes back
                // with BlackPoolID 3.
                using (OracleDataReader rd = OracleHelper.ExecuteReader(PubConstant.doOracleSql
                    (PageIndex, pageSize, recordcount, "select (select count(*) from gw_blackpool_mobile a where a.blackpool_id=b.pool_id) as BLACKPOOL_ID,b.* " + sqlStr).ToString(), OracleHelper.Connection, parms))
                {
                    while (rd.Read())
                    {
                        GwBlackPool o = new GwBlackPool();
                        if (ReadInfo(rd, o))
                            list.Add(o);
                    }
                }

                return list;
            }
            catch (Exception ex)
            {
                // Errors are logged and swallowed: the caller gets whatever rows were read before
                // the failure, and recordcount keeps any value already set, or 0 if the count
                // query failed.
                LogHelper.Error(ex);
                return list;
            }
        }

        /// <summary>
        /// Loads every pool except POOL_ID 0, with no paging or filter. Unlike the paged loader it
        /// has no catch, so database errors reach the caller.
        /// </summary>
        public List<GwBlackPool> LoadOpInfoList()
        {
            List<GwBlackPool> list = new List<GwBlackPool>();

            using (OracleDataReader rd = OracleHelper.ExecuteReader(string.Format("SELECT  * FROM GW_BLACKPOOL  WHERE POOL_ID <> 0"), OracleHelper.Connection))
            {
                while (rd.Read())
                {
                    GwBlackPool o = new GwBlackPool();
                    if (ReadInfo(rd, o))
                        list.Add(o);
                }
            }
            return list;
        }

        /// <summary>
        /// Loads all pools, POOL_ID 0 included; the empty parameter array only selects the
        /// ExecuteReader overload that takes parameters.
        /// </summary>
        public List<GwBlackPool> LoadInfoList()
        {
            List<GwBlackPool> list = new List<GwBlackPool>();

            OracleParameter[] parms = new OracleParameter[0];

            using (OracleDataReader rd = OracleHelper.ExecuteReader(string.Format("SELECT * FROM GW_BLACKPOOL"), OracleHelper.Connection, parms))
            {
                while (rd.Read())
                {
                    GwBlackPool o = new GwBlackPool();
                    if (ReadInfo(rd, o))
                        list.Add(o);
                }
            }
            return list;
        }

        /// <summary>
        /// Copies seven named columns from the reader's current row into o, so the caller must
        /// already have advanced the reader with Read. It returns true on every path, so the
        /// callers' checks always add the object.
        /// </summary>
        private bool ReadInfo(OracleDataReader reader, GwBlackPool o)
        {
            OracleReaderWrapper rdw = new OracleReaderWrapper(reader);
            o.PoolID = rdw.GetInt("POOL_ID");
            o.PoolName = rdw.GetString("POOL_NAME");
            o.BlackPoolID = rdw.GetInt("BLACKPOOL_ID");
            o.MobileSegMent = rdw.GetString("MOBILE_SEGMENT");
            o.Mobile = rdw.GetString("MOBILE");
            o.ModifyTime = rdw.GetDateTime("MODIFY_TIME");
            o.IsDeleted = rdw.GetInt("IS_DELETED");
            return true;
        }

        /// <summary>
        /// Renames a pool; the result is true only if a row with that POOL_ID was changed, so an
        /// unknown id gives false.
        /// </summary>
        public bool Update(GwBlackPool o)
        {
            return OracleHelper.ExecuteSql("update GW_BLACKPOOL set POOL_NAME=:POOL_NAME where POOL_ID=:POOL_ID",
                OracleHelper.Connection, new OracleParameter(":POOL_ID", o.PoolID)
                , new OracleParameter(":POOL_NAME", o.PoolName)) > 0;
        }

        /// <summary>
        /// Replaces only the MOBILE_SEGMENT text of one pool, with the same true-if-a-row-matched
        /// result as Update.
        /// </summary>
        public bool UpMobileSegMentdate(GwBlackPool o)
        {
            return OracleHelper.ExecuteSql("update GW_BLACKPOOL set MOBILE_SEGMENT=:MOBILE_SEGMENT where POOL_ID=:POOL_ID",
                 OracleHelper.Connection, new OracleParameter(":POOL_ID", o.PoolID)
                 , new OracleParameter(":MOBILE_SEGMENT", o.MobileSegMent)) > 0;
        }

        /// <summary>
        /// POOL_ID comes from GW_BLACKPOOL_ID_SEQ, not from o.PoolID, and the new id is not handed
        /// back. Name uniqueness is not checked here; IsExitsPoolName is the check available for
        /// that.
        /// </summary>
        public bool Add(GwBlackPool o)
        {
            return OracleHelper.ExecuteSql("insert into GW_BLACKPOOL(POOL_ID,POOL_NAME) values(GW_BLACKPOOL_ID_SEQ.NEXTVAL,:POOL_NAME)",
                   OracleHelper.Connection, new OracleParameter(":POOL_NAME", o.PoolName)) > 0;
        }

        /// <summary>
        /// Exact name match against all pools; true as soon as one row is read.
        /// </summary>
        public bool IsExitsPoolName(string pName)//通过name查询是否存在池名
        {
            using (OracleDataReader rd = OracleHelper.ExecuteReader(string.Format("select * from GW_BLACKPOOL where POOL_NAME=:POOL_NAME"),
               OracleHelper.Connection, new OracleParameter(":POOL_NAME", pName)
               ))
            {
                if (rd.Read())
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Same check but ignoring the pool being edited, so saving a pool under its current name
        /// does not count as a clash.
        /// </summary>
        public bool IsExitsPoolName(string pName, int poolID)
        {
            using (OracleDataReader rd = OracleHelper.ExecuteReader("select * from GW_BLACKPOOL where POOL_NAME=:POOL_NAME and POOL_ID<>:POOL_ID",
                OracleHelper.Connection, new OracleParameter(":POOL_NAME", pName), new OracleParameter(":POOL_ID", poolID)))
            {
                if (rd.Read())
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Returns a new, empty GwBlackPool for a negative pid or an id with no row, so callers
        /// must inspect its fields to tell a missing pool from a found one.
        /// </summary>
        public GwBlackPool GetGwBlackPool(int pid)
        {
            GwBlackPool o = new GwBlackPool();
            if (pid < 0) return o;
            using (OracleDataReader rd = OracleHelper.ExecuteReader(string.Format("select * from GW_BLACKPOOL where POOL_ID=:POOL_ID"),
                OracleHelper.Connection, new OracleParameter(":POOL_ID", pid)
                ))
            {
                if (rd.Read())
                {
                    if (!ReadInfo(rd, o))
                        throw new Exception("ReadInfo发生异常");
                    return o;
                }
            }
            return o;
        }

        public DataTable GetGwBlackMobile(int pid)
        {
            // Existence probe: rownum=1 limits the table to at most one row, and no rows means the
            // pool has no mobile entries, deleted or not.
            return OracleHelper.Execute(string.Format("SELECT BLACKPOOL_ID FROM GW_BLACKPOOL_MOBILE WHERE BLACKPOOL_ID=:BLACKPOOL_ID and rownum=1"), OracleHelper.Connection, new OracleParameter(":BLACKPOOL_ID", pid));
        }

        /// <summary>
        /// Pool 0 is refused outright. Only the GW_BLACKPOOL row is removed; its mobile rows and
        /// the event log are left alone, unlike DeleteMobile(int).
        /// </summary>
        public bool Delete(int pid)
        {
            if (pid == 0)
            {
                return false;
            }
            return OracleHelper.ExecuteSql("delete from GW_BLACKPOOL where POOL_ID=:POOL_ID",
                                      OracleHelper.Connection, new OracleParameter(":POOL_ID", pid)) > 0;
        }

        /// <summary>
        /// Returns true when the pool does not yet hold this mobile and false when a row exists,
        /// whether or not that row is soft-deleted.
        /// </summary>
        public bool IsPortExits(int pid, string moblie)
        {
            using (OracleDataReader rd = OracleHelper.ExecuteReader(string.Format("select * from GW_BLACKPOOL_MOBILE where MOBILE=:MOBILE and BLACKPOOL_ID=:BLACKPOOL_ID"),
                OracleHelper.Connection, new OracleParameter(":MOBILE", moblie), new OracleParameter(":BLACKPOOL_ID", pid)
                ))
            {
                if (rd.Read())//存在
                    return false;
            }
            return true;
        }

        /// <summary>
        /// Draws the next value of GW_BLACKPOOL_ID_SEQ, the same sequence Add uses for POOL_ID, as
        /// a one-row table with column MOBILE_ID.
        /// </summary>
        public DataTable GetSeqMobileID()
        {
            return OracleHelper.Execute(string.Format("select GW_BLACKPOOL_ID_SEQ.Nextval as MOBILE_ID from dual"), OracleHelper.Connection);
        }

        /// <summary>
        /// Bulk import followed by one change event at dtime. The bulk copy commits on its own, so
        /// if the event insert fails afterwards the rows stay. Every error is logged and thrown
        /// again.
        /// </summary>
        public int Import( System.Data.DataTable dt,DateTime dtime)//公用的导入
        {
            // The bulk copy runs on OraclePrepareConnection while the event insert below runs on
            // OracleHelper.Connection, so the two writes are separate operations.
            using (OracleBulkCopy bulkCopy = new OracleBulkCopy(OracleHelper.OraclePrepareConnection, OracleBulkCopyOptions.UseInternalTransaction))
            {
                int num =0;
                bulkCopy.DestinationTableName = "GW_BLACKPOOL_MOBILE";
                // dt must carry columns named MOBILE, BLACKPOOL_ID, MODIFY_TIME and IS_DELETED;
                // any other columns in dt are not copied.
                bulkCopy.ColumnMappings.Add("MOBILE", "MOBILE");
                bulkCopy.ColumnMappings.Add("BLACKPOOL_ID", "BLACKPOOL_ID");
                bulkCopy.ColumnMappings.Add("MODIFY_TIME", "MODIFY_TIME");
                bulkCopy.ColumnMappings.Add("IS_DELETED", "IS_DELETED");
                // A batch size of 1,000,000 rows sends most imports in one batch; the timeout is
                // 6000 seconds, that is 100 minutes.
                bulkCopy.BatchSize = 1000000;
                bulkCopy.BulkCopyTimeout = 6000;
                try
                {
                    // A null or empty table writes nothing, logs no event and returns 0.
                    if (dt != null && dt.Rows.Count > 0)
                    {
                        bulkCopy.WriteToServer(dt);
                        // The event is written only after WriteToServer returns, and num is set
                        // last, so a failing event insert throws before any count is returned.
                        OracleHelper.ExecuteSql("INSERT INTO GW_EVENT_LOG(EVENT_ID,ASSIGNED_TO,EVENT_TYPE,CONTENT,EVENT_TIME,HANDLE_FLAG)VALUES(GW_EVENT_LOG_SEQ.NEXTVAL,'WBSVC','BLACKPOOLMOBILE','',:EVENT_TIME,0)", OracleHelper.Connection, new OracleParameter(":EVENT_TIME", dtime));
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
                    if (bulkCopy != null)
                        bulkCopy.Close();
                }
                bulkCopy.Dispose();
                return num;
            }
        }

        /// <summary>
        /// Same bulk load as the dated overload but without the event row; a caller that wants the
        /// change logged can follow it with Add_EventLog.
        /// </summary>
        public int Import(DataTable dt)//黑白名单导入
        {
            using (OracleBulkCopy bulkCopy = new OracleBulkCopy(OracleHelper.OraclePrepareConnection, OracleBulkCopyOptions.UseInternalTransaction))
            {
                int num = 0;
                bulkCopy.DestinationTableName = "GW_BLACKPOOL_MOBILE";
                bulkCopy.ColumnMappings.Add("MOBILE", "MOBILE");
                bulkCopy.ColumnMappings.Add("BLACKPOOL_ID", "BLACKPOOL_ID");
                bulkCopy.ColumnMappings.Add("MODIFY_TIME", "MODIFY_TIME");
                bulkCopy.ColumnMappings.Add("IS_DELETED", "IS_DELETED");
                bulkCopy.BatchSize = 1000000;
                bulkCopy.BulkCopyTimeout = 6000;
                try
                {
                    if (dt != null && dt.Rows.Count > 0)
                    {
                        bulkCopy.WriteToServer(dt);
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
                    if (bulkCopy != null)
                        bulkCopy.Close();
                }
                bulkCopy.Dispose();
                return num;
            }
        }

        /// <summary>
        /// 添加消息通知
        /// </summary>
        public bool Add_EventLog(DateTime dtime)
        {
            // Writes the same BLACKPOOLMOBILE event, assigned to 'WBSVC' with HANDLE_FLAG 0, that
            // AddMobile and the delete methods write inside their PL/SQL blocks.
            return OracleHelper.ExecuteSql("INSERT INTO GW_EVENT_LOG(EVENT_ID,ASSIGNED_TO,EVENT_TYPE,CONTENT,EVENT_TIME,HANDLE_FLAG)VALUES(GW_EVENT_LOG_SEQ.NEXTVAL,'WBSVC','BLACKPOOLMOBILE','',:EVENT_TIME,0)", OracleHelper.Connection, new OracleParameter(":EVENT_TIME", dtime)) > 0;
        }

        /// <summary>
        /// Lists live mobile entries (IS_DELETED=0) joined to their pool name. Each non-empty
        /// argument adds an equality filter, and with both empty every live entry of every pool is
        /// returned. Errors are logged and yield the rows read so far.
        /// </summary>
        public List<GwBlackPool> LoadInfoList(string blackpool,string mobile)
        {
            List<GwBlackPool> list = new List<GwBlackPool>();

            try
            {
                StringBuilder sqlStr = new StringBuilder();
                sqlStr.Append("SELECT A.POOL_NAME,B.* FROM GW_BLACKPOOL A,GW_BLACKPOOL_MOBILE B where A.POOL_ID=B.BLACKPOOL_ID and IS_DELETED=0");
                OracleParameter[] parms = new OracleParameter[2];
                if (mobile != null && mobile != "")
                {
                    parms[0] = new OracleParameter(":MOBILE", OracleDbType.Varchar2);
                    parms[0].Value = mobile;
                    sqlStr.Append(" and B.MOBILE=:MOBILE");
                }

                if (blackpool != null && blackpool != "")
                {
                    // blackpool is bound as text and compared with B.BLACKPOOL_ID, leaving the
                    // conversion to Oracle.
                    parms[1] = new OracleParameter(":BLACKPOOL_ID", OracleDbType.Varchar2);
                    parms[1].Value = blackpool;
                    sqlStr.Append(" and B.BLACKPOOL_ID=:BLACKPOOL_ID");
                }
                using (OracleDataReader rd = OracleHelper.ExecuteReader(sqlStr.ToString(), OracleHelper.Connection, parms))
                {
                    while (rd.Read())
                    {
                        GwBlackPool o = new GwBlackPool();
                        if (ReadInfo(rd, o))
                            list.Add(o);
                    }
                }
                return list;
            }
            catch (Exception ex)
            {
                LogHelper.Error(ex);
                return list;
            }
        }

        /// <summary>
        /// Inserts one live mobile row and its event row in a single anonymous PL/SQL block, so
        /// both go to the server in one call.
        /// </summary>
        public bool AddMobile(int pid, string mobile)
        {
            // Formatting and parsing back drops fractions of a second, e.g. 12:30:45.678 becomes
            // 12:30:45; the same value is bound to both MODIFY_TIME and EVENT_TIME.
            DateTime dtime = Convert.ToDateTime(DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));
            StringBuilder sqlStr = new StringBuilder();
            sqlStr.Append("begin ");
            sqlStr.Append("INSERT INTO GW_BLACKPOOL_MOBILE(BLACKPOOL_ID,MOBILE,MODIFY_TIME,IS_DELETED) VALUES(:BLACKPOOL_ID,:MOBILE,:MODIFY_TIME,0); ");
            sqlStr.Append("INSERT INTO GW_EVENT_LOG(EVENT_ID,ASSIGNED_TO,EVENT_TYPE,CONTENT,EVENT_TIME,HANDLE_FLAG)VALUES(GW_EVENT_LOG_SEQ.NEXTVAL,'WBSVC','BLACKPOOLMOBILE','',:MODIFY_TIME,0); ");
            sqlStr.Append("end; ");
            OracleParameter[] parms ={
            new OracleParameter(":BLACKPOOL_ID", pid)
            ,new OracleParameter(":MOBILE", mobile)
            ,new OracleParameter(":MODIFY_TIME", dtime)
            };
            return OracleHelper.ExecuteSql(sqlStr.ToString(), OracleHelper.Connection, parms) > 0;
        }

        /// <summary>
        /// Soft delete: the row stays with IS_DELETED=1 and a new MODIFY_TIME, so
        /// LoadInfoList(blackpool,mobile) hides it while GetBlackPoolMobile, IsPortExits and the
        /// paged count still see it. The event row is written even when no row matched.
        /// </summary>
        public bool DeleteMobile(int pid, string mobile)
        {
            DateTime dtime = Convert.ToDateTime(DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));
            StringBuilder sqlStr = new StringBuilder();
            sqlStr.Append("begin ");
            sqlStr.Append("update GW_BLACKPOOL_MOBILE set IS_DELETED=1,MODIFY_TIME=:MODIFY_TIME where MOBILE=:MOBILE AND BLACKPOOL_ID=:BLACKPOOL_ID; ");
            sqlStr.Append("INSERT INTO GW_EVENT_LOG(EVENT_ID,ASSIGNED_TO,EVENT_TYPE,CONTENT,EVENT_TIME,HANDLE_FLAG)VALUES(GW_EVENT_LOG_SEQ.NEXTVAL,'WBSVC','BLACKPOOLMOBILE','',:MODIFY_TIME,0); ");
            sqlStr.Append("end; ");
            OracleParameter[] parms ={
            new OracleParameter(":BLACKPOOL_ID", pid)
            ,new OracleParameter(":MOBILE", mobile)
            ,new OracleParameter(":MODIFY_TIME", dtime)
            };
            return OracleHelper.ExecuteSql(sqlStr.ToString(), OracleHelper.Connection, parms) > 0;
        }

        /// <summary>
        /// Removes the pool row itself but only soft-deletes its mobile rows, then logs one event;
        /// :BLACKPOOL_ID feeds both the delete and the update.
        /// </summary>
        public bool DeleteMobile(int pid)
        {
            DateTime dtime = Convert.ToDateTime(DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));
            StringBuilder sqlStr = new StringBuilder();
            sqlStr.Append("begin ");
            sqlStr.Append("delete from GW_BLACKPOOL where POOL_ID=:BLACKPOOL_ID; ");
            sqlStr.Append("update GW_BLACKPOOL_MOBILE set IS_DELETED=1,MODIFY_TIME=:MODIFY_TIME where BLACKPOOL_ID=:BLACKPOOL_ID; ");
            sqlStr.Append("INSERT INTO GW_EVENT_LOG(EVENT_ID,ASSIGNED_TO,EVENT_TYPE,CONTENT,EVENT_TIME,HANDLE_FLAG)VALUES(GW_EVENT_LOG_SEQ.NEXTVAL,'WBSVC','BLACKPOOLMOBILE','',:MODIFY_TIME,0); ");
            sqlStr.Append("end; ");
            OracleParameter[] parms ={
            new OracleParameter(":BLACKPOOL_ID", pid)
            ,new OracleParameter(":MODIFY_TIME", dtime)
            };
            return OracleHelper.ExecuteSql(sqlStr.ToString(), OracleHelper.Connection, parms) > 0;
        }

        /// <summary>
        /// Nothing is removed: every mobile row of every pool is marked IS_DELETED=1 with one
        /// shared timestamp, followed by a single event.
        /// </summary>
        public bool truntateBlackMobile()
        {
            DateTime dtime = Convert.ToDateTime(DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));
            StringBuilder sqlStr = new StringBuilder();
            sqlStr.Append("begin ");
            sqlStr.Append("update GW_BLACKPOOL_MOBILE set IS_DELETED=1,MODIFY_TIME=:MODIFY_TIME; ");
            sqlStr.Append("INSERT INTO GW_EVENT_LOG(EVENT_ID,ASSIGNED_TO,EVENT_TYPE,CONTENT,EVENT_TIME,HANDLE_FLAG)VALUES(GW_EVENT_LOG_SEQ.NEXTVAL,'WBSVC','BLACKPOOLMOBILE','',:MODIFY_TIME,0); ");
            sqlStr.Append("end; ");
            OracleParameter[] parms ={
            new OracleParameter(":MODIFY_TIME", dtime)
            };
            return OracleHelper.ExecuteSql(sqlStr.ToString(), OracleHelper.Connection, parms) > 0;
        }

        /// <summary>
        /// Returns the distinct MOBILE values of one pool, soft-deleted rows included since the
        /// query has no IS_DELETED filter; repeated numbers collapse into one entry.
        /// </summary>
        public HashSet<string> GetBlackPoolMobile(int poolID)
        {
            DataTable dt = OracleHelper.Execute("SELECT MOBILE FROM GW_BLACKPOOL_MOBILE  WHERE BLACKPOOL_ID=:BLACKPOOL_ID", OracleHelper.Connection, new OracleParameter(":BLACKPOOL_ID", poolID));
            HashSet<string> hashset = new HashSet<string>();
            foreach (DataRow dr in dt.Rows)
            {
                string mobile = dr["MOBILE"].ToString();
                if(!hashset.Contains(mobile))
                    hashset.Add(mobile);
            }
            return hashset;
        }

        /// <summary>
        /// True if any GW_OP row still references the pool; rownum=1 stops the scan after the first
        /// match.
        /// </summary>
        public bool IsGwOpPortExits(int pid)
        {
            using (OracleDataReader rd = OracleHelper.ExecuteReader(string.Format("SELECT * FROM GW_OP WHERE BLACKPOOL_ID=:BLACKPOOL_ID AND ROWNUM=1"),
                OracleHelper.Connection, new OracleParameter(":BLACKPOOL_ID", pid)
                ))
            {
                if (rd.Read())//存在
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Empty: the class holds no resources, so using blocks around it release nothing.
        /// </summary>
        public void Dispose()
        {
        }
    }
}
