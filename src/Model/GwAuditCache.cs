using System;

namespace Model
{
    /// <summary>
    /// A message held in GW_AUDIT_CACHE for manual audit, or a group of such messages with the
    /// same content (Cnt is the group size).
    /// </summary>
    public class GwAuditCache
    {
        public string HashCode { get; set; }
        public int StrategyID { get; set; }

        /// <summary>
        /// MSG_CONTENT column.
        /// </summary>
        public string Content { get; set; }

        public int Cnt { get; set; }
        public int DeductPercent { get; set; }
        public AuditingMode AuditingMode { get; set; }
        public DateTime CreateTime { get; set; }
        public string SpID { get; set; }
        public string OpID { get; set; }
        public string ClientID { get; set; }
    }
}
