/*
 * Checks that Add on the shared GwClientProductDao instance writes exactly one GW_CLIENT_PRODUCT
 * row that keeps the caller's link id, client id and product id.
 */
using System.Data;
using Common;
using Model;
using Xunit;

namespace Dao.Tests
{
    public class GwClientProductDaoTests
    {
        public GwClientProductDaoTests() => Db.Clear("GW_CLIENT_PRODUCT");

        [Fact]
        public void AddLinksClientToProduct()
        {
            Assert.True(GwClientProductDao.Instance.Add(new GwClientProduct { Id = "L1", ClientId = "C1", ProductId = "P1" }));
            DataRow row = (DataRow)Assert.Single(OracleHelper.Execute("SELECT * FROM GW_CLIENT_PRODUCT", OracleHelper.Connection).Rows);
            Assert.Equal(("L1", "C1", "P1"), ((string)row["ID"], (string)row["CLIENT_ID"], (string)row["PRODUCT_ID"]));
        }
    }
}
