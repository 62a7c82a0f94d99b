/*
 * Holds one pattern row tied to an SP id and a client id, with its audit status, remark, times and
 * operating account, as plain get/set properties.
 */
using System;
using Common;
using Oracle.DataAccess.Client;
namespace Dao
{
    /**
     * 服务号对应签名表
     */
    public class GwSpPrePattern
    {
        public int PatternID { get; set; }
        public string SpID { get; set; }
        public string PatternContent { get; set; }
        public DateTime CreateTime { get; set; }
        public DateTime AuditTime { get; set; }
        public int AuditStatus { get; set; }
        public string AuditRemark { get; set; }
        public string OperateAccount { get; set; }
        private string clientID;
        public string ClientID {
            get { return clientID; }
            set { clientID = value; }
        }
    }
}
