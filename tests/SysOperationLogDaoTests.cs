/*
 * Checks that WriteSysLogHelper.WriteSysLog stores one SYS_OPERATION_LOG row from its arguments
 * and the current time, and that it rejects an empty user or IP without writing. It also checks
 * that SysLogPageList filters and pages the rows newest first. The constructor clears the table
 * before every test.
 */
using System;
using System.Data;
using System.Linq;
using Common;
using Oracle.DataAccess.Client;
using Xunit;

namespace Dao.Tests
{
    public class SysOperationLogDaoTests
    {
        private readonly SysOperationLogDao dao = new SysOperationLogDao();

        public SysOperationLogDaoTests() => Db.Clear("SYS_OPERATION_LOG");

        private static int Count() => Convert.ToInt32(Db.Scalar("SELECT COUNT(*) FROM SYS_OPERATION_LOG"));

        [Fact]
        public void WriteSysLogStoresTheRow()
        {
            // The arguments are user, menu id, reference id, remark and IP, as the column checks
            // below show.
            WriteSysLogHelper.WriteSysLog("alice", 12, 345, "edited channel 3", "10.0.0.9");

            DataTable t = OracleHelper.Execute("SELECT * FROM SYS_OPERATION_LOG", OracleHelper.Connection);
            DataRow r = Assert.Single(t.Rows.Cast<DataRow>());
            Assert.Equal("alice", r["USER_NAME"]);
            // The remark is stored in the column named RAMARK.
            Assert.Equal("edited channel 3", r["RAMARK"]);
            Assert.Equal(12, Convert.ToInt32(r["MENU_ID"]));
            Assert.Equal(345, Convert.ToInt32(r["REF_ID"]));
            Assert.Equal("10.0.0.9", r["IP"]);
            // The time is compared with the database's SYSDATE rather than the local clock, so the
            // one-minute check does not depend on the test machine's clock.
            Assert.True(Math.Abs(((DateTime)Db.Scalar("SELECT SYSDATE FROM dual") - (DateTime)r["CREATE_TIME"]).TotalMinutes) < 1);
        }

        [Fact]
        public void WriteSysLogThrowsForAnEmptyUserOrIp()
        {
            Assert.Throws<ArgumentException>(() => WriteSysLogHelper.WriteSysLog("", 1, 1, "x", "10.0.0.9"));
            Assert.Throws<ArgumentException>(() => WriteSysLogHelper.WriteSysLog("alice", 1, 1, "x", null));
            // Neither rejected call left a row behind.
            Assert.Equal(0, Count());
        }

        [Fact]
        public void SysLogPageListFiltersAndPagesNewestFirst()
        {
            WriteSysLogHelper.WriteSysLog("alice", 1, 7, "add route", "10.0.0.1");
            WriteSysLogHelper.WriteSysLog("bob", 1, 7, "delete route", "10.0.0.2");
            WriteSysLogHelper.WriteSysLog("alice", 2, 8, "edit op", "10.0.0.1");
            int count;

            // The first argument filters by reference id, and 0 turns that filter off. Empty or
            // null text turns off the remark and user filters. count reports every match, not just
            // the page.
            Assert.Equal(new[] { "delete route", "add route" }, Remarks(dao.SysLogPageList(7, "", "", 0, out count, 1, 10)));
            Assert.Equal(2, count);
            Assert.Equal(new[] { "edit op", "add route" }, Remarks(dao.SysLogPageList(0, null, "alice", 0, out count, 1, 10)));
            Assert.Equal(new[] { "delete route", "add route" }, Remarks(dao.SysLogPageList(0, "route", null, 0, out count, 1, 10)));
            Assert.Equal(new[] { "add route" }, Remarks(dao.SysLogPageList(7, "route", "alice", 0, out count, 1, 10)));

            // Page 1 of size 2 holds the two newest rows and page 2 holds the oldest, while count
            // stays at the total of 3.
            Assert.Equal(new[] { "edit op", "delete route" }, Remarks(dao.SysLogPageList(0, null, null, 0, out count, 1, 2)));
            Assert.Equal(3, count);
            Assert.Equal(new[] { "add route" }, Remarks(dao.SysLogPageList(0, null, null, 0, out count, 2, 2)));
        }

        private static string[] Remarks(DataTable t) => t.Rows.Cast<DataRow>().Select(r => (string)r["RAMARK"]).ToArray();
    }
}
