/*
 * Maintains payment settings rows in GW_CLIENT_PAYMENT: add, update, delete, a single lookup and
 * two list loads, each run through OracleHelper on the shared connection, with rows mapped by
 * ReadInfo. Add takes PAYMENT_ID from GW_CLIENT_PAYMENT_SEQ, while Update, Delete and
 * GetPayMentInfo address an existing PAYMENT_ID. The two list loaders catch any exception, log it
 * with LogHelper.Error and return the rows read so far; the other methods let exceptions reach the
 * caller.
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
    public class GwClientPayMentDao : IDisposable
    {
        /// <summary>
        /// Overwrites every editable column of the row with item.PayMentID, IS_ENABLED included;
        /// returns false when no row has that id.
        /// </summary>
        public bool Update(GwClientPayMent item)
        {
            return OracleHelper.ExecuteSql("update GW_CLIENT_PAYMENT SET PAYMENT_NAME=:PAYMENT_NAME,RECEIVER_NAME=:RECEIVER_NAME,ACCOUNT=:ACCOUNT,"
                + "PARTERNER_ID=:PARTERNER_ID,KEY=:KEY,IS_ENABLED=:IS_ENABLED WHERE PAYMENT_ID=:PAYMENT_ID",
                OracleHelper.Connection,
                new OracleParameter(":PAYMENT_ID", item.PayMentID),
                new OracleParameter(":PAYMENT_NAME", item.PayMentName),
                new OracleParameter(":RECEIVER_NAME", item.ReceiverName),
                new OracleParameter(":ACCOUNT", item.Account),
                new OracleParameter(":PARTERNER_ID", item.PartnerID),
                new OracleParameter(":KEY", item.Key),
                new OracleParameter(":IS_ENABLED", item.IsEnabled)
                ) > 0;
        }

        /// <summary>
        /// Returns true only when a row with that id existed and was removed.
        /// </summary>
        public bool Delete(int payMentID)
        {
            return OracleHelper.ExecuteSql("delete from GW_CLIENT_PAYMENT WHERE PAYMENT_ID=:PAYMENT_ID",
                OracleHelper.Connection,
                new OracleParameter(":PAYMENT_ID", payMentID)
                ) > 0;
        }

        /// <summary>
        /// Never returns null: when no row matches, the freshly constructed GwClientPayMent comes
        /// back unfilled.
        /// </summary>
        public GwClientPayMent GetPayMentInfo(int payMentID)
        {
            GwClientPayMent clientPayment = new GwClientPayMent();
            using (OracleDataReader reader = OracleHelper.ExecuteReader("SELECT * FROM GW_CLIENT_PAYMENT WHERE PAYMENT_ID=:PAYMENT_ID",
                OracleHelper.Connection,new OracleParameter(":PAYMENT_ID", payMentID)))
            {
                if (reader!=null&& reader.Read())
                this.ReadInfo(reader, clientPayment);
            }
            return clientPayment;
        }

        /// <summary>
        /// Returns only rows whose IS_ENABLED is 0, with no ORDER BY, so their order is whatever
        /// the database returns.
        /// </summary>
        public List<GwClientPayMent> LoadPayEnabledList()
        {
            List<GwClientPayMent> list = new List<GwClientPayMent>();
            try
            {
                StringBuilder sql = new StringBuilder();
                sql.Append("SELECT * FROM GW_CLIENT_PAYMENT WHERE IS_ENABLED=0 ");
                using (OracleDataReader reader =OracleHelper.ExecuteReader(sql.ToString(), OracleHelper.Connection))
                {
                    while (reader.Read())
                    {
                        GwClientPayMent item = new GwClientPayMent();
                        if (this.ReadInfo(reader, item))
                        {
                            list.Add(item);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // Rows read before the failure stay in the list. An empty result can therefore
                // mean either no matching rows or a logged error.
                LogHelper.Error(e);
                return list;
            }
            return list;
        }

        /// <summary>
        /// Returns every row whatever its IS_ENABLED value, with the same partial-result behaviour
        /// on error as LoadPayEnabledList.
        /// </summary>
        public List<GwClientPayMent> LoadPayList()
        {
            List<GwClientPayMent> list = new List<GwClientPayMent>();
            try
            {
                StringBuilder sql = new StringBuilder();
                sql.Append("SELECT * FROM GW_CLIENT_PAYMENT");
                using (OracleDataReader reader = OracleHelper.ExecuteReader(sql.ToString(), OracleHelper.Connection))
                {
                    while (reader.Read())
                    {
                        GwClientPayMent item = new GwClientPayMent();
                        if (this.ReadInfo(reader, item))
                        {
                            list.Add(item);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                LogHelper.Error(e);
                return list;
            }
            return list;
        }
        /// <summary>
        /// PAYMENT_ID is drawn from GW_CLIENT_PAYMENT_SEQ, so item.PayMentID is not written.
        /// </summary>
        public bool Add(GwClientPayMent item)
        {
            return OracleHelper.ExecuteSql("INSERT INTO GW_CLIENT_PAYMENT(PAYMENT_ID,PAYMENT_NAME,RECEIVER_NAME,ACCOUNT,PARTERNER_ID,KEY,IS_ENABLED) VALUES(GW_CLIENT_PAYMENT_SEQ.nextval,:PAYMENT_NAME,:RECEIVER_NAME,:ACCOUNT,:PARTERNER_ID,:KEY,:IS_ENABLED)",
                OracleHelper.Connection,
                new OracleParameter(":PAYMENT_NAME", item.PayMentName),
                new OracleParameter(":RECEIVER_NAME", item.ReceiverName),
                new OracleParameter(":ACCOUNT", item.Account),
                new OracleParameter(":PARTERNER_ID", item.PartnerID),
                new OracleParameter(":KEY", item.Key),
                new OracleParameter(":IS_ENABLED", item.IsEnabled)
                ) > 0;
        }
        /// <summary>
        /// Maps each column with 0 or "" as defaults. Always returns true, so both list loaders add
        /// every row.
        /// </summary>
        private bool ReadInfo(OracleDataReader reader, GwClientPayMent o)
        {
            OracleReaderWrapper wapper = new OracleReaderWrapper(reader);
            o.PayMentID = wapper.GetInt("PAYMENT_ID", 0);
            o.PayMentName = wapper.GetString("PAYMENT_NAME", "");
            o.ReceiverName = wapper.GetString("RECEIVER_NAME", "");
            o.Account = wapper.GetString("ACCOUNT", "");
            o.PartnerID = wapper.GetString("PARTERNER_ID", "");
            o.Key = wapper.GetString("KEY", "");
            o.IsEnabled = wapper.GetInt("IS_ENABLED", 0);
            return true;
        }

        public void Dispose()
        {

        }
    }
}
