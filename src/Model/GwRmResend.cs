/*
 * Plain data holder with exactly the same property names and types as GwRm, so a report can be
 * copied field by field; a change to one class needs the same change to the other to keep them
 * alike.
 */
using System;

namespace Model
{
    /// <summary>
    /// A delivery report queued for resending (GW_RM_RESEND).
    /// </summary>
    public class GwRmResend
    {
        public string APMID { get; set; }
        public string OPMID { get; set; }
        public string ClientID { get; set; }
        public string SPID { get; set; }
        public int ApID { get; set; }
        public int OpID { get; set; }
        public string AccessCode { get; set; }
        public string Mobile { get; set; }
        public string Stat { get; set; }
        public string SubmitTime { get; set; }
        public string DoneTime { get; set; }
        public DateTime ReportTime { get; set; }
        public string ExtMsg { get; set; }
    }
}
