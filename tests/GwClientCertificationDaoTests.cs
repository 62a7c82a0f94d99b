/*
 * Checks that the certification DAO's Insert stores each field of a GwClientCertification in its
 * matching GW_CLIENT_CERTIFICATION column. The constructor empties the table, and xUnit builds a
 * new instance for each test, so every test starts with no rows.
 */
using System;
using System.Data;
using Common;
using Model;
using Xunit;

namespace Dao.Tests
{
    public class GwClientCertificationDaoTests
    {
        public GwClientCertificationDaoTests() => Db.Clear("GW_CLIENT_CERTIFICATION");

        [Fact]
        public void InsertWritesEveryColumnButId()
        {
            DateTime certified = new DateTime(2024, 5, 6, 10, 0, 0), uploaded = new DateTime(2024, 5, 5, 9, 30, 0);
            Assert.True(new GwClientCertificationDao().Insert(new GwClientCertification
            {
                Client_ID = "C1", Certificate_Path = "/certs/c1.pdf", Client_Classes = 2, Audit_Status = 1,
                Certification_Time = certified, Operator = "admin", Upload_Time = uploaded, Remark = "licence"
            }));
            // Assert.Single fails unless exactly one row is present. The two numeric columns go
            // through Convert.ToInt32 so the comparison works whatever numeric type the provider
            // returns.
            DataRow r = (DataRow)Assert.Single(OracleHelper.Execute("SELECT * FROM GW_CLIENT_CERTIFICATION", OracleHelper.Connection).Rows);
            Assert.Equal(("C1", "/certs/c1.pdf", 2, 1, certified, "admin", uploaded, "licence"),
                ((string)r["CLIENT_ID"], (string)r["CERTIFICATE_PATH"], Convert.ToInt32(r["CLIENT_CLASSES"]), Convert.ToInt32(r["AUDIT_STATUS"]),
                 (DateTime)r["CERTIFICATION_TIME"], (string)r["OPERATOR"], (DateTime)r["UPLOAD_TIME"], (string)r["REMARK"]));
            // The object sets no Id, and the test expects the ID column to stay null after the
            // insert.
            Assert.True(r.IsNull("ID"));
        }
    }
}
