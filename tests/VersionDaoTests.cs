/*
 * Checks that VersionDao.GetVersion returns null while SYS_SYSTEM is empty, and returns the
 * VERSION column once a row is inserted.
 */
using Oracle.DataAccess.Client;
using Xunit;

namespace Dao.Tests
{
    public class VersionDaoTests
    {
        public VersionDaoTests() => Db.Clear("SYS_SYSTEM");

        [Fact]
        public void GetVersionReadsTheSystemRow()
        {
            Assert.Null(new VersionDao().GetVersion());
            Db.Run("INSERT INTO SYS_SYSTEM(VERSION) VALUES(:V)", new OracleParameter(":V", "2.5.0"));
            Assert.Equal("2.5.0", new VersionDao().GetVersion());
        }
    }
}
