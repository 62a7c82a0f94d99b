/*
 * Exercises SysFlowNodeDao on SYS_FLOW_NODE, which the constructor clears so each test, run by
 * xUnit on a fresh instance, sees only the rows it adds. Node builds rows whose name and remark
 * derive from code and id. The tests check round-trips, the List filters and IsAuth's matching of
 * whole ids in a comma-separated user list.
 */
using System.Linq;
using Model;
using Xunit;

namespace Dao.Tests
{
    public class SysFlowNodeDaoTests
    {
        private readonly SysFlowNodeDao dao = SysFlowNodeDao.Instance;

        public SysFlowNodeDaoTests() => Db.Clear("SYS_FLOW_NODE");

        /// <summary>
        /// UserId holds comma-separated user ids, the form IsAuth searches.
        /// </summary>
        private static SysFlowNode Node(string id, string code, int type, string users) =>
            new SysFlowNode { Id = id, FlowNodeCode = code, FlowNodeName = "step " + code, RoleId = "r1", UserId = users, BusinessType = type, Remark = "n" + id };

        [Fact]
        public void AddGetUpdateListDelete()
        {
            Assert.True(dao.Add(Node("1", "FIRST", 1, "3,7")));
            Assert.True(dao.Add(Node("2", "SECOND", 1, "9")));

            SysFlowNode n = dao.Get("1");
            Assert.Equal("step FIRST", n.FlowNodeName);
            Assert.Equal("3,7", n.UserId);
            Assert.Equal("r1", n.RoleId);

            n.UserId = "3,7,8";
            n.RoleId = "r2";
            Assert.True(dao.Update(n));
            Assert.Equal("3,7,8", dao.Get("1").UserId);
            Assert.Equal("r2", dao.Get("1").RoleId);

            Assert.True(dao.Delete("2"));
            // Get on a deleted id returns an object with a null Id rather than null, so the check
            // reads Id.
            Assert.Null(dao.Get("2").Id);
            Assert.Equal(new[] { "1" }, dao.List(new SysFlowNode()).Select(x => x.Id));
        }

        [Fact]
        public void ListFiltersByCodeAndNonZeroBusinessType()
        {
            dao.Add(Node("1", "A", 2, "1"));
            dao.Add(Node("2", "A", 1, "1"));
            dao.Add(Node("3", "B", 2, "1"));

            // BusinessType 0 switches the filter off; rows come ordered by BUSINESS_TYPE.
            Assert.Equal("2", dao.List(new SysFlowNode()).First().Id);
            Assert.Equal(3, dao.List(new SysFlowNode()).Count);
            // Code A keeps row 1 (type 2) and row 2 (type 1), and the BUSINESS_TYPE order puts row
            // 2 first.
            Assert.Equal(new[] { "2", "1" }, dao.List(new SysFlowNode { FlowNodeCode = "A" }).Select(x => x.Id));
            // Rows 1 and 3 tie on type 2, so the ids are sorted rather than relying on their
            // order.
            Assert.Equal(new[] { "1", "3" }, dao.List(new SysFlowNode { BusinessType = 2 }).Select(x => x.Id).OrderBy(x => x));
            Assert.Equal(new[] { "3" }, dao.List(new SysFlowNode { FlowNodeCode = "B", BusinessType = 2 }).Select(x => x.Id));
        }

        [Fact]
        public void IsAuthMatchesOnlyAWholeUserIdInTheList()
        {
            dao.Add(Node("1", "A", 1, "13,7"));
            dao.Add(Node("2", "A", 2, "3,9"));
            dao.Add(Node("3", "B", 1, "3"));

            // Row 1 holds "13,7", so user 3 must not match it by substring; only rows 2 ("3,9")
            // and 3 ("3") qualify.
            Assert.Equal(new[] { "2", "3" }, dao.IsAuth(new SysFlowNode { UserId = "3" }).Select(x => x.Id).OrderBy(x => x));
            Assert.Equal(new[] { "1" }, dao.IsAuth(new SysFlowNode { UserId = "13" }).Select(x => x.Id));
            Assert.Equal(new[] { "1" }, dao.IsAuth(new SysFlowNode { UserId = "7" }).Select(x => x.Id));
            // No row lists 1 as a whole id, even though row 1 contains "13".
            Assert.Empty(dao.IsAuth(new SysFlowNode { UserId = "1" }));
            // Code A drops row 3 from the user-3 result, just as type 1 drops row 2 on the next
            // line.
            Assert.Equal(new[] { "2" }, dao.IsAuth(new SysFlowNode { UserId = "3", FlowNodeCode = "A" }).Select(x => x.Id));
            Assert.Equal(new[] { "3" }, dao.IsAuth(new SysFlowNode { UserId = "3", BusinessType = 1 }).Select(x => x.Id));
        }
    }
}
