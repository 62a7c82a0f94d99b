using System;

namespace Model
{
    /// <summary>
    /// One audit step of an order (GW_ORDER_AUDIT).
    /// </summary>
    public class GwOrderAudit
    {
        public string AuditId { get; set; }
        public string OrderId { get; set; }
        public int AuditSort { get; set; }
        public int AuditStatus { get; set; }
        public string Auditor { get; set; }
        public string AuditReason { get; set; }
        public DateTime AuditTime { get; set; }
    }
}
