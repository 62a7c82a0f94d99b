/*
 * Checks GwBlackPoolDao over pools in GW_BLACKPOOL, their numbers in GW_BLACKPOOL_MOBILE, GW_OP
 * rows that point at a pool, and rows written to GW_EVENT_LOG. The constructor clears all four
 * tables. AddPool creates a pool through the DAO and reads its id back by name, and Numbers builds
 * the table that Import takes. Changes to numbers are expected to leave unhandled events, which
 * Events counts.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Model;
using Oracle.DataAccess.Client;
using Xunit;

namespace Dao.Tests
{
    public class GwBlackPoolDaoTests
    {
        private readonly GwBlackPoolDao dao = new GwBlackPoolDao();

        public GwBlackPoolDaoTests() => Db.Clear("GW_BLACKPOOL", "GW_BLACKPOOL_MOBILE", "GW_EVENT_LOG", "GW_OP");

        private static int Count(string sql, params OracleParameter[] parms) => Convert.ToInt32(Db.Scalar(sql, parms));

        /// <summary>
        /// Counts unhandled WBSVC events of type BLACKPOOLMOBILE; the tests expect one more after
        /// each single add, delete, truncate or Add_EventLog.
        /// </summary>
        private static int Events() => Count("SELECT COUNT(*) FROM GW_EVENT_LOG WHERE ASSIGNED_TO=:A AND EVENT_TYPE=:T AND HANDLE_FLAG=0", new OracleParameter(":A", "WBSVC"), new OracleParameter(":T", "BLACKPOOLMOBILE"));

        /// <summary>
        /// Add gives no id back, so the id is found by name; pool names must differ within a test.
        /// </summary>
        private int AddPool(string name)
        {
            Assert.True(dao.Add(new GwBlackPool { PoolName = name }));
            return dao.LoadOpInfoList().Single(p => p.PoolName == name).PoolID;
        }

        private static DataTable Numbers(int pool, params string[] mobiles)
        {
            DataTable dt = new DataTable();
            dt.Columns.Add("MOBILE", typeof(string));
            dt.Columns.Add("BLACKPOOL_ID", typeof(int));
            // Typed object so that a test can put in a value that cannot be written, as the
            // failing import does.
            dt.Columns.Add("MODIFY_TIME", typeof(object));
            dt.Columns.Add("IS_DELETED", typeof(int));
            dt.Columns.Add("REMARK", typeof(string));
            foreach (string m in mobiles)
                dt.Rows.Add(m, pool, new DateTime(2024, 5, 1, 12, 0, 5), 0, "not copied");
            return dt;
        }

        [Fact]
        public void PoolsAddRenameSegmentsAndDelete()
        {
            int a = AddPool("vip");
            int b = AddPool("complaints");
            Assert.True(dao.IsExitsPoolName("vip"));
            Assert.False(dao.IsExitsPoolName("other"));
            // The second argument is a pool id left out of the check: "vip" clashes with pool b
            // but not with itself.
            Assert.True(dao.IsExitsPoolName("vip", b));
            Assert.False(dao.IsExitsPoolName("vip", a));

            Assert.True(dao.Update(new GwBlackPool { PoolID = a, PoolName = "vip2" }));
            Assert.True(dao.UpMobileSegMentdate(new GwBlackPool { PoolID = a, MobileSegMent = "1380000" }));
            GwBlackPool p = dao.GetGwBlackPool(a);
            Assert.Equal(("vip2", "1380000"), (p.PoolName, p.MobileSegMent));
            Assert.False(dao.Update(new GwBlackPool { PoolID = 999, PoolName = "x" }));
            // An unknown id gives an empty pool with PoolID 0.
            Assert.Equal(0, dao.GetGwBlackPool(-1).PoolID);

            Db.Run("INSERT INTO GW_OP(OP_ID,BLACKPOOL_ID) VALUES(:ID,:P)", new OracleParameter(":ID", 1), new OracleParameter(":P", b));
            // True only for a pool that a GW_OP row refers to.
            Assert.True(dao.IsGwOpPortExits(b));
            Assert.False(dao.IsGwOpPortExits(a));

            Assert.True(dao.Delete(a));
            Assert.Equal(new[] { b }, dao.LoadOpInfoList().Select(x => x.PoolID));
            // No pool 0 exists here, so Delete(0) removes nothing and gives false.
            Assert.False(dao.Delete(0));
        }

        [Fact]
        public void PagedPoolsCarryTheirNumberCount()
        {
            int a = AddPool("vip");
            int b = AddPool("complaints");
            AddPool("vip old");
            // Pool 0 is written directly; LoadInfoList lists it but LoadOpInfoList leaves it out,
            // 4 against 3 below.
            Db.Run("INSERT INTO GW_BLACKPOOL(POOL_ID,POOL_NAME) VALUES(0,:N)", new OracleParameter(":N", "default"));
            Assert.Equal(3, dao.Import(Numbers(a, "13900000001", "13900000002", "13900000003")));
            dao.Import(Numbers(b, "13800000001"));

            int count;
            // Here the first number is the page and the second its size. "vip" matches "vip" and
            // "vip old"; BlackPoolID carries each pool's number count, and the later-added "vip
            // old" is expected first.
            List<GwBlackPool> page = dao.LoadInfoList("vip", out count, 1, 10);
            Assert.Equal(2, count);
            Assert.Equal(new[] { ("vip old", 0), ("vip", 3) }, page.Select(x => (x.PoolName, x.BlackPoolID)));

            // Page 2 of size 3 over four pools holds only the last one, pool 0.
            page = dao.LoadInfoList("", out count, 2, 3);
            Assert.Equal(4, count);
            Assert.Equal(0, Assert.Single(page).PoolID);
            Assert.Equal(4, dao.LoadInfoList().Count);
            Assert.Equal(3, dao.LoadOpInfoList().Count);
        }

        [Fact]
        public void NumbersAddDeleteAndImportEachLeaveAnEvent()
        {
            int a = AddPool("vip");
            int b = AddPool("complaints");

            DateTime t = new DateTime(2024, 1, 2, 3, 4, 5);
            // One import of two numbers leaves one event, at the time passed in.
            Assert.Equal(2, dao.Import(Numbers(a, "13800000001", "13800000002"), t));
            Assert.Equal(1, Count("SELECT COUNT(*) FROM GW_EVENT_LOG WHERE EVENT_TIME=:T", new OracleParameter(":T", t)));
            // A row that can't be written undoes the rows before it and the import throws.
            DataTable bad = Numbers(b, "13700000001", "13700000002");
            // The second row cannot be written, so the import throws and pool b keeps none of the
            // first row either.
            bad.Rows[1]["MODIFY_TIME"] = new object();
            Assert.ThrowsAny<Exception>(() => dao.Import(bad, t));
            Assert.Equal(0, Count("SELECT COUNT(*) FROM GW_BLACKPOOL_MOBILE WHERE BLACKPOOL_ID=:P", new OracleParameter(":P", b)));
            Assert.Equal(1, dao.Import(Numbers(b, "13900000001")));
            Assert.Equal(1, Events());
            // An empty import writes nothing and returns 0.
            Assert.Equal(0, dao.Import(Numbers(a), t));
            Assert.True(dao.Add_EventLog(t.AddDays(1)));
            Assert.Equal(2, Events());

            // IsPortExits is true while the number has never been in the pool and false once it
            // has, even after deletion.
            Assert.True(dao.IsPortExits(a, "13800000003"));
            Assert.True(dao.AddMobile(a, "13800000003"));
            Assert.False(dao.IsPortExits(a, "13800000003"));
            Assert.Equal(3, Events());
            // The add's event carries the same time as the number's MODIFY_TIME.
            DateTime added = (DateTime)Db.Scalar("SELECT MODIFY_TIME FROM GW_BLACKPOOL_MOBILE WHERE MOBILE=:M", new OracleParameter(":M", "13800000003"));
            Assert.Equal(1, Count("SELECT COUNT(*) FROM GW_EVENT_LOG WHERE EVENT_TIME=:T", new OracleParameter(":T", added)));

            Assert.True(dao.DeleteMobile(a, "13800000001"));
            Assert.Equal(4, Events());
            Assert.False(dao.IsPortExits(a, "13800000001"));
            // The deleted number stays in the table: LoadInfoList hides it, while
            // GetBlackPoolMobile still lists all three.
            Assert.Equal(new[] { "13800000002", "13800000003" }, dao.LoadInfoList(a.ToString(), "").Select(x => x.Mobile).OrderBy(m => m));
            Assert.Equal("vip", Assert.Single(dao.LoadInfoList("", "13800000002")).PoolName);
            Assert.Equal(new[] { "13800000001", "13800000002", "13800000003" }, dao.GetBlackPoolMobile(a).OrderBy(m => m));
            Assert.Equal(1, dao.GetGwBlackMobile(a).Rows.Count);

            // Without a number, DeleteMobile clears pool b and removes the pool itself, with one
            // event; GetGwBlackMobile still returns b's one number.
            Assert.True(dao.DeleteMobile(b));
            Assert.Equal(5, Events());
            Assert.Equal(0, dao.GetGwBlackPool(b).PoolID);
            Assert.Empty(dao.LoadInfoList(b.ToString(), ""));
            Assert.Equal(1, dao.GetGwBlackMobile(b).Rows.Count);

            // Empties the listing of every pool and leaves one event.
            Assert.True(dao.truntateBlackMobile());
            Assert.Equal(6, Events());
            Assert.Empty(dao.LoadInfoList("", ""));
            Assert.Equal(0, dao.GetGwBlackMobile(999).Rows.Count);
        }

        [Fact]
        public void SequenceIdsAdvance()
        {
            // Each call draws the next value; consecutive values hold because the tests run one at
            // a time.
            int first = Convert.ToInt32(dao.GetSeqMobileID().Rows[0]["MOBILE_ID"]);
            Assert.Equal(first + 1, Convert.ToInt32(dao.GetSeqMobileID().Rows[0]["MOBILE_ID"]));
        }
    }
}
