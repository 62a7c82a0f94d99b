/*
 * Checks GwChargeLogDao against charges joined to their SP and client: SP1 and SP2 belong to
 * client C1 "Acme", SP3 to C2 "Bolt". Charge adds one through the DAO and takes its id as the
 * first entry of GetChargeLog, which lists an SP's charges newest first. The tests cover stored
 * fields, pay state, filtered and paged lists, and lists by SP.
 */
using System;
using System.Linq;
using Model;
using Oracle.DataAccess.Client;
using Xunit;

namespace Dao.Tests
{
    public class GwChargeLogDaoTests
    {
        private readonly GwChargeLogDao dao = new GwChargeLogDao();

        public GwChargeLogDaoTests()
        {
            Db.Clear("GW_CHARGE_LOG", "GW_SP", "GW_CLIENT");
            foreach ((string sp, string client, string name) in new[] { ("SP1", "C1", "Acme"), ("SP2", "C1", "Acme"), ("SP3", "C2", "Bolt") })
            {
                Db.Run("INSERT INTO GW_SP (SP_ID, CLIENT_ID) VALUES (:SP, :C)", new OracleParameter(":SP", sp), new OracleParameter(":C", client));
                // The NOT EXISTS guard writes C1 once although the loop meets it twice.
                Db.Run("INSERT INTO GW_CLIENT (CLIENT_ID, CLIENT_NAME) SELECT :C, :N FROM dual WHERE NOT EXISTS (SELECT 1 FROM GW_CLIENT WHERE CLIENT_ID = :C)",
                    new OracleParameter(":C", client), new OracleParameter(":N", name));
            }
        }

        // Adds a charge and returns its CHARGE_ID (the newest one).
        private int Charge(string sp, long amount, int payLog = 0)
        {
            Assert.True(dao.Add(new GwChargeLog { SpID = sp, Amount = amount, OperatorID = "admin", Remark = "r", PayMentType = 2, PayLogID = payLog, Flag = 7 }));
            return dao.GetChargeLog(sp).First().ChargeID;
        }

        [Fact]
        public void AddGetUpdateStateAndGetLog()
        {
            // 6,000,000,000 is beyond int range, so the amount must come back as a long.
            int id = Charge("SP1", 6000000000L, 42);
            GwChargeLog c = dao.Get(id.ToString());
            // Flag 7 was passed to Add, yet 0 is read back.
            Assert.Equal(("SP1", 6000000000L, "admin", 0, "r", 2, 42), (c.SpID, c.Amount, c.OperatorID, c.Flag, c.Remark, c.PayMentType, c.PayLogID));
            Assert.True((DateTime.Now - c.OccurTime).Duration() < TimeSpan.FromMinutes(1));
            Assert.Equal(c.OccurTime, c.FlushTime);

            Assert.True(dao.UpdatePayState(new GwChargeLog { ChargeID = id, Flag = 1 }));
            Assert.Equal(1, dao.Get(id.ToString()).Flag);
            Assert.False(dao.UpdatePayState(new GwChargeLog { ChargeID = id + 100, Flag = 1 }));

            // GetLog finds a charge by its pay log id; 43 has none and gives null, while Get on an
            // unknown id gives an object with no SpID.
            Assert.Equal(1, dao.GetLog(42).Flag);
            Assert.Null(dao.GetLog(43));
            Assert.Null(dao.Get("0").SpID);
        }

        [Fact]
        public void LoadInfoListFiltersByClientNameSpAndDates()
        {
            int a = Charge("SP1", 10), b = Charge("SP2", 20), c = Charge("SP3", 30);
            // Moving charge a ten days back puts it outside the today-to-tomorrow window.
            Db.Run("UPDATE GW_CHARGE_LOG SET OCCUR_TIME = :T WHERE CHARGE_ID = :ID", new OracleParameter(":T", DateTime.Today.AddDays(-10)), new OracleParameter(":ID", a));
            DateTime from = DateTime.Today, to = DateTime.Today.AddDays(1);

            int count;
            // Null filters are ignored; charges come newest first, with client id and name joined
            // from GW_SP and GW_CLIENT.
            var all = dao.LoadInfoList(null, null, null, from.AddDays(-20), to, out count, 10, 1);
            Assert.Equal(new[] { c, b, a }, all.Select(x => x.ChargeID));
            Assert.Equal(("C2", "Bolt"), (all[0].ClientID, all[0].ClientName));
            Assert.Equal(new[] { c, b }, dao.LoadInfoList(null, null, null, from, to, out count, 10, 1).Select(x => x.ChargeID));
            Assert.Equal(2, count);
            Assert.Equal(new[] { b }, dao.LoadInfoList("C1", "", "", from, to, out count, 10, 1).Select(x => x.ChargeID));
            // "olt" matches part of the client name "Bolt".
            Assert.Equal(new[] { c }, dao.LoadInfoList("", "olt", "", from, to, out count, 10, 1).Select(x => x.ChargeID));
            Assert.Equal(new[] { b }, dao.LoadInfoList(null, "Acme", "SP2", from, to, out count, 10, 1).Select(x => x.ChargeID));
            // Page 2 of size 2 over c, b, a holds only a; count stays 3.
            Assert.Equal(new[] { a }, dao.LoadInfoList(null, null, null, from.AddDays(-20), to, out count, 2, 2).Select(x => x.ChargeID));
            Assert.Equal(3, count);
        }

        [Fact]
        public void ChargeLogsOfSpAndOfSpList()
        {
            int a = Charge("SP1", 10, 5), b = Charge("SP1", 20, 6), c = Charge("SP2", 30), d = Charge("SP3", 40);

            Assert.Equal(new[] { b, a }, dao.GetChargeLog("SP1").Select(x => x.ChargeID));
            int count;
            // Pay log 0 means no pay log filter: count is 2 and page 1 of size 1 is the newest, b;
            // pay log 5 narrows to a.
            Assert.Equal(new[] { b }, dao.GetChargeLog("SP1", 0, out count, 1, 1).Select(x => x.ChargeID));
            Assert.Equal(2, count);
            Assert.Equal(new[] { a }, dao.GetChargeLog("SP1", 5, out count, 10, 1).Select(x => x.ChargeID));
            Assert.Equal(1, count);

            // The SP list works quoted or bare; four charges newest first make page 2 of size 2
            // hold b and a.
            Assert.Equal(new[] { d, b, a }, dao.CLientChargeLogList("'SP1', 'SP3'", "", out count, 10, 1).Select(x => x.ChargeID));
            Assert.Equal(new[] { b, a }, dao.CLientChargeLogList("SP1,SP2,SP3", "", out count, 2, 2).Select(x => x.ChargeID));
            Assert.Equal(4, count);
            Assert.Equal(new[] { b }, dao.CLientChargeLogList("SP1,SP2", "6", out count, 10, 1).Select(x => x.ChargeID));
            Assert.Equal(1, count);
            // A null SP list gives an empty result.
            Assert.Empty(dao.CLientChargeLogList(null, "", out count, 10, 1));
        }
    }
}
