/*
 * Checks GwAuditCacheDao on GW_AUDIT_CACHE rows that Cache writes at minute offsets from the fixed
 * time D, with GW_OP naming channels 1 and 2. Seed gives hash H1 three rows at 10:00, 10:05 and
 * 11:20, H2 one row on channel 2 at 10:10, and H3 one row with status 10. The counts asserted
 * below follow from which of these rows a time window, status or mode keeps. The constructor
 * clears both tables, so each test starts empty.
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
    public class GwAuditCacheDaoTests
    {
        private static readonly DateTime D = new DateTime(2024, 3, 7, 10, 0, 0);
        private readonly GwAuditCacheDao dao = new GwAuditCacheDao();
        /// <summary>
        /// Per-instance counter that supplies each row's ID and the last digits of its mobile
        /// number.
        /// </summary>
        private int nextId;

        public GwAuditCacheDaoTests()
        {
            Db.Clear("GW_AUDIT_CACHE", "GW_OP");
            foreach ((int id, string name) in new[] { (1, "mobile one"), (2, "unicom two") })
                Db.Run("INSERT INTO GW_OP(OP_ID,OP_NAME) VALUES(:ID,:NAME)", new OracleParameter(":ID", id), new OracleParameter(":NAME", name));
        }

        /// <summary>
        /// Every column not passed in gets a fixed value: client is "C" plus the SP, keyword
        /// "prize", strategy 4, deduct percent 20.
        /// </summary>
        private void Cache(string sp, int op, string content, string hash, int minute, int status = 0, int mode = 1)
        {
            Db.Run("INSERT INTO GW_AUDIT_CACHE(ID,SP_ID,CLIENT_ID,OP_ID,MOBILE,MSG_CONTENT,KEYWORD,HASH_CODE,AP_SUBMIT_TIME,AUDITING_STATUS,AUDITING_MODE,STRATEGY_ID,DEDUCT_PERCENT) " +
                "VALUES(:ID,:SP,:CL,:OP,:MOB,:TXT,:KW,:HASH,:T,:ST,:MODE,:STR,:DP)",
                new OracleParameter(":ID", ++nextId), new OracleParameter(":SP", sp), new OracleParameter(":CL", "C" + sp),
                new OracleParameter(":OP", op), new OracleParameter(":MOB", "1390000000" + nextId), new OracleParameter(":TXT", content),
                new OracleParameter(":KW", "prize"), new OracleParameter(":HASH", hash), new OracleParameter(":T", D.AddMinutes(minute)),
                new OracleParameter(":ST", status), new OracleParameter(":MODE", mode), new OracleParameter(":STR", 4), new OracleParameter(":DP", 20));
        }

        private void Seed()
        {
            Cache("101", 1, "win a prize now", "H1", 0);
            Cache("101", 1, "win a prize now", "H1", 5);
            Cache("102", 2, "meeting at noon", "H2", 10);
            Cache("101", 1, "win a prize now", "H1", 80); // 11:20
            Cache("101", 1, "already sent", "H3", 20, 10);
        }

        /// <summary>
        /// MAX gives one value for a hash that has several rows.
        /// </summary>
        private static int Status(string hash) =>
            Convert.ToInt32(Db.Scalar("SELECT MAX(AUDITING_STATUS) FROM GW_AUDIT_CACHE WHERE HASH_CODE=:H", new OracleParameter(":H", hash)));

        [Fact]
        public void ReviewAndReleaseCachedContent()
        {
            Seed();
            int count;
            // Window D-1h to D+1h with status 0 yields two groups, H1 and H2; H3 is left out by
            // its status 10.
            DataTable groups = dao.LoadCache(D.AddHours(-1), D.AddHours(1), 0, "", "", out count, 10, 1, "");
            Assert.Equal(2, count);
            DataRow h1 = groups.Rows.Cast<DataRow>().Single(r => (string)r["HASH_CODE"] == "H1");
            // CNT counts only H1's rows inside the window, 10:00 and 10:05; the 11:20 row falls
            // outside.
            Assert.Equal(2, Convert.ToInt32(h1["CNT"]));
            Assert.Equal("mobile one", h1["OP_NAME"]);

            Assert.Equal(2, dao.LoadDetail(D.AddHours(-1), D.AddHours(1), "H1").Rows.Count);

            GwAuditCache c = dao.GetAuditCache("H1");
            // Without a window GetAuditCache counts all three H1 rows.
            Assert.Equal(3, c.Cnt);
            Assert.Equal("win a prize now|101|C101|4|20", string.Join("|", c.Content, c.SpID, c.ClientID, c.StrategyID, c.DeductPercent));

            // GetSendAudit counts the four status-0 rows (three H1, one H2) and GetSendAuditTow
            // the one status-10 row; passing the condition " and SP_ID in ('101')" keeps SP 101's
            // three.
            Assert.Equal(4, dao.GetSendAudit("").Single()["count"]);
            Assert.Equal(1, dao.GetSendAuditTow("").Single()["count"]);
            Assert.Equal(3, dao.GetSendAudit(" and SP_ID in ('101')").Single()["count"]);

            Assert.True(dao.UpdateCacheStatus("H1", (AuditingStatus)10));
            Assert.Equal(10, Status("H1"));
            // Once H1 moves to status 10, the status-10 count rises from 1 to 4.
            Assert.Equal(4, dao.GetSendAuditTow("").Single()["count"]);

            // The optional third argument is stored as OP_ID, ROUTER_TYPE becomes 1 and
            // AP_SUBMIT_TIME is reset to the present.
            Assert.True(dao.UpdateCacheStatus("H2", (AuditingStatus)10, 7));
            Assert.Equal(10, Status("H2"));
            Assert.Equal("7|1", Db.Scalar("SELECT OP_ID||'|'||ROUTER_TYPE FROM GW_AUDIT_CACHE WHERE HASH_CODE=:H", new OracleParameter(":H", "H2")));
            Assert.True((DateTime)Db.Scalar("SELECT AP_SUBMIT_TIME FROM GW_AUDIT_CACHE WHERE HASH_CODE=:H", new OracleParameter(":H", "H2")) > DateTime.Now.AddMinutes(-5));

            // An unknown hash updates nothing and gives false.
            Assert.False(dao.UpdateCacheStatus("H9", AuditingStatus.AUDIT_FAILED));
        }

        [Fact]
        public void CacheGroupsFilteredBySpChannelAndContent()
        {
            Seed();
            int count;
            // Loads the groups for the same window and sorts their hashes into one comma list;
            // count is set by each call.
            string Hashes(string content, string spids, string opname) =>
                string.Join(",", dao.LoadCache(D.AddHours(-1), D.AddHours(1), 0, content, spids, out count, 10, 1, opname)
                    .Rows.Cast<DataRow>().Select(r => (string)r["HASH_CODE"]).OrderBy(h => h));

            // The SP list "SP 102, 999" is expected to pick SP 102's group only.
            Assert.Equal("H2", Hashes("", "SP 102, 999", ""));
            Assert.Equal("H1", Hashes("", "", "mobile one"));
            Assert.Equal("H2", Hashes("noon", "", ""));
            Assert.Equal(1, count);
        }

        [Fact]
        public void MakeTestInsertsMessageHeldForAudit()
        {
            // MakeTest writes one row under hash "0" and SP "0" with status 0, timed at the
            // present, which is why the detail window is taken around now.
            Assert.True(dao.MakeTest("5", 1, "01", "p=1", "13900000001", "test message"));
            GwAuditCache c = dao.GetAuditCache("0");
            Assert.Equal("test message", c.Content);
            Assert.Equal(1, c.Cnt);
            Assert.Equal("0", c.SpID);
            DataRow row = dao.LoadDetail(DateTime.Now.AddMinutes(-5), DateTime.Now.AddMinutes(5), "0").Rows.Cast<DataRow>().Single();
            Assert.Equal("13900000001", row["MOBILE"]);
            Assert.Equal(0, Status("0"));
        }

        [Fact]
        public void PatternListMatchesContentOfOneSp()
        {
            Cache("101", 1, "code 1234\nreply Y", "H1", 0);
            Cache("101", 1, "code none\nreply Y", "H2", 1);
            Cache("102", 1, "code 5678\nreply Y", "H3", 2);
            // Only H1 is expected to match: its four digits and "reply" are split by a line break,
            // H2 lacks the digits, and H3 belongs to SP 102.
            GwAuditCache c = Assert.Single(dao.LoadInfoList("101", "code [0-9]{4}[*]reply"));
            Assert.Equal("code 1234\nreply Y", c.Content);
            Assert.Equal(D, c.CreateTime);
            Assert.Equal(4, c.StrategyID);
        }

        [Fact]
        public void HourlyGroupsPaged()
        {
            Seed();
            Cache("101", 1, "win a prize now", "H1", 30, 0, 0); // mode 0 is not listed
            int count;
            // Groups are per hash and hour: H1 at 10 (two rows, the mode-0 row left out), H2 at 10
            // and H1 at 11, so count is 3; page 1 of size 2 holds the 10 o'clock groups.
            List<GwAuditCache> page = dao.LoadInfoList(D.AddHours(-1), D.AddHours(2), 0, "", "", out count, 2, 1);
            Assert.Equal(3, count);
            Assert.Equal(new[] { "H1:2", "H2:1" }, page.Select(c => c.HashCode + ":" + c.Cnt).OrderBy(s => s).ToArray());
            // H2's only row is at 10:10, yet CreateTime is D, so a group reports the start of its
            // hour.
            Assert.All(page, c => Assert.Equal(D, c.CreateTime));

            GwAuditCache last = Assert.Single(dao.LoadInfoList(D.AddHours(-1), D.AddHours(2), 0, "", "", out count, 2, 2));
            // Mode 1 reads back as ByKeyword.
            Assert.Equal("H1|1|11:00|ByKeyword|101|1", string.Join("|", last.HashCode, last.Cnt, last.CreateTime.ToString("HH:mm"), last.AuditingMode, last.SpID, last.OpID));
        }
    }
}
