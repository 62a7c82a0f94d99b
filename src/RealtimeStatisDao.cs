using Common;
using Model;

namespace Dao
{
    /// <summary>
    /// 实时数据入条目相关接口
    /// </summary>
    public class GwRealtimeStatisItemIn
    {
        /// <summary>
        /// AP通道编号
        /// </summary>
        public int ApID
        {
            get;
            set;
        }

        /// <summary>
        /// AP通道接收数量统计
        /// </summary>
        public int ApInCount
        {
            // Total messages received on this AP channel.
            get;
            set;
        }

        /// <summary>
        /// AP通道待提交数量统计
        /// </summary>
        public int ApPendingCount
        {
            // Messages received but not yet submitted onward.
            get;
            set;
        }

        /// <summary>
        /// AP通道入队列速度
        /// </summary>
        public int ApInThreshold
        {
            // Inbound speed held as an int, with no unit set here.
            get;
            set;
        }

        /// <summary>
        /// AP通道出队列速度
        /// </summary>
        public int ApPendingThreshold
        {
            // Outbound speed held as an int, with no unit set here.
            get;
            set;
        }

        /// <summary>
        /// AP通道名称
        /// </summary>
        public string ApName
        {
            get;
            set;
        }
    }

    /// <summary>
    /// 实时数据出条目相关接口
    /// </summary>
    public class GwRealtimeStatisItemOut
    {
        /// <summary>
        /// OP通道编号
        /// </summary>
        public int OpID
        {
            get;
            set;
        }

        /// <summary>
        /// OP通道提交数量统计
        /// </summary>
        public int OpOutCount
        {
            get;
            set;
        }

        /// <summary>
        /// OP通道提交成功数量统计
        /// </summary>
        public int OpSuccessCount
        {
            get;
            set;
        }

        /// <summary>
        /// OP通道提交失败数量统计
        /// </summary>
        public int OpFailedCount
        {
            get;
            set;
        }

        /// <summary>
        /// OP通道回执率
        /// </summary>
        public int OpReportRatioThreshold
        {
            // The receipt ratio is held as an int, so it can only be a whole number such as a
            // percentage.
            get;
            set;
        }

        /// <summary>
        /// OP通道成功率
        /// </summary>
        public int OpSuccessRatioThreshold
        {
            // The success ratio is also an int, so fractions are lost unless it is scaled first.
            get;
            set;
        }

        /// <summary>
        /// OP通道提交速度
        /// </summary>
        public int OpOutThreshold
        {
            // Submit speed held as an int, with no unit set here.
            get;
            set;
        }

        /// <summary>
        /// OP通道名称
        /// </summary>
        public string OpName
        {
            get;
            set;
        }
    }
}
