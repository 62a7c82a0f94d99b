/*
 * Tests the product DAO against an Oracle database. Each test starts from empty GW_PRODUCT and
 * GW_SP tables, builds rows with the Product helper, adds them through the DAO and checks what the
 * DAO reads back. The tests cover the add, update and delete round trip, the list queries with
 * their class, name and flag filters, paging and row order, and the path rewrite and use counts
 * over a small product tree. The test data lives in the tables, so the tests stay independent only
 * because the constructor clears them.
 */
using System;
using System.Linq;
using Model;
using Oracle.DataAccess.Client;
using Xunit;

namespace Dao.Tests
{
    public class GwProductDaoTests
    {
        private readonly GwProductDao dao = GwProductDao.Instance;
        /// <summary>
        /// A fixed stamp with whole seconds, so the create and update times read back can be
        /// compared for exact equality.
        /// </summary>
        private static readonly DateTime T = new DateTime(2024, 5, 6, 10, 0, 0);

        /// <summary>
        /// xUnit builds the class anew for every test, so each one starts from empty tables; GW_SP
        /// is cleared because the use-count test adds a row there.
        /// </summary>
        public GwProductDaoTests() => Db.Clear("GW_PRODUCT", "GW_SP");

        /// <summary>
        /// Fills every column with fixed values; only the id, name, class, parent, sort, the two
        /// flags and the path vary. Path defaults to "0," plus the parent, so parent "P9" gives
        /// "0,P9" and the default parent gives "0,0".
        /// </summary>
        private static GwProduct Product(string id, string name, int classes, string parent = "0", int sort = 1, int isDefault = 0, int isEnable = 1, string path = null) => new GwProduct
        {
            Id = id, Name = name, Icon = "i.png", Instructions = "how", Classes = classes, ParentId = parent, Path = path ?? "0," + parent, IsDefault = isDefault,
            IsEnable = isEnable, Sort = sort, RouterType = 2, CmOpId = 11, CuOpId = 12, CtOpId = 13, CmGroupid = 21, CuGroupid = 22, CtGroupid = 23,
            CmExtParams = "cm", CuExtParams = "cu", CtExtParams = "ct", Price = 5, GivingNum = 9, Remark = "r", CreateTime = T, Creator = "admin"
        };

        [Fact]
        public void AddGetUpdateStatusClientIdsDelete()
        {
            Assert.True(dao.Add(Product("P1", "Basic", 1)));
            GwProduct p = dao.Get("P1");
            Assert.Equal(("Basic", 1, "0", 2, 13, 23, "ct", 9, T, "admin"), (p.Name, p.Classes, p.ParentId, p.RouterType, p.CtOpId, p.CtGroupid, p.CtExtParams, p.GivingNum, p.CreateTime, p.Creator));

            p.Name = "Basic plus";
            p.Price = 7;
            p.UpdateTime = T.AddDays(1);
            p.Updateor = "boss";
            Assert.True(dao.Update(p));
            // The status goes in as a string and reads back as IsEnable 0; UpdateClientIds takes
            // the client list first and the id second.
            Assert.True(dao.UpdateStatus("P1", "0"));
            Assert.True(dao.UpdateClientIds("C1,C2", "P1"));
            p = dao.Get("P1");
            Assert.Equal(("Basic plus", 7, T.AddDays(1), "boss", 0, "C1,C2"), (p.Name, p.Price, p.UpdateTime, p.Updateor, p.IsEnable, p.ClientIds));
            // An id with no row yields false, so the result reflects whether a row changed.
            Assert.False(dao.UpdateStatus("NONE", "1"));

            Assert.True(dao.Delete("P1"));
            Assert.False(dao.Delete("P1"));
            // A missing product comes back as an empty object with a null Id, not as null.
            Assert.Null(dao.Get("P1").Id);
        }

        [Fact]
        public void ListsByClassNameAndFlags()
        {
            dao.Add(Product("P1", "SMS basic", 1, sort: 2, isDefault: 1));
            dao.Add(Product("P2", "SMS bulk", 1, sort: 1, isDefault: 1, isEnable: 0));
            dao.Add(Product("P3", "Voice", 2, parent: "P1"));
            dao.Add(Product("P4", "Hidden", -1));
            // P5 is written directly with only an id, name and path, leaving its class, sort and
            // flags unset.
            Db.Run("INSERT INTO GW_PRODUCT (ID, NAME, PATH) VALUES (:ID, :NAME, :PATH)", new OracleParameter(":ID", "P5"), new OracleParameter(":NAME", "No class"), new OracleParameter(":PATH", "1"));

            int count;
            // Class -1 means any class here, yet P4, whose class is -1, is left out, while P5 with
            // no class is kept; that gives four rows in the order P2, P1, P3, P5.
            Assert.Equal(new[] { "P2", "P1", "P3", "P5" }, dao.LoadInfoList(-1, "", 10, 1, out count).Select(x => x.Id));
            Assert.Equal(4, count);
            // A null name filters like an empty one.
            Assert.Equal(new[] { "P2", "P1" }, dao.LoadInfoList(1, null, 10, 1, out count).Select(x => x.Id));
            // The name filter matches part of a name: "bulk" finds "SMS bulk".
            Assert.Equal("P2", dao.LoadInfoList(-1, "bulk", 10, 1, out count).Single().Id);
            Assert.Equal(1, count);
            // With page size 1, page 2 is the second row of the full order above, which is P1.
            Assert.Equal("P1", dao.LoadInfoList(-1, "", 1, 2, out count).Single().Id);

            Assert.Equal(new[] { "P2", "P1" }, dao.GwProductList(1, "SMS").Select(x => x.Id));
            // Unlike in LoadInfoList, class -1 is matched here as a value, so only P4 comes back.
            Assert.Equal("P4", dao.GwProductList(-1, null).Single().Id);

            // -1 in Classes, IsDefault and IsEnable leaves those columns unfiltered; P4 is again
            // left out.
            GwProduct all = new GwProduct { Classes = -1, IsDefault = -1, IsEnable = -1 };
            Assert.Equal(new[] { "P2", "P1", "P3", "P5" }, dao.getAllList(all).Select(x => x.Id));
            Assert.Equal("P3", dao.getAllList(new GwProduct { Classes = -1, ParentId = "P1", IsDefault = -1, IsEnable = -1 }).Single().Id);
            // P2 is also class 1 and default but is disabled, so only P1 passes.
            Assert.Equal("P1", dao.getAllList(new GwProduct { Classes = 1, IsDefault = 1, IsEnable = 1 }).Single().Id);

            // P2 is a default product too but is disabled, so only P1 is returned.
            Assert.Equal(new[] { "P1" }, dao.GetDefaultProduct());
        }

        [Fact]
        public void UpdatePathRewritesDescendantsAndUseCounts()
        {
            dao.Add(Product("P9", "Root", 1, parent: "0"));
            dao.Add(Product("C1", "Child", 1, parent: "P9"));
            dao.Add(Product("C2", "Child two", 1, parent: "P9"));
            // G1 gets an explicit path, because the helper's default would give only "0,C1".
            dao.Add(Product("G1", "Grandchild", 1, parent: "C1", path: "0,0,P9,C1"));
            dao.Add(Product("X1", "Other", 1, parent: "P8"));
            Db.Run("INSERT INTO GW_SP (SP_ID, PRODUCT_ID) VALUES (:SP, :P)", new OracleParameter(":SP", "SP1"), new OracleParameter(":P", "C1"));

            // Each descendant of P9 gets the new prefix, then P9, then the rest of its path: C1
            // "0,P9" becomes "0,3,P9" and G1 "0,0,P9,C1" becomes "0,3,P9,C1". P9's own path stays
            // as it was, and so does X1 under P8.
            Assert.True(dao.UpdatePath("P9", "0,3"));
            Assert.Equal(new[] { "0,3,P9,C1", "0,3,P9", "0,3,P9", "0,0", "0,P8" }, new[] { "G1", "C1", "C2", "P9", "X1" }.Select(id => dao.Get(id).Path));
            // G1 has no descendants, so nothing changes and the call returns false.
            Assert.False(dao.UpdatePath("G1", "0,1"));

            // Counts the products whose parent is P9, which are C1 and C2 but not the grandchild
            // G1; a null id counts none.
            Assert.Equal(2, dao.GwProductUseCount("P9"));
            Assert.Equal(0, dao.GwProductUseCount(null));
            // Counts the GW_SP rows that name the product: one for C1, none for P9.
            Assert.Equal(1, dao.GwSpUseCount("C1"));
            Assert.Equal(0, dao.GwSpUseCount("P9"));
        }
    }
}
