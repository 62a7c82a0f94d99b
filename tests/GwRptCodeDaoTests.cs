/*
 * Tests the report-code DAO: mappings from an old code to a new code in GW_RPT_CODE are added,
 * read, updated, listed and deleted, and error codes from GW_ERR_CODE are listed in a fixed order.
 */
using System;
using System.Linq;
using Oracle.DataAccess.Client;
using Xunit;

namespace Dao.Tests
{
    public class GwRptCodeDaoTests
    {
        private readonly GwRptCodeDao dao = new GwRptCodeDao();

        public GwRptCodeDaoTests() => Db.Clear("GW_RPT_CODE", "GW_ERR_CODE");

        [Fact]
        public void AddGetUpdateListDelete()
        {
            // No CreateTime is given; the read below shows the row is stamped with the current
            // time.
            Assert.True(dao.AddCode(new RptCode { OldCode = "MK:0001", NewCode = "DELIVRD", Remark = "ok" }));
            Assert.True(dao.AddCode(new RptCode { OldCode = "MK:0002", NewCode = "UNDELIV", Remark = "fail" }));

            RptCode c = dao.GetRptCode("MK:0001");
            Assert.Equal(("DELIVRD", "ok"), (c.NewCode, c.Remark));
            Assert.True(Math.Abs((DateTime.Now - c.CreateTime).TotalMinutes) < 1);
            // An unknown code reads as null.
            Assert.Null(dao.GetRptCode("MK:0009"));

            // The row is found by OldCode, and its NewCode and Remark are replaced.
            Assert.True(dao.UpdateCode(new RptCode { OldCode = "MK:0001", NewCode = "EXPIRED", Remark = "late" }));
            Assert.Equal(("EXPIRED", "late"), (dao.GetRptCode("MK:0001").NewCode, dao.GetRptCode("MK:0001").Remark));

            // The test sorts the list, so its order is not checked.
            Assert.Equal(new[] { "MK:0001", "MK:0002" }, dao.LoadRptCodeList().Select(x => x.OldCode).OrderBy(x => x));
            Assert.True(dao.DeleteCode("MK:0002"));
            Assert.Equal("MK:0001", Assert.Single(dao.LoadRptCodeList()).OldCode);
        }

        [Fact]
        public void ErrCodesByTypeThenCode()
        {
            // Added as E2, E9 and E1 with types 2, 1 and 2, so an order of E9, E1, E2 shows
            // sorting by type and then by code.
            foreach ((string code, int type) in new[] { ("E2", 2), ("E9", 1), ("E1", 2) })
                Db.Run("INSERT INTO GW_ERR_CODE(CODE, REMARK, TYPE) VALUES(:C, :R, :T)", new OracleParameter(":C", code), new OracleParameter(":R", "r" + code), new OracleParameter(":T", type));

            var list = dao.LoadErrCodeList();
            Assert.Equal(new[] { "E9", "E1", "E2" }, list.Select(e => e.Code));
            Assert.Equal((1, "rE9"), (list[0].Type, list[0].Remark));
        }
    }
}
