using System;

namespace Model
{
    /// <summary>
    /// A mobile number segment and its home area (GW_MOBILEAREA).
    /// </summary>
    public class GwMobileArea
    {
        public int ID { get; set; }
        public string MobileSegment { get; set; }
        public string City { get; set; }
        public string Province { get; set; }
        public string CardType { get; set; }
        public DateTime LastUpdateTime { get; set; }
        public int IsDeleted { get; set; }
    }
}
