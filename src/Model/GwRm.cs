/*
 * Plain data holder for one delivery report. SubmitTime and DoneTime are kept as strings, while
 * ReportTime is a DateTime, so only ReportTime defaults to DateTime.MinValue when unset.
 */
using System;

namespace Model
{
    /// <summary>
    /// A delivery report from the daily LG_RM_yyyyMMdd tables.
    /// </summary>
    public class GwRm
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
