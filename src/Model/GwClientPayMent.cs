namespace Model
{
    /// <summary>
    /// A payment channel (GW_CLIENT_PAYMENT).
    /// </summary>
    public class GwClientPayMent
    {
        public int PayMentID { get; set; }
        public string PayMentName { get; set; }
        public string ReceiverName { get; set; }
        public string Account { get; set; }

        /// <summary>
        /// PARTERNER_ID column.
        /// </summary>
        public string PartnerID { get; set; }

        public string Key { get; set; }

        /// <summary>
        /// IS_ENABLED column; 0 is the enabled value.
        /// </summary>
        public int IsEnabled { get; set; }
    }
}
