/*
 * Tests the fee statistics query over GW_SM_STATIS_V3. Rows in a date range are filtered by SP and
 * operator, then summed per date format and chosen grouping into AP and OP fee columns 0 to 5,
 * followed by a totals row titled "合计". Ungrouped fields read as 0 and "" in data rows, while the
 * totals row has a null SpID.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Oracle.DataAccess.Client;
using Xunit;

namespace Dao.Tests
{
    public class GwStatisProfitDaoTests
    {
        private readonly GwStatisProfitDao dao = new GwStatisProfitDao();
        private static readonly DateTime Day = new DateTime(2024, 3, 1);

        public GwStatisProfitDaoTests() => Db.Clear("GW_SM_STATIS_V3");

        // One statistics row: AP_FEEn = ap + n, OP_FEEn = op + n.
        private static void Row(DateTime time, int opId, string sp, int ap, int op) =>
            Db.Run("INSERT INTO GW_SM_STATIS_V3(STATIS_TIME,OP_ID,SP_ID,AP_FEE0,AP_FEE1,AP_FEE2,AP_FEE3,AP_FEE4,AP_FEE5,OP_FEE0,OP_FEE1,OP_FEE2,OP_FEE3,OP_FEE4,OP_FEE5) " +
                "VALUES(:T,:OP,:SP,:A,:A+1,:A+2,:A+3,:A+4,:A+5,:O,:O+1,:O+2,:O+3,:O+4,:O+5)",
                new OracleParameter(":T", time), new OracleParameter(":OP", opId), new OracleParameter(":SP", sp),
                new OracleParameter(":A", ap), new OracleParameter(":O", op));

        [Fact]
        public void Query_FeeSumsGroupedWithTotalsRow()
        {
            // The first two rows share day 1, operator 7 and SP1; the last row falls after the
            // range.
            Row(Day, 7, "SP1", 10, 20);
            Row(Day.AddHours(2), 7, "SP1", 1, 2);
            Row(Day, 8, "SP2", 100, 200);
            Row(Day.AddDays(1), 7, "SP2", 1000, 2000);
            Row(Day.AddDays(9), 7, "SP1", 50000, 50000);   // after the end

            // Day 1 operator 7 SP1 sums AP_FEE0 to 10 + 1 = 11 and OP_FEE5 to (20 + 5) + (2 + 5) =
            // 32. The totals are AP_FEE0 1111 and OP_FEE5 2222 + 4×5 = 2242.
            List<GwStatisProfitItem> split = dao.Query(Day, Day.AddDays(2), "", null, "YYYY-MM-DD", StatisOption.OPID | StatisOption.SpID);
            Assert.Equal(new[] { ("2024-03-01", 7, "SP1", 11, 32), ("2024-03-01", 8, "SP2", 100, 205), ("2024-03-02", 7, "SP2", 1000, 2005), ("合计", 0, null, 1111, 2242) },
                split.Select(i => (i.Title, i.OPID, i.SpID, i.APFee0, i.OPFee5)).OrderBy(x => x.Title == "合计").ThenBy(x => x.Title).ThenBy(x => x.OPID));
            GwStatisProfitItem t = split.Last();
            // Four rows lie in range, so each fee column adds its offset four times: APFee1 is
            // 1111 + 4 = 1115 and OPFee2 is 2222 + 8 = 2230.
            Assert.Equal((1115, 1123, 1131, 2222, 2230, 2238), (t.APFee1, t.APFee3, t.APFee5, t.OPFee0, t.OPFee2, t.OPFee4));

            // SP1 with operator 7 keeps the two day 1 rows, which with no grouping form one
            // monthly row of 11.
            List<GwStatisProfitItem> byMonth = dao.Query(Day, Day.AddDays(2), "SP1", "7", "YYYY-MM", StatisOption.None);
            Assert.Equal(new[] { ("2024-03", 0, "", 11), ("合计", 0, null, 11) }, byMonth.Select(i => (i.Title, i.OPID, i.SpID, i.APFee0)));
            // Operator 8 alone selects the single row of 100.
            Assert.Equal(100, dao.Query(Day, Day.AddDays(2), null, "8", "YYYY-MM", StatisOption.None).Last().APFee0);
        }
    }
}
