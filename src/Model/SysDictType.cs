using System;

namespace Model
{
    /// <summary>
    /// A dictionary category (SYS_DICT_TYPE).
    /// </summary>
    public class SysDictType
    {
        public string DictId { get; set; }
        public string DictType { get; set; }
        public string DictName { get; set; }

        /// <summary>
        /// 0 for a live category, 2 once deleted.
        /// </summary>
        public int DelFlag { get; set; }

        public int Status { get; set; }
        public string CreateBy { get; set; }
        public DateTime CreateTime { get; set; }
        public string UpdateBy { get; set; }
        public DateTime UpdateTime { get; set; }
        public string Remark { get; set; }
    }
}
