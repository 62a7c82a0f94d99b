using System.Collections.Generic;
using Model;
using Xunit;

namespace Dao.Tests
{
    public class GwOpDaoTests
    {
        private readonly GwOpDao dao = new GwOpDao();

        public GwOpDaoTests() => Db.Clear("GW_OP");

        private static GwOp Op(int id, string name) => new GwOp { OpID = id, OpName = name, AccessCode = "1069" + id, ServerIp = "10.0.0.1", ServerPort = 7890, LocalPort = 9000 + id, SpID = "SP" + id, MsgFormat = 8, DllPath = "cmpp.dll", Price = 50 };

        [Fact]
        public void AddGetUpdatePageDelete()
        {
            Assert.True(dao.Add(Op(1, "mobile one")));
            Assert.True(dao.Add(Op(2, "unicom two")));

            GwOp op = dao.GetOP(1);
            Assert.Equal("mobile one", op.OpName);
            Assert.Equal("10691", op.AccessCode);

            op.OpName = "mobile renamed";
            op.Threshold = 30;
            Assert.True(dao.Update(op));
            Assert.Equal("mobile renamed", dao.GetOP(1).OpName);
            Assert.Equal(30, dao.GetOP(1).Threshold);

            int count;
            List<GwOp> page = dao.LoadInfoList("", "o", "", out count, 1, 2);
            Assert.Equal(2, count);
            Assert.Equal(2, Assert.Single(page).OpID);

            Assert.True(dao.Delete(1));
            Assert.Equal(0, dao.GetOP(1).OpID);
        }
    }
}
