/*
 * Tests the status-report DAO over the day table LG_RM_20240307, which the constructor creates and
 * fills with five reports. The reports differ in AP, operator, SP, state and report time. The day
 * string and the two time-of-day bounds select a window on REPORT_TIME, and r5 at 12:00 falls
 * outside it in every test. The tests cover a filtered, paged list, delivered and failed counts
 * per group, copying matching reports into GW_RM_RESEND, refusal of a malformed date, and queuing
 * a resend event in GW_EVENT_LOG.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Common;
using Model;
using Oracle.DataAccess.Client;
using Xunit;

namespace Dao.Tests
{
    public class GwRmDaoTests
    {
        /// <summary>
        /// Passed as text; the reports found for this day are the ones in the table suffixed
        /// 20240307.
        /// </summary>
        private const string Day = "2024-03-07";
        private static readonly DateTime D = new DateTime(2024, 3, 7, 10, 0, 0);
        private readonly GwRmDao dao = new GwRmDao();

        public GwRmDaoTests()
        {
            Db.Clear("GW_RM_RESEND", "GW_EVENT_LOG");
            // Creates the day tables for D, among them the LG_RM table filled below.
            Db.CreateDayTables(D);
            // mid, ap, op, sp, stat, minutes after 10:00
            Rm("r1", 1, 1, "SP1", "DELIVRD", 0);
            Rm("r2", 1, 2, "SP1", "UNDELIV", 1);
            Rm("r3", 2, 1, "SP2", "DELIVRD", 2);
            Rm("r4", 1, 1, "SP1", "EXPIRED", 3);
            Rm("r5", 1, 1, "SP1", "DELIVRD", 120); // 12:00, outside 09:00-11:00
        }

        /// <summary>
        /// OP_MID is "o" plus the id and CLIENT_ID is "C" plus the AP, so r2 gives "or2" and "C1";
        /// the mobile ends in the id's digit. Submit and done times are fixed strings, and only
        /// REPORT_TIME moves with the minute.
        /// </summary>
        private static void Rm(string mid, int ap, int op, string sp, string stat, int minute) =>
            Db.Run("INSERT INTO LG_RM_20240307(AP_MID,OP_MID,AP_ID,OP_ID,SP_ID,CLIENT_ID,ACCESS_CODE,MOBILE,STAT,SUBMIT_TIME,DONE_TIME,REPORT_TIME,EXT_MSG) " +
                "VALUES(:MID,:OMID,:AP,:OP,:SP,:CL,:AC,:MOB,:STAT,:SUB,:DONE,:REP,:EXT)",
                new OracleParameter(":MID", mid), new OracleParameter(":OMID", "o" + mid), new OracleParameter(":AP", ap),
                new OracleParameter(":OP", op), new OracleParameter(":SP", sp), new OracleParameter(":CL", "C" + ap),
                new OracleParameter(":AC", "1069"), new OracleParameter(":MOB", "1390000000" + mid[1]), new OracleParameter(":STAT", stat),
                new OracleParameter(":SUB", "2403071000"), new OracleParameter(":DONE", "2403071001"),
                new OracleParameter(":REP", D.AddMinutes(minute)), new OracleParameter(":EXT", "x"));

        [Fact]
        public void PagedListFiltersNewestFirst()
        {
            int count;
            // Of the five reports, only r1 at 10:00 and r4 at 10:03 match these filters inside the
            // window, so count is 2 and a page of one row holds the newer one, r4.
            List<GwRm> page = dao.LoadInfoList("1", "C1", "1", "SP1", "", Day, "09:00:00", "11:00:00", out count, 1, 1);
            Assert.Equal(2, count);
            GwRm rm = Assert.Single(page);
            Assert.Equal("r4", rm.APMID);
            Assert.Equal("EXPIRED", rm.Stat);
            // SubmitTime stays text, while ReportTime is a DateTime.
            Assert.Equal("2403071000", rm.SubmitTime);
            Assert.Equal(D.AddMinutes(3), rm.ReportTime);
        }

        [Fact]
        public void StatisCountsDeliveredAndFailedPerGroup()
        {
            // r1 DELIVRD and r4 EXPIRED share group 1/1/SP1, giving 1 delivered and 1 failed, so
            // any state other than DELIVRD counts as failed. The test sorts the rows, so no DAO
            // order is assumed.
            DataTable t = dao.LoadInfoList("", "", "", "", Day, "09:00:00", "11:00:00", StatisOption.APID | StatisOption.OPID | StatisOption.SpID);
            string[] rows = t.Rows.Cast<DataRow>()
                .Select(r => $"{r["AP_ID"]}/{r["OP_ID"]}/{r["SP_ID"]}:{r["DELIVRD"]}/{r["FAIL"]}").OrderBy(s => s).ToArray();
            Assert.Equal(new[] { "1/1/SP1:1/1", "1/2/SP1:0/1", "2/1/SP2:1/0" }, rows);

            // A filter given, no grouping: one row of totals.
            t = dao.LoadInfoList("1", "", "", "", Day, "09:00:00", "11:00:00", StatisOption.None);
            // The first filter is the AP: AP 1 keeps r1, r2 and r4, giving 1 delivered and 2
            // failed, where an operator filter would have given 2 and 1.
            DataRow row = Assert.Single(t.Rows.Cast<DataRow>());
            Assert.Equal(1, Convert.ToInt32(row["DELIVRD"]));
            Assert.Equal(2, Convert.ToInt32(row["FAIL"]));
        }

        [Fact]
        public void PushListCopiesMatchesIntoResendTable()
        {
            int count;
            // AP 1 inside the window matches r1, r2 and r4, and both the return value and count
            // report the three copies.
            Assert.Equal(3, dao.loadGwRmPushList(Day, "09:00:00", "11:00:00", "1", "", "", "", "", out count));
            Assert.Equal(3, count);
            Assert.Equal(3, Convert.ToInt32(Db.Scalar("SELECT COUNT(*) FROM GW_RM_RESEND WHERE AP_ID=:AP", new OracleParameter(":AP", 1))));
            DataRow r = OracleHelper.Execute("SELECT * FROM GW_RM_RESEND WHERE AP_MID=:MID", OracleHelper.Connection, new OracleParameter(":MID", "r2")).Rows[0];
            // The copy keeps the source row's state, operator id, client, done time and extra
            // text.
            Assert.Equal("UNDELIV|or2|C1|2403071001|x", string.Join("|", r["STAT"], r["OP_MID"], r["CLIENT_ID"], r["DONE_TIME"], r["EXT_MSG"]));
            Assert.Equal(D.AddMinutes(1), r["REPORT_TIME"]);

            // A copy that fails (here, no server at the prepare connection) is thrown, not taken for 0.
            Environment.SetEnvironmentVariable("GW_DB_PREPARE_CONNECTION", "Data Source=127.0.0.1;Port=1;Database=gw;User Id=gw;Password=gw");
            try
            {
                // Nothing listens on port 1, so the copy cannot connect and the error must
                // surface.
                Assert.ThrowsAny<Exception>(() => dao.loadGwRmPushList(Day, "09:00:00", "11:00:00", "1", "", "", "", "", out count));
            }
            finally
            {
                // Cleared in finally, so later tests use the normal connection again.
                Environment.SetEnvironmentVariable("GW_DB_PREPARE_CONNECTION", null);
            }
        }

        [Fact]
        public void DateThatIsNotDigitsIsRefused()
        {
            int count;
            // The push list throws on a date holding a space and a letter, while the list query
            // below returns an empty page and a zero count for a date with slashes.
            Assert.Throws<ArgumentException>(() => dao.loadGwRmPushList("2024-03-07 x", "09:00:00", "11:00:00", "", "", "", "", "", out count));
            Assert.Empty(dao.LoadInfoList("", "", "", "", "", "2024/03/07", "09:00:00", "11:00:00", out count, 10, 1));
            Assert.Equal(0, count);
        }

        [Fact]
        public void AddQueuesResendEvent()
        {
            // Queues one event row assigned to SMEXC, of type RMRESEND, carrying the id list as
            // given, with handle flag 0.
            Assert.True(dao.Add("r1,r2"));
            Assert.Equal("SMEXC|RMRESEND|r1,r2|0", Db.Scalar("SELECT ASSIGNED_TO||'|'||EVENT_TYPE||'|'||CONTENT||'|'||HANDLE_FLAG FROM GW_EVENT_LOG"));
        }
    }
}
