/*
 * Tests the channel group DAO on GW_OP_GROUP and its count of GW_OP_GROUP_ITEM rows per channel. A
 * group keeps its channels as the string GroupData, such as "1,2", and the test expects it to read
 * back unchanged. The constructor empties both tables.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Model;
using Oracle.DataAccess.Client;
using Xunit;

namespace Dao.Tests
{
    public class GwOpGroupDaoTests
    {
        private readonly GwOpGroupDao dao = new GwOpGroupDao();

        public GwOpGroupDaoTests() => Db.Clear("GW_OP_GROUP", "GW_OP_GROUP_ITEM");

        [Fact]
        public void AddListGetUpdateDelete()
        {
            dao.Add("north", "1,2");
            dao.Add("south", "3");

            List<GwOpGroup> groups = dao.GetGroupList();
            Assert.Equal(new[] { "north", "south" }, groups.Select(g => g.GroupName));
            // Groups are listed in id order, and a later add gets a higher id.
            Assert.True(groups[0].GroupID < groups[1].GroupID);
            Assert.True((DateTime.Now - groups[0].CreateTime).Duration() < TimeSpan.FromMinutes(1));

            int id = groups[0].GroupID;
            GwOpGroup g = dao.GetGroup(id);
            Assert.Equal(("north", "1,2"), (g.GroupName, g.GroupData));

            dao.Update(id, "north east", "1,2,4");
            g = dao.GetGroup(id);
            Assert.Equal(("north east", "1,2,4"), (g.GroupName, g.GroupData));

            // IsGroupNameExists(id, name) is true only when a group other than id has the name.
            Assert.True(dao.IsGroupNameExists(groups[1].GroupID, "north east"));
            Assert.False(dao.IsGroupNameExists(id, "north east"));
            Assert.False(dao.IsGroupNameExists(0, "west"));

            dao.Delete(id);
            Assert.Equal(new[] { "south" }, dao.GetGroupList().Select(x => x.GroupName));
            // A missing group makes GetGroup throw ArgumentException, with a message ending in the
            // id that was asked for.
            ArgumentException e = Assert.Throws<ArgumentException>(() => dao.GetGroup(id));
            Assert.EndsWith(id.ToString(), e.Message);
        }

        [Fact]
        public void OpItemCountCountsGroupsHoldingTheChannel()
        {
            foreach (int op in new[] { 7, 7, 8 })
                Db.Run("INSERT INTO GW_OP_GROUP_ITEM(OP_ID) VALUES(:OP)", new OracleParameter(":OP", op));
            // Channel 7 appears in two item rows, so the count is 2. A channel with no rows gives
            // 0 rather than an error.
            Assert.Equal(2, dao.OpItemCount(7));
            Assert.Equal(0, dao.OpItemCount(9));
        }
    }
}
