using System;

namespace Model
{
    /// <summary>
    /// A channel group (GW_OP_GROUP).
    /// </summary>
    public class GwOpGroup
    {
        public int GroupID { get; set; }
        public string GroupName { get; set; }
        public string GroupData { get; set; }
        public DateTime CreateTime { get; set; }
    }
}
