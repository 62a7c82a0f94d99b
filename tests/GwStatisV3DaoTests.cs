/*
 * Exercises the V3 statistics DAO over seeded GW_SM_STATIS_V3 rows and lookup tables. The tests
 * cover the latest per-client buckets, date-bucketed sums with optional ID grouping and filters,
 * and a raw permission clause. They also cover five-minute realtime counts from a per-day message
 * table joined with alarm thresholds, today's sums per client, channel and product, and a client's
 * total and SP list. Row writes one statistics row with consecutive status values, and Ins builds
 * a parameterized insert for any table. The constructor empties every touched table before each
 * test.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Oracle.DataAccess.Client;
using Xunit;

namespace Dao.Tests
{
    public class GwStatisV3DaoTests
    {
        private readonly GwStatisV3Dao dao = new GwStatisV3Dao();
        /// <summary>
        /// Day used as STATIS_TIME; the day-send test selects on CREATE_TIME instead.
        /// </summary>
        private static readonly DateTime Day = new DateTime(2024, 3, 1);

        public GwStatisV3DaoTests() => Db.Clear("GW_SM_STATIS_V3", "GW_OP", "GW_AP", "GW_CLIENT", "GW_SP", "GW_PRODUCT");

        // One statistics row: AP_STATUSn = ap + n, OP_STATUSn = op + n.
        private static void Row(DateTime time, int apId, int opId, string sp, string client, int ap, int op, DateTime? created = null) =>
            Db.Run("INSERT INTO GW_SM_STATIS_V3(STATIS_TIME,CREATE_TIME,AP_ID,OP_ID,SP_ID,CLIENT_ID,AP_STATUS0,AP_STATUS1,AP_STATUS2,AP_STATUS3,AP_STATUS4,AP_STATUS5," +
                "OP_STATUS0,OP_STATUS1,OP_STATUS2,OP_STATUS3,OP_STATUS4,OP_STATUS5) VALUES(:T,:C,:AP,:OP,:SP,:CL,:A,:A+1,:A+2,:A+3,:A+4,:A+5,:O,:O+1,:O+2,:O+3,:O+4,:O+5)",
                new OracleParameter(":T", time), new OracleParameter(":C", created ?? time), new OracleParameter(":AP", apId), new OracleParameter(":OP", opId),
                new OracleParameter(":SP", sp), new OracleParameter(":CL", client), new OracleParameter(":A", ap), new OracleParameter(":O", op));

        /// <summary>
        /// Parameters are named :P0, :P1 and so on in the order of the values, so the column list
        /// in tableAndColumns must follow that same order.
        /// </summary>
        private static void Ins(string tableAndColumns, params object[] values) =>
            Db.Run("INSERT INTO " + tableAndColumns + " VALUES(" + string.Join(",", values.Select((v, i) => ":P" + i)) + ")",
                values.Select((v, i) => new OracleParameter(":P" + i, v)).ToArray());

        /// <summary>
        /// There are 31 days of C1 rows, yet only the newest 30 buckets come back, oldest first, so
        /// day 0 drops out. The two C1 rows on day 30 merge across AP IDs (30 + 100 = 130 for
        /// AP_STATUS0, 35 + 105 = 140 for AP_STATUS5), and C2's row is ignored.
        /// </summary>
        [Fact]
        public void QueryClient_LatestBucketsOldestFirst()
        {
            for (int d = 0; d < 31; d++)
                Row(Day.AddDays(d), 1, 1, "SP1", "C1", d, 0);
            Row(Day.AddDays(30), 2, 1, "SP1", "C1", 100, 0);
            Row(Day.AddDays(30), 1, 1, "SP2", "C2", 500, 0);

            DataTable t = dao.Query("C1");
            Assert.Equal(30, t.Rows.Count);
            Assert.Equal(Day.AddDays(1), Convert.ToDateTime(t.Rows[0]["STATIS_TIME"]));
            Assert.Equal(Day.AddDays(30), Convert.ToDateTime(t.Rows[29]["STATIS_TIME"]));
            Assert.Equal(130, Convert.ToInt32(t.Rows[29]["AP_STATUS0"]));
            Assert.Equal(140, Convert.ToInt32(t.Rows[29]["AP_STATUS5"]));
        }

        [Fact]
        public void Query_GroupsByOptionWithTotalsRow()
        {
            Row(Day, 1, 7, "SP1", "C1", 10, 20);
            Row(Day.AddHours(5), 2, 8, "SP1", "C1", 1, 2);
            Row(Day.AddDays(1), 1, 7, "SP2", "C2", 100, 200);
            Row(Day.AddDays(9), 1, 7, "SP1", "C1", 1000, 1000); // after the end

            // Null and empty strings both mean no filter. Both first-day rows fall in one bucket:
            // AP_STATUS0 = 10 + 1 = 11 and OP_STATUS1 = 21 + 3 = 24. OPID stays 0 because it is
            // not grouped.
            List<GwStatisV3Item> byDay = dao.Query(Day, Day.AddDays(2), null, "", null, "", "YYYY-MM-DD", "", StatisOption.None);
            Assert.Equal(new[] { "2024-03-01", "2024-03-02", "合计" }, byDay.Select(i => i.Title));
            Assert.Equal(11, byDay[0].APStatus0);
            Assert.Equal(24, byDay[0].OPStatus1);
            Assert.Equal(0, byDay[0].OPID);
            // Totals cover the three in-range rows: 10 + 1 + 100 = 111, AP_STATUS5 = 15 + 6 + 105
            // = 126 and OP_STATUS5 = 25 + 7 + 205 = 237.
            Assert.Equal(111, byDay[2].APStatus0);
            Assert.Equal(126, byDay[2].APStatus5);
            Assert.Equal(237, byDay[2].OPStatus5);

            // Grouping by all four IDs splits the month into three groups, and the totals row
            // stays last as the fourth item.
            List<GwStatisV3Item> split = dao.Query(Day, Day.AddDays(2), null, null, null, null, "YYYY-MM", null,
                StatisOption.APID | StatisOption.OPID | StatisOption.SpID | StatisOption.ClientID);
            Assert.Equal(4, split.Count);
            GwStatisV3Item a = split.Single(i => i.APID == 2);
            Assert.Equal(("2024-03", 8, "SP1", "C1", 1, 2), (a.Title, a.OPID, a.SpID, a.ClientID, a.APStatus0, a.OPStatus0));
            Assert.Equal(111, split[3].APStatus0);
        }

        [Fact]
        public void Query_FiltersAndPermissionClause()
        {
            Row(Day, 1, 7, "SP1", "C1", 10, 20);
            Row(Day, 2, 8, "SP2", "C2", 100, 200);

            // Returns APStatus0 of the totals row, which is present even when no row matches.
            int Ap0(string client, string sp, string ap, string op, string perm) =>
                dao.Query(Day, Day.AddDays(1), client, sp, ap, op, "YYYY-MM-DD", perm, StatisOption.None).Last().APStatus0;

            Assert.Equal(110, Ap0(null, "", null, "", ""));
            Assert.Equal(10, Ap0("C1", null, null, null, null));
            Assert.Equal(100, Ap0(null, "SP2", null, null, null));
            Assert.Equal(100, Ap0(null, null, "2", null, null));
            Assert.Equal(10, Ap0(null, null, null, "7", null));
            // Filters combine with AND: C1 together with SP2 matches no row, so the total is 0.
            Assert.Equal(0, Ap0("C1", "SP2", null, null, null));
            // The permission argument is an SQL fragment, leading AND included, added to the
            // query's conditions.
            Assert.Equal(100, Ap0(null, null, null, null, " AND CLIENT_ID IN ('C2')"));
        }

        [Fact]
        public void Realtime5m_CountsLastFiveMinutesWithThresholds()
        {
            // The messages go into the table named for today's date, which CreateDayTables makes,
            // and their submit times are set relative to now.
            DateTime now = DateTime.Now;
            Db.CreateDayTables(now);
            Ins("GW_OP(OP_ID,OP_NAME,OP_STATUS,ALARM_SETTING)", 1, "op one", 1, "{\"opOutThreshold\":50,\"opSuccessRatioThreshold\":90,\"opReportRatioThreshold\":80}");
            Ins("GW_OP(OP_ID,OP_NAME,OP_STATUS,ALARM_SETTING)", 2, "op two", 1, null);
            Ins("GW_OP(OP_ID,OP_NAME,OP_STATUS,ALARM_SETTING)", 3, "op off", 0, null);
            Ins("GW_AP(AP_ID,AP_NAME,ALARM_SETTING)", 1, "ap one", "{\"apInThreshold\":40,\"apPendingThreshold\":5}");
            Ins("GW_AP(AP_ID,AP_NAME,ALARM_SETTING)", 2, "ap two", null);
            void Sm(int ap, int op, int status, int fee, int minutesAgo) =>
                Db.Run("INSERT INTO LG_SM_" + now.ToString("yyyyMMdd") + "(AP_ID,OP_ID,STATUS,AP_FEE_COUNT,OP_FEE_COUNT,AP_SUBMIT_TIME,OP_SUBMIT_TIME) VALUES(:AP,:OP,:ST,:F,:F,:T,:T)",
                    new OracleParameter(":AP", ap), new OracleParameter(":OP", op), new OracleParameter(":ST", status),
                    new OracleParameter(":F", fee), new OracleParameter(":T", now.AddMinutes(-minutesAgo)));
            // Counts sum fee counts, not rows. For op 1 the three recent rows give 3 + 2 + 4 = 9
            // out; status 4 counts as success (3) and status 5 as failed (2).
            Sm(1, 1, 4, 3, 2);
            Sm(1, 1, 5, 2, 2);
            Sm(1, 1, 0, 4, 2);
            // Ten minutes old, so it falls outside the five-minute window.
            Sm(1, 1, 4, 100, 10);
            // Sent through op 3, whose OP_STATUS is 0.
            Sm(2, 3, 4, 7, 2);

            // Only ops 1 and 2 are listed, so op 3 is dropped despite its traffic. Op 2 has
            // neither messages nor ALARM_SETTING, so its count and thresholds come back as 0.
            List<GwRealtimeStatisItemOut> outs = dao.GetRealtimeStatis5mOut();
            Assert.Equal(new[] { 1, 2 }, outs.Select(o => o.OpID));
            GwRealtimeStatisItemOut o1 = outs[0];
            Assert.Equal(("op one", 9, 3, 2, 50, 90, 80), (o1.OpName, o1.OpOutCount, o1.OpSuccessCount, o1.OpFailedCount, o1.OpOutThreshold, o1.OpSuccessRatioThreshold, o1.OpReportRatioThreshold));
            Assert.Equal((0, 0, 0), (outs[1].OpOutCount, outs[1].OpOutThreshold, outs[1].OpSuccessRatioThreshold));

            // On the AP side op 3's message still counts, so AP 2 takes in 7. AP 1's status-0 row
            // gives a pending count of 4. A missing setting yields 0 for the in threshold but
            // int.MaxValue for the pending threshold.
            List<GwRealtimeStatisItemIn> ins = dao.GetRealtimeStatis5mIn().OrderBy(i => i.ApID).ToList();
            Assert.Equal(("ap one", 9, 4, 40, 5), (ins[0].ApName, ins[0].ApInCount, ins[0].ApPendingCount, ins[0].ApInThreshold, ins[0].ApPendingThreshold));
            Assert.Equal(("ap two", 7, 0, 0, int.MaxValue), (ins[1].ApName, ins[1].ApInCount, ins[1].ApPendingCount, ins[1].ApInThreshold, ins[1].ApPendingThreshold));
        }

        [Fact]
        public void SendDay_SumsTodayPerClientChannelAndProduct()
        {
            DateTime today = DateTime.Now;
            Ins("GW_CLIENT(CLIENT_ID,COMPANY)", "C1", "Acme");
            Ins("GW_OP(OP_ID,OP_NAME)", 7, "op seven");
            Ins("GW_PRODUCT(ID,NAME)", "P1", "notice");
            Ins("GW_SP(SP_ID,CLIENT_ID,PRODUCT_ID)", "SP1", "C1", "P1");
            // Selection for today follows CREATE_TIME: all rows share STATIS_TIME Day, and the row
            // created yesterday drops out.
            Row(Day, 1, 7, "SP1", "C1", 1, 2, today);
            Row(Day, 1, 7, "SP1", "C1", 2, 3, today);
            Row(Day, 1, 8, "SP2", "C2", 10, 10, today);
            Row(Day, 1, 7, "SP1", "C1", 1000, 1000, today.AddDays(-1));

            // ap_status0 holds the sum of all six AP status columns: C2's single row gives 10 + 11
            // + … + 15 = 75, and C1's two rows give 21 + 27 = 48. C2 has no GW_CLIENT row, so its
            // company is an empty string.
            List<Dictionary<string, object>> clients = dao.GetActiveClientDay("");
            Assert.Equal(new object[] { "C2", "C1" }, clients.Select(d => d["clientId"]));
            Assert.Equal(("", 75), (clients[0]["company"], clients[0]["ap_status0"]));
            Assert.Equal(("Acme", 48), (clients[1]["company"], clients[1]["ap_status0"]));

            // Only op 7 carries C1 traffic. Its op_status0 sums all six OP columns, 27 + 33 = 60,
            // and the ID comes back as a string.
            List<Dictionary<string, object>> ops = dao.GetOpSendDay(" AND CLIENT_ID='C1'");
            Assert.Equal(("7", "op seven", 60), (Assert.Single(ops)["opId"], ops[0]["opName"], ops[0]["op_status0"]));

            // SP2 has no GW_SP row, so its sums fall under an empty product ID and name.
            List<Dictionary<string, object>> products = dao.GetProductSendDay("");
            Assert.Equal(("", "", 75), (products[0]["productId"], products[0]["productName"], products[0]["ap_status0"]));
            Assert.Equal(("P1", "notice", 48), (products[1]["productId"], products[1]["productName"], products[1]["ap_status0"]));
        }

        [Fact]
        public void TotalCountAndClientCount()
        {
            Row(Day, 1, 7, "SP1", "C1", 1, 0);
            Row(Day.AddDays(1), 1, 7, "SP2", "C1", 2, 0);
            Row(Day.AddDays(1), 1, 7, "SP2", "C1", 3, 0);
            Row(Day.AddDays(1), 1, 7, "SP3", "C2", 50, 0);

            // Sums the six AP columns of C1's rows at Day+1, 27 + 33 = 60; the Day row and C2's
            // row stay out. A client with no rows gives 0.
            Assert.Equal(60, dao.GetTotalCount("C1", Day.AddDays(1)));
            Assert.Equal(0, dao.GetTotalCount("C9", Day));
            // SP2 appears once even though it has two rows; the order is not checked.
            Assert.Equal(new[] { "SP1", "SP2" }, dao.GetClientCount("C1").Rows.Cast<DataRow>().Select(r => (string)r["SP_ID"]).OrderBy(s => s));
        }
    }
}
