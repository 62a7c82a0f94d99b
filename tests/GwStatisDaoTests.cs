/*
 * Tests the message statistics query over GW_SM_STATIS. One overload filters by date range,
 * client, SP, AP and a list of operator ids, then groups by the chosen options and a date format.
 * The other overload groups by day and SP for one client. Both end with a totals row titled "合计",
 * and fields outside the grouping read back as 0 or "".
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Oracle.DataAccess.Client;
using Xunit;

namespace Dao.Tests
{
    public class GwStatisDaoTests
    {
        private readonly GwStatisDao dao = new GwStatisDao();
        private static readonly DateTime Day = new DateTime(2024, 3, 1);

        public GwStatisDaoTests() => Db.Clear("GW_SM_STATIS");

        // One statistics row: CNT_TOTAL = n, the other counters n + 1 ... n + 7.
        private static void Row(DateTime time, int apId, int opId, string sp, string client, int n) =>
            Db.Run("INSERT INTO GW_SM_STATIS(STATIS_TIME,AP_ID,OP_ID,SP_ID,CLIENT_ID,CNT_TOTAL,CNT_REJECTED,CNT_DELIVRD,CNT_SUBMITED,CNT_DEDUCTED,CNT_APFAILED,CNT_OPFAILED,CNT_UNKNOWN) " +
                "VALUES(:T,:AP,:OP,:SP,:CL,:N,:N+1,:N+2,:N+3,:N+4,:N+5,:N+6,:N+7)",
                new OracleParameter(":T", time), new OracleParameter(":AP", apId), new OracleParameter(":OP", opId),
                new OracleParameter(":SP", sp), new OracleParameter(":CL", client), new OracleParameter(":N", n));

        [Fact]
        public void Query_ChannelListGroupsWithTotalsRow()
        {
            // The rows of 10 and 20 share day 1 and operator 7, day 2 holds operators 8 and 9, and
            // the 5000 row falls after the range.
            Row(Day, 1, 7, "SP1", "C1", 10);
            Row(Day.AddHours(3), 2, 7, "SP1", "C1", 20);
            Row(Day.AddDays(1), 1, 8, "SP2", "C2", 100);
            Row(Day.AddDays(1), 1, 9, "SP2", "C2", 1000);      // channel not listed
            Row(Day.AddDays(5), 1, 7, "SP1", "C1", 5000);      // after the end

            // Operator 9 is not listed and "x" matches nothing. Day 1 operator 7 sums 10 and 20 to
            // a total of 30, delivered 30 + 2×2 = 34 and unknown 30 + 2×7 = 44.
            List<GwStatisItem> r = dao.Query(Day, Day.AddDays(2), null, "", null, new[] { "7", "8", "x" }, "YYYY-MM-DD", StatisOption.OPID);
            Assert.Equal(new[] { ("2024-03-01", 7), ("2024-03-02", 8), ("合计", 0) }, r.Select(i => (i.Title, i.OPID)));
            Assert.Equal((30, 34, 44, 0, ""), (r[0].CntTOTAL, r[0].CntDELIVRD, r[0].CntUnknown, r[0].APID, r[0].SpID));
            GwStatisItem t = r[2];
            // The totals row covers the three rows in range: a total of 130, with each counter
            // adding its offset three times, so delivered is 130 + 6 = 136 and unknown 130 + 21 =
            // 151.
            Assert.Equal((130, 136, 142, 151), (t.CntTOTAL, t.CntDELIVRD, t.CntDEDUCTED, t.CntUnknown));
            Assert.Equal((133, 139, 145, 148), (t.CntREJECTED, t.CntSUBMITED, t.CntAPFAILED, t.CntOPFAILED));

            // Client C1, SP1, AP 2 and operator 7 keep only the 20 row, grouped by month into
            // "2024-03" and followed by the totals row.
            List<GwStatisItem> split = dao.Query(Day, Day.AddDays(2), "C1", "SP1", "2", new[] { "7" }, "YYYY-MM", StatisOption.APID | StatisOption.SpID | StatisOption.ClientID);
            Assert.Equal(("2024-03", 2, "SP1", "C1", 20), (split[0].Title, split[0].APID, split[0].SpID, split[0].ClientID, split[0].CntTOTAL));
            Assert.Equal(2, split.Count);

            // With an empty operator list no data row matches, and a single row with a zero total
            // remains.
            Assert.Equal(0, Assert.Single(dao.Query(Day, Day.AddDays(2), null, null, null, new string[0], "YYYY-MM-DD", StatisOption.None)).CntTOTAL);
        }

        [Fact]
        public void QueryClient_PerDayAndSpWithTotalsRow()
        {
            Row(Day, 1, 7, "SP1", "C1", 10);
            Row(Day.AddHours(3), 2, 8, "SP1", "C1", 20);
            Row(Day, 1, 7, "SP2", "C1", 100);
            Row(Day.AddDays(1), 1, 7, "SP1", "C1", 1000);
            Row(Day, 1, 7, "SP1", "C2", 5000);

            // C1 rows are grouped by day and SP whatever their AP and operator, so day 1 SP1 sums
            // 10 and 20. The C2 row is left out, and the test sorts the list.
            List<GwStatisItem> all = dao.Query(Day, Day.AddDays(2), "C1", "");
            Assert.Equal(new[] { ("2024-03-01", "SP1", 30), ("2024-03-01", "SP2", 100), ("2024-03-02", "SP1", 1000), ("合计", "", 1130) },
                all.Select(i => (i.Title, i.SpID, i.CntTOTAL)).OrderBy(x => x.Title == "合计").ThenBy(x => x.Title).ThenBy(x => x.SpID));
            // The totals row has an empty ClientID, and its unknown count is 1130 + 4×7 = 1158.
            Assert.Equal(("", 1158), (all.Last().ClientID, all.Last().CntUnknown));

            List<GwStatisItem> sp2 = dao.Query(Day, Day.AddDays(2), "C1", "SP2");
            // The SP filter keeps the day 1 row of 100, and the totals row repeats it.
            Assert.Equal(new[] { 100, 100 }, sp2.Select(i => i.CntTOTAL));
        }
    }
}
