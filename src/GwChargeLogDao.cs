/*
 * Reads and writes charge records in GW_CHARGE_LOG, using the GW_CHARGE_LOG_VIEW view for the
 * filtered search, through the static OracleHelper on its shared Connection. The paged queries
 * each build one FROM/WHERE fragment and first run it as a count(*) to fill the out record count.
 * They then append an ORDER BY and pass the select and that count to PubConstant.doOracleSql,
 * whose ToString result is run as the page query with the same parameters bound again. Every
 * reader row, whether from a single lookup or a list, is turned into a GwChargeLog by ReadInfo.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Common;
using Oracle.DataAccess.Client;
using Model;

namespace Dao
{
    /// <summary>
    /// Dispose is empty, so wrapping an instance in a using block releases nothing and the class
    /// holds no state of its own.
    /// </summary>
    public class GwChargeLogDao : IDisposable
    {
        /// <summary>
        /// Returns one page of view rows whose OCCUR_TIME lies between sDate and eDate, both ends
        /// included. SP_ID and CLIENT_ID are each skipped when their value is null, through the ":X
        /// IS NULL" half of the OR. The client name is wrapped in % on both sides, so "abc" gives
        /// "%abc%" and matches any name containing abc, while a null or empty name gives "%%",
        /// which meets the '%%' test and turns that filter off.
        /// </summary>
        public List<GwChargeLog> LoadInfoList(string clientID, string clientName, string spID, DateTime sDate, DateTime eDate, out int recordcount, int pageSize, int PageIndex)
        {
            List<GwChargeLog> chargeLogList = new List<GwChargeLog>();
            recordcount = 0;
            StringBuilder builder = new StringBuilder();
            builder.Append("from GW_CHARGE_LOG_VIEW where OCCUR_TIME BETWEEN :SDATE AND :EDATE");
            builder.Append(" AND (SP_ID=:SP_ID OR :SP_ID IS NULL) AND (CLIENT_ID=:CLIENT_ID OR :CLIENT_ID IS NULL) AND (CLIENT_NAME LIKE :CLIENT_NAME OR :CLIENT_NAME='%%')");

            // The same array is bound to both the count query and the page query, so the two
            // always see identical filter values.
            OracleParameter[] parameters = 
                { 
                new OracleParameter(":SP_ID", spID),
                new OracleParameter(":CLIENT_ID", clientID),
                new OracleParameter(":CLIENT_NAME", "%" + clientName + "%"),
                new OracleParameter(":SDATE", sDate),
                new OracleParameter(":EDATE", eDate)
                };
            // The count runs on the fragment before ORDER BY is appended, since sorting does not
            // change a count.
            String CountSql = "select count(*) as count " + builder.ToString();

            using (OracleDataReader dataReader0 = OracleHelper.ExecuteReader(CountSql, OracleHelper.Connection, parameters))
            {
                // count(*) yields a single row, so the loop sets recordcount once; if nothing is
                // read it stays 0.
                while (dataReader0.Read())
                {
                    recordcount = this.ReadCount(dataReader0);
                }
            }

            // Appended only now, so the ORDER BY affects just the paged select; rows come newest
            // CHARGE_ID first.
            builder.Append(" order by CHARGE_ID DESC");

            // The total from the count query is passed along with the page index and size, so the
            // count must be taken before this step.
            string listSql = PubConstant.doOracleSql(PageIndex, pageSize, recordcount, "select * " + builder.ToString()).ToString();
            using (OracleDataReader dataReader = OracleHelper.ExecuteReader(listSql, OracleHelper.Connection, parameters))
            {
                while (dataReader.Read())
                {
                    GwChargeLog charge = new GwChargeLog();
                    // ReadInfo always returns true, so every row read is added.
                    if (this.ReadInfo(dataReader, charge))
                    {
                        chargeLogList.Add(charge);
                    }
                }
            }

            return chargeLogList;
        }
        /// <summary>
        /// CHARGE_ID comes from GW_CHARGE_LOG_SEQ, OCCUR_TIME and FLUSH_TIME from the database's
        /// sysdate, and FLAG is fixed at 0, so those fields on o are not written. Returns true when
        /// at least one row is inserted.
        /// </summary>
        public bool Add(GwChargeLog o)
        {
            return OracleHelper.ExecuteSql("insert into GW_CHARGE_LOG(CHARGE_ID,SP_ID,OCCUR_TIME,AMOUNT,OPERATOR_ID" +
                                                                 ",FLAG,FLUSH_TIME,REMARK,PAYMENT_TYPE,PAYLOG_ID) values(" +
                                                                 "GW_CHARGE_LOG_SEQ.nextval,:SpID,sysdate,:Amount,:OperatorId" +
                                                                 ",0,sysdate,:Remark,:PayMentType,:PayLogID)",
               OracleHelper.Connection,
               new OracleParameter(":SpID", o.SpID),
               new OracleParameter(":Amount", o.Amount),
               new OracleParameter(":OperatorID", o.OperatorID),
               new OracleParameter(":Remark", o.Remark),
               new OracleParameter(":PayMentType", o.PayMentType),
               new OracleParameter(":PayLogID", o.PayLogID)
               ) > 0;

        }

        /// <summary>
        /// Sets FLAG to o.Flag on the row with o.ChargeID; returns false when no row has that id.
        /// </summary>
        public bool UpdatePayState(GwChargeLog o)
        {
            return OracleHelper.ExecuteSql("update GW_CHARGE_LOG set FLAG=:FLAG WHERE CHARGE_ID=:CHARGE_ID ",
               OracleHelper.Connection,
               new OracleParameter(":FLAG", o.Flag),
               new OracleParameter("CHARGE_ID", o.ChargeID)
               ) > 0;
        }

        /// <summary>
        /// Never returns null: a null, empty or "0" id skips the query, and a missing row falls
        /// through. In both cases a freshly constructed GwChargeLog is returned, so a miss can't be
        /// told apart by a null check.
        /// </summary>
        public GwChargeLog Get(string chargeID)
        {
            GwChargeLog o = new GwChargeLog();
            if (string.IsNullOrEmpty(chargeID) || "0".Equals(chargeID))
            {
                return o;
            }

            using (OracleDataReader reader = OracleHelper.ExecuteReader(string.Format("select * from GW_CHARGE_LOG where CHARGE_ID=:CHARGE_ID"),
            OracleHelper.Connection,
            new OracleParameter(":CHARGE_ID", chargeID)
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
        /// Looks a record up by PAYLOG_ID and, unlike Get, returns null when no row matches. The
        /// query selects only the FLAG column.
        /// </summary>
        public GwChargeLog GetLog(int paylogID)
        {
            GwChargeLog o = new GwChargeLog();
            using (OracleDataReader reader = OracleHelper.ExecuteReader(
                string.Format(string.Format(@"SELECT FlAG FROM GW_CHARGE_LOG WHERE  PAYLOG_ID=: PAYLOG_ID")),
                OracleHelper.Connection,
                new OracleParameter(":PAYLOG_ID", paylogID)
                ))
            {
                if (reader.Read())
                {
                    this.ReadInfo(reader, o);
                    return o;
                }
            }
            return null;
        }

        /// <summary>
        /// Copies each column by name through OracleReaderWrapper, giving 0 or "" where a default
        /// is passed. It always returns true, so the checks in the list methods never skip a row.
        /// </summary>
        private bool ReadInfo(OracleDataReader reader, GwChargeLog o)
        {
            OracleReaderWrapper wapper = new OracleReaderWrapper(reader);
            o.ChargeID = wapper.GetInt("CHARGE_ID", 0);
            o.ClientID = wapper.GetString("CLIENT_ID", "");
            o.ClientName = wapper.GetString("CLIENT_NAME", "");
            o.SpID = wapper.GetString("SP_ID", "");
            o.OccurTime = wapper.GetDateTime("OCCUR_TIME");
            // AMOUNT is read as a 64-bit value, while the other numeric columns are read as int.
            o.Amount = wapper.GetInt64("AMOUNT", 0);
            o.OperatorID = wapper.GetString("OPERATOR_ID", "");
            o.Flag = wapper.GetInt("FLAG", 0);
            o.FlushTime = wapper.GetDateTime("FLUSH_TIME");
            o.Remark = wapper.GetString("REMARK", "");
            o.PayMentType = wapper.GetInt("PAYMENT_TYPE", 0);
            o.PayLogID = wapper.GetInt("PAYLOG_ID", 0);
            return true;
        }

        /// <summary>
        /// Reads the "count" alias that every count(*) query in this class gives its result; yields
        /// 0 if the wrapper finds no value.
        /// </summary>
        private int ReadCount(OracleDataReader reader)
        {
            OracleReaderWrapper wapper = new OracleReaderWrapper(reader);

            return wapper.GetInt("count", 0);
        }
        public void Dispose()
        {

        }

        /// <summary>
        /// Returns every record for one SP_ID, newest CHARGE_ID first, with no paging.
        /// </summary>
        public List<GwChargeLog> GetChargeLog(string spid)
        {
            List<GwChargeLog> list = new List<GwChargeLog>();
            using (OracleDataReader reader = OracleHelper.ExecuteReader("SELECT * FROM GW_CHARGE_LOG WHERE SP_ID=:SP_ID ORDER BY CHARGE_ID DESC",
                OracleHelper.Connection, new OracleParameter(":SP_ID", spid)))
            {

                while (reader != null && reader.Read())
                {
                    GwChargeLog o = new GwChargeLog();
                    if (this.ReadInfo(reader, o))
                    {
                        list.Add(o);
                    }
                }
            }
            return list;
        }
        /// <summary>
        /// Paged records for one SP_ID. The PAYLOG_ID filter is added only when payLogID is above
        /// 0: 15 gives "WHERE SP_ID=:SP_ID AND PAYLOG_ID=:PAYLOG_ID", while 0 or a negative value
        /// leaves it out.
        /// </summary>
        public List<GwChargeLog> GetChargeLog(string spid,int payLogID, out int recordCount,int pageSize, int pageIndex)
        {
            List<GwChargeLog> list = new List<GwChargeLog>();
            recordCount = 0;
            StringBuilder sql = new StringBuilder();
            List<OracleParameter> parameterList = new List<OracleParameter>();
            // The leading and trailing spaces matter, because the fragments are joined with no
            // separator: "SELECT count(*) as count" needs the leading space, and the later ORDER
            // BY relies on the trailing one.
            sql.Append(" FROM GW_CHARGE_LOG WHERE SP_ID=:SP_ID ");
            parameterList.Add(new OracleParameter(":SP_ID", spid));

            // The condition and its parameter are added together, so placeholders and bound
            // parameters stay in step.
            if (payLogID>0)
            {
                sql.Append("AND PAYLOG_ID=:PAYLOG_ID ");
                parameterList.Add(new OracleParameter(":PAYLOG_ID", payLogID));
            }
            using (OracleDataReader reader = OracleHelper.ExecuteReader("SELECT count(*) as count" + sql, OracleHelper.Connection,parameterList.ToArray()))
            {
                while (reader.Read())
                {
                    recordCount = ReadCount(reader);
                }
            }
            // ORDER BY goes on after the count query has already run, so it is used only by the
            // paged select.
            sql.Append("ORDER BY CHARGE_ID DESC");
            using (OracleDataReader reader = OracleHelper.ExecuteReader(PubConstant.doOracleSql(pageIndex, pageSize, recordCount, "SELECT * " + sql).ToString(),
                OracleHelper.Connection, parameterList.ToArray())
                )
            {
                while (reader != null && reader.Read())
                {
                    GwChargeLog o = new GwChargeLog();
                    if (this.ReadInfo(reader, o))
                    {
                        list.Add(o);
                    }
                }
            }
            return list;
        }

        /// <summary>
        /// spid is a comma-separated list, and each entry gets its own bind variable. For "'A',
        /// 'B'" this gives SP_ID in (:SP_ID0,:SP_ID1) bound to A and B. A payLogID that is not a
        /// number above 0 means any pay log.
        /// </summary>
        public List<GwChargeLog> CLientChargeLogList(string spid, string payLogID,out int recordCount, int pageSize, int pageIndex)
        {
            List<GwChargeLog> list = new List<GwChargeLog>();
            recordCount = 0;
            List<OracleParameter> spParameters = new List<OracleParameter>();
            List<string> spNames = new List<string>();
            // A null spid is treated as empty, and splitting an empty string still gives one
            // element. This keeps at least one bind variable in the IN list, so the SQL never
            // contains "in ()".
            string[] spIDs = (spid ?? string.Empty).Split(',');
            for (int i = 0; i < spIDs.Length; i++)
            {
                string name = ":SP_ID" + i;
                spNames.Add(name);
                // Whitespace is trimmed first, then single quotes, so " 'B'" becomes B.
                spParameters.Add(new OracleParameter(name, spIDs[i].Trim().Trim('\'')));
            }
            // The filter decision uses the converted number, but the parameter is bound with the
            // original payLogID string.
            bool byPayLog = TypeConvert.ToInt32(payLogID) > 0;
            if (byPayLog)
                spParameters.Add(new OracleParameter(":PAYLOG_ID", payLogID));
            // One array serves both queries, because both run the same WHERE clause.
            OracleParameter[] parameterList = spParameters.ToArray();
            // The PAYLOG_ID condition is appended only when its parameter was added above, so the
            // text and the parameter list always match.
            string sql = string.Format("  FROM GW_CHARGE_LOG WHERE SP_ID in ({0})", string.Join(",", spNames)) + (byPayLog ? " AND PAYLOG_ID=:PAYLOG_ID" : "");
            using (OracleDataReader reader = OracleHelper.ExecuteReader("SELECT count(*) as count" + sql, OracleHelper.Connection, parameterList))
            {
                while (reader.Read())
                {
                    recordCount = ReadCount(reader);
                }
            }
            // ORDER BY is added only to the paged select, not to the count query.
            using (OracleDataReader reader = OracleHelper.ExecuteReader(PubConstant.doOracleSql(pageIndex, pageSize, recordCount, "SELECT * " + sql + " ORDER BY CHARGE_ID DESC").ToString(),
                OracleHelper.Connection, parameterList))
            {
                while (reader != null &&reader.Read())
                {
                    GwChargeLog o = new GwChargeLog();
                    if (this.ReadInfo(reader, o))
                    {
                        list.Add(o);
                    }
                }
            }
            return list;
        }
    }
}
