/*
 * Holds one routing rule as a JSON object: keywords, message length bounds, three parallel groups
 * of OPID, ExtNo and ExtParams prefixed CM, CU and CT, plus a Mode code, segments,
 * extension-number mode and province.
 */
using System;
using Newtonsoft.Json;
namespace Dao
{
    /// <summary>
    /// Json.NET serializes this class as an object of its public properties.
    /// </summary>
    [JsonObject]
    public class GwDiverterItem
    {
        public String Keywords { get; set; }

        public int SmMaxLength { get; set; }

        public int SmMinLength { get; set; }

        public int CMOPID { get; set; }

        public int CUOPID { get; set; }

        public int CTOPID { get; set; }

        public String CMExtNo { get; set; }

        public String CUExtNo { get; set; }

        public String CTExtNo { get; set; }

        public String CMExtParams { get; set; }

        public String CTExtParams { get; set; }

        public String CUExtParams { get; set; }

        /// <summary>
        ///    0:正常转网关  1:号码限制  2：网关分配   4:省份分配  3: 移动企业短代码转发
        /// </summary>
        public int Mode { get; set; }

        public string Segments { get; set; }

        public string ExtNoMode { get; set; }

        public string Province { get; set; }
    }
}
