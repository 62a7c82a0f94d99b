using System;

namespace Model
{
    /// <summary>
    /// An order (GW_ORDER). Company, ClientName, ProductName and Auditor come from joined tables.
    /// </summary>
    public class GwOrder
    {
        public string OrderId { get; set; }
        public string SpId { get; set; }
        public string ClientId { get; set; }
        public string Company { get; set; }
        public string ClientName { get; set; }
        public string ProductId { get; set; }
        public string ProductName { get; set; }
        public string ComboId { get; set; }
        public int BasicNum { get; set; }
        public int GivingNum { get; set; }
        public int Price { get; set; }
        public int OrderNumTotal { get; set; }
        public int OrderAmountTotal { get; set; }
        public int PayAmount { get; set; }
        public int BeforeBalanceNum { get; set; }
        public string Creator { get; set; }
        public DateTime CreateTime { get; set; }

        /// <summary>
        /// Comma-separated names of the users who audited the order.
        /// </summary>
        public string Auditor { get; set; }

        public int Status { get; set; }
        public string Remark { get; set; }
    }
}
