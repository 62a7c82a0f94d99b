using System;

namespace Dao
{
    /// <summary>
    /// 扩展配置包括：扩展号码的流向，扩展号码的类型，号段，短信内容长度等
    /// </summary>
    public class GwDiverter
    {
        /// <summary>
        /// 标识
        /// </summary>
        public int DiverterID { get; set; }

        /// <summary>
        /// 扩展号码的流向
        /// </summary>
        public String DiverterName { get; set; }

        /// <summary>
        /// json格式的内容，包括扩展号码的类型，号段，短信内容长度等
        /// </summary>
        public String Content { get; set; }

        /// <summary>
        /// CreateTime is the time the record was created.
        /// </summary>
        public DateTime CreateTime { get; set; }

    }
}
