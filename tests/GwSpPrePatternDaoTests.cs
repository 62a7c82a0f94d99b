/*
 * Tests the SP pre-pattern DAO on GW_SP_PREPATTERN: patterns are added, read by id, edited,
 * audited, deleted, listed with filters and paging, and counted for audit. Add does not return the
 * new id, so IdOf finds it by listing every pattern and matching the content. Pattern contents
 * must therefore be unique within a test.
 */
using System;
using System.Linq;
using Xunit;

namespace Dao.Tests
{
    public class GwSpPrePatternDaoTests
    {
        private readonly GwSpPrePatternDao dao = new GwSpPrePatternDao();
        private static readonly DateTime Created = new DateTime(2024, 3, 1, 10, 0, 0);

        public GwSpPrePatternDaoTests() => Db.Clear("GW_SP_PREPATTERN");

        /// <summary>
        /// Every pattern gets the same CreateTime, so list order cannot depend on it.
        /// </summary>
        private void Add(string client, string sp, string content, int status) =>
            Assert.True(dao.Add(new GwSpPrePattern { ClientID = client, SpID = sp, PatternContent = content, CreateTime = Created, AuditStatus = status }));

        private int IdOf(string content)
        {
            int count;
            // A page size of 100 on page 1 covers every row a test adds.
            return dao.GetSpPrePatternList("", -1, "", out count, 100, 1).Single(p => p.PatternContent == content).PatternID;
        }

        [Fact]
        public void AddGetUpdateAuditDelete()
        {
            Add("C1", "SP100", "[shop]", 0);
            string id = IdOf("[shop]").ToString();
            GwSpPrePattern p = dao.Get(id);
            // An audit remark that was never set reads back as "".
            Assert.Equal(("C1", "SP100", "[shop]", Created, 0, ""), (p.ClientID, p.SpID, p.PatternContent, p.CreateTime, p.AuditStatus, p.AuditRemark));

            Assert.True(dao.UpdateSpPrePattern(p.PatternID, "SP200", "[bank]"));
            // Sets the status, remark and operator; the DAO stamps the audit time itself, and the
            // check below requires it to be recent.
            Assert.True(dao.UpdateSpPrePatternStatus(p.PatternID, 1, "ok", "admin"));
            p = dao.Get(id);
            Assert.Equal(("SP200", "[bank]", 1, "ok", "admin"), (p.SpID, p.PatternContent, p.AuditStatus, p.AuditRemark, p.OperateAccount));
            Assert.True((DateTime.Now - p.AuditTime).TotalMinutes < 5);

            Assert.True(dao.Delete(id));
            // A deleted id reads back as an object with PatternID 0, and id "0" has nothing to
            // delete.
            Assert.Equal(0, dao.Get(id).PatternID);
            Assert.False(dao.Delete("0"));
        }

        [Fact]
        public void AddAutoCheckWritesAuditFields()
        {
            DateTime audited = Created.AddHours(1);
            // Unlike Add, this stores the audit fields as given, AuditTime included.
            Assert.True(dao.AddAutoCheck(new GwSpPrePattern { ClientID = "C2", SpID = "SP9", PatternContent = "[auto]", CreateTime = Created, AuditStatus = 1, AuditRemark = "auto", OperateAccount = "system", AuditTime = audited }));
            GwSpPrePattern p = dao.Get(IdOf("[auto]").ToString());
            Assert.Equal(("C2", 1, "auto", "system", audited), (p.ClientID, p.AuditStatus, p.AuditRemark, p.OperateAccount, p.AuditTime));
        }

        [Fact]
        public void ListFiltersAndAuditCount()
        {
            Add("C1", "SP100", "a", 0);
            Add("C1", "SP200", "b", 1);
            Add("C2", "SP123", "c", 0);

            int count;
            // Expected in reverse order of adding, with the full count of 3.
            Assert.Equal(new[] { "c", "b", "a" }, dao.GetSpPrePatternList("", -1, "", out count, 10, 1).Select(p => p.PatternContent));
            Assert.Equal(3, count);
            // "P1" matches part of the SP id: SP100 and SP123 contain it, SP200 does not.
            Assert.Equal(new[] { "c", "a" }, dao.GetSpPrePatternList("P1", -1, "", out count, 10, 1).Select(p => p.PatternContent));
            Assert.Equal("b", Assert.Single(dao.GetSpPrePatternList("", 1, "", out count, 10, 1)).PatternContent);
            // Status 0 leaves a and c; the third filter "1" then keeps a, of client C1, and drops
            // c, of client C2.
            Assert.Equal("a", Assert.Single(dao.GetSpPrePatternList("", 0, "1", out count, 10, 1)).PatternContent);
            // With page size 2, page 2 holds the third row, while count still gives all three.
            Assert.Equal("a", Assert.Single(dao.GetSpPrePatternList("", -1, "", out count, 2, 2)).PatternContent);
            Assert.Equal(3, count);

            // 2 is the number of patterns with status 0, namely a and c. The argument is appended
            // to the query as SQL text, so the second call limits the count to C2's pattern c.
            Assert.Equal(2, dao.GetSpPrePatternAudit("")[0]["count"]);
            Assert.Equal(1, Assert.Single(dao.GetSpPrePatternAudit(" AND CLIENT_ID='C2'"))["count"]);
        }
    }
}
