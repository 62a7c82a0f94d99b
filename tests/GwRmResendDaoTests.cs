/*
 * Tests that the resend list pages rows from GW_RM_RESEND newest report first and gives the total
 * count on every page.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Model;
using Oracle.DataAccess.Client;
using Xunit;

namespace Dao.Tests
{
    public class GwRmResendDaoTests
    {
        private static readonly DateTime D = new DateTime(2024, 3, 7, 10, 0, 0);
        private readonly GwRmResendDao dao = new GwRmResendDao();

        public GwRmResendDaoTests() => Db.Clear("GW_RM_RESEND");

        [Fact]
        public void PagesNewestFirstWithCount()
        {
            // Inserted out of order, with report times 10:02, 10:01 and 10:03, so the expected
            // order can only come from the report time.
            foreach (int i in new[] { 2, 1, 3 })
                Db.Run("INSERT INTO GW_RM_RESEND(AP_MID,AP_ID,SP_ID,MOBILE,STAT,SUBMIT_TIME,REPORT_TIME) VALUES(:MID,:AP,:SP,:MOB,:STAT,:SUB,:REP)",
                    new OracleParameter(":MID", "r" + i), new OracleParameter(":AP", i), new OracleParameter(":SP", "SP" + i),
                    new OracleParameter(":MOB", "1390000000" + i), new OracleParameter(":STAT", "UNDELIV"),
                    new OracleParameter(":SUB", "2403071000"), new OracleParameter(":REP", D.AddMinutes(i)));

            int count;
            // With page size 2, page 1 has a count of all three rows and holds r3 and r2, the two
            // latest.
            List<GwRmResend> page = dao.LoadGwRmSendList("", out count, 2, 1);
            Assert.Equal(3, count);
            Assert.Equal(new[] { "r3", "r2" }, page.Select(r => r.APMID).ToArray());
            Assert.Equal("SP3", page[0].SPID);
            Assert.Equal("2403071000", page[0].SubmitTime);
            Assert.Equal(D.AddMinutes(3), page[0].ReportTime);

            // Page 2 holds what is left, r1.
            GwRmResend last = Assert.Single(dao.LoadGwRmSendList("", out count, 2, 2));
            Assert.Equal("r1", last.APMID);
        }
    }
}
