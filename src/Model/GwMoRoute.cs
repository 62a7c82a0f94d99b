namespace Model
{
    /// <summary>
    /// An MO forwarding rule (GW_MO_ROUTE): which SP receives uplink messages from a channel and
    /// access code.
    /// </summary>
    public class GwMoRoute
    {
        public int RouteID { get; set; }
        public int Priority { get; set; }
        public int OpID { get; set; }
        public string AccessCode { get; set; }
        public string SpID { get; set; }
        public int IsManual { get; set; }
    }
}
