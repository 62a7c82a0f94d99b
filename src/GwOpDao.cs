/*
 * Reads and writes rows of the GW_OP table in Oracle and maps each row onto a GwOp object. Queries
 * go through OracleHelper on OracleHelper.Connection, and the row-loading methods turn each row
 * into a GwOp through the private ReadInfo. A column added to the table therefore has to be added
 * there as well as to the Add and Update statements. The paged list methods build one WHERE text
 * and run a count query with it first. They then pass that count, with page size and index, to
 * PubConstant.doOracleSql to build the ordered row query. The class keeps no state of its own, and
 * Dispose does nothing.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Oracle.DataAccess.Client;
using Common;
using Model;


namespace Dao
{
    /// <summary>
    /// Holds no fields; each method works through OracleHelper.Connection, so an instance can be
    /// created and disposed around a single call in a using block.
    /// </summary>
    public class GwOpDao :IDisposable
    {
        /// <summary>
        /// Returns one page of operators filtered by id, name substring and local port; a null or
        /// empty filter adds no condition. recordcount receives the total number of matching rows
        /// for the pager. Any exception is logged and the rows gathered so far are returned, so a
        /// failure looks the same to the caller as an empty result.
        /// </summary>
        public List<GwOp> LoadInfoList(string OpID, string OpName, string LocalPort, out int recordcount, int pageSize, int PageIndex)
        {
            List<GwOp> infos = new List<GwOp>();
            recordcount = 0;
            try
            {
                StringBuilder sb = new StringBuilder();
                // 1=1 lets each optional filter be appended the same way with a leading AND,
                // whichever filters are present.
                sb.Append("from GW_OP where 1=1");

                // The array keeps a fixed slot per filter, and the slots of unused filters stay
                // null. The same array is bound to both the count query and the row query.
                OracleParameter[] pars = new OracleParameter[3];
                if (OpID != null && OpID != "")
                {
                    pars[0] = new OracleParameter(":OpID", OracleDbType.Int32);
                    pars[0].Value = OpID;
                    sb.Append(" and OP_ID=:OpID");
                }
                if (OpName != null && OpName != "")
                {
                    pars[1] = new OracleParameter(":OpName", OracleDbType.Varchar2);
                    pars[1].Value = OpName;
                    // The wildcards are concatenated in SQL, so OpName "abc" matches any OP_NAME
                    // containing abc. The bound value itself is not escaped, so % or _ inside it
                    // also act as wildcards.
                    sb.Append(" and OP_NAME like '%'||:OpName||'%'");
                }
                if (LocalPort != null && LocalPort != "")
                {
                    pars[2] = new OracleParameter(":LocalPort", OracleDbType.Int32);
                    pars[2].Value = LocalPort;
                    sb.Append(" and LOCAL_PORT=:LocalPort");
                }
                // Counting runs before ORDER BY is appended and uses the same WHERE text and
                // parameters as the row query, so the total matches the rows that the pages split.
                using (OracleDataReader dr = OracleHelper.ExecuteReader("select count(*) as count " + sb.ToString(), OracleHelper.Connection, pars))
                {
                    while (dr.Read())
                    {
                        OracleReaderWrapper orw = new OracleReaderWrapper(dr);
                        recordcount = orw.GetInt("count", 0);
                    }
                }
                // Ordering by OP_ID gives the pages a fixed sequence, so rows do not move between
                // page requests.
                sb.Append(" order by OP_ID ASC");
                // doOracleSql receives the page index, the page size and the total just counted,
                // and the text of its result is the paged query that gets executed.
                using (OracleDataReader dr = OracleHelper.ExecuteReader(PubConstant.doOracleSql(PageIndex, pageSize, recordcount, "select * " + sb.ToString()).ToString(), OracleHelper.Connection, pars))
                {
                    while (dr.Read())
                    {
                        GwOp info = new GwOp();
                        if (ReadInfo(dr, info))
                            infos.Add(info);
                    }
                }
            }
            catch (Exception ex)
            {
                LogHelper.Error(ex);
                return infos;
            }

            return infos;
        }

        /// <summary>
        /// Loads every operator ordered by OP_ID, with no filter or paging; unlike the filtered
        /// overload, this one does not catch exceptions.
        /// </summary>
        public List<GwOp> LoadInfoList()
        {
            List<GwOp> infos = new List<GwOp>();
            using (OracleDataReader dr = OracleHelper.ExecuteReader("SELECT * FROM GW_OP order BY OP_ID ASC", OracleHelper.Connection))
            {
                while (dr.Read())
                {
                    GwOp info = new GwOp();
                    if (ReadInfo(dr, info))
                        infos.Add(info);
                }
            }

            return infos;
        }

        /// <summary>
        /// Sets only OP_STATUS for one operator. Returns true when at least one row changed and
        /// false when no row has that id.
        /// </summary>
        public bool UpdateOpStatus(int opId, int value)
        {
            int m_result = OracleHelper.ExecuteSql("update GW_OP set OP_STATUS=:OP_STATUS where OP_ID=:OP_ID", 
                OracleHelper.Connection, 
                new OracleParameter(":OP_STATUS", value),
                new OracleParameter(":OP_ID", opId));
            return (m_result > 0);
        }
     
        /// <summary>
        /// Overwrites every editable column of the row with this OpID and stamps MODIFY_TIME with
        /// the database clock. OP_STATUS, OP_ERROR, REMARK, CURRENT_RATE and ALARM_SETTING are not
        /// written, so status and alarm changes go through their own methods. Returns true if a row
        /// was updated.
        /// </summary>
        public bool Update(GwOp o)
        {
            int m_result = OracleHelper.ExecuteSql("update GW_OP set MSG_FORMAT=:MSG_FORMAT," +
                "MODIFY_TIME=SYSDATE, OP_NAME=:OpName,THRESHOLD=:Threshold,"+
                "ACCESS_CODE=:AccessCode,SERVER_IP=:ServerIp,SERVER_PORT=:ServerPort," +
                "SP_ID=:SpID,PASSWORD=:Password,LOCAL_PORT=:LocalPort,WHITE_SEGMENTS=:WHITE_SEGMENTS," +
                "PRIORITY=:PRIORITY,DLL_PATH=:DLL_PATH,CLASS_NAME=:CLASS_NAME,USER_NAME=:USER_NAME,EXT_PARAMS=:EXT_PARAMS," +
                "BLACK_SEGMENTS=:BLACK_SEGMENTS,UDHI_MODE=:UDHI_MODE,FEE_SHORT_LENGTH = :FEE_SHORT_LENGTH,FEE_LONG_LENGTH = :FEE_LONG_LENGTH,SPLIT_LENGTH=:SPLIT_LENGTH,"+
                "MAX_CONN=:MAX_CONN,CLEAR_FIX_MODE=:CLEAR_FIX_MODE,SPLIT_MODE=:SPLIT_MODE,PRICE=:PRICE,BLACKPOOL_ID=:BLACKPOOL_ID "+
                "where OP_ID=:OPID",
                OracleHelper.Connection,
                new OracleParameter(":OpName", o.OpName),
                                                       new OracleParameter(":Threshold", o.Threshold),
                                                       new OracleParameter(":AccessCode", o.AccessCode),
                                                       new OracleParameter(":ServerIp", o.ServerIp),
                                                       new OracleParameter(":ServerPort", o.ServerPort),
                                                       new OracleParameter(":SpID", o.SpID),
                                                       new OracleParameter(":Password", o.Password),
                                                       new OracleParameter(":LocalPort", o.LocalPort),
                                                       new OracleParameter(":WHITE_SEGMENTS", o.WhiteSegments),
                                                       new OracleParameter(":PRIORITY",o.Priority),
                                                       new OracleParameter(":DLL_PATH",o.DllPath),
                                                       new OracleParameter(":CLASS_NAME",o.ClassName),
                                                       new OracleParameter(":USER_NAME",o.UserName),
                                                       new OracleParameter(":EXT_PARAMS",o.ExtParams),
                                                       new OracleParameter(":BLACK_SEGMENTS",o.BlackSegments),
                                                       new OracleParameter(":UDHI_MODE",o.UdhiMode),
                                                       new OracleParameter(":FEE_SHORT_LENGTH",o.FeeShortLength),
                                                       new OracleParameter(":FEE_LONG_LENGTH",o.FeeLongLength),
                                                       new OracleParameter(":SPLIT_LENGTH", o.SplitLength),
                                                       new OracleParameter(":MSG_FORMAT", o.MsgFormat), 
                                                       new OracleParameter(":OpID", o.OpID),
                                                       new OracleParameter(":MAX_CONN", o.MaxConn),
                                                       new OracleParameter(":CLEAR_FIX_MODE", o.ClearFixMode),
                                                       new OracleParameter(":SPLIT_MODE",o.SplitMode),
                                                       new OracleParameter(":PRICE",o.Price),
                                                       new OracleParameter(":BLACKPOOL_ID",o.BlackPoolID)
                                                       );
            return (m_result > 0);
        
        }
        /// <summary>
        /// Inserts a new row with the OpID chosen by the caller. OP_STATUS, OP_ERROR, REMARK,
        /// CURRENT_RATE and ALARM_SETTING are not supplied, so they take whatever the table gives
        /// omitted columns.
        /// </summary>
        public bool Add(GwOp o)
        {
            int m_result = OracleHelper.ExecuteSql("insert into GW_OP(OP_ID,OP_NAME,THRESHOLD,ACCESS_CODE,SERVER_IP,SERVER_PORT,SP_ID,PASSWORD,LOCAL_PORT,WHITE_SEGMENTS,PRIORITY,DLL_PATH,CLASS_NAME,USER_NAME,EXT_PARAMS,BLACK_SEGMENTS,UDHI_MODE,FEE_SHORT_LENGTH,FEE_LONG_LENGTH,SPLIT_LENGTH,MSG_FORMAT,MAX_CONN,CLEAR_FIX_MODE,SPLIT_MODE,PRICE,BLACKPOOL_ID) " +
                "values(:OpID,:OpName,:Threshold,:AccessCode,:ServerIp,:ServerPort,:SpID,:Password,:LocalPort,:WHITE_SEGMENTS,:PRIORITY,:DLL_PATH,:CLASS_NAME,:USER_NAME,:EXT_PARAMS,:BLACK_SEGMENTS,:UDHI_MODE,:FEE_SHORT_LENGTH,:FEE_LONG_LENGTH,:SPLIT_LENGTH,:MSG_FORMAT,:MAX_CONN,:CLEAR_FIX_MODE,:SPLIT_MODE,:PRICE,:BLACKPOOL_ID)",
                OracleHelper.Connection,
                new OracleParameter(":OpID", o.OpID),
                new OracleParameter(":OpName", o.OpName),
                                                       new OracleParameter(":Threshold", o.Threshold),
                                                       new OracleParameter(":AccessCode", o.AccessCode),
                                                       new OracleParameter(":ServerIp", o.ServerIp),
                                                       new OracleParameter(":ServerPort", o.ServerPort),
                                                       new OracleParameter(":SpID", o.SpID),
                                                       new OracleParameter(":Password", o.Password),
                                                       new OracleParameter(":LocalPort", o.LocalPort),
                                                       new OracleParameter(":WHITE_SEGMENTS", o.WhiteSegments),
                                                       new OracleParameter(":DLL_PATH",o.DllPath),
                                                       new OracleParameter(":CLASS_NAME",o.ClassName),
                                                       new OracleParameter(":USER_NAME",o.UserName),
                                                       new OracleParameter(":EXT_PARAMS",o.ExtParams),
                                                       new OracleParameter(":PRIORITY",o.Priority),
                                                       new OracleParameter(":BLACK_SEGMENTS",o.BlackSegments),
                                                       new OracleParameter(":UDHI_MODE",o.UdhiMode), 
                                                       new OracleParameter(":FEE_SHORT_LENGTH",o.FeeShortLength),
                                                       new OracleParameter(":FEE_LONG_LENGTH",o.FeeLongLength),
                                                       new OracleParameter(":SPLIT_LENGTH", o.SplitLength),
                                                       new OracleParameter(":MSG_FORMAT", o.MsgFormat),
                    new OracleParameter(":MAX_CONN", o.MaxConn),new OracleParameter(":CLEAR_FIX_MODE", o.ClearFixMode),
                    new OracleParameter(":SPLIT_MODE",o.SplitMode),
                    new OracleParameter(":PRICE",o.Price),
                    new OracleParameter(":BLACKPOOL_ID",o.BlackPoolID));

            return (m_result > 0);
        }
        /// <summary>
        /// Returns a new, empty GwOp rather than null when opid is 0 or no row matches, so a caller
        /// cannot detect a miss with a null check. For opid 0 no query is run.
        /// </summary>
        public GwOp GetOP(int opid)
        {
            GwOp o = new GwOp();
            if (opid == 0 )
                return o;
            using (OracleDataReader dr = OracleHelper.ExecuteReader(string.Format("select * from GW_OP where OP_ID=:OP_ID"), OracleHelper.Connection, new OracleParameter(":OP_ID", opid)))
            {
                // Only the first matching row is read, since OP_ID is used as the row's
                // identifier.
                if (dr.Read())
                {
                    if (!ReadInfo(dr, o))
                        throw new Exception("ReadInfo发生异常");
                    else
                        return o;
                }
            }
            return o;
        }

        /// <summary>
        /// Reports whether a row with this id exists. Id 0 is reported as already present, which
        /// keeps 0 from being accepted as a new id.
        /// </summary>
        public bool IsIDExists(int opid)
        {
            if (opid == 0) return true;
            using (OracleDataReader dr = OracleHelper.ExecuteReader("select * from GW_OP where OP_ID=:OP_ID", OracleHelper.Connection, new OracleParameter(":OP_ID", opid)))
            {
                return dr.Read();
            }
        }

        /// <summary>
        /// Reports whether a different operator, one with another OP_ID, already uses exactly this
        /// name, so a row being edited does not clash with itself. An empty name, the name "0" and
        /// id 0 all report true, which rejects them as if taken.
        /// </summary>
        public bool IsNameEixsts(string opname, int opid)
        {
            if (string.IsNullOrEmpty(opname) || string.Equals("0", opname) || opid == 0) return true;
            using (OracleDataReader dr = OracleHelper.ExecuteReader(string.Format("select * from GW_OP where OP_NAME=:OP_NAME and OP_ID<>:OP_ID"), OracleHelper.Connection, new OracleParameter(":OP_NAME", opname), new OracleParameter(":OP_ID", opid)))
            {
                return dr.Read();
            }
        }
  
        /// <summary>
        /// Deletes one operator by id. Id 0 is refused without touching the database, and a false
        /// result also means no row had that id.
        /// </summary>
        public bool Delete(int opid)
        {
            if (opid == 0) return false;
            int m_result = OracleHelper.ExecuteSql("delete from GW_OP where OP_ID=:OP_ID", OracleHelper.Connection,new OracleParameter(":OP_ID", opid));
            return (m_result > 0); 
        }
        /// <summary>
        /// Copies each GW_OP column into the object through OracleReaderWrapper and passes a
        /// fallback for each column: an empty string or 0, but 8 for MSG_FORMAT. It returns true
        /// after filling every field, so the callers add each row they read.
        /// </summary>
        private bool ReadInfo(OracleDataReader reader, GwOp o)
        {
            OracleReaderWrapper orw = new OracleReaderWrapper(reader);
            o.OpID = orw.GetInt("OP_ID", 0);
            o.OpName = orw.GetString("OP_NAME", "");
            o.Threshold = orw.GetInt("THRESHOLD", 0);
            o.AccessCode = orw.GetString("ACCESS_CODE", "");
            o.ServerIp = orw.GetString("SERVER_IP", "");
            o.ServerPort = orw.GetInt("SERVER_PORT", 0);
            o.UserName = orw.GetString("USER_NAME", "");
            o.SpID = orw.GetString("SP_ID", "");
            o.Password = orw.GetString("PASSWORD", "");
            o.LocalPort = orw.GetInt("LOCAL_PORT", 0);
            o.ClassName = orw.GetString("CLASS_NAME", "");
            o.ExtParams = orw.GetString("EXT_PARAMS", "");
            o.DllPath = orw.GetString("DLL_PATH", "");
            o.OpStatus = orw.GetInt("OP_STATUS", 0);
            o.OpError = orw.GetInt("OP_ERROR", 0);
            o.Remark = orw.GetString("REMARK", "");
            o.WhiteSegments = orw.GetString("WHITE_SEGMENTS", "");
            o.BlackSegments = orw.GetString("BLACK_SEGMENTS", "");
            o.Priority = orw.GetInt("PRIORITY", 0);
            o.UdhiMode = orw.GetInt("UDHI_MODE", 0);
            o.MsgFormat = orw.GetInt("MSG_FORMAT", 8);
            o.FeeLongLength = orw.GetInt("FEE_LONG_LENGTH", 0);
            o.FeeShortLength = orw.GetInt("FEE_SHORT_LENGTH", 0);
            o.SplitLength = orw.GetInt("SPLIT_LENGTH",0);
            o.CurrentRate = orw.GetInt("CURRENT_RATE",0);
            o.MaxConn = orw.GetInt("MAX_CONN",0);
            o.ClearFixMode = orw.GetInt("CLEAR_FIX_MODE", 0);
            o.AlarmSetting = orw.GetString("ALARM_SETTING", "");
            o.SplitMode = orw.GetInt("SPLIT_MODE", 0);
            o.Price = orw.GetInt("PRICE", 0);
            o.BlackPoolID = orw.GetInt("BLACKPOOL_ID", 0);
            return true;
        } 

        /// <summary>
        /// Has nothing to release: the class holds no connection or reader of its own, and the
        /// readers are closed by the using blocks in each method.
        /// </summary>
        public void Dispose()
        {
            
        }
        /// <summary>
        /// Writes only ALARM_SETTING for one operator and reports whether a row changed.
        /// </summary>
        public bool UpdateAlarmSetting(int opid, string setting)
        {
            int m_result = OracleHelper.ExecuteSql("UPDATE GW_OP set ALARM_SETTING=:ALARM_SETTING where OP_ID=:OP_ID",
                OracleHelper.Connection, 
                new OracleParameter(":OP_ID", opid),
                new OracleParameter("ALARM_SETTING", setting));
            return (m_result > 0);
        }
        public string GetAlarmSetting(int opid)
        {
            // The as cast yields null for any scalar result that is not a string, such as a
            // database null.
            return OracleHelper.ExecuteScalar("SELECT ALARM_SETTING FROM  GW_OP where OP_ID=:OP_ID", OracleHelper.Connection, new OracleParameter(":OP_ID", opid)) as string;
        }

        /// <summary>
        /// Paged search by id, name substring and a combined status code. Its parameter list holds
        /// only the filters in use, so no unused parameter is bound.
        /// </summary>
        public List<GwOp> LoadInfoList(string opID, string opName, int opstatus, int pageSize, int pageIndex, out int recordCount)
        {
            List<GwOp> infos = new List<GwOp>();
            recordCount = 0;
            StringBuilder sb = new StringBuilder(" FROM GW_OP WHERE 1=1 ");
            List<OracleParameter> pars = new List<OracleParameter>();
            if (!string.IsNullOrEmpty(opID))
            {
                pars.Add(new OracleParameter(":OP_ID", opID));
                sb.Append(" AND OP_ID=:OP_ID");
            }
            if (!string.IsNullOrEmpty(opName))
            {
                // Here the wildcards go into the bound value: opName "abc" binds "%abc%".
                pars.Add(new OracleParameter(":OP_NAME", "%"+opName+ "%"));
                sb.Append(" AND OP_NAME like :OP_NAME");
            }

            // Maps the combined code to a pair of column values. 0 gives status 0 and error 0; 1
            // gives status 1 and error 0; 3 gives status 0 and error 5; 5 gives status 1 and error
            // 5. Any other code except -1 adds no status filter.
            if(opstatus == 0 || opstatus == 1 || opstatus == 3 || opstatus==5)
            {
                int op_status = 0;
                int op_error = 0;
                if (opstatus == 0)
                {
                    op_status = 0;
                    op_error = 0;
                }
                if (opstatus == 1)
                {
                    op_status = 1;
                    op_error = 0;
                }
                if (opstatus == 3)
                {
                    op_status = 0;
                    op_error = 5;
                }
                if (opstatus == 5)
                {
                    op_status = 1;
                    op_error = 5;
                }
                 pars.Add(new OracleParameter(":OP_STATUS", op_status));
                sb.Append(" AND OP_STATUS = :OP_STATUS");
                pars.Add(new OracleParameter(":OP_ERROR", op_error));
                sb.Append(" AND OP_ERROR = :OP_ERROR ");
            }
            // -1 selects every operator whose OP_STATUS is not 0, including rows where it is null,
            // because != on its own would leave out the null rows.
            if (opstatus == -1)
            {
                int op_status = 0;
                pars.Add(new OracleParameter(":OP_STATUS", op_status));
                sb.Append(" AND (OP_STATUS != :OP_STATUS OR OP_STATUS IS NULL)");
            }

            // The count query text is "SELECT count(*) as count" followed by the WHERE text, which
            // begins with a space; ReadCount then reads the count alias.
            using (OracleDataReader dr = OracleHelper.ExecuteReader("SELECT count(*) as count" + sb.ToString(), OracleHelper.Connection, pars.ToArray()))
            {
                while (dr.Read()) 
                     recordCount = ReadCount(dr);
            }

            // ORDER BY is appended only after the count query has been built, so it applies to the
            // row query alone.
            sb.Append(" order BY OP_ID ASC");

            using (OracleDataReader dr = OracleHelper.ExecuteReader(PubConstant.doOracleSql( pageIndex, pageSize, recordCount, "SELECT *" + sb.ToString()).ToString(), OracleHelper.Connection, pars.ToArray()))
            {
                while (dr.Read())
                {
                    GwOp info = new GwOp();
                    if (ReadInfo(dr, info))
                        infos.Add(info);
                }
            }
            return infos;

        }

        /// <summary>
        /// Same search as the LoadInfoList overload that takes a status code, except that code -1
        /// selects rows whose OP_STATUS equals 0 rather than differs from it. Rows with a null
        /// status are therefore not returned for -1.
        /// </summary>
        public List<GwOp> LoadInfoListStop(string opID, string opName, int opstatus, int pageSize, int pageIndex, out int recordCount)
        {
            List<GwOp> infos = new List<GwOp>();
            recordCount = 0;
            StringBuilder sb = new StringBuilder(" FROM GW_OP WHERE 1=1 ");
            List<OracleParameter> pars = new List<OracleParameter>();
            if (!string.IsNullOrEmpty(opID))
            {
                pars.Add(new OracleParameter(":OP_ID", opID));
                sb.Append(" AND OP_ID=:OP_ID");
            }
            if (!string.IsNullOrEmpty(opName))
            {
                pars.Add(new OracleParameter(":OP_NAME", "%" + opName + "%"));
                sb.Append(" AND OP_NAME like :OP_NAME");
            }

            if (opstatus == 0 || opstatus == 1 || opstatus == 3 || opstatus == 5)
            {
                int op_status = 0;
                int op_error = 0;
                if (opstatus == 0)
                {
                    op_status = 0;
                    op_error = 0;
                }
                if (opstatus == 1)
                {
                    op_status = 1;
                    op_error = 0;
                }
                if (opstatus == 3)
                {
                    op_status = 0;
                    op_error = 5;
                }
                if (opstatus == 5)
                {
                    op_status = 1;
                    op_error = 5;
                }
                pars.Add(new OracleParameter(":OP_STATUS", op_status));
                sb.Append(" AND OP_STATUS = :OP_STATUS");
                pars.Add(new OracleParameter(":OP_ERROR", op_error));
                sb.Append(" AND OP_ERROR = :OP_ERROR ");
            }
            if (opstatus == -1)
            {
                int op_status = 0;
                pars.Add(new OracleParameter(":OP_STATUS", op_status));
                sb.Append(" AND OP_STATUS = :OP_STATUS");
            }

            using (OracleDataReader dr = OracleHelper.ExecuteReader("SELECT count(*) as count" + sb.ToString(), OracleHelper.Connection, pars.ToArray()))
            {
                while (dr.Read())
                    recordCount = ReadCount(dr);
            }

            sb.Append(" order BY OP_ID ASC");

            using (OracleDataReader dr = OracleHelper.ExecuteReader(PubConstant.doOracleSql(pageIndex, pageSize, recordCount, "SELECT *" + sb.ToString()).ToString(), OracleHelper.Connection, pars.ToArray()))
            {
                while (dr.Read())
                {
                    GwOp info = new GwOp();
                    if (ReadInfo(dr, info))
                        infos.Add(info);
                }
            }
            return infos;

        }

        /// <summary>
        /// Returns one anonymous object per operator, ordered by OP_ID. Its properties OP_ID,
        /// CURRENT_RATE, REMARK, OP_STATUS and OP_ERROR are named after the columns.
        /// </summary>
        public List<object> GetOpRateList()
        {
            List<object> infos = new List<object>();

            // Subtracting dates in Oracle gives days, so 30.0/86400 is 30 seconds. A rate whose
            // UPDATE_TIME was set 10 seconds ago is reported, one set 45 seconds ago reads as 0,
            // and a null UPDATE_TIME also falls to the ELSE branch and gives 0.
            using (OracleDataReader dr = OracleHelper.ExecuteReader("SELECT OP_ID, CASE WHEN (SYSDATE-UPDATE_TIME  < 30.0/86400) THEN CURRENT_RATE ELSE 0 END as CURRENT_RATE,OP_STATUS,OP_ERROR,REMARK FROM GW_OP  ORDER BY OP_ID ASC", OracleHelper.Connection))
            {
                while (dr.Read())
                {
                    OracleReaderWrapper orw = new OracleReaderWrapper(dr);
                    int status = orw.GetInt("OP_STATUS", 0);
                    int Error = orw.GetInt("OP_ERROR", 0);
                    string Remark = orw.GetString("REMARK", "");
                    infos.Add(new { OP_ID = orw.GetInt("OP_ID", 0), CURRENT_RATE = orw.GetInt("CURRENT_RATE", 0), REMARK = Remark, OP_STATUS = status, OP_ERROR = Error });
                }
            }


            return infos;

        }




        /// <summary>
        /// Reads the count alias from the current row. A read failure is logged and becomes 0, so
        /// the pager then sees no rows instead of an exception.
        /// </summary>
        private int ReadCount(OracleDataReader reader)
        {
            try
            {
                OracleReaderWrapper orw = new OracleReaderWrapper(reader);
                return orw.GetInt("count", 0);
            }
            catch(Exception e)
            {
                LogHelper.Error(e);
                return 0;
            }
        }
        

    }
}
