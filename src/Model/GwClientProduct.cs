namespace Model
{
    /// <summary>
    /// A link between a client and a product (GW_CLIENT_PRODUCT).
    /// </summary>
    public class GwClientProduct
    {
        public string Id { get; set; }
        public string ClientId { get; set; }
        public string ProductId { get; set; }
    }
}
