namespace Model
{
    /// <summary>
    /// A transfer number (GW_TRANSFER).
    /// </summary>
    public class GwTransfer
    {
        public int Id { get; set; }
        public string Mobile { get; set; }
        public string Operator { get; set; }
    }
}
