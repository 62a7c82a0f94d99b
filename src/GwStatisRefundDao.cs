/*
 * Handles refund work on GW_SM_STATIS_V3. It offers a grouped report of six AP and six OP status
 * sums per time bucket and client. GetClientPrice reads PRICE from GW_SP, and GetMothStatisData
 * reads the stored AP_REFUND for a period. RetiredUpdate writes that AP_REFUND value and logs a
 * charge entry in one PL/SQL block.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Common;
using Model;
using Oracle.DataAccess.Client;

namespace Dao
{
    public class GwStatisRefundDao : IDisposable
    {
        /// <summary>
        /// Works like the profit query but always groups by CLIENT_ID too, and only the SpID flag
        /// of StatisOption changes the grouping. The list always ends with a 合计 item holding column
        /// totals, even when no rows match.
        /// </summary>
        public List<GwStatisReturnItem> Query(DateTime startTime, DateTime endTime, string spID, string timeExpression, StatisOption so)
        {
            List<GwStatisReturnItem> ret = new List<GwStatisReturnItem>();
            string spChoosed = (so & StatisOption.SpID) == StatisOption.SpID ? ",SP_ID" : "";
            // Single quotes are doubled so the format stays inside its quoted literal. A null
            // value becomes an empty format.
            string safeTimeExpression = (timeExpression ?? "").Replace("'", "''");
            using (OracleDataReader Reader = OracleHelper.ExecuteReader(string.Format(@"SELECT TO_CHAR(STATIS_TIME,'{0}') AS TITLE {1},CLIENT_ID,
            SUM(AP_STATUS0) AP_STATUS0,
            SUM(AP_STATUS1) AP_STATUS1,
            SUM(AP_STATUS2) AP_STATUS2,
            SUM(AP_STATUS3) AP_STATUS3,
            SUM(AP_STATUS4) AP_STATUS4,
            SUM(AP_STATUS5) AP_STATUS5,
            SUM(OP_STATUS0) OP_STATUS0,
            SUM(OP_STATUS1) OP_STATUS1,
            SUM(OP_STATUS2) OP_STATUS2,
            SUM(OP_STATUS3) OP_STATUS3,
            SUM(OP_STATUS4) OP_STATUS4,
            SUM(OP_STATUS5) OP_STATUS5 
            FROM GW_SM_STATIS_V3 WHERE (SP_ID=:SP_ID OR :SP_ID IS NULL) AND STATIS_TIME BETWEEN :START_TIME AND :END_TIME GROUP BY TO_CHAR(STATIS_TIME,'{0}') {1},CLIENT_ID ORDER BY 1 ASC", safeTimeExpression, spChoosed),
               OracleHelper.Connection,
               new OracleParameter(":START_TIME", startTime), new OracleParameter(":END_TIME", endTime), new OracleParameter(":SP_ID", spID)))
            {
                GwStatisReturnItem stat = new GwStatisReturnItem();
                stat.Title = "合计";
                while (Reader != null && Reader.Read())
                {
                    GwStatisReturnItem item = new GwStatisReturnItem();

                    OracleReaderWrapper reader = new OracleReaderWrapper(Reader);

                    item.Title = reader.GetString("TITLE", "");
                    // SP_ID is present only when the SpID flag added it to the query.
                    item.SpID = reader.GetString("SP_ID", "");
                    item.ClientID = reader.GetString("CLIENT_ID", "");
                    item.APStatus0 = reader.GetInt("AP_STATUS0", 0);
                    item.APStatus1 = reader.GetInt("AP_STATUS1", 0);
                    item.APStatus2 = reader.GetInt("AP_STATUS2", 0);
                    item.APStatus3 = reader.GetInt("AP_STATUS3", 0);
                    item.APStatus4 = reader.GetInt("AP_STATUS4", 0);
                    item.APStatus5 = reader.GetInt("AP_STATUS5", 0);
                    item.OPStatus0 = reader.GetInt("OP_STATUS0", 0);
                    item.OPStatus1 = reader.GetInt("OP_STATUS1", 0);
                    item.OPStatus2 = reader.GetInt("OP_STATUS2", 0);
                    item.OPStatus3 = reader.GetInt("OP_STATUS3", 0);
                    item.OPStatus4 = reader.GetInt("OP_STATUS4", 0);
                    item.OPStatus5 = reader.GetInt("OP_STATUS5", 0);

                    ret.Add(item);

                    stat.APStatus0 += item.APStatus0;
                    stat.APStatus1 += item.APStatus1;
                    stat.APStatus2 += item.APStatus2;
                    stat.APStatus3 += item.APStatus3;
                    stat.APStatus4 += item.APStatus4;
                    stat.APStatus5 += item.APStatus5;

                    stat.OPStatus0 += item.OPStatus0;
                    stat.OPStatus1 += item.OPStatus1;
                    stat.OPStatus2 += item.OPStatus2;
                    stat.OPStatus3 += item.OPStatus3;
                    stat.OPStatus4 += item.OPStatus4;
                    stat.OPStatus5 += item.OPStatus5;
                }

                ret.Add(stat);
            }
            return ret;
        }

        public DataTable GetMothStatisData(string spID, DateTime startTime, DateTime endTime)
        {
            // The range is half-open: STATIS_TIME >= start and < end. rownum=1 limits the table to
            // at most one row, taken from whichever row Oracle returns first.
            string sqlStr = "select AP_REFUND from GW_SM_STATIS_V3 where SP_ID=:SP_ID and STATIS_TIME >= :START_TIME and STATIS_TIME < :END_TIME and rownum=1";
            return OracleHelper.Execute(sqlStr, OracleHelper.Connection,
                new OracleParameter(":START_TIME", startTime),
                new OracleParameter(":END_TIME", endTime), 
                new OracleParameter(":SP_ID", spID));
        }

        public DataTable GetClientPrice(string spID)
        {
            // Returns a table with at most one PRICE row for the SP, or no rows when the SP is
            // absent.
            return OracleHelper.Execute("SELECT PRICE FROM GW_SP T WHERE SP_ID=:SP_ID AND ROWNUM=1", OracleHelper.Connection,
                new OracleParameter(":SP_ID", spID));
        }

        public bool RetiredUpdate(string spID, DateTime startTime, DateTime endTime, int reFund, int txtrefund, int price, string operatorID)
        {
            // AP_REFUND is set to reFund plus txtrefund rather than incremented in SQL. With
            // reFund 100 and txtrefund 50, every matching row gets 150.
            int result = reFund + txtrefund;
            // The division by 1000 is used only in the remark text. The logged AMOUNT uses the raw
            // price, so txtrefund 50 at price 45 gives AMOUNT 2250 and a remark price of 0.045.
            double costPrice = Convert.ToDouble(price)/1000;
            // Only the year and month of startTime are kept. They are joined as year-month, parsed
            // back, and formatted as year年MM月 with a two-digit month.
            string dateTime = Convert.ToDateTime(startTime.Year.ToString() + "-" + startTime.Month.ToString()).ToString("yyyy年MM月");
            // The UPDATE touches every row of the SP in the half-open period. The INSERT adds one
            // GW_CHARGE_LOG row stamped with sysdate. Both run as one anonymous block in a single
            // call.
            const string sqlStr = @"BEGIN
                    UPDATE GW_SM_STATIS_V3 SET AP_REFUND=:AP_REFUND WHERE SP_ID=:SP_ID AND STATIS_TIME >= :START_TIME AND STATIS_TIME < :END_TIME;
                    insert into GW_CHARGE_LOG(CHARGE_ID,SP_ID,OCCUR_TIME,AMOUNT,OPERATOR_ID,FLAG,FLUSH_TIME,REMARK,PAYMENT_TYPE,PAYLOG_ID) values(GW_CHARGE_LOG_SEQ.nextval,:SP_ID,sysdate,:AMOUNT,:OPERATOR_ID,0,sysdate,:REMARK,0,0);
                END;";
            OracleParameter[] parameter = new OracleParameter[7];
            parameter[0] = new OracleParameter(":START_TIME", startTime);
            parameter[1] = new OracleParameter(":END_TIME", endTime);
            parameter[2] = new OracleParameter(":SP_ID", spID);
            parameter[3] = new OracleParameter(":AP_REFUND", result);
            parameter[4] = new OracleParameter(":AMOUNT", txtrefund * price);
            parameter[5] = new OracleParameter(":OPERATOR_ID", operatorID);
            // The remark records the refunded count, the price per message in yuan, and the refund
            // month.
            parameter[6] = new OracleParameter(":REMARK", "返还条数：" + txtrefund + "，返还价格：" + costPrice + "(元/条)，返还时间：" + dateTime);
            OracleHelper.ExecuteSql(sqlStr, OracleHelper.Connection, parameter);
            return true;
        } 

        #region IDisposable 成员

        public void Dispose()
        {

        }

        #endregion
    }

    /// <summary>
    /// Represents one output row of the refund report: status sums for one bucket and client. SpID
    /// is filled only when the query grouped by SP.
    /// </summary>
    public class GwStatisReturnItem
    {
        public int APStatus0 { get; set; }
        public int APStatus1 { get; set; }
        public int APStatus2 { get; set; }
        public int APStatus3 { get; set; }
        public int APStatus4 { get; set; }
        public int APStatus5 { get; set; }
        public string ClientID { get; set; }
        public int OPStatus0 { get; set; }
        public int OPStatus1 { get; set; }
        public int OPStatus2 { get; set; }
        public int OPStatus3 { get; set; }
        public int OPStatus4 { get; set; }
        public int OPStatus5 { get; set; }
        public string SpID { get; set; }
        public string Title { get; set; }
    }
}
