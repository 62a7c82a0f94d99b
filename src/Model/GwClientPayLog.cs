using System;

namespace Model
{
    /// <summary>
    /// A client payment order (GW_CLIENT_PAYLOG).
    /// </summary>
    public class GwClientPayLog
    {
        public int PayLogID { get; set; }
        public string SPID { get; set; }

        /// <summary>
        /// CRATE_TIME column (creation time).
        /// </summary>
        public DateTime CrateTime { get; set; }

        /// <summary>
        /// COMPPLETE_TIME column (time of the last state change).
        /// </summary>
        public DateTime ComppLeteTime { get; set; }

        public string ClientID { get; set; }
        public string ReceiverName { get; set; }
        public int Amount { get; set; }
        public long Balance { get; set; }
        public long Price { get; set; }
        public int PayMentID { get; set; }
        public string PayMentName { get; set; }
        public int State { get; set; }
        public string Remark { get; set; }
    }
}
