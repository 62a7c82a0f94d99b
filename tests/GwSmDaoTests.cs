/*
 * Tests the submit-log DAO over the day table LG_SM_20240307, with operator names taken from
 * GW_OP. Five messages from one AP and client differ in operator, SP, status, state, submit time
 * and resend columns. m5 at 12:00 lies outside the 09:00 to 11:00 window used throughout. Each
 * delivery comes 90 seconds after submit, so the export's delay column is known. The tests cover
 * the export table, a counted list, a paged list by status, and a paged list with an extra SQL
 * clause and the resend filter.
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
    public class GwSmDaoTests
    {
        private const string Day = "2024-03-07";
        private static readonly DateTime D = new DateTime(2024, 3, 7, 10, 0, 0);
        private readonly GwSmDao dao = new GwSmDao();

        public GwSmDaoTests()
        {
            // Only GW_OP is emptied here; the day tables come from CreateDayTables.
            Db.Clear("GW_OP");
            Db.CreateDayTables(D);
            // The names are chosen so that "mobile" matches operator 1 alone.
            Op(1, "mobile one");
            Op(2, "unicom two");
            // mid, op, sp, status, stat, minutes after 10:00, resend status/flag
            Sm("m1", 1, "SP1", 1, "DELIVRD", 0, 1, 0);
            Sm("m2", 2, "SP1", 1, "DELIVRD", 1, 1, 1);
            Sm("m3", 1, "SP2", 1, "DELIVRD", 2, 1, 0);
            Sm("m4", 1, "SP1", 2, "UNDELIV", 3, 0, 0);
            Sm("m5", 1, "SP1", 1, "DELIVRD", 120, 1, 0); // 12:00, outside 09:00-11:00
        }

        private static void Op(int id, string name) =>
            Db.Run("INSERT INTO GW_OP(OP_ID,OP_NAME,SP_ID) VALUES(:ID,:NAME,:SP)",
                new OracleParameter(":ID", id), new OracleParameter(":NAME", name), new OracleParameter(":SP", "OPSP" + id));

        /// <summary>
        /// Every row has AP 7 and client C1, and the mobile ends in the id's digit, so m1 gives
        /// "13900000001".
        /// </summary>
        private static void Sm(string mid, int op, string sp, int status, string stat, int minute, int resendStatus, int resendFlag)
        {
            DateTime submit = D.AddMinutes(minute);
            Db.Run("INSERT INTO LG_SM_20240307(AP_MID,AP_ID,OP_ID,SP_ID,CLIENT_ID,MOBILE,MSG_CONTENT,AP_SUBMIT_TIME,OP_DELIVER_TIME,STATUS,STAT,RESENDSTATUS,RESENDFLAG) " +
                "VALUES(:MID,:AP,:OP,:SP,:CL,:MOB,:TXT,:SUB,:DEL,:ST,:STAT,:RS,:RF)",
                new OracleParameter(":MID", mid), new OracleParameter(":AP", 7), new OracleParameter(":CL", "C1"), new OracleParameter(":TXT", "hello"),
                new OracleParameter(":OP", op), new OracleParameter(":SP", sp),
                new OracleParameter(":MOB", "1390000000" + mid[1]), new OracleParameter(":SUB", submit),
                new OracleParameter(":DEL", submit.AddSeconds(90)), new OracleParameter(":ST", status),
                new OracleParameter(":STAT", stat), new OracleParameter(":RS", resendStatus), new OracleParameter(":RF", resendFlag));
        }

        private static string[] Mids(IEnumerable<GwSm> list) => list.Select(s => s.APMID).ToArray();

        [Fact]
        public void ExportFiltersAndGivesDeliveryDelayInSeconds()
        {
            // Operator name "mobile", SP1, status 1 and state "DELIV" together leave only m1;
            // OUT_TIME is the 90 seconds between submit and delivery.
            DataTable t = dao.LoadSpDataTable("", "mobile", "", "SP1", "", Day, "09:00:00", "11:00:00", "", 1, "DELIV");
            DataRow row = Assert.Single(t.Rows.Cast<DataRow>());
            Assert.Equal("m1", row["AP_MID"]);
            Assert.Equal("mobile one", row["OP_NAME"]);
            Assert.Equal(90, Convert.ToInt32(row["OUT_TIME"]));

            // A status outside 0 to 5 filters no status.
            t = dao.LoadSpDataTable("", "mobile", "", "SP1", "", Day, "09:00:00", "11:00:00", "", -1, "DELIV");
            // With no status filter m4 joins, because its state UNDELIV contains "DELIV" just as
            // DELIVRD does.
            Assert.Equal(new[] { "m1", "m4" }, t.Rows.Cast<DataRow>().Select(r => (string)r["AP_MID"]).OrderBy(m => m).ToArray());
        }

        [Fact]
        public void CountedListBySpGivesAllMatchesNewestFirst()
        {
            int count;
            // SP1 inside the window gives m1, m2 and m4; all three come back in one list, newest
            // submit first.
            List<GwSm> list = dao.LoadInfoListcount("", "", "", "SP1", "", Day, "09:00:00", "11:00:00", "", "", -1, out count);
            Assert.Equal(3, count);
            Assert.Equal(new[] { "m4", "m2", "m1" }, Mids(list));
            Assert.Equal(2, list[1].OpID);
            // m2 is the operator 2 row, so the joined name is "unicom two".
            Assert.Equal("unicom two", list[1].OpName);
            Assert.Equal(D.AddMinutes(1).AddSeconds(90), list[1].OpDeliverTime);
        }

        [Fact]
        public void PagedListByStatus()
        {
            int count;
            // Status 1 on SP1 keeps m1 and m2; with page size 1, page 2 holds the older one, m1.
            List<GwSm> page = dao.LoadInfoList("C1", "SP1", "", Day, "09:00:00", "11:00:00", "", 1, out count, 1, 2);
            Assert.Equal(2, count);
            GwSm sm = Assert.Single(page);
            Assert.Equal("m1", sm.APMID);
            Assert.Equal("13900000001", sm.Mobile);
            Assert.Equal(D, sm.SubmitTime);
        }

        [Fact]
        public void PagedListWithResendFilterAndPermission()
        {
            int count;
            // The clause is added to the query as text and uses the alias sm. With "ReSend", only
            // m1 of the three SP1 rows remains, the one with RESENDSTATUS 1 and RESENDFLAG 0.
            List<GwSm> list = dao.LoadInfoList("", "", "", "", "", Day, "09:00:00", "11:00:00", "", "", -1,
                " and sm.SP_ID in ('SP1')", out count, 10, 1, "ReSend");
            Assert.Equal(1, count);
            GwSm sm = Assert.Single(list);
            Assert.Equal("m1", sm.APMID);
            Assert.Equal("mobile one", sm.OpName);
            Assert.Equal(1, sm.ResendStatus);

            // Without the resend filter, the same clause keeps all three SP1 rows.
            list = dao.LoadInfoList("", "", "", "", "", Day, "09:00:00", "11:00:00", "", "", -1,
                " and sm.SP_ID in ('SP1')", out count, 10, 1);
            Assert.Equal(3, count);
            Assert.Equal(new[] { "m4", "m2", "m1" }, Mids(list));
            Assert.Equal(1, list[1].ResendFlag);
        }
    }
}
