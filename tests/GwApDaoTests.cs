/*
 * Checks GwApDao against three access points that the constructor writes into GW_AP before every
 * test, since xUnit builds a new instance per test. Rows 1 to 3 get ports 7001 to 7003, so each
 * test reads, updates, pages and probes the same known data.
 */
using System.Collections.Generic;
using System.Linq;
using Model;
using Oracle.DataAccess.Client;
using Xunit;

namespace Dao.Tests
{
    public class GwApDaoTests
    {
        private readonly GwApDao dao = new GwApDao();

        public GwApDaoTests()
        {
            Db.Clear("GW_AP");
            // Row 3 is named "unicom ap" so that a "mobile" name filter picks rows 1 and 2 only.
            foreach (int id in new[] { 1, 2, 3 })
                Db.Run("INSERT INTO GW_AP(AP_ID,AP_NAME,AP_PORT,ACCESS_CODE) VALUES(:ID,:NAME,:PORT,:CODE)",
                    new OracleParameter(":ID", id), new OracleParameter(":NAME", id == 3 ? "unicom ap" : "mobile ap " + id),
                    new OracleParameter(":PORT", 7000 + id), new OracleParameter(":CODE", "1069" + id));
        }

        [Fact]
        public void GetUpdateAndSegments()
        {
            GwAp ap = dao.Get("2");
            Assert.Equal("mobile ap 2", ap.ApName);
            Assert.Equal(7002, ap.ApPort);
            // A missing id, zero included, gives an empty object with ApID 0 rather than null.
            Assert.Equal(0, dao.Get("0").ApID);
            Assert.Equal(0, dao.Get("9").ApID);

            ap.ApName = "renamed";
            ap.ApPort = 7100;
            ap.CMSegments = "134,135";
            ap.AlarmData = "{\"max\":10}";
            Assert.True(dao.Update(ap));
            GwAp back = dao.Get("2");
            Assert.Equal(("renamed", 7100, "134,135", "{\"max\":10}"), (back.ApName, back.ApPort, back.CMSegments, back.AlarmData));
            // Update reports false when no row has the id.
            Assert.False(dao.Update(new GwAp { ApID = 9, ApName = "none" }));

            // The segments are set on every access point at once.
            Assert.True(dao.UpdateSegments(new GwAp { CMSegments = "139", CTSegments = "189", UNSegments = "186" }));
            // With no arguments LoadInfoList returns every row, so all three must show the new
            // segments.
            Assert.All(dao.LoadInfoList(), a => Assert.Equal(("139", "189", "186"), (a.CMSegments, a.CTSegments, a.UNSegments)));
        }

        [Fact]
        public void ExistenceChecksLeaveOutOwnRowAndRefuseZero()
        {
            Assert.True(dao.IsApIDExits("1"));
            Assert.False(dao.IsApIDExits("9"));
            // The test expects "0" and an empty id to count as taken.
            Assert.True(dao.IsApIDExits("0"));
            Assert.True(dao.IsApIDExits(""));

            // The second argument is the caller's own id, left out of the check: "mobile ap 1"
            // clashes for row 2 but not for row 1, and own id 0 gives true even for an unused
            // name.
            Assert.True(dao.IsNameEixsts("mobile ap 1", 2));
            Assert.False(dao.IsNameEixsts("mobile ap 1", 1));
            Assert.True(dao.IsNameEixsts("", 1));
            Assert.True(dao.IsNameEixsts("new", 0));

            Assert.True(dao.IsPortExits(7001, 2));
            Assert.False(dao.IsPortExits(7001, 1));
            Assert.True(dao.IsPortExits(0, 1));
        }

        [Fact]
        public void PagesWithOptionalFilters()
        {
            Assert.Equal(3, dao.LoadInfoList().Count);

            int count;
            // Page size 2, page 2: three rows leave one on the second page, while count still
            // reports all three.
            List<GwAp> page = dao.LoadInfoList(out count, 2, 2);
            Assert.Equal(3, count);
            Assert.Single(page);

            // Empty strings mean no filter; the order of results is not fixed, so ids are sorted
            // before comparing.
            page = dao.LoadInfoList("", "mobile", "", out count, 10, 1);
            Assert.Equal(2, count);
            Assert.Equal(new[] { 1, 2 }, page.Select(a => a.ApID).OrderBy(i => i));

            page = dao.LoadInfoList("2", "mobile", "7002", out count, 10, 1);
            Assert.Equal(1, count);
            Assert.Equal(2, Assert.Single(page).ApID);

            Assert.Equal(3, Assert.Single(dao.LoadInfoList("", "", "7003", out count, 10, 1)).ApID);
        }
    }
}
