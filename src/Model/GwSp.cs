namespace Model
{
    /// <summary>
    /// A service provider account (GW_SP). The DAOs only pass it around, so it has no members yet.
    /// </summary>
    public class GwSp
    {
    }
}
