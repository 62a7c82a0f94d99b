/*
 * Tests the channel DAO over GW_OP. It covers add, read, update and delete, and two paged list
 * methods that filter on a status code combining OP_STATUS and OP_ERROR. It also covers existence
 * checks, storage of an alarm-setting string, and a rate list that reports stale rates as zero.
 * The constructor empties GW_OP before each test.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Model;
using Oracle.DataAccess.Client;
using Xunit;

namespace Dao.Tests
{
    public class GwOpDaoTests
    {
        private readonly GwOpDao dao = new GwOpDao();

        public GwOpDaoTests() => Db.Clear("GW_OP");

        /// <summary>
        /// Fields are derived from the id so channels differ: Op(1, ...) has AccessCode "10691",
        /// LocalPort 9001 and SpID "SP1".
        /// </summary>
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
            // Threshold is changed while DllPath is left alone, so the checks show the update
            // writes the one and keeps the other.
            op.Threshold = 30;
            Assert.True(dao.Update(op));
            Assert.Equal("mobile renamed", dao.GetOP(1).OpName);
            Assert.Equal(30, dao.GetOP(1).Threshold);
            Assert.Equal("cmpp.dll", dao.GetOP(1).DllPath);

            int count;
            // Both names contain "o", so count is 2, while the returned page holds only channel 2.
            List<GwOp> page = dao.LoadInfoList("", "o", "", out count, 1, 2);
            Assert.Equal(2, count);
            Assert.Equal(2, Assert.Single(page).OpID);

            Assert.True(dao.Delete(1));
            // A deleted channel reads back as an object with OpID 0.
            Assert.Equal(0, dao.GetOP(1).OpID);
        }

        private static int[] Ids(List<GwOp> ops) => ops.Select(o => o.OpID).ToArray();

        /// <summary>
        /// GetOpRateList returns plain objects, so the test reads their fields by property name
        /// through reflection.
        /// </summary>
        private static object Prop(object o, string name) => o.GetType().GetProperty(name).GetValue(o);

        [Fact]
        public void StatusCodesFilterTheLists()
        {
            // (OP_STATUS, OP_ERROR) of channels 1..4; channel 5 keeps a NULL status.
            int[,] states = { { 0, 0 }, { 1, 0 }, { 0, 5 }, { 1, 5 } };
            for (int id = 1; id <= 5; id++)
                Assert.True(dao.Add(Op(id, "op " + id)));
            for (int i = 0; i < 4; i++)
            {
                // The status is set through the DAO, while OP_ERROR is written directly with SQL.
                Assert.True(dao.UpdateOpStatus(i + 1, states[i, 0]));
                Db.Run("UPDATE GW_OP SET OP_ERROR=:E WHERE OP_ID=:ID", new OracleParameter(":E", states[i, 1]), new OracleParameter(":ID", i + 1));
            }
            // An unknown channel id makes the status update return false.
            Assert.False(dao.UpdateOpStatus(9, 1));
            Assert.Equal(1, dao.GetOP(2).OpStatus);

            int count;
            // The test expects these code mappings: 0 means status 0 with error 0 (channel 1), 1
            // means status 1 with error 0 (channel 2), 3 means status 0 with error 5 (channel 3),
            // and 5 means status 1 with error 5 (channel 4).
            Assert.Equal(new[] { 1 }, Ids(dao.LoadInfoList("", "", 0, 10, 1, out count)));
            Assert.Equal(new[] { 2 }, Ids(dao.LoadInfoList("", "", 1, 10, 1, out count)));
            Assert.Equal(new[] { 3 }, Ids(dao.LoadInfoList("", "", 3, 10, 1, out count)));
            Assert.Equal(new[] { 4 }, Ids(dao.LoadInfoList("", "", 5, 10, 1, out count)));
            // Code -1 returns the channels with status 1 plus channel 5, whose status is null.
            // count is 3.
            Assert.Equal(new[] { 2, 4, 5 }, Ids(dao.LoadInfoList("", "", -1, 10, 1, out count)));
            Assert.Equal(3, count);
            // Code 2 matches all five "op" channels. With a page size of 2, page 3 holds the fifth
            // one, and count stays 5.
            Assert.Equal(new[] { 5 }, Ids(dao.LoadInfoList("", "op", 2, 2, 3, out count)));
            Assert.Equal(5, count);
            // The first argument narrows the search to channel 3.
            Assert.Equal(new[] { 3 }, Ids(dao.LoadInfoList("3", "op", 3, 10, 1, out count)));

            // In the stop list, code -1 returns the two channels with status 0 and leaves out the
            // null-status channel 5.
            Assert.Equal(new[] { 1, 3 }, Ids(dao.LoadInfoListStop("", "", -1, 10, 1, out count)));
            // Code 5 still picks channel 4 in the stop list, giving a count of 1.
            Assert.Equal(new[] { 4 }, Ids(dao.LoadInfoListStop("", "op", 5, 10, 1, out count)));
            Assert.Equal(1, count);
        }

        [Fact]
        public void ExistenceChecksAndAlarmSetting()
        {
            dao.Add(Op(1, "mobile one"));
            dao.Add(Op(2, "unicom two"));

            Assert.True(dao.IsIDExists(1));
            Assert.False(dao.IsIDExists(3));
            // While channels exist, IsIDExists(0) is expected to return true.
            Assert.True(dao.IsIDExists(0));
            // IsNameEixsts(name, id) is true when a channel other than id has the name. An empty
            // name is expected to report true.
            Assert.True(dao.IsNameEixsts("mobile one", 2));
            Assert.False(dao.IsNameEixsts("mobile one", 1));
            Assert.True(dao.IsNameEixsts("", 1));

            Assert.True(dao.UpdateAlarmSetting(2, "{\"rate\":5}"));
            Assert.Equal("{\"rate\":5}", dao.GetAlarmSetting(2));
            // A channel with no stored alarm setting returns null. Updating an unknown channel
            // returns false.
            Assert.Null(dao.GetAlarmSetting(1));
            Assert.False(dao.UpdateAlarmSetting(3, "x"));
        }

        [Fact]
        public void RateListZeroesRatesOlderThan30Seconds()
        {
            dao.Add(Op(1, "fresh"));
            dao.Add(Op(2, "stale"));
            // Channel 1's rate was written 10 seconds ago and channel 2's 5 minutes ago. Only the
            // fresh one is expected to keep its rate.
            Db.Run("UPDATE GW_OP SET CURRENT_RATE=:R, UPDATE_TIME=:T, REMARK=:M WHERE OP_ID=:ID", new OracleParameter(":R", 120), new OracleParameter(":T", DateTime.Now.AddSeconds(-10)), new OracleParameter(":M", "ok"), new OracleParameter(":ID", 1));
            Db.Run("UPDATE GW_OP SET CURRENT_RATE=:R, UPDATE_TIME=:T WHERE OP_ID=:ID", new OracleParameter(":R", 80), new OracleParameter(":T", DateTime.Now.AddMinutes(-5)), new OracleParameter(":ID", 2));

            List<object> rates = dao.GetOpRateList();
            // The properties come back as boxed ints, so the expected values are object arrays.
            Assert.Equal(new object[] { 1, 2 }, rates.Select(r => Prop(r, "OP_ID")));
            Assert.Equal(new object[] { 120, 0 }, rates.Select(r => Prop(r, "CURRENT_RATE")));
            Assert.Equal("ok", Prop(rates[0], "REMARK"));
        }
    }
}
