/*
 * Tests the diverter DAO, which saves a diverter header in GW_DIVERTER and its items in
 * GW_DIVERTER_ITEM. For a new object, UpdateInfo creates the diverter and writes the new id back
 * into it. On later calls it renames the diverter and replaces its whole item list. The tests
 * expect the header and the items to be saved as one unit: when any item fails, both tables keep
 * their earlier contents and the exception reaches the caller. The constructor empties both
 * tables.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Oracle.DataAccess.Client;
using Xunit;

namespace Dao.Tests
{
    public class GwDiverterDaoTests
    {
        private readonly GwDiverterDao dao = new GwDiverterDao();

        public GwDiverterDaoTests() => Db.Clear("GW_DIVERTER", "GW_DIVERTER_ITEM");

        /// <summary>
        /// The three operator ids are op, op + 1 and op + 2, so Item(1, ...) gives 1, 2 and 3, the
        /// values checked after the read-back.
        /// </summary>
        private static GwDiverterItem Item(int op, string keywords) => new GwDiverterItem { CMOPID = op, CUOPID = op + 1, CTOPID = op + 2, CMExtNo = "01", CUExtNo = "02", CTExtNo = "03", CMExtParams = "a=1", CUExtParams = "b=2", CTExtParams = "c=3", Mode = 4, SmMaxLength = 70, SmMinLength = 5, Segments = "138,139", Keywords = keywords, Province = "Zhejiang", ExtNoMode = "fixed" };

        [Fact]
        public void UpdateInfoInsertsThenReplacesItems()
        {
            GwDiverter d = new GwDiverter { DiverterName = "north", Content = "{\"a\":1}" };
            Assert.True(dao.UpdateInfo(d, new List<GwDiverterItem> { Item(1, "loan"), Item(4, "promo") }));
            // UpdateInfo fills in DiverterID on the object that was passed in.
            Assert.NotEqual(0, d.DiverterID);

            GwDiverter read = dao.GetEntity(d.DiverterID.ToString());
            Assert.Equal(("north", "{\"a\":1}"), (read.DiverterName, read.Content));
            List<GwDiverterItem> items = dao.LoadItemList(d.DiverterID.ToString());
            // Item order is not asserted, so the keywords are sorted before the comparison.
            Assert.Equal(new[] { "loan", "promo" }, items.Select(i => i.Keywords).OrderBy(k => k));
            GwDiverterItem loan = items.Single(i => i.Keywords == "loan");
            Assert.Equal((1, 2, 3, "01", "02", "03", "a=1", "b=2", "c=3"), (loan.CMOPID, loan.CUOPID, loan.CTOPID, loan.CMExtNo, loan.CUExtNo, loan.CTExtNo, loan.CMExtParams, loan.CUExtParams, loan.CTExtParams));
            Assert.Equal((4, 70, 5, "138,139", "Zhejiang", "fixed"), (loan.Mode, loan.SmMaxLength, loan.SmMinLength, loan.Segments, loan.Province, loan.ExtNoMode));

            int id = d.DiverterID;
            d.DiverterName = "north2";
            // Saving the same object again keeps its id, and the result shows that items are
            // replaced, not appended: only "bank" remains.
            Assert.True(dao.UpdateInfo(d, new List<GwDiverterItem> { Item(7, "bank") }));
            Assert.Equal(id, d.DiverterID);
            Assert.Equal("north2", Assert.Single(dao.LoadList()).DiverterName);
            Assert.Equal(7, Assert.Single(dao.LoadItemList(id.ToString())).CMOPID);
        }

        [Fact]
        public void FailedItemRollsBackTheWholeSave()
        {
            GwDiverter d = new GwDiverter { DiverterName = "old", Content = "{}" };
            dao.UpdateInfo(d, new List<GwDiverterItem> { Item(1, "kept") });
            // the second new item will take ITEM_ID next+2 of the sequence: hold it with another row
            long next = Convert.ToInt64(Db.Scalar("SELECT GW_DIVERTER_ITEM_ID_SEQ.NEXTVAL FROM DUAL"));
            // The blocking row belongs to DiverterID + 1, so it never shows up in d's own item
            // list when the test checks what survived.
            Db.Run("INSERT INTO GW_DIVERTER_ITEM(ITEM_ID, DIVERTER_ID) VALUES(:I, :D)", new OracleParameter(":I", next + 2), new OracleParameter(":D", d.DiverterID + 1));

            d.DiverterName = "new";
            // The clash is expected to throw, not to make UpdateInfo return false.
            Assert.ThrowsAny<Exception>(() => dao.UpdateInfo(d, new List<GwDiverterItem> { Item(2, "a"), Item(3, "b") }));
            // The old name and the "kept" item both survive, so the rename, the removal of old
            // items and the first new item were all undone.
            Assert.Equal("old", dao.GetEntity(d.DiverterID.ToString()).DiverterName);
            Assert.Equal("kept", Assert.Single(dao.LoadItemList(d.DiverterID.ToString())).Keywords);
        }

        [Fact]
        public void OverLongItemValueRaisesAndRollsBackTheSave()
        {
            GwDiverter d = new GwDiverter { DiverterName = "old", Content = "{}" };
            dao.UpdateInfo(d, new List<GwDiverterItem> { Item(1, "kept") });
            GwDiverterItem item = Item(2, "a");
            // The test expects a 51-character extension number to be rejected, and the whole save
            // to be undone with it.
            item.CMExtNo = new string('9', 51);
            d.DiverterName = "new";
            Assert.ThrowsAny<Exception>(() => dao.UpdateInfo(d, new List<GwDiverterItem> { item }));
            Assert.Equal("old", dao.GetEntity(d.DiverterID.ToString()).DiverterName);
        }

        [Fact]
        public void AddNewExistsLoadListDelete()
        {
            Assert.True(dao.AddNew(new GwDiverter { DiverterName = "a", Content = "{}" }));
            Assert.True(dao.AddNew(new GwDiverter { DiverterName = "b", Content = "{}" }));
            List<GwDiverter> all = dao.LoadList();
            // LoadList returns the newest diverter first, so "b" comes before "a".
            Assert.Equal(new[] { "b", "a" }, all.Select(x => x.DiverterName));
            int idA = all[1].DiverterID;

            // Exists(id, name) asks whether a diverter other than id has the name. With 0 no
            // diverter is excluded, and excluding a's own id gives false.
            Assert.True(dao.Exists(0, "a"));
            Assert.False(dao.Exists(idA, "a"));
            Assert.False(dao.Exists(0, "c"));

            Assert.True(dao.Delete(idA.ToString()));
            // Unlike some other DAOs here, GetEntity returns null for a missing id.
            Assert.Null(dao.GetEntity(idA.ToString()));
            Assert.False(dao.Delete(idA.ToString()));
        }
    }
}
