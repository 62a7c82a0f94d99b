/*
 * Tests the order DAO against GW_ORDER and the tables it reads names from. The constructor empties
 * those tables and seeds two clients and one product, so reads can show company, client and
 * product names. The Insert helper writes seed rows with a parameterized INSERT built from a
 * column list. The tests cover a single order's lifecycle, case-sensitive ids, a paged search with
 * auditor names joined in audit order, lists by status, and daily and pending totals.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Model;
using Oracle.DataAccess.Client;
using Xunit;

namespace Dao.Tests
{
    public class GwOrderDaoTests
    {
        private readonly GwOrderDao dao = GwOrderDao.Instance;
        /// <summary>
        /// Order times are built relative to Today so that the date-range filters in the tests
        /// match the current day.
        /// </summary>
        private static readonly DateTime Today = DateTime.Today;

        public GwOrderDaoTests()
        {
            Db.Clear("GW_ORDER", "GW_ORDER_AUDIT", "GW_CLIENT", "GW_PRODUCT", "SYS_USER", "GW_SP");
            Insert("GW_CLIENT", "CLIENT_ID, CLIENT_NAME, COMPANY", "C1", "Ann", "Acme Ltd");
            Insert("GW_CLIENT", "CLIENT_ID, CLIENT_NAME, COMPANY", "C2", "Bob", "Bolt Co");
            Insert("GW_PRODUCT", "ID, NAME", "P1", "Basic pack");
        }

        private static void Insert(string table, string columns, params object[] values)
        {
            // Columns are split on ", ", so the list must use exactly that separator. Each column
            // becomes a parameter of the same name, matched to values by position. For example,
            // "ID, NAME" gives "INSERT INTO GW_PRODUCT (ID, NAME) VALUES (:ID, :NAME)".
            string[] cols = columns.Split(", ");
            Db.Run("INSERT INTO " + table + " (" + columns + ") VALUES (:" + string.Join(", :", cols) + ")",
                cols.Select((c, i) => new OracleParameter(":" + c, values[i])).ToArray());
        }

        /// <summary>
        /// amount fills both OrderAmountTotal and PayAmount, and defaults to 100.
        /// </summary>
        private static GwOrder Order(string id, string sp, string client, int status, DateTime created, int amount = 100) => new GwOrder
        {
            OrderId = id, SpId = sp, ClientId = client, ProductId = "P1", ComboId = "K1", BasicNum = 1000, GivingNum = 50, Price = 5,
            OrderNumTotal = 1050, OrderAmountTotal = amount, PayAmount = amount, BeforeBalanceNum = 7, Creator = "admin",
            CreateTime = created, Status = status, Remark = "first"
        };

        private static void Audit(string auditId, string orderId, int sort, string auditor, DateTime time) =>
            Insert("GW_ORDER_AUDIT", "AUDIT_ID, ORDER_ID, AUDIT_SORT, AUDITOR, AUDIT_TIME", auditId, orderId, sort, auditor, time);

        [Fact]
        public void AddGetUpdateDelete()
        {
            DateTime created = Today.AddHours(9);
            Assert.True(dao.Add(Order("O1", "SP1", "C1", 0, created)));
            // Adding the same id again throws rather than returning false.
            Assert.ThrowsAny<Exception>(() => dao.Add(Order("O1", "SP1", "C1", 0, created)));

            GwOrder o = dao.Get("O1");
            // Company and ProductName come from the seeded client and product rows.
            Assert.Equal(("SP1", "C1", "Acme Ltd", "Basic pack", 1050, created), (o.SpId, o.ClientId, o.Company, o.ProductName, o.OrderNumTotal, o.CreateTime));

            o.Remark = "changed";
            o.PayAmount = 90;
            Assert.True(dao.Update(o));
            // UpdateStatus takes the new status first and the order id second.
            Assert.True(dao.UpdateStatus(1, "O1"));
            o = dao.Get("O1");
            // CreateTime is unchanged by Update.
            Assert.Equal(("changed", 90, 1, created), (o.Remark, o.PayAmount, o.Status, o.CreateTime));

            // The arguments map in order to BasicNum, GivingNum, OrderNumTotal, OrderAmountTotal,
            // PayAmount, BeforeBalanceNum and Status, followed by the order id.
            Assert.True(dao.UpdateBalanceAndStatus(2000, 100, 2100, 200, 180, 30, 2, "O1"));
            o = dao.Get("O1");
            Assert.Equal((2000, 100, 2100, 200, 180, 30, 2), (o.BasicNum, o.GivingNum, o.OrderNumTotal, o.OrderAmountTotal, o.PayAmount, o.BeforeBalanceNum, o.Status));

            Assert.False(dao.UpdateStatus(2, "NONE"));
            Assert.True(dao.Delete("O1"));
            Assert.False(dao.Delete("O1"));
            // A missing id gives an object with a null OrderId.
            Assert.Null(dao.Get("O1").OrderId);
        }

        [Fact]
        public void OrderIdsDifferingInCaseAreTwoOrders()
        {
            Assert.True(dao.Add(Order("ORD-A", "SP1", "C1", 0, Today, 100)));
            Assert.True(dao.Add(Order("ord-a", "SP1", "C1", 0, Today, 200)));
            // Both ids are stored, and Get returns the lower-case order's 200, so ids are compared
            // case-sensitively.
            Assert.Equal(200, dao.Get("ord-a").PayAmount);
        }

        [Fact]
        public void LoadInfoListFiltersPagesAndJoinsAuditorsInAuditOrder()
        {
            dao.Add(Order("O1", "SP10", "C1", 0, Today.AddHours(8)));
            dao.Add(Order("O2", "SP20", "C2", 1, Today.AddHours(9)));
            dao.Add(Order("O3", "SP10", "C1", 2, Today.AddHours(10)));
            dao.Add(Order("O4", "SP10", "C1", 0, Today.AddDays(-3)));
            Insert("SYS_USER", "ACCOUNT, USER_NAME", "u1", "Amy");
            Insert("SYS_USER", "ACCOUNT, USER_NAME", "u2", "Bea");
            Insert("SYS_USER", "ACCOUNT, USER_NAME", "u3", "Cal");
            // Inserted against AUDIT_SORT order, with ids that sort against it too.
            Audit("A", "O1", 3, "u1", Today.AddHours(12));
            Audit("B", "O1", 1, "u3", Today.AddHours(10));
            Audit("C", "O1", 2, "u2", Today.AddHours(11));
            Audit("D", "O2", 1, "u1", Today.AddHours(10));

            int count;
            DateTime from = Today, to = Today.AddDays(1);
            // The arguments are sp text, client text, company text, status code, from, to, page
            // size, page index, extra SQL and count. The test expects code 0 to cover orders in
            // status 0 or 1, code 1 to cover status 2, and code 2 to cover any status. O4 falls
            // outside today's range.
            List<GwOrder> open = dao.LoadInfoList("", "", "", 0, from, to, 10, 1, "", out count);
            Assert.Equal(2, count);
            // The newest order comes first: O2 at 9:00, then O1 at 8:00.
            Assert.Equal(new[] { "O2", "O1" }, open.Select(x => x.OrderId));
            // Auditor names are joined with commas in AUDIT_SORT order. B (sort 1, u3) is Cal, C
            // (sort 2, u2) is Bea and A (sort 3, u1) is Amy.
            Assert.Equal("Cal,Bea,Amy", open[1].Auditor);
            Assert.Equal(("Ann", "Acme Ltd"), (open[1].ClientName, open[1].Company));
            // O3 has no audits, and its Auditor is an empty string, not null.
            Assert.Equal("", dao.LoadInfoList("", "", "", 1, from, to, 10, 1, "", out count).Single().Auditor);

            Assert.Equal(3, dao.LoadInfoList("", "", "", 2, from, to, 10, 1, "", out count).Count);
            // Moving from back five days brings O4 into range.
            Assert.Equal(4, dao.LoadInfoList("", "", "", 2, from.AddDays(-5), to, 10, 1, "", out count).Count);
            // Text filters match anywhere in the value: "20" matches SP20, "2" matches client C2,
            // and "cme" matches Acme Ltd.
            Assert.Equal("O2", dao.LoadInfoList("20", "", "", 2, from, to, 10, 1, "", out count).Single().OrderId);
            Assert.Equal("O2", dao.LoadInfoList("", "2", "", 2, from, to, 10, 1, "", out count).Single().OrderId);
            Assert.Equal(2, dao.LoadInfoList("", "", "cme", 2, from, to, 10, 1, "", out count).Count);
            // The extra SQL is appended to the query's conditions, with GWO as the order table's
            // alias.
            Assert.Equal("O3", dao.LoadInfoList("", "", "", 2, from, to, 10, 1, " AND GWO.STATUS = 2", out count).Single().OrderId);

            // The three rows come newest first (O3, O2, O1). With a page size of 2, page 2 holds
            // only O1, and count stays 3.
            List<GwOrder> page = dao.LoadInfoList("", "", "", 2, from, to, 2, 2, "", out count);
            Assert.Equal(3, count);
            Assert.Equal("O1", page.Single().OrderId);

            // With null filters, code 0 returns every status 0 or 1 order, whatever its date,
            // newest first.
            Assert.Equal(new[] { "O2", "O1", "O4" }, dao.List(null, null, null, 0).Select(x => x.OrderId));
            Assert.Equal("O3", dao.List(null, null, null, 1).Single().OrderId);
        }

        [Fact]
        public void OrderDayAndAuditTotals()
        {
            dao.Add(Order("O1", "SP1", "C1", 2, Today.AddDays(-1), 100));
            dao.Add(Order("O2", "SP1", "C1", 2, Today.AddHours(1), 40));
            dao.Add(Order("O3", "SP1", "C2", 0, Today.AddHours(1), 7));
            dao.Add(Order("O4", "SP1", "C1", 1, Today.AddHours(1), 8));
            Audit("A", "O1", 1, "u1", Today.AddHours(2));
            // The condition text is added to the DAO's totals query as it stands.
            string today = " AND update_time = TO_CHAR(SYSDATE, 'yyyyMMdd')";

            Dictionary<string, object> day = Assert.Single(dao.GetOrderDay(today));
            // Only the two status 2 orders count, 100 + 40 = 140, and that includes O1, created
            // the day before. Orders in status 0 or 1 add nothing.
            Assert.Equal((2, 140), ((int)day["orderNum"], (int)day["orderAmountTotal"]));
            day = Assert.Single(dao.GetOrderDay(" AND update_time = '19990101'"));
            // A condition that matches nothing still yields one row, with both totals at 0.
            Assert.Equal((0, 0), ((int)day["orderNum"], (int)day["orderAmountTotal"]));

            Dictionary<string, object> pending = Assert.Single(dao.GetOrderAudit(" AND client_id = 'C1'"));
            // Of C1's orders, only O4 (status 1, amount 8) is expected to count as awaiting audit.
            Assert.Equal((1, 8), ((int)pending["orderNum"], (int)pending["orderAmountTotal"]));
        }
    }
}
