/*
 * Exercises the strategy DAO against GW_STRATEGY, which the constructor empties before each test.
 * The tests cover insert, lookup by ID, update, delete, paged name and ID search, and the
 * existence checks. InsertInfo only reports success, so Insert recovers the generated ID by
 * searching on the name.
 */
using System.Linq;
using Model;
using Xunit;

namespace Dao.Tests
{
    public class GwStrategyDaoTests
    {
        private readonly GwStrategyDao dao = new GwStrategyDao();

        public GwStrategyDaoTests() => Db.Clear("GW_STRATEGY");

        /// <summary>
        /// The name filter matches inside names ("ad" also finds "bad words"), so the exact name is
        /// picked out. The 5000-character word list is later read back at full length.
        /// </summary>
        private int Insert(string name)
        {
            Assert.True(dao.InsertInfo(new GwStrategy { StrategyName = name, WordList = new string('w', 5000), PatternList = "p1|p2" }));
            return dao.LoadInfoList("", name).Single(s => s.StrategyName == name).StrategyId;
        }

        [Fact]
        public void InsertGetUpdateDelete()
        {
            int id = Insert("finance");
            GwStrategy s = dao.getObjById(id.ToString());
            Assert.Equal(("finance", 5000, "p1|p2"), (s.StrategyName, s.WordList.Length, s.PatternList));

            s.StrategyName = "finance2";
            s.WordList = "loan";
            Assert.True(dao.UpdateInfo(s));
            s = dao.getObjById(id.ToString());
            Assert.Equal(("finance2", "loan"), (s.StrategyName, s.WordList));

            Assert.True(dao.hasId(id.ToString()));
            Assert.True(dao.delById(id.ToString()));
            Assert.False(dao.hasId(id.ToString()));
            // Deleting a missing ID returns false, and looking it up yields an object with
            // StrategyId 0 rather than null.
            Assert.False(dao.delById(id.ToString()));
            Assert.Equal(0, dao.getObjById(id.ToString()).StrategyId);
        }

        [Fact]
        public void LoadInfoListFilters()
        {
            int a = Insert("ad filter");
            Insert("bad words");
            Insert("politics");

            int count;
            // The paged overload takes the page size, then the page index. Pages 1 and 2 of size 2
            // together hold all three rows, and count gives the unpaged total of 3.
            Assert.Equal(3, dao.LoadInfoList("", "", out count, 2, 1).Concat(dao.LoadInfoList("", "", out count, 2, 2)).Select(s => s.StrategyName).Distinct().Count());
            Assert.Equal(3, count);
            // "ad" matches inside "bad words" too, and count reports those two matches.
            Assert.Equal(new[] { "ad filter", "bad words" }, dao.LoadInfoList("", "ad", out count, 10, 1).Select(s => s.StrategyName).OrderBy(n => n));
            Assert.Equal(2, count);
            Assert.Equal(a, Assert.Single(dao.LoadInfoList(a.ToString(), "ad", out count, 10, 1)).StrategyId);
            Assert.Equal("ad filter", Assert.Single(dao.LoadInfoList(a.ToString(), "")).StrategyName);
            // the id is bound as a number: a non-numeric id gives nothing
            Assert.Empty(dao.LoadInfoList("x", ""));
        }

        [Fact]
        public void HasIdAndHasName()
        {
            int id = Insert("finance");
            Insert("games");

            Assert.True(dao.hasName("finance"));
            Assert.False(dao.hasName("fin"));
            // Passing an ID leaves that row out of the check: finance's own name is not taken,
            // while "games" belongs to another row.
            Assert.False(dao.hasName("finance", id.ToString()));
            Assert.True(dao.hasName("games", id.ToString()));
            // blank or "0" count as present / taken without a query
            Assert.True(dao.hasId("0"));
            Assert.True(dao.hasId(""));
            Assert.True(dao.hasName(""));
            Assert.True(dao.hasName("x", ""));
            Assert.False(dao.hasId((id + 100).ToString()));
        }
    }
}
