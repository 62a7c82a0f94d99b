/*
 * Exercises the refund statistics DAO against Oracle tables. Each test seeds GW_SM_STATIS_V3
 * through Row, where AP_STATUSn is ap + n and OP_STATUSn is op + n. The tests check the per-client
 * sums and trailing totals row that Query builds, and the AP_REFUND write that RetiredUpdate makes
 * together with its GW_CHARGE_LOG entry. The constructor clears the tables, and xUnit builds a
 * fresh instance for every test, so each test starts empty. The last test shows that the refund
 * update and the log insert stand or fall together.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Oracle.DataAccess.Client;
using Xunit;

namespace Dao.Tests
{
    public class GwStatisRefundDaoTests
    {
        private readonly GwStatisRefundDao dao = new GwStatisRefundDao();
        /// <summary>
        /// First day of the month; every query and refund range in these tests is built from it.
        /// </summary>
        private static readonly DateTime Month = new DateTime(2024, 3, 1);

        public GwStatisRefundDaoTests() => Db.Clear("GW_SM_STATIS_V3", "GW_SP", "GW_CHARGE_LOG");

        // One statistics row: AP_STATUSn = ap + n, OP_STATUSn = op + n.
        private static void Row(DateTime time, string sp, string client, int ap, int op) =>
            Db.Run("INSERT INTO GW_SM_STATIS_V3(STATIS_TIME,SP_ID,CLIENT_ID,AP_STATUS0,AP_STATUS1,AP_STATUS2,AP_STATUS3,AP_STATUS4,AP_STATUS5," +
                "OP_STATUS0,OP_STATUS1,OP_STATUS2,OP_STATUS3,OP_STATUS4,OP_STATUS5) VALUES(:T,:SP,:CL,:A,:A+1,:A+2,:A+3,:A+4,:A+5,:O,:O+1,:O+2,:O+3,:O+4,:O+5)",
                new OracleParameter(":T", time), new OracleParameter(":SP", sp), new OracleParameter(":CL", client),
                new OracleParameter(":A", ap), new OracleParameter(":O", op));

        /// <summary>
        /// Client C1 has two in-range rows, so its sums add up: AP_STATUS0 = 10 + 1 = 11 and
        /// OP_STATUS1 = 21 + 3 = 24. With StatisOption.None the SpID comes back empty, and the
        /// totals row carries null for both IDs.
        /// </summary>
        [Fact]
        public void Query_StatusSumsPerClientWithTotalsRow()
        {
            Row(Month, "SP1", "C1", 10, 20);
            Row(Month.AddDays(1), "SP2", "C1", 1, 2);
            Row(Month, "SP3", "C2", 100, 200);
            Row(Month.AddMonths(1), "SP1", "C1", 5000, 5000);   // after the end

            // The end is the sixth of the month, so the April row with 5000 stays out of every
            // sum.
            List<GwStatisReturnItem> r = dao.Query(Month, Month.AddDays(5), "", "YYYY-MM", StatisOption.None);
            Assert.Equal(new[] { ("2024-03", "", "C1", 11, 24), ("2024-03", "", "C2", 100, 201), ("合计", null, null, 111, 225) },
                r.Select(i => (i.Title, i.SpID, i.ClientID, i.APStatus0, i.OPStatus1)).OrderBy(x => x.Title == "合计").ThenBy(x => x.ClientID));
            // The totals row is last, and each column sums all three in-range rows, e.g. APStatus1
            // = 11 + 2 + 101 = 114 and OPStatus0 = 20 + 2 + 200 = 222.
            GwStatisReturnItem t = r.Last();
            Assert.Equal((114, 117, 120, 123, 126), (t.APStatus1, t.APStatus2, t.APStatus3, t.APStatus4, t.APStatus5));
            Assert.Equal((222, 228, 231, 234, 237), (t.OPStatus0, t.OPStatus2, t.OPStatus3, t.OPStatus4, t.OPStatus5));

            // Filtering on SP1 with SpID grouping keeps only the first-day row, so both the
            // YYYY-MM-DD bucket and the totals show 10.
            List<GwStatisReturnItem> sp1 = dao.Query(Month, Month.AddDays(5), "SP1", "YYYY-MM-DD", StatisOption.SpID);
            Assert.Equal(new[] { ("2024-03-01", "SP1", "C1", 10), ("合计", null, null, 10) }, sp1.Select(i => (i.Title, i.SpID, i.ClientID, i.APStatus0)));
        }

        /// <summary>
        /// The refund sets AP_REFUND to 30 + 100 = 130 on SP1's March rows. The charge log gets one
        /// row whose amount is the 100 items times the SP price of 50, which is 5000.
        /// </summary>
        [Fact]
        public void RetiredUpdate_SetsMonthRefundAndWritesChargeLog()
        {
            Db.Run("INSERT INTO GW_SP(SP_ID,PRICE) VALUES(:SP,:P)", new OracleParameter(":SP", "SP1"), new OracleParameter(":P", 50));
            Row(Month, "SP1", "C1", 1, 1);
            Row(Month.AddDays(20), "SP1", "C1", 1, 1);
            Row(Month.AddMonths(1), "SP1", "C1", 1, 1);   // next month: end is exclusive
            Row(Month.AddDays(3), "SP2", "C2", 1, 1);

            Assert.Equal(50, Convert.ToInt32(dao.GetClientPrice("SP1").Rows[0]["PRICE"]));
            Assert.Equal(0, dao.GetClientPrice("SP9").Rows.Count);
            // Before RetiredUpdate runs, AP_REFUND is still null.
            Assert.Equal(DBNull.Value, dao.GetMothStatisData("SP1", Month, Month.AddMonths(1)).Rows[0]["AP_REFUND"]);

            Assert.True(dao.RetiredUpdate("SP1", Month, Month.AddMonths(1), 30, 100, 50, "admin"));

            Assert.Equal(30 + 100, Convert.ToInt32(dao.GetMothStatisData("SP1", Month, Month.AddMonths(1)).Rows[0]["AP_REFUND"]));
            // Only the two March rows of SP1 take the value, so the April row shows that the end
            // date is exclusive.
            Assert.Equal(2, Convert.ToInt32(Db.Scalar("SELECT COUNT(*) FROM GW_SM_STATIS_V3 WHERE AP_REFUND=:R", new OracleParameter(":R", 130))));
            // SP2's row in the same month keeps a null AP_REFUND.
            Assert.Equal(0, dao.GetMothStatisData("SP2", Month, Month.AddMonths(1)).Rows.Cast<DataRow>().Count(x => x["AP_REFUND"] != DBNull.Value));

            DataTable log = Common.OracleHelper.Execute("SELECT SP_ID,AMOUNT,OPERATOR_ID,FLAG,REMARK,PAYMENT_TYPE,OCCUR_TIME FROM GW_CHARGE_LOG", Common.OracleHelper.Connection);
            DataRow row = Assert.Single(log.Rows.Cast<DataRow>());
            Assert.Equal(("SP1", 5000, "admin", 0, 0), ((string)row["SP_ID"], Convert.ToInt32(row["AMOUNT"]), (string)row["OPERATOR_ID"], Convert.ToInt32(row["FLAG"]), Convert.ToInt32(row["PAYMENT_TYPE"])));
            // The remark carries the 100 items, the price 50 shown as 0.05 per item (divided by
            // 1000), and the year and month of the start date.
            Assert.Equal("返还条数：100，返还价格：0.05(元/条)，返还时间：2024年03月", row["REMARK"]);
            // OCCUR_TIME is stamped with the current time at the write, so it lands within a
            // minute of this check.
            Assert.True((DateTime.Now - Convert.ToDateTime(row["OCCUR_TIME"])).Duration() < TimeSpan.FromMinutes(1));
        }

        [Fact]
        public void RetiredUpdate_FailingChargeLogLeavesRefundUnset()
        {
            Row(Month, "SP1", "C1", 1, 1);
            // Plants a log row whose CHARGE_ID is one past the value just drawn from the sequence,
            // the value the DAO's own next draw should get, so its log insert clashes on the key.
            int next = Convert.ToInt32(Db.Scalar("SELECT GW_CHARGE_LOG_SEQ.NEXTVAL FROM dual")) + 1;
            Db.Run("INSERT INTO GW_CHARGE_LOG(CHARGE_ID,SP_ID) VALUES(:ID,:SP)", new OracleParameter(":ID", next), new OracleParameter(":SP", "taken"));

            // RetiredUpdate throws rather than returning false. AP_REFUND stays null afterwards,
            // so the refund update is undone when the log write fails.
            Assert.ThrowsAny<Exception>(() => dao.RetiredUpdate("SP1", Month, Month.AddMonths(1), 30, 100, 50, "admin"));
            Assert.Equal(DBNull.Value, dao.GetMothStatisData("SP1", Month, Month.AddMonths(1)).Rows[0]["AP_REFUND"]);
        }
    }
}
