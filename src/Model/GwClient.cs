namespace Model
{
    /// <summary>
    /// A client (GW_CLIENT). The DAOs only pass it around, so it has no members yet.
    /// </summary>
    public class GwClient
    {
    }
}
