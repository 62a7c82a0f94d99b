/*
 * Plain data holder for one submitted message record, with settable properties and no logic. Many
 * fields come in AP and OP pairs, such as ids, message ids, results and fee counts.
 */
using System;

namespace Model
{
    /// <summary>
    /// A submitted message record from the daily LG_SM_yyyyMMdd log tables.
    /// </summary>
    public class GwSm
    {
        public string APMID { get; set; }
        public string OPMID { get; set; }
        public int ApID { get; set; }
        public int OpID { get; set; }
        public string ClientID { get; set; }
        public string SPID { get; set; }
        public string ExtNo { get; set; }
        public string AccessCode { get; set; }
        public string Mobile { get; set; }
        public int PkTotal { get; set; }
        public int PkNumber { get; set; }
        public int Tppid { get; set; }
        public int Tpudhi { get; set; }
        public int Priority { get; set; }
        public int RdFlag { get; set; }
        public int MsgFormat { get; set; }
        public int MsgLength { get; set; }
        public string MsgContent { get; set; }
        public int APResult { get; set; }

        /// <summary>
        /// AP_SUBMIT_TIME column.
        /// </summary>
        public DateTime SubmitTime { get; set; }

        public int OPResult { get; set; }
        /// <summary>
        /// OpSubmitTime and OpDeliverTime, like SubmitTime, are non-nullable, so a record that
        /// lacks them holds DateTime.MinValue until they are set.
        /// </summary>
        public DateTime OpSubmitTime { get; set; }
        public DateTime OpDeliverTime { get; set; }
        public string Stat { get; set; }
        public int APFeeCount { get; set; }
        public int OPFeeCount { get; set; }
        public string OpName { get; set; }
        public int ResendStatus { get; set; }
        public int ResendFlag { get; set; }
    }
}
