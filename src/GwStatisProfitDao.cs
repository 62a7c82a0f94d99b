/*
 * Builds profit statistics from GW_SM_STATIS_V3 by summing six AP and six OP fee columns per time
 * bucket. The bucket is the STATIS_TIME text produced by a TO_CHAR format the caller supplies.
 * StatisOption flags decide whether OP_ID and SP_ID are added to both the select list and the
 * GROUP BY. Each result row becomes a GwStatisProfitItem, and a final item labelled 合计 carries the
 * column totals.
 */
using System;
using System.Collections.Generic;
using Common;
using Model;
using Oracle.DataAccess.Client;

namespace Dao
{
    public class GwStatisProfitDao : IDisposable
    {
        /// <summary>
        /// BETWEEN makes both startTime and endTime inclusive. The list is ordered by the bucket
        /// text and always ends with the total row, so an empty range yields one item with every
        /// fee at 0.
        /// </summary>
        public List<GwStatisProfitItem> Query(DateTime startTime, DateTime endTime, string spID, string opID, string timeExpression, StatisOption so)
        {
            List<GwStatisProfitItem> ret = new List<GwStatisProfitItem>();

            // With both flags set, the select gets "TITLE ,OP_ID,SP_ID" and the GROUP BY ends in
            // ",OP_ID,SP_ID". With neither flag set, rows are grouped by time bucket alone.
            string opChoosed = (so & StatisOption.OPID) == StatisOption.OPID ? ",OP_ID" : "";
            string spChoosed = (so & StatisOption.SpID) == StatisOption.SpID ? ",SP_ID" : "";
            // Doubling single quotes keeps the value inside the quoted TO_CHAR format literal. A
            // null expression becomes an empty format.
            string safeTimeExpression = (timeExpression ?? "").Replace("'", "''");

            using (OracleDataReader Reader = OracleHelper.ExecuteReader(string.Format(
               @"SELECT TO_CHAR(STATIS_TIME,'{0}') AS TITLE {1}{2},
            SUM(AP_FEE0) AP_FEE0, 
            SUM(AP_FEE1) AP_FEE1, 
            SUM(AP_FEE2) AP_FEE2, 
            SUM(AP_FEE3) AP_FEE3, 
            SUM(AP_FEE4) AP_FEE4, 
            SUM(AP_FEE5) AP_FEE5,
            SUM(OP_FEE0) OP_FEE0,  
            SUM(OP_FEE1) OP_FEE1,
            SUM(OP_FEE2) OP_FEE2,
            SUM(OP_FEE3) OP_FEE3,
            SUM(OP_FEE4) OP_FEE4,
            SUM(OP_FEE5) OP_FEE5
            FROM GW_SM_STATIS_V3 WHERE (SP_ID=:SP_ID OR :SP_ID IS NULL) AND (OP_ID=:OP_ID OR :OP_ID IS NULL)  AND STATIS_TIME BETWEEN :START_TIME AND :END_TIME GROUP BY TO_CHAR(STATIS_TIME,'{0}') {1}{2} ORDER BY 1 ASC", safeTimeExpression, opChoosed, spChoosed),
                OracleHelper.Connection,
                new OracleParameter(":START_TIME", startTime), new OracleParameter(":END_TIME", endTime), new OracleParameter(":SP_ID", spID), new OracleParameter(":OP_ID", opID)))
            {
                // This is the accumulator for the total row. Its Title is the label, and its OPID
                // and SpID are never set.
                GwStatisProfitItem stat = new GwStatisProfitItem();
                stat.Title = "合计";
                while (Reader != null && Reader.Read())
                {
                    GwStatisProfitItem item = new GwStatisProfitItem();

                    OracleReaderWrapper reader = new OracleReaderWrapper(Reader);

                    item.Title = reader.GetString("TITLE", "");

                    // OP_ID and SP_ID are in the result only when the matching StatisOption flag
                    // put them in the query.
                    item.OPID = reader.GetInt("OP_ID", 0);
                    item.SpID = reader.GetString("SP_ID", "");
                    item.APFee0 = reader.GetInt("AP_Fee0", 0);
                    item.APFee1 = reader.GetInt("AP_Fee1", 0);
                    item.APFee2 = reader.GetInt("AP_Fee2", 0);
                    item.APFee3 = reader.GetInt("AP_Fee3", 0);
                    item.APFee4 = reader.GetInt("AP_Fee4", 0);
                    item.APFee5 = reader.GetInt("AP_Fee5", 0);
                    item.OPFee0 = reader.GetInt("OP_Fee0", 0);
                    item.OPFee1 = reader.GetInt("OP_Fee1", 0);
                    item.OPFee2 = reader.GetInt("OP_Fee2", 0);
                    item.OPFee3 = reader.GetInt("OP_Fee3", 0);
                    item.OPFee4 = reader.GetInt("OP_Fee4", 0);
                    item.OPFee5 = reader.GetInt("OP_Fee5", 0);

                    ret.Add(item);

                    stat.APFee0 += item.APFee0;
                    stat.APFee1 += item.APFee1;
                    stat.APFee2 += item.APFee2;
                    stat.APFee3 += item.APFee3;
                    stat.APFee4 += item.APFee4;
                    stat.APFee5 += item.APFee5;
                    stat.OPFee0 += item.OPFee0;
                    stat.OPFee1 += item.OPFee1;
                    stat.OPFee2 += item.OPFee2;
                    stat.OPFee3 += item.OPFee3;
                    stat.OPFee4 += item.OPFee4;
                    stat.OPFee5 += item.OPFee5;
                }

                ret.Add(stat);
            }
            return ret;
        }

        #region IDisposable 成员

        public void Dispose()
        {

        }

        #endregion
    }

    /// <summary>
    /// Represents one output row: fee sums for one bucket, plus OP and SP identity when the query
    /// grouped by them.
    /// </summary>
    public class GwStatisProfitItem
    {
        public string Title { get; set; }
        public int OPID { get; set; }
        public string SpID { get; set; }
        public int APFee0 { get; set; }
        public int APFee1 { get; set; }
        public int APFee2 { get; set; }
        public int APFee3 { get; set; }
        public int APFee4 { get; set; }
        public int APFee5 { get; set; }
        public int OPFee0 { get; set; }
        public int OPFee1 { get; set; }
        public int OPFee2 { get; set; }
        public int OPFee3 { get; set; }
        public int OPFee4 { get; set; }
        public int OPFee5 { get; set; }
    }
}
