/*
 * Plain data holder for one product, with settable properties and no logic. The Cm, Cu and Ct
 * triples hold one value per carrier in three parallel shapes: a channel id, a group id and extra
 * parameters.
 */
using System;

namespace Model
{
    /// <summary>
    /// A front-end product (GW_PRODUCT), with its per-carrier routing and price.
    /// </summary>
    public class GwProduct
    {
        public string Id { get; set; }
        public string Name { get; set; }
        public string Icon { get; set; }
        public string Instructions { get; set; }
        public int Classes { get; set; }
        public string ParentId { get; set; }
        public string Path { get; set; }
        public int IsDefault { get; set; }
        public int IsEnable { get; set; }
        public int Sort { get; set; }
        public int RouterType { get; set; }
        /// <summary>
        /// These three ids parallel the Groupid and ExtParams triples below; when unset, the ints
        /// stay 0 and the strings stay null.
        /// </summary>
        public int CmOpId { get; set; }
        public int CuOpId { get; set; }
        public int CtOpId { get; set; }
        public int CmGroupid { get; set; }
        public int CuGroupid { get; set; }
        public int CtGroupid { get; set; }
        public string CmExtParams { get; set; }
        public string CuExtParams { get; set; }
        public string CtExtParams { get; set; }
        public int Price { get; set; }
        public int GivingNum { get; set; }
        public string ClientIds { get; set; }
        public string Remark { get; set; }
        /// <summary>
        /// CreateTime and UpdateTime are non-nullable, so an unset time reads as DateTime.MinValue.
        /// </summary>
        public DateTime CreateTime { get; set; }
        public string Creator { get; set; }
        public DateTime UpdateTime { get; set; }
        public string Updateor { get; set; }
    }
}
