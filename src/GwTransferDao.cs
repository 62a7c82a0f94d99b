/*
 * Maintains GW_Transfer, a table of mobile numbers with an operator column, through the shared
 * OracleHelper connection. LoadInfoList counts matches, then fetches one page in descending id
 * order, reusing one WHERE text and one parameter array for both queries. Add and Delete each run
 * a PL/SQL block that changes the table and also writes a TRANSFER row to GW_EVENT_LOG.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using Model;
using Oracle.DataAccess.Client;
using Common;

namespace Dao
{
    public class GwTransferDao : IDisposable
    {
        #region IDisposable 成员

        public void Dispose()
        {

        }

        #endregion
        #region function


        /// <summary>
        /// phone matches as a substring, and null or empty lists every row. recordcount gets the
        /// total before paging. On any exception the error is logged and the rows read so far are
        /// returned.
        /// </summary>
        public List<Model.GwTransfer> LoadInfoList(string phone, out int recordcount, int PageIndex, int pageSize)
        {
            List<Model.GwTransfer> ret = new List<Model.GwTransfer>();
            recordcount = 0;
            try
            {
                #region SQL
                StringBuilder sb = new StringBuilder();
                sb.Append("from Gw_Transfer b where 1=1");
                OracleParameter[] param = new OracleParameter[1];
                if (phone != null && phone != "")
                {
                    param[0] = new OracleParameter(":PHONE", OracleDbType.NVarchar2);
                    param[0].Value = phone;
                    // Wildcards are joined in SQL around the bound value, so phone "138" matches
                    // any mobile containing 138.
                    sb.Append(" and mobile like '%'||:PHONE||'%'");
                }
               
                #endregion
                //获取总条数
                using (OracleDataReader Reader = OracleHelper.ExecuteReader("select count(*) as count " + sb.ToString(), OracleHelper.Connection, param))
                    while (Reader.Read())
                    {
                        OracleReaderWrapper reader = new OracleReaderWrapper(Reader);
                        recordcount = reader.GetInt("count", 0);
                    }
                // This is appended after the count query, so only the page query is sorted,
                // highest id first.
                sb.Append(" order by Id DESC");
                //获取符合条件的结果列表
                using (OracleDataReader Reader = OracleHelper.ExecuteReader(PubConstant.doOracleSql(PageIndex, pageSize, recordcount, "select * " + sb.ToString()).ToString(), OracleHelper.Connection, param))
                {
                    while (Reader.Read())
                    {

                        GwTransfer transfer = new GwTransfer();
                        if (ReadInfo(Reader, transfer))
                            ret.Add(transfer);
                    }
                }
            }
            catch (Exception ex)
            {
                LogHelper.Error(ex);
                return ret;
            }
            return ret;
        }

        /// <summary>
        /// 删除一条数据
        /// </summary>
        public bool Delete(int pid)
        {
            // Id 0 returns false without a database call.
            if (pid == 0) return false;
            // Formatting to whole seconds and parsing back drops the fractional seconds from the
            // event time.
            DateTime dt = Convert.ToDateTime(System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));
            StringBuilder strSql = new StringBuilder();
            strSql.Append("begin ");
            strSql.Append("delete from Gw_Transfer where Id=:ID; ");
            // The event row has empty content and handle flag 0, so it does not record which
            // number was removed.
            strSql.Append("INSERT INTO GW_EVENT_LOG(EVENT_ID,ASSIGNED_TO,EVENT_TYPE,CONTENT,EVENT_TIME,HANDLE_FLAG)VALUES(GW_EVENT_LOG_SEQ.NEXTVAL,'SMEXC','TRANSFER','',:DateTime,0); ");
            strSql.Append("end; ");
            OracleParameter[] param = new OracleParameter[] { 
                                        new OracleParameter(":ID",pid),
                                        new OracleParameter(":DateTime",dt)
            };

            return OracleHelper.ExecuteSql(strSql.ToString(), OracleHelper.Connection, param) > 0;
        }

        /// <summary>
        /// 增加一条数据
        /// </summary>
        public bool Add(GwTransfer o)
        {
            DateTime dt = Convert.ToDateTime(System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));
            StringBuilder strSql = new StringBuilder();
            strSql.Append("begin ");
            // ID comes from GW_TRANSFER_ID_SEQ, and the entity's Id is not used.
            strSql.Append("insert into Gw_Transfer(ID,MOBILE,Operator) values(GW_TRANSFER_ID_SEQ.NEXTVAL,:MOBILE,:Operator); ");
            strSql.Append("INSERT INTO GW_EVENT_LOG(EVENT_ID,ASSIGNED_TO,EVENT_TYPE,CONTENT,EVENT_TIME,HANDLE_FLAG)VALUES(GW_EVENT_LOG_SEQ.NEXTVAL,'SMEXC','TRANSFER','',:DateTime,0); ");
            strSql.Append("end; ");
            OracleParameter[] param = new OracleParameter[] {
					new OracleParameter(":MOBILE", o.Mobile),					
					new OracleParameter(":Operator", o.Operator), 
                    new OracleParameter(":DateTime", dt)
			};

            return OracleHelper.ExecuteSql(strSql.ToString(), OracleHelper.Connection, param) > 0;
        }

        /// <summary>
        /// 把当前reader所指行的数据填充到GwTransfer实体
        /// </summary>
        private bool ReadInfo(OracleDataReader reader, GwTransfer o)
        {
            // Maps ID, MOBILE and OPERATOR and always returns true, so LoadInfoList keeps every
            // row it reads.
            OracleReaderWrapper Reader = new OracleReaderWrapper(reader);

            o.Id = Reader.GetInt("ID", 0);
            o.Mobile = Reader.GetString("MOBILE", "");
            o.Operator = Reader.GetString("OPERATOR", "");

            return true;
        }

        /// <summary>
        /// 检查手机号是否存在
        /// </summary>
        public bool IsExitsMobile(string pMobile)
        {
            // Matches the mobile exactly and returns true as soon as one row exists, without
            // reading further.
            using (OracleDataReader Reader = OracleHelper.ExecuteReader(string.Format("select * from Gw_Transfer where mobile=:MOBILE"), OracleHelper.Connection, new OracleParameter(":MOBILE", pMobile)))
            {
                if (Reader.Read())
                {
                    return true;
                }
            }
            return false;
        }
        #endregion
    }
}
