/*
 * Exercises the transfer DAO against GW_TRANSFER and GW_EVENT_LOG, both emptied before each test.
 * Events counts TRANSFER events assigned to SMEXC, and Add and Delete each add one.
 */
using System;
using System.Linq;
using Model;
using Oracle.DataAccess.Client;
using Xunit;

namespace Dao.Tests
{
    public class GwTransferDaoTests
    {
        private readonly GwTransferDao dao = new GwTransferDao();

        public GwTransferDaoTests() => Db.Clear("GW_TRANSFER", "GW_EVENT_LOG");

        private static int Events() =>
            Convert.ToInt32(Db.Scalar("SELECT COUNT(*) FROM GW_EVENT_LOG WHERE EVENT_TYPE=:T AND ASSIGNED_TO=:A", new OracleParameter(":T", "TRANSFER"), new OracleParameter(":A", "SMEXC")));

        [Fact]
        public void AddAndDeleteEachLogAnEvent()
        {
            Assert.True(dao.Add(new GwTransfer { Mobile = "13800000001", Operator = "CU" }));
            Assert.Equal(1, Events());
            Assert.True(dao.IsExitsMobile("13800000001"));
            Assert.False(dao.IsExitsMobile("13800000002"));

            int count;
            // This overload takes the page index first, then the page size.
            GwTransfer t = Assert.Single(dao.LoadInfoList("", out count, 1, 10));
            Assert.Equal(("13800000001", "CU"), (t.Mobile, t.Operator));

            Assert.True(dao.Delete(t.Id));
            Assert.False(dao.IsExitsMobile("13800000001"));
            Assert.Equal(2, Events());
        }

        [Fact]
        public void LoadInfoListFiltersByMobileNewestFirst()
        {
            foreach (string m in new[] { "13800000001", "13900000002", "13800000003" })
                dao.Add(new GwTransfer { Mobile = m, Operator = "CT" });

            int count;
            // The filter "138" keeps two of the three numbers, newest first, and count reports 2.
            Assert.Equal(new[] { "13800000003", "13800000001" }, dao.LoadInfoList("138", out count, 1, 10).Select(t => t.Mobile));
            Assert.Equal(2, count);
            // Page 2 of size 2 over all three rows leaves only the oldest number, while count
            // still gives the full 3.
            Assert.Equal("13800000001", Assert.Single(dao.LoadInfoList("", out count, 2, 2)).Mobile);
            Assert.Equal(3, count);
        }
    }
}
