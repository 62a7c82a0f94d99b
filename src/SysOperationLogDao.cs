/*
 * Reads and writes the SYS_OPERATION_LOG table: AddLog inserts one entry, and SysLogPageList
 * returns one page of entries with the total count. The page query runs in two steps that share
 * one WHERE text and one parameter array: first a count, then the paged select built by
 * PubConstant.doOracleSql from that count and the page values.
 */
using System;
using System.Data;
using Oracle.DataAccess.Client;
using Common;
using System.Text;
using Model;
namespace Dao
{
    public class SysOperationLogDao :IDisposable
    {
        #region 取得日志数据
        public DataTable SysLogPageList(int refid, string ramark, string userName, int count, out int recordCount,
            int pageIndex, int pageSize)
        {
            // An out value must be set before any return; it stays 0 if the count query gives no
            // row.
            recordCount = 0;

            // The inner query orders by LOG_ID descending and ROWNUM < 1000 caps the outer result,
            // so at most 999 rows, newest LOG_ID first, can be counted or paged.
            StringBuilder strWhere = new StringBuilder(" from (SELECT * FROM SYS_OPERATION_LOG  ORDER BY LOG_ID DESC) a where ROWNUM <1000 ");
            // One slot per optional filter; a slot stays null when its filter is not used.
            OracleParameter[] parms = new OracleParameter[3];
            if (refid > 0)
            {
                parms[0] = new OracleParameter(":REF_ID", OracleDbType.Int32);
                parms[0].Value = refid;
                strWhere.Append(" and REF_ID = :REF_ID");
            }
            if (!string.IsNullOrEmpty(ramark))
            {
                parms[1] = new OracleParameter(":RAMARK", OracleDbType.Varchar2);
                // The remark is wrapped in % for a substring match, e.g. "login" becomes
                // "%login%".
                parms[1].Value = "%"+ ramark+"%";
                strWhere.Append(" and RAMARK LIKE :RAMARK");
            }
            if (!string.IsNullOrEmpty(userName))
            {
                parms[2] = new OracleParameter(":USER_NAME", OracleDbType.Varchar2);
                parms[2].Value = userName;
                // The user name must match exactly.
                strWhere.Append(" and USER_NAME = :USER_NAME");
            }

            // Counting with the same WHERE text and parameters keeps recordCount consistent with
            // the rows the page query can return.
            using (OracleDataReader reader = OracleHelper.ExecuteReader("SELECT count(*) as count" + strWhere, OracleHelper.Connection, parms))
            {
                while (reader.Read())
                    recordCount = ReadCount(reader);
            }
            // The page query is built from the counted total together with pageIndex and pageSize.
            return OracleHelper.Execute(PubConstant.doOracleSql(pageIndex, pageSize, recordCount, "SELECT *" + strWhere).ToString(), OracleHelper.Connection, parms);
        }

        #endregion

        #region 添加日志
        public bool AddLog(string UserName, int MenuID, int refid, string Ramark,
           string IP)
        {
            // LOG_ID is taken from OPERATION_LOG_ID_SEQ and CREATE_TIME from the database clock
            // (sysdate), so neither comes from the caller; the result is true when a row was
            // inserted.
            return OracleHelper.ExecuteSql("insert into SYS_OPERATION_LOG(LOG_ID,USER_NAME,RAMARK,MENU_ID,REF_ID,CREATE_TIME,IP) values(OPERATION_LOG_ID_SEQ.NEXTVAL,:USER_NAME,:RAMARK,:MENU_ID,:REF_ID,sysdate,:IP)"
                , OracleHelper.Connection,
                new OracleParameter(":USER_NAME", UserName), new OracleParameter(":RAMARK", Ramark),
                new OracleParameter(":IP", IP),
                new OracleParameter(":MENU_ID", MenuID),
                new OracleParameter(":REF_ID", refid)) > 0;
        }

        #endregion

        #region Private Members
        /// <summary>
        /// 读取单条记录
        /// </summary>
        /// <param name="reader"></param>
        /// <returns></returns>
        private bool ReadInfo(OracleDataReader reader, SysOperationLog o)
        {
            OracleReaderWrapper dr = new OracleReaderWrapper(reader);
            o.LogID = dr.GetInt("LOG_ID", 0);
            o.UserName = dr.GetString("USER_NAME", "");
            o.Ramark = dr.GetString("RAMARK", "");
            o.CreateTime = dr.GetDateTime("CREATE_TIME");
            o.IP = dr.GetString("IP", "0.0.0.0");
            o.MenuID = dr.GetInt("MENU_ID", 0);
            o.RefID = dr.GetInt("REF_ID", 0);
            return true;
        }
        /// <summary>
        /// 读取记录总数
        /// </summary>
        /// <param name="reader"></param>
        /// <returns></returns>
        private int ReadCount(OracleDataReader reader)
        {
            // Reads the "count" column of the count query, defaulting to 0.
            return new OracleReaderWrapper(reader).GetInt("count", 0);
        }
        #endregion

        public void Dispose()
        {
            
        }
    }
}
