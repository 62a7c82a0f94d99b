/*
 * Exercises the flow DAO singleton against SYS_FLOW, emptied before each test. Flow builds a flow
 * in the audit group named after its code.
 */
using System.Linq;
using Model;
using Xunit;

namespace Dao.Tests
{
    public class SysFlowDaoTests
    {
        private readonly SysFlowDao dao = SysFlowDao.Instance;

        public SysFlowDaoTests() => Db.Clear("SYS_FLOW");

        private static SysFlow Flow(string id, string code, int status) => new SysFlow { Id = id, FlowCode = code, FlowName = "flow " + code, FlowGroup = "audit", Status = status };

        [Fact]
        public void AddGetUpdateDelete()
        {
            Assert.True(dao.Add(Flow("1", "ORDER", 1)));
            Assert.True(dao.Add(Flow("2", "REFUND", 1)));

            SysFlow f = dao.Get("1");
            Assert.Equal("flow ORDER", f.FlowName);
            Assert.Equal("audit", f.FlowGroup);
            // Get with a SysFlow looks up by the fields set on it, here the code.
            Assert.Equal("2", dao.Get(new SysFlow { FlowCode = "REFUND" }).Id);

            f.FlowName = "order audit";
            f.Status = 2;
            Assert.True(dao.Update(f));
            Assert.Equal("order audit", dao.Get("1").FlowName);
            Assert.Equal(2, dao.Get("1").Status);

            // After the delete, Get returns an object with a null Id rather than null, and List
            // shows only the other flow.
            Assert.True(dao.Delete("1"));
            Assert.Null(dao.Get("1").Id);
            Assert.Equal(new[] { "2" }, dao.List(new SysFlow()).Select(x => x.Id));
        }

        [Fact]
        public void ListAndGetFilterByCodeAndNonZeroStatus()
        {
            dao.Add(Flow("1", "B", 1));
            dao.Add(Flow("2", "A", 2));
            dao.Add(Flow("3", "C", 0));

            // Status 0 switches the filter off; rows come ordered by FLOW_CODE.
            Assert.Equal(new[] { "2", "1", "3" }, dao.List(new SysFlow()).Select(x => x.Id));
            Assert.Equal(new[] { "2" }, dao.List(new SysFlow { Status = 2 }).Select(x => x.Id));
            Assert.Equal(new[] { "1" }, dao.List(new SysFlow { FlowCode = "B" }).Select(x => x.Id));
            // Code and status combine: B has status 1, so asking for status 2 finds nothing.
            Assert.Empty(dao.List(new SysFlow { FlowCode = "B", Status = 2 }));

            // Get by object also checks the status: the same ID with a non-matching status gives
            // an empty flow.
            Assert.Equal("B", dao.Get(new SysFlow { Id = "1", Status = 1 }).FlowCode);
            Assert.Null(dao.Get(new SysFlow { Id = "1", Status = 2 }).Id);
        }
    }
}
