using System;

namespace Model
{
    /// <summary>
    /// A dictionary entry (SYS_DICT_DATA) under a SysDictType.
    /// </summary>
    public class SysDictData
    {
        public string DictId { get; set; }
        public string DictValue { get; set; }
        public string DictLabel { get; set; }
        public string DictType { get; set; }
        public int DictSort { get; set; }
        public int ParanSource { get; set; }

        /// <summary>
        /// 0 for a live entry, 2 once deleted.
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
