/*
 * Tests the settings DAO on a single GW_SETTING row that starts with only an id and a version.
 * Profiles never written read back as "{}" and an empty name as "". Update writes the profiles,
 * the segments, the name and the content, and leaves the version alone.
 */
using Oracle.DataAccess.Client;
using Xunit;

namespace Dao.Tests
{
    public class GwSettingDaoTests
    {
        private readonly GwSettingDao dao = new GwSettingDao();

        public GwSettingDaoTests()
        {
            Db.Clear("GW_SETTING");
            // Only the id and version are set, which leaves every profile and the name empty for
            // the first test.
            Db.Run("INSERT INTO GW_SETTING(SETTING_ID, VERSION) VALUES(:ID, :V)", new OracleParameter(":ID", 1), new OracleParameter(":V", "3.1"));
        }

        [Fact]
        public void EmptyProfilesReadAsEmptyObjects()
        {
            GwSetting s = dao.GetCurrentSetting();
            Assert.Equal(("{}", "{}", "{}"), (s.SmtpProfile, s.WxProfile, s.SmsProfile));
            Assert.Equal(("", "3.1"), (s.GwName, s.Version));
        }

        [Fact]
        public void UpdateThenRead()
        {
            // A profile more than 5000 characters long, checked to come back whole.
            string smtp = "{\"host\":\"" + new string('h', 5000) + "\"}";
            // As the reads show, the arguments are the WxProfile, SmtpProfile and SmsProfile, then
            // the Cm, Cu and Ct segments, the GwName and the BlackMoContent.
            Assert.True(dao.Update("{\"wx\":1}", smtp, "{\"sms\":2}", "134,135", "130,131", "133,153", "gateway one", "TD"));

            GwSetting s = dao.GetCurrentSetting();
            Assert.Equal(("{\"wx\":1}", smtp, "{\"sms\":2}"), (s.WxProfile, s.SmtpProfile, s.SmsProfile));
            Assert.Equal(("134,135", "130,131", "133,153"), (s.CmSegments, s.CuSegments, s.CtSegments));
            // Version is not an argument of Update and keeps its value.
            Assert.Equal(("gateway one", "TD", "3.1"), (s.GwName, s.BlackMoContent, s.Version));
        }
    }
}
