namespace Model
{
    /// <summary>
    /// AUDITING_STATUS of a GW_AUDIT_CACHE row.
    /// </summary>
    public enum AuditingStatus
    {
        /// <summary>
        /// Failed the automatic content audit and waits in the cache for manual audit; the
        /// pending count in GwAuditCacheDao.GetSendAudit is AUDITING_STATUS=0.
        /// </summary>
        AUDIT_FAILED = 0
    }
}
