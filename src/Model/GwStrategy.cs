namespace Model
{
    /// <summary>
    /// A content-filtering strategy (GW_STRATEGY) with its word list and pattern list.
    /// </summary>
    public class GwStrategy
    {
        public int StrategyId { get; set; }
        public string StrategyName { get; set; }
        public string WordList { get; set; }
        public string PatternList { get; set; }
    }
}
