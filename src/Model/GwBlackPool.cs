using System;

namespace Model
{
    /// <summary>
    /// A blocklist pool (GW_BLACKPOOL), or one of its numbers (GW_BLACKPOOL_MOBILE) when read
    /// from the joined query.
    /// </summary>
    public class GwBlackPool
    {
        public int PoolID { get; set; }
        public string PoolName { get; set; }

        /// <summary>
        /// BLACKPOOL_ID column. In the paged pool list it holds the number of mobiles in the pool.
        /// </summary>
        public int BlackPoolID { get; set; }

        public string MobileSegMent { get; set; }
        public string Mobile { get; set; }
        public DateTime ModifyTime { get; set; }
        public int IsDeleted { get; set; }
    }
}
