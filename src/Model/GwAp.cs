namespace Model
{
    /// <summary>
    /// An access point (GW_AP): the port that clients submit on, with its access code, carrier
    /// number segments and alarm settings.
    /// </summary>
    public class GwAp
    {
        public int ApID { get; set; }
        public string ApName { get; set; }
        public int ApPort { get; set; }
        public string AccessCode { get; set; }
        public string CMSegments { get; set; }
        public string CTSegments { get; set; }
        public string UNSegments { get; set; }

        /// <summary>
        /// Stored in the ALARM_SETTING column.
        /// </summary>
        public string AlarmData { get; set; }
    }
}
