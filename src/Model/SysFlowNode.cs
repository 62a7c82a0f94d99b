namespace Model
{
    /// <summary>
    /// A workflow step (SYS_FLOW_NODE) and the users who may act on it.
    /// </summary>
    public class SysFlowNode
    {
        public string Id { get; set; }
        public string FlowNodeCode { get; set; }
        public string FlowNodeName { get; set; }
        public string RoleId { get; set; }

        /// <summary>
        /// Comma-separated user ids.
        /// </summary>
        public string UserId { get; set; }

        public int BusinessType { get; set; }
        public string Remark { get; set; }
    }
}
