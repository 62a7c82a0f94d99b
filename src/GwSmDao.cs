/*
 * Queries short-message log rows from a per-day Oracle table whose name ends in the digits of the
 * query date. Some queries also join GW_OP to get the OP name. Each public method appends optional
 * filters to a WHERE clause and, in the same step, adds the matching bind parameter, then always
 * limits AP_SUBMIT_TIME to a window on that date. The list methods first run a count over the same
 * FROM/WHERE text, then run the row query through PubConstant.doOracleSql with that count, mapping
 * each row with ReadInfo. LoadSpDataTable skips the count, passes a fixed size and returns a
 * DataTable.
 */
using Common;
using Model;
using Oracle.DataAccess.Client;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;

namespace Dao
{
    /// <summary>
    /// Instances hold no fields, so every method builds its own SQL and parameter set and nothing
    /// carries over between calls.
    /// </summary>
    public class GwSmDao : IDisposable
    {
        /// <summary>
        /// 导出结果
        /// </summary>
        /// <param name="apID"></param>
        /// <param name="opName"></param>
        /// <param name="clientID"></param>
        /// <param name="spID"></param>
        /// <param name="destnationId"></param>
        /// <param name="sDate"></param>
        /// <param name="beginTime"></param>
        /// <param name="endTime"></param>
        /// <param name="content"></param>
        /// <param name="TStatus"></param>
        /// <param name="opstat"></param>
        /// <returns></returns>
        public DataTable LoadSpDataTable(string apID, string opName, string clientID, string spID, string destnationId,
            string sDate, string beginTime, string endTime, string content, int TStatus, string opstat)
        {
            // Only the digits of sDate form the table suffix, so a date written as yyyy-MM-dd
            // loses its dashes and gives an eight-digit suffix, and no other characters reach the
            // table name. A null sDate throws here, and this method has no catch, so the exception
            // reaches the caller.
            String submit_time = new string(sDate.Where(char.IsDigit).ToArray());
            StringBuilder strSql = new StringBuilder();
            // OUT_TIME subtracts submit time from deliver time. For DATE columns Oracle returns
            // the gap in days, so multiplying by 24*60*60 and rounding to 0 places gives whole
            // seconds: a 90-second gap yields 90. A null deliver time gives a null OUT_TIME. The
            // where 1=1 lets every later filter begin with " and".
            strSql.Append("select AP_MID,CLIENT_ID,a.SP_ID,AP_ID,b.OP_NAME,a.ACCESS_CODE,MOBILE,PK_NUMBER,PK_TOTAL,AP_FEE_COUNT,OP_FEE_COUNT,TPUDHI,a.PRIORITY,RD_FLAG,a.MSG_FORMAT,MSG_LENGTH,AP_RESULT,OP_MID,OP_RESULT,AP_SUBMIT_TIME,OP_SUBMIT_TIME,OP_DELIVER_TIME,MSG_CONTENT,STAT,ROUND(TO_NUMBER(a.op_deliver_time-a.ap_submit_time)*24*60*60,0) as OUT_TIME from LG_SM_").Append(submit_time).Append(" a left join gw_op b on a.op_id=b.op_id where 1=1 ");

            // Each optional filter writes to its own fixed slot, and the two time bounds always
            // fill slots 8 and 9. Slots whose filter is skipped stay null. The non-null slots come
            // in the same order as their placeholders in the SQL.
            OracleParameter[] parameters = new OracleParameter[11];

            if ((apID != null) && (apID != ""))
            {
                parameters[0] = new OracleParameter(":ApID", OracleDbType.Varchar2);
                parameters[0].Value = apID;
                strSql.Append(" and AP_ID=:ApID");
            }
            if ((opName != null) && (opName != ""))
            {
                parameters[1] = new OracleParameter(":OpName", OracleDbType.Varchar2);
                // The surrounding % signs make this a substring match. Any % or _ in the user's
                // text also acts as a wildcard, and the same holds for the content and STAT
                // filters.
                parameters[1].Value = "%" + opName + "%";
                strSql.Append(" and b.OP_NAME LIKE :OpName");
            }
            if ((spID != null) && (spID != ""))
            {
                parameters[2] = new OracleParameter(":SpID", OracleDbType.Varchar2);
                parameters[2].Value = spID;
                strSql.Append(" and a.SP_ID=:SpID");
            }
            if ((clientID != null) && (clientID != ""))
            {
                parameters[3] = new OracleParameter(":ClientID", OracleDbType.Varchar2);
                parameters[3].Value = clientID;
                strSql.Append(" and CLIENT_ID=:ClientID");
            }
            if ((destnationId != null) && (destnationId != ""))
            {
                parameters[4] = new OracleParameter(":DestnationId", OracleDbType.Varchar2);
                parameters[4].Value = destnationId;
                strSql.Append(" and MOBILE=:DestnationId");
            }
            if (!string.IsNullOrEmpty(content))
            {
                parameters[5] = new OracleParameter(":CONTENT", OracleDbType.Varchar2);
                parameters[5].Value = "%" + content + "%";
                strSql.Append(" and MSG_CONTENT LIKE :CONTENT");
            }

            // Converting an int to text never gives an empty string, so this outer test passes for
            // every TStatus. The inner check decides: only 0 through 5 add a STATUS filter, so a
            // value such as -1 leaves status unfiltered.
            if (string.IsNullOrEmpty(Convert.ToString(TStatus)) == false) //状态
            {
                if (TStatus == 0
                    || TStatus == 1
                    || TStatus == 2
                    || TStatus == 3
                    || TStatus == 4
                    || TStatus == 5)
                {
                    parameters[6] = new OracleParameter(":TStatus", OracleDbType.Varchar2);
                    parameters[6].Value = TStatus;
                    strSql.Append(" and STATUS =:TStatus");
                }
            }
            if (!string.IsNullOrEmpty(opstat))//提交状态
            {
                parameters[7] = new OracleParameter(":STAT", OracleDbType.Varchar2);
                parameters[7].Value = "%" + opstat + "%";
                strSql.Append(" and STAT LIKE :STAT");
            }

            // Both bounds are parsed from sDate plus a time text, so beginTime 08:00:00 and
            // endTime 09:30:00 give a window within that one day. Text that DateTime.Parse cannot
            // read throws FormatException.
            parameters[8] = new OracleParameter(":BEGIN_TIME", OracleDbType.Date);
            parameters[8].Value = DateTime.Parse(sDate + " " + beginTime);

            parameters[9] = new OracleParameter(":END_TIME", OracleDbType.Date);
            parameters[9].Value = DateTime.Parse(sDate + " " + endTime);

            // BETWEEN includes both ends, so a row submitted exactly at either bound is returned.
            // An end earlier than the begin matches no rows.
            strSql.Append(" and AP_SUBMIT_TIME BETWEEN :BEGIN_TIME AND :END_TIME");

            // The fixed size 100000 is passed to PubConstant.doOracleSql where the list methods
            // pass a counted total, so this export never runs a count query.
            int pageSize = 100000;
            string selectSql = PubConstant.doOracleSql(pageSize, strSql.ToString()).ToString();

            // The result stays a DataTable with the aliased OUT_TIME column, so ReadInfo and GwSm
            // are not used for exports.
            return OracleHelper.Execute(selectSql, OracleHelper.Connection, parameters);
        }

        /// <summary>
        /// 加载信息列表
        /// </summary>
        /// <param name="apID"></param>
        /// <param name="opName"></param>
        /// <param name="clientID"></param>
        /// <param name="spID"></param>
        /// <param name="destnationId"></param>
        /// <param name="sDate"></param>
        /// <param name="beginTime"></param>
        /// <param name="endTime"></param>
        /// <param name="content"></param>
        /// <param name="opstat"></param>
        /// <param name="TStatus"></param>
        /// <param name="recordcount"></param>
        /// <returns></returns>
        public List<GwSm> LoadInfoListcount(string apID, string opName, string clientID, string spID, string destnationId,
            string sDate, string beginTime, string endTime, string content, string opstat, int TStatus, out int recordcount)
        {
            // The list and recordcount are set before the try so the catch path can return them.
            // After a failure they hold whatever was read before the exception.
            List<GwSm> mlt = new List<GwSm>();
            recordcount = 0;

            try
            {
                string submit_time = new string(sDate.Where(char.IsDigit).ToArray());

                StringBuilder strSql = new StringBuilder();
                // Only the FROM/WHERE tail is built here, so the same text can be prefixed once
                // with a count select and once with the row select.
                strSql.Append("from LG_SM_").Append(submit_time).Append(" a left join gw_op b on a.op_id=b.op_id where 1=1 ");

                // The list grows only with the filters actually used. Each parameter is added in
                // the same branch that appends its placeholder, so list order follows placeholder
                // order in the SQL. This matters because ODP.NET binds by position by default.
                List<OracleParameter> parameterList = new List<OracleParameter>();

                if ((apID != null) && (apID != ""))
                {
                    OracleParameter param = new OracleParameter(":ApID", OracleDbType.Varchar2);
                    // Adding the parameter before setting Value works because the list holds the
                    // same parameter object that is filled in next.
                    parameterList.Add(param);
                    param.Value = apID;
                    strSql.Append(" and AP_ID=:ApID");
                }

                if ((opName != null) && (opName != ""))
                {
                    OracleParameter param = new OracleParameter(":OpName", OracleDbType.Varchar2);
                    parameterList.Add(param);
                    param.Value = "%" + opName + "%";
                    // Unquoted Oracle identifiers are not case-sensitive, so OP_Name matches the
                    // OP_NAME column used elsewhere.
                    strSql.Append(" and b.OP_Name LIKE :OpName");
                }

                if ((spID != null) && (spID != ""))
                {
                    OracleParameter param = new OracleParameter(":SpID", OracleDbType.Varchar2);
                    parameterList.Add(param);
                    param.Value = spID;
                    strSql.Append(" and a.SP_ID=:SpID");
                }
                if ((clientID != null) && (clientID != ""))
                {
                    OracleParameter param = new OracleParameter(":ClientID", OracleDbType.Varchar2);
                    parameterList.Add(param);
                    param.Value = clientID;
                    strSql.Append(" and CLIENT_ID=:ClientID");
                }
                if ((destnationId != null) && (destnationId != ""))
                {
                    OracleParameter param = new OracleParameter(":DestnationId", OracleDbType.Varchar2);
                    parameterList.Add(param);
                    param.Value = destnationId;
                    strSql.Append(" and MOBILE=:DestnationId");
                }
                if (!string.IsNullOrEmpty(content))
                {
                    OracleParameter param = new OracleParameter(":CONTENT", OracleDbType.Varchar2);
                    parameterList.Add(param);
                    param.Value = "%" + content + "%";
                    strSql.Append(" and MSG_CONTENT LIKE :CONTENT");
                }
                // As in the export, the outer test always passes and only TStatus values 0 through
                // 5 add the STATUS condition.
                if (string.IsNullOrEmpty(Convert.ToString(TStatus)) == false)
                {
                    if (TStatus == 0
                        || TStatus == 1
                        || TStatus == 2
                        || TStatus == 3
                        || TStatus == 4
                        || TStatus == 5)
                    {
                        OracleParameter param = new OracleParameter(":TStatus", OracleDbType.Varchar2);
                        parameterList.Add(param);
                        param.Value = TStatus;
                        strSql.Append(" and STATUS=:TStatus ");
                    }
                }

                //提交状态
                if (!string.IsNullOrEmpty(opstat))
                {
                    OracleParameter param = new OracleParameter(":STAT", OracleDbType.Varchar2);
                    parameterList.Add(param);
                    param.Value = "%" + opstat + "%";
                    strSql.Append(" and STAT LIKE :STAT");
                }

                OracleParameter parameter = new OracleParameter(":BEGIN_TIME", OracleDbType.Date);
                parameterList.Add(parameter);
                parameter.Value = DateTime.Parse(sDate + " " + beginTime);

                OracleParameter parameter1 = new OracleParameter(":END_TIME", OracleDbType.Date);
                parameterList.Add(parameter1);
                parameter1.Value = DateTime.Parse(sDate + " " + endTime);

                strSql.Append(" and AP_SUBMIT_TIME BETWEEN :BEGIN_TIME AND :END_TIME");

                // The count runs before ORDER BY is appended, because sorting adds nothing to a
                // count. The alias count is the column name ReadCount looks up. Only the first row
                // is read, and if no row comes back, recordcount stays 0.
                using (OracleDataReader oraReader = OracleHelper.ExecuteReader("select count(*) as count " + strSql.ToString(), OracleHelper.Connection, parameterList.ToArray()))
                {
                    if (oraReader.Read())
                        recordcount = ReadCount(oraReader);
                }

                // Newest submissions come first in the row query. The count query above is
                // unaffected because it already ran.
                strSql.Append(" ORDER BY AP_SUBMIT_TIME DESC");

                // recordcount is passed as the size to PubConstant.doOracleSql, so the row query
                // is sized by the number of matching rows just counted, and zero matches pass 0.
                // Selecting a.* with b.op_name gives ReadInfo both the log columns and the OP
                // name.
                using (OracleDataReader oraReader = OracleHelper.ExecuteReader(PubConstant.doOracleSql(recordcount, "select a.*,b.op_name " + strSql.ToString()).ToString(), OracleHelper.Connection, parameterList.ToArray()))
                {
                    while (oraReader.Read())
                    {
                        GwSm sm = new GwSm();
                        // ReadInfo returns true for every row, so each row read becomes one list
                        // item.
                        if (ReadInfo(oraReader, sm))
                            mlt.Add(sm);
                    }
                }
            }
            catch (Exception e)
            {
                // Any failure, including an unreadable date or time, is logged and the list
                // collected so far is returned. An error and an empty result both come back as a
                // list; only the log records the error.
                LogHelper.Error(e);
                return mlt;
            }


            return mlt;
        }

        /// <summary>
        /// 加载信息列表
        /// </summary>
        /// <param name="clientID"></param>
        /// <param name="spID"></param>
        /// <param name="destnationId"></param>
        /// <param name="sDate"></param>
        /// <param name="beginTime"></param>
        /// <param name="endTime"></param>
        /// <param name="content"></param>
        /// <param name="tstatus"></param>
        /// <param name="pageSize"></param>
        /// <param name="pageIndex"></param>
        /// <param name="recordcount"></param>
        /// <returns></returns>
        public List<GwSm> LoadInfoList(string clientID, string spID, string destnationId, string sDate,
            string beginTime, string endTime, string content, int tstatus, out int recordcount, int pageSize, int pageIndex)
        {
            List<GwSm> mlt = new List<GwSm>();
            recordcount = 0;

            try
            {
                string submit_time = new string(sDate.Where(char.IsDigit).ToArray());

                StringBuilder strSql = new StringBuilder();
                // This overload reads the day table alone with no join, so its columns are
                // unqualified and it offers no OP name filter.
                strSql.Append("from LG_SM_").Append(submit_time).Append(" where 1=1 ");

                List<OracleParameter> parameterList = new List<OracleParameter>();
                if ((spID != null) && (spID != ""))
                {
                    OracleParameter param = new OracleParameter(":SpID", OracleDbType.Varchar2);
                    parameterList.Add(param);
                    param.Value = spID;
                    strSql.Append(" and SP_ID=:SpID");
                }
                if ((clientID != null) && (clientID != ""))
                {
                    OracleParameter param = new OracleParameter(":ClientID", OracleDbType.Varchar2);
                    parameterList.Add(param);
                    param.Value = clientID;
                    strSql.Append(" and CLIENT_ID=:ClientID");
                }
                if ((destnationId != null) && (destnationId != ""))
                {
                    OracleParameter param = new OracleParameter(":DestnationId", OracleDbType.Varchar2);
                    parameterList.Add(param);
                    param.Value = destnationId;
                    strSql.Append(" and MOBILE=:DestnationId");
                }
                if (!string.IsNullOrEmpty(content))
                {
                    OracleParameter param = new OracleParameter(":CONTENT", OracleDbType.Varchar2);
                    parameterList.Add(param);
                    param.Value = "%" + content + "%";
                    strSql.Append(" and MSG_CONTENT LIKE :CONTENT");
                }
                // Here -1 means no status filter. Any other value, including numbers above 5, is
                // bound as Int32 against STATUS.
                if (tstatus != -1)
                {
                    OracleParameter param = new OracleParameter(":STATUS", OracleDbType.Int32);
                    parameterList.Add(param);
                    param.Value = tstatus;
                    strSql.Append(" and STATUS=:STATUS");
                }

                OracleParameter parameter = new OracleParameter(":BEGIN_TIME", OracleDbType.Date);
                parameterList.Add(parameter);
                parameter.Value = DateTime.Parse(sDate + " " + beginTime);

                OracleParameter parameter1 = new OracleParameter(":END_TIME", OracleDbType.Date);
                parameterList.Add(parameter1);
                parameter1.Value = DateTime.Parse(sDate + " " + endTime);

                strSql.Append(" and AP_SUBMIT_TIME BETWEEN :BEGIN_TIME AND :END_TIME");

                // The count must finish first because its result feeds the paging call below.
                using (OracleDataReader oraReader = OracleHelper.ExecuteReader("select count(*) as count " + strSql.ToString(), OracleHelper.Connection, parameterList.ToArray()))
                {
                    if (oraReader.Read())
                        recordcount = ReadCount(oraReader);
                }

                strSql.Append(" ORDER BY AP_SUBMIT_TIME DESC");

                // PubConstant.doOracleSql receives pageIndex, pageSize and the total just counted.
                // select * brings only the log table's own columns.
                using (OracleDataReader oraReader = OracleHelper.ExecuteReader(PubConstant.doOracleSql(pageIndex, pageSize, recordcount, "select * " + strSql.ToString()).ToString(), OracleHelper.Connection, parameterList.ToArray()))
                {
                    while (oraReader.Read())
                    {
                        GwSm sm = new GwSm();
                        if (ReadInfo(oraReader, sm))
                            mlt.Add(sm);
                    }
                }
            }
            catch (Exception e)
            {
                LogHelper.Error(e);
                return mlt;
            }


            return mlt;
        }

        /// <summary>
        /// 加载信息列表
        /// </summary>
        /// <param name="apMID"></param>
        /// <param name="opName"></param>
        /// <param name="clientID"></param>
        /// <param name="spID"></param>
        /// <param name="destnationId"></param>
        /// <param name="sDate"></param>
        /// <param name="beginTime"></param>
        /// <param name="endTime"></param>
        /// <param name="content"></param>
        /// <param name="opstat"></param>
        /// <param name="TStatus"></param>
        /// <param name="pageSize"></param>
        /// <param name="pageIndex"></param>
        /// <param name="recordcount"></param>
        /// <returns></returns>
        public List<GwSm> LoadInfoList(string apMID, string opName, string clientID, string spID, string destnationId,
            string sDate, string beginTime, string endTime, string content, string opstat, int TStatus, 
            string permissionsSQL, out int recordcount, int pageSize, int pageIndex, string ReSend = null)
        {
            // The list and recordcount start empty and zero so the catch path returns defined
            // values.
            List<GwSm> mlt = new List<GwSm>();
            recordcount = 0;

            try
            {
                string submit_time = new string(sDate.Where(char.IsDigit).ToArray());

                StringBuilder strSql = new StringBuilder();

                //查询失败重发，过滤已重新提交和黑名单
                if (ReSend == "ReSend")
                {
                    // Only the exact, case-sensitive text ReSend adds ResendStatus = 1 and
                    // ResendFlag = 0. A null ReSend, which is the default, or any other text takes
                    // the plain branch.
                    strSql.Append("from LG_SM_").Append(submit_time).Append(" sm left join GW_OP op on sm.op_id=op.op_id where 1=1 and ResendStatus = 1  and  ResendFlag = 0 ");
                }
                else
                {
                    // Every later condition names the aliases sm and op, so renaming either alias
                    // here means changing each of those conditions.
                    strSql.Append("from LG_SM_").Append(submit_time).Append(" sm left join GW_OP op on sm.op_id=op.op_id where 1=1 ");
                }

                List<OracleParameter> parameterList = new List<OracleParameter>();
               
                // apMID filters on the message id AP_MID, while the export and count methods
                // filter on AP_ID instead.
                if ((apMID != null) && (apMID != ""))
                {
                    OracleParameter param = new OracleParameter(":ApMID", OracleDbType.Varchar2);
                    parameterList.Add(param);
                    param.Value = apMID;
                    strSql.Append(" and sm.AP_MID=:ApMID");
                }

                if ((opName != null) && (opName != ""))
                {
                  OracleParameter param = new OracleParameter(":OpName", OracleDbType.Varchar2);
                    parameterList.Add(param);
                    param.Value = "%" + opName + "%";
                    strSql.Append(" and op.OP_NAME LIKE :OpName");
                }

                if ((spID != null) && (spID != ""))
                {
                    OracleParameter param = new OracleParameter(":SpID", OracleDbType.Varchar2);
                    parameterList.Add(param);
                    param.Value = spID;
                    strSql.Append(" and sm.SP_ID=:SpID");
                }

                if ((clientID != null) && (clientID != ""))
                {
                    OracleParameter param = new OracleParameter(":ClientID", OracleDbType.Varchar2);
                    parameterList.Add(param);
                    param.Value = clientID;
                    strSql.Append(" and sm.CLIENT_ID=:ClientID");
                }
                if ((destnationId != null) && (destnationId != ""))
                {
                    OracleParameter param = new OracleParameter(":DestnationId", OracleDbType.Varchar2);
                    parameterList.Add(param);
                    param.Value = destnationId;
                    strSql.Append(" and sm.MOBILE=:DestnationId");
                }
                if (!string.IsNullOrEmpty(content))
                {
                    OracleParameter param = new OracleParameter(":CONTENT", OracleDbType.Varchar2);
                    parameterList.Add(param);
                    param.Value = "%" + content + "%";
                    strSql.Append(" and sm.MSG_CONTENT LIKE :CONTENT");
                }

                // As in the other methods, the outer test always passes and only values 0 through
                // 5 bind a STATUS condition.
                if (string.IsNullOrEmpty(Convert.ToString(TStatus)) == false)
                {
                    if (TStatus == 0 
                        || TStatus == 1 
                        || TStatus == 2 
                        || TStatus == 3 
                        || TStatus == 4 
                        || TStatus == 5)
                    {
                        OracleParameter param = new OracleParameter(":TStatus", OracleDbType.Varchar2);
                        parameterList.Add(param);
                        param.Value = TStatus;
                        strSql.Append(" and sm.STATUS=:TStatus ");
                    }
                }

                //提交状态
                if (!string.IsNullOrEmpty(opstat))
                {
                    OracleParameter param = new OracleParameter(":STAT", OracleDbType.Varchar2);
                    parameterList.Add(param);
                    param.Value = "%" + opstat + "%";
                    strSql.Append(" and sm.STAT LIKE :STAT");
                }

                OracleParameter parameter = new OracleParameter(":BEGIN_TIME", OracleDbType.Date);
                parameterList.Add(parameter);
                parameter.Value = DateTime.Parse(sDate + " " + beginTime);

                OracleParameter parameter1 = new OracleParameter(":END_TIME", OracleDbType.Date);
                parameterList.Add(parameter1);
                parameter1.Value = DateTime.Parse(sDate + " " + endTime);

                strSql.Append(" and sm.AP_SUBMIT_TIME BETWEEN :BEGIN_TIME AND :END_TIME");

                // permissionsSQL is appended verbatim after the time window and brings no
                // parameters of its own. It must therefore be a complete continuation, such as a
                // leading " and ..." condition; null or empty adds nothing. It sits before the
                // count and before ORDER BY, so it narrows both the total and the returned page.
                strSql.Append(permissionsSQL);

                using (OracleDataReader oraReader = OracleHelper.ExecuteReader("select count(*) as count " + strSql.ToString(), OracleHelper.Connection, parameterList.ToArray()))
                {
                    if (oraReader.Read())
                        recordcount = ReadCount(oraReader);
                }

                // The sort is added only after the count, so the count query carries no ORDER BY.
                strSql.Append(" ORDER BY sm.AP_SUBMIT_TIME DESC");

                // Selecting sm.* with op.OP_NAME gives ReadInfo both the log columns and the OP
                // name. The counted total is passed with pageIndex and pageSize to
                // PubConstant.doOracleSql to shape the page.
                using (OracleDataReader oraReader = OracleHelper.ExecuteReader(PubConstant.doOracleSql(pageIndex, pageSize, recordcount, "select sm.*,op.OP_NAME " + strSql.ToString()).ToString(), OracleHelper.Connection, parameterList.ToArray()))
                {
                    while (oraReader.Read())
                    {
                        GwSm sm = new GwSm();
                        if (ReadInfo(oraReader, sm))
                            mlt.Add(sm);
                    }
                }
            }
            catch (Exception e)
            {
                // Errors are logged and the rows gathered so far are returned. recordcount keeps
                // any total already read.
                LogHelper.Error(e);
                return mlt;
            }


            return mlt;
        }
        
        /// <summary>
        /// 读取实体
        /// </summary>
        /// <param name="reader"></param>
        /// <param name="o"></param>
        /// <returns></returns>
        private bool ReadInfo(OracleDataReader reader, GwSm o)
        {
            // Each field is read by column name with its own default, so the column order of the
            // select does not matter. Integer fields fall back to 0 and text fields to an empty
            // string.
            OracleReaderWrapper rr = new OracleReaderWrapper(reader);
            o.APMID = rr.GetString("AP_MID", string.Empty);
            o.OPMID = rr.GetString("OP_MID", string.Empty);
            o.ApID = rr.GetInt("AP_ID", 0);
            o.OpID = rr.GetInt("OP_ID", 0);
            o.ClientID = rr.GetString("CLIENT_ID", "");
            o.SPID = rr.GetString("SP_ID", "");
            o.ExtNo = rr.GetString("EXT_NO", "");
            o.AccessCode = rr.GetString("ACCESS_CODE", "");
            o.Mobile = rr.GetString("MOBILE", "");
            o.PkTotal = rr.GetInt("PK_TOTAL", 0);

            o.PkNumber = rr.GetInt("PK_NUMBER", 0);
            o.Tppid = rr.GetInt("TPPID", 0);
            o.Tpudhi = rr.GetInt("TPUDHI", 0);
            o.Priority = rr.GetInt("PRIORITY", 0);
            o.PkTotal = rr.GetInt("PK_TOTAL", 0);
            o.RdFlag = rr.GetInt("RD_FLAG", 0);
            o.MsgFormat = rr.GetInt("MSG_FORMAT", 0);
            o.MsgLength = rr.GetInt("MSG_LENGTH", 0);
            o.MsgContent = rr.GetString("MSG_CONTENT", "");
            o.APResult = rr.GetInt("AP_RESULT", 0);
            o.SubmitTime = rr.GetDateTime("AP_SUBMIT_TIME");
            o.OPResult = rr.GetInt("OP_RESULT", 0);
            o.OpSubmitTime = rr.GetDateTime("OP_SUBMIT_TIME");
            o.OpDeliverTime = rr.GetDateTime("OP_DELIVER_TIME");
            o.Stat = rr.GetString("STAT", "");
            o.APFeeCount = rr.GetInt("AP_FEE_COUNT", 0);
            o.OPFeeCount = rr.GetInt("OP_FEE_COUNT", 0);
            o.OpName = rr.GetString("OP_NAME", "");
            o.ResendStatus = rr.GetInt("resendStatus", 0);
            o.ResendFlag = rr.GetInt("resendFlag", 0);
            // The method always returns true, so the callers' check never drops a row.
            return true;
        }
        
        /// <summary>
        /// 读取实体--统计总数
        /// </summary>
        /// <param name="reader"></param>
        /// <returns></returns>
        private int ReadCount(OracleDataReader reader)
        {
            // Reads the column aliased count in the callers' count queries. Any read failure is
            // logged and turned into 0, which the list methods then pass on as their total.
            int count = 0;
            try
            {
                OracleReaderWrapper rr = new OracleReaderWrapper(reader);
                count = rr.GetInt("count", 0);
            }
            catch (Exception e)
            {
                LogHelper.Error(e);
                return 0;
            }

            return count;
        }

        /// <summary>
        /// Instances hold nothing to release, so Dispose is empty. It still lets callers wrap the
        /// DAO in a using block.
        /// </summary>
        public void Dispose()
        {

        }
    }
}
