/*
 * Checks tablespace usage computed from dba_data_files and dba_free_space, which these tests clear
 * and fill with byte counts given in megabytes.
 */
using System.Data;
using System.Linq;
using Oracle.DataAccess.Client;
using Xunit;

namespace Dao.Tests
{
    public class GwUtilityDaoTests
    {
        public GwUtilityDaoTests() => Db.Clear("dba_data_files", "dba_free_space");

        private static void Bytes(string table, string space, long mb) =>
            Db.Run("INSERT INTO " + table + "(tablespace_name, bytes) VALUES(:N, :B)", new OracleParameter(":N", space), new OracleParameter(":B", mb * 1024 * 1024));

        [Fact]
        public void TableSpaceUsageOfTheGatewaySpaces()
        {
            Bytes("dba_data_files", "SMGWDAT", 150);
            Bytes("dba_data_files", "SMGWDAT", 50);
            Bytes("dba_free_space", "SMGWDAT", 50);
            Bytes("dba_data_files", "USERS", 100);
            Bytes("dba_free_space", "USERS", 10);

            // SMGWDAT has 150 + 50 = 200 MB in files and 50 MB free, so 150 MB is used, which is
            // 75 percent. USERS does not appear in the result.
            DataTable t = new GwUtilityDao().GetTableSpaceStatis();
            DataRow r = Assert.Single(t.Rows.Cast<DataRow>());
            Assert.Equal("SMGWDAT", r["TABLESPACE_NAME"]);
            Assert.Equal((200m, 150m, 75m), (System.Convert.ToDecimal(r["TOTAL_MB"]), System.Convert.ToDecimal(r["USED_MB"]), System.Convert.ToDecimal(r["USED_PCT"])));
        }
    }
}
