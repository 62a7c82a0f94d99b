/*
 * Tests the order audit DAO on GW_ORDER_AUDIT. One audit, keyed by the caller's AuditId, goes
 * through add, read, update and delete. List is then checked; it takes a GwOrderAudit as a filter.
 * The fixed time T lets AuditTime be compared exactly after the read-back.
 */
using System;
using System.Linq;
using Model;
using Xunit;

namespace Dao.Tests
{
    public class GwOrderAuditDaoTests
    {
        private readonly GwOrderAuditDao dao = GwOrderAuditDao.Instance;
        private static readonly DateTime T = new DateTime(2024, 5, 6, 10, 0, 0);

        public GwOrderAuditDaoTests() => Db.Clear("GW_ORDER_AUDIT");

        /// <summary>
        /// Auditor is "u" plus the sort number, so each audit step has a predictable auditor.
        /// </summary>
        private static GwOrderAudit Audit(string id, string order, int sort, int status, DateTime time) =>
            new GwOrderAudit { AuditId = id, OrderId = order, AuditSort = sort, AuditStatus = status, Auditor = "u" + sort, AuditReason = "ok", AuditTime = time };

        [Fact]
        public void AddGetUpdateDelete()
        {
            Assert.True(dao.Add(Audit("A1", "O1", 1, 1, T)));
            GwOrderAudit a = dao.Get("A1");
            Assert.Equal(("O1", 1, 1, "u1", "ok", T), (a.OrderId, a.AuditSort, a.AuditStatus, a.Auditor, a.AuditReason, a.AuditTime));

            a.AuditStatus = 2;
            a.AuditReason = "refused";
            Assert.True(dao.Update(a));
            a = dao.Get("A1");
            Assert.Equal((2, "refused"), (a.AuditStatus, a.AuditReason));

            Assert.True(dao.Delete("A1"));
            // Deleting again finds no row and returns false.
            Assert.False(dao.Delete("A1"));
            // A missing id gives an object with a null AuditId rather than null.
            Assert.Null(dao.Get("A1").AuditId);
        }

        [Fact]
        public void ListFiltersAndOrder()
        {
            dao.Add(Audit("A1", "O2", 1, 1, T));
            dao.Add(Audit("A2", "O1", 1, 1, T));
            dao.Add(Audit("A3", "O1", 2, 2, T.AddHours(1)));
            dao.Add(Audit("A4", "O2", 2, 1, T.AddHours(2)));

            // Grouped by order, newest audit first in each.
            Assert.Equal(new[] { "A3", "A2", "A4", "A1" }, dao.List(new GwOrderAudit()).Select(x => x.AuditId));
            // An empty filter object lists everything, so null strings and 0 numbers act as unset.
            // Each field that is set narrows the list.
            Assert.Equal("A3", dao.List(new GwOrderAudit { AuditId = "A3" }).Single().AuditId);
            Assert.Equal(new[] { "A3", "A2" }, dao.List(new GwOrderAudit { OrderId = "O1" }).Select(x => x.AuditId));
            Assert.Equal(new[] { "A3", "A4" }, dao.List(new GwOrderAudit { AuditSort = 2 }).Select(x => x.AuditId));
            // All three set fields must match together, which leaves only A4.
            Assert.Equal("A4", dao.List(new GwOrderAudit { OrderId = "O2", AuditSort = 2, AuditStatus = 1 }).Single().AuditId);
        }
    }
}
