/*
 * Plain data holder for one charge record, with settable properties and no logic of its own.
 */
using System;

namespace Model
{
    /// <summary>
    /// A charge record (GW_CHARGE_LOG); ClientID and ClientName come from GW_CHARGE_LOG_VIEW.
    /// </summary>
    public class GwChargeLog
    {
        public int ChargeID { get; set; }
        public string ClientID { get; set; }
        public string ClientName { get; set; }
        public string SpID { get; set; }
        public DateTime OccurTime { get; set; }
        /// <summary>
        /// Amount is a long, unlike the int fields here, so it can hold values beyond the int
        /// range.
        /// </summary>
        public long Amount { get; set; }
        public string OperatorID { get; set; }
        public int Flag { get; set; }
        public DateTime FlushTime { get; set; }
        public string Remark { get; set; }
        public int PayMentType { get; set; }
        public int PayLogID { get; set; }
    }
}
