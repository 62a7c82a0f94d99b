namespace Dao
{
    /// <summary>
    /// 查询统计V3条目
    /// </summary>
    public class GwStatisV3Item
    {
        /// <summary>
        /// 统计ID，用于索引，一般为通道编号
        /// </summary>
        public string Title { get; set; }

        /// <summary>
        /// AP-side channel number of the row.
        /// </summary>
        public int APID { get; set; }

        /// <summary>
        /// OP-side channel number of the row.
        /// </summary>
        public int OPID { get; set; }

        /// <summary>
        /// SP ID the counts are grouped by.
        /// </summary>
        public string SpID { get; set; }

        /// <summary>
        /// Client ID the counts are grouped by.
        /// </summary>
        public string ClientID { get; set; }

        /// <summary>
        /// AP成功数量
        /// </summary>
        public int APStatus0 { get; set; }

        /// <summary>
        /// AP失败数量
        /// </summary>
        public int APStatus1 { get; set; }

        /// <summary>
        /// AP等待数量
        /// </summary>
        public int APStatus2 { get; set; }

        /// <summary>
        /// AP超时数量
        /// </summary>
        public int APStatus3 { get; set; }

        /// <summary>
        /// AP黑名单数量
        /// </summary>
        public int APStatus4 { get; set; }

        /// <summary>
        /// AP敏感词数量
        /// </summary>
        public int APStatus5 { get; set; }

        /// <summary>
        /// OP已发送数量
        /// </summary>
        public int OPStatus0 { get; set; }

        /// <summary>
        /// OP发送失败数量
        /// </summary>
        public int OPStatus1 { get; set; }

        /// <summary>
        /// OP等待数量
        /// </summary>
        public int OPStatus2 { get; set; }

        /// <summary>
        /// OP状态报告成功数量
        /// </summary>
        public int OPStatus3 { get; set; }

        /// <summary>
        /// OP状态报告失败数量
        /// </summary>
        public int OPStatus4 { get; set; }

        /// <summary>
        /// OP超时数量
        /// </summary>
        public int OPStatus5 { get; set; }
    }
}
