using System;

namespace Model
{
    /// <summary>
    /// A user operation log entry (SYS_OPERATION_LOG).
    /// </summary>
    public class SysOperationLog
    {
        public int LogID { get; set; }
        public string UserName { get; set; }

        /// <summary>
        /// RAMARK column (the remark text).
        /// </summary>
        public string Ramark { get; set; }

        public DateTime CreateTime { get; set; }
        public string IP { get; set; }
        public int MenuID { get; set; }
        public int RefID { get; set; }
    }
}
