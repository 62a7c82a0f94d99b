/*
 * Tests the MO route DAO on GW_MO_ROUTE: one route through add, update and delete, then a paged
 * search. It also calls LoadRefresh, which is expected to record an event in GW_EVENT_LOG. The
 * constructor empties both tables.
 */
using System.Collections.Generic;
using System.Linq;
using Model;
using Oracle.DataAccess.Client;
using Xunit;

namespace Dao.Tests
{
    public class GwMoRouteDaoTests
    {
        private readonly GwMoRouteDao dao = new GwMoRouteDao();

        public GwMoRouteDaoTests() => Db.Clear("GW_MO_ROUTE", "GW_EVENT_LOG");

        private static GwMoRoute Route(int op, string code, string sp, int priority = 0) => new GwMoRoute { OpID = op, AccessCode = code, SpID = sp, Priority = priority };

        [Fact]
        public void AddGetUpdateDeleteAndRefresh()
        {
            Assert.True(dao.Add(Route(1, "1066", "SP1", 5)));
            GwMoRoute r = Assert.Single(dao.LoadInfoList());
            // Add is expected to mark every route as manual (IsManual 1).
            Assert.Equal((1, "1066", "SP1", 5, 1), (r.OpID, r.AccessCode, r.SpID, r.Priority, r.IsManual));

            // The flag is cleared directly so the next read can show that Update sets it back to
            // 1.
            Db.Run("UPDATE GW_MO_ROUTE SET IS_MANUAL=0");
            r.AccessCode = "10661";
            r.Priority = 7;
            Assert.True(dao.Update(r));
            GwMoRoute back = dao.GetGwMoRoute(r.RouteID);
            Assert.Equal(("10661", 7, 1), (back.AccessCode, back.Priority, back.IsManual));
            // A missing id gives an object with RouteID 0 rather than null.
            Assert.Equal(0, dao.GetGwMoRoute(0).RouteID);

            Assert.True(dao.Delete(r.RouteID));
            Assert.Empty(dao.LoadInfoList());
            Assert.False(dao.Delete(r.RouteID));

            Assert.True(dao.LoadRefresh());
            // LoadRefresh is expected to leave exactly one unhandled event of type MO assigned to
            // SMEXC.
            Assert.Equal(1, System.Convert.ToInt32(Db.Scalar("SELECT COUNT(*) FROM GW_EVENT_LOG WHERE ASSIGNED_TO=:A AND EVENT_TYPE=:T AND HANDLE_FLAG=0", new OracleParameter(":A", "SMEXC"), new OracleParameter(":T", "MO"))));
        }

        [Fact]
        public void PagedListMatchesStoredCodesThatPrefixTheGivenOne()
        {
            dao.Add(Route(1, "1066", "SP1", 1));
            dao.Add(Route(1, "10661", "SP2", 1));
            dao.Add(Route(1, "106612345", "SP3", 1));
            dao.Add(Route(2, "1066", "SP1", 9));

            int count;
            // The arguments are op id (0 for any), sp id, access code, count, page index and page
            // size. Stored codes 1066 and 10661 are prefixes of 10661234, so they match, while
            // 106612345 is longer and does not. That gives 3 matches, with 10661 ahead of both
            // 1066 routes.
            List<GwMoRoute> page = dao.LoadInfoList(0, "", "10661234", out count, 1, 10);
            Assert.Equal(3, count);
            Assert.Equal(new[] { (1, "10661"), (1, "1066"), (2, "1066") }, page.Select(x => (x.OpID, x.AccessCode)));

            // Channel 1 and SP1 together leave the single 1066 route of channel 1.
            page = dao.LoadInfoList(1, "SP1", "", out count, 1, 10);
            Assert.Equal(1, count);
            Assert.Equal("1066", Assert.Single(page).AccessCode);

            // Page 2 with a page size of 3 over 4 rows holds only the last row, the route on
            // channel 2.
            page = dao.LoadInfoList(0, "", "", out count, 2, 3);
            Assert.Equal(4, count);
            Assert.Equal(2, Assert.Single(page).OpID);
        }
    }
}
