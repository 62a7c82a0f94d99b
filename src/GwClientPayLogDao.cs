/*
 * Stores and reads client pay records in GW_CLIENT_PAYLOG through OracleHelper's shared
 * connection. AddPayRecharge inserts a record with STATE 0 and CRATE_TIME from sysdate, using the
 * PayLogID the caller provides. GetPayReChargeID is the method here that draws such an id from
 * GW_CLIENT_PAYLOG_seq. UpdatePayState later sets STATE and stamps COMPPLETE_TIME, and
 * GetClientIDPayLog pages a client's records with a count query followed by
 * PubConstant.doOracleSql.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Common;
using Oracle.DataAccess.Client;
using Model;
using System.Data;

namespace Dao
{
    public class GwClientPayLogDao : IDisposable
    {

        /// <summary>
        /// Always filtered by CLIENT_ID. A null or empty clientSpid means any SP, and a negative
        /// state means any state. For clientSpid "S1" and state 0, the fragment becomes "WHERE
        /// CLIENT_ID=:CLIENT_ID  and SP_ID=:SpID and STATE=:STATE".
        /// </summary>
        public List<GwClientPayLog> GetClientIDPayLog(string clientSpid,int state, string clientID, out int recordCount,int pageSize, int pageIndex)
        {
            
            List<GwClientPayLog> list = new List<GwClientPayLog>();
            recordCount = 0;
            StringBuilder sql = new StringBuilder();
            List<OracleParameter> parameterList = new List<OracleParameter>();
            sql.Append(" FROM GW_CLIENT_PAYLOG WHERE CLIENT_ID=:CLIENT_ID ");
            parameterList.Add(new OracleParameter(":CLIENT_ID", clientID));

            if (!string.IsNullOrEmpty(clientSpid))
            {
                parameterList.Add(new OracleParameter(":SpID", clientSpid));
                sql.Append(" and SP_ID=:SpID");
            }

            // 0 is a real filter value here, since AddPayRecharge inserts every record with STATE
            // 0; only negative values switch the filter off.
            if (state >=0)
            {
                parameterList.Add(new OracleParameter(":STATE", state));
                sql.Append(" and STATE=:STATE");
            }

            // recordCount is filled before the page query, because doOracleSql needs the total.
            using (OracleDataReader reader = OracleHelper.ExecuteReader("SELECT count(*) as count" + sql, OracleHelper.Connection, parameterList.ToArray()))
            {
                while (reader.Read())
                {
                    recordCount = ReadCount(reader);
                }
            }
            // Appended after the count, so only the paged select is ordered, newest PAYLOG_ID
            // first.
            sql.Append(" ORDER BY PAYLOG_ID DESC");
            using (OracleDataReader reader = OracleHelper.ExecuteReader(PubConstant.doOracleSql(pageIndex, pageSize, recordCount, "SELECT * " + sql).ToString(),
                OracleHelper.Connection, parameterList.ToArray())
                )
            {
                while (reader != null && reader.Read())
                {
                    GwClientPayLog o = new GwClientPayLog();
                    if (this.ReadInfo(reader, o))
                    {
                        list.Add(o);
                    }
                }
            }
            return list;
        }

        /// <summary>
        /// Sets STATE and records the completion time from the database clock; returns false when
        /// no row has o.PayLogID. The \r\n inside the SQL is only whitespace.
        /// </summary>
        public bool UpdatePayState(GwClientPayLog o)
        {
            return OracleHelper.ExecuteSql("update GW_CLIENT_PAYLOG set STATE=:STATE,COMPPLETE_TIME=sysdate WHERE \r\n"
              + "PAYLOG_ID=:PAYLOG_ID ",
               OracleHelper.Connection,
               new OracleParameter(":STATE", o.State),
               new OracleParameter("PAYLOG_ID", o.PayLogID)
               ) > 0;
        }

        /// <summary>
        /// Never returns null: a null, empty or "0" id, or a missing row, yields a freshly
        /// constructed GwClientPayLog.
        /// </summary>
        public GwClientPayLog GetPay(string payLogID)
        {
            GwClientPayLog o = new GwClientPayLog();
            if (string.IsNullOrEmpty(payLogID) || "0".Equals(payLogID))
            {
                return o;
            }

            using (OracleDataReader reader = OracleHelper.ExecuteReader(string.Format("select * from GW_CLIENT_PAYLOG where PAYLOG_ID=:PAYLOG_ID"),
            OracleHelper.Connection,
            new OracleParameter(":PAYLOG_ID", payLogID)
            ))
            {
                if (reader.Read())
                {
                    this.ReadInfo(reader, o);
                    return o;
                }
            }
            return o;
        }

        /// <summary>
        /// PAYLOG_ID is taken from o rather than drawn from a sequence in the SQL, so the caller
        /// must set it. STATE is fixed at 0 and CRATE_TIME at sysdate, and COMPPLETE_TIME is left
        /// unset.
        /// </summary>
        public bool AddPayRecharge(GwClientPayLog o)
        {
            return OracleHelper.ExecuteSql("insert into GW_CLIENT_PAYLOG(PAYLOG_ID,SP_ID,CRATE_TIME,CLIENT_ID,RECEIVER_NAME,AMOUNT,BALANCE"+
	",PRICE,PAYMENT_ID,PAYMENT_NAME,STATE,REMARK) \r\n"+
"values(:PayLogID,:SPID,sysdate,:CLIENT_ID,:RECEIVER_NAME,:AMOUNT,:BALANCE,:PRICE,:PAYMENT_ID,:PAYMENT_NAME,0,:REMARK)",
               OracleHelper.Connection,
               new OracleParameter(":PayLogID", o.PayLogID),
               new OracleParameter(":SPID", o.SPID),
               new OracleParameter(":CLIENT_ID", o.ClientID),
               new OracleParameter(":RECEIVER_NAME", o.ReceiverName),
               new OracleParameter(":AMOUNT", o.Amount),
               new OracleParameter(":BALANCE", o.Balance),
               new OracleParameter(":PRICE", o.Price),
               new OracleParameter(":PAYMENT_ID", o.PayMentID),
               new OracleParameter(":PAYMENT_NAME", o.PayMentName),
               new OracleParameter(":REMARK", o.Remark)
               ) > 0;
        }

        /// <summary>
        /// Each call consumes one sequence value. It returns 0 if the query yields no row, and the
        /// value passes through TypeConvert.ToInt32, so it is handled as an int.
        /// </summary>
        public int GetPayReChargeID()
        {
            int payLogID = 0;

            DataTable table0 = OracleHelper.Execute(@"  SELECT GW_CLIENT_PAYLOG_seq.nextval AS PAYLOGID FROM dual"
            , OracleHelper.Connection);
            if (table0.Rows.Count > 0)
            {
               payLogID=TypeConvert.ToInt32(table0.Rows[0]["PAYLOGID"].ToString());
            }
            return payLogID;
        }

        /// <summary>
        /// AMOUNT is read as int while BALANCE and PRICE are read as 64-bit values. Always returns
        /// true, so list callers keep every row.
        /// </summary>
        private bool ReadInfo(OracleDataReader reader, GwClientPayLog o)
        {
            OracleReaderWrapper wapper = new OracleReaderWrapper(reader);
            o.PayLogID = wapper.GetInt("PAYLOG_ID", 0);
            o.SPID = wapper.GetString("SP_ID", "");
            o.CrateTime = wapper.GetDateTime("CRATE_TIME");
            o.ComppLeteTime = wapper.GetDateTime("COMPPLETE_TIME");
            o.ClientID = wapper.GetString("CLIENT_ID", "");
            o.ReceiverName = wapper.GetString("RECEIVER_NAME", "");
            o.Amount = wapper.GetInt("AMOUNT", 0);
            o.Balance = wapper.GetInt64("BALANCE", 0);
            o.Price = wapper.GetInt64("PRICE", 0);
            o.PayMentID = wapper.GetInt("PAYMENT_ID", 0);
            o.PayMentName = wapper.GetString("PAYMENT_NAME", "");
            o.State = wapper.GetInt("STATE", 0);
            o.Remark = wapper.GetString("REMARK", "");
            return true;
        }

        /// <summary>
        /// Reads the "count" alias used by the count query above, defaulting to 0.
        /// </summary>
        private int ReadCount(OracleDataReader reader)
        {
            OracleReaderWrapper wapper = new OracleReaderWrapper(reader);

            return wapper.GetInt("count", 0);
        }

        public void Dispose()
        {

        }
    }
}
