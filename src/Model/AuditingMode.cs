namespace Model
{
    /// <summary>
    /// AUDITING_MODE of a GW_AUDIT_CACHE row; the audit lists show modes 1 and 2.
    /// </summary>
    public enum AuditingMode
    {
        /// <summary>
        /// Held because the content matched a strategy keyword.
        /// </summary>
        ByKeyword = 1
    }
}
