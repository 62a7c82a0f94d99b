/*
 * Plain data holder for one workflow, with string ids and an int Status.
 */
namespace Model
{
    /// <summary>
    /// A workflow (SYS_FLOW).
    /// </summary>
    public class SysFlow
    {
        public string Id { get; set; }
        public string FlowCode { get; set; }
        public string FlowName { get; set; }
        public string FlowGroup { get; set; }
        public int Status { get; set; }
    }
}
