/*
 * Exercises the dictionary data DAO singleton against SYS_DICT_DATA, emptied before each test. The
 * tests cover add, reads by ID and by type plus value, update, status change, soft delete, paged
 * search and the filtered full list. Entry sets the create time sort minutes after T. Ids sorts
 * the returned IDs, so the checks ignore result order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Model;
using Oracle.DataAccess.Client;
using Xunit;

namespace Dao.Tests
{
    public class SysDictDataDaoTests
    {
        private readonly SysDictDataDao dao = SysDictDataDao.Instance;
        private static readonly DateTime T = new DateTime(2024, 3, 1, 10, 0, 0);

        public SysDictDataDaoTests() => Db.Clear("SYS_DICT_DATA");

        private static SysDictData Entry(string id, string type, string value, string label, int sort, int status = 0) =>
            new SysDictData { DictId = id, DictType = type, DictValue = value, DictLabel = label, DictSort = sort, Status = status, CreateBy = "admin", CreateTime = T.AddMinutes(sort), UpdateBy = "admin", UpdateTime = T };

        private static List<string> Ids(IEnumerable<SysDictData> list) => list.Select(d => d.DictId).OrderBy(x => x).ToList();

        [Fact]
        public void AddGetUpdateStatusDelete()
        {
            Assert.True(dao.Add(Entry("d1", "sex", "1", "male", 1)));
            Assert.True(dao.Add(Entry("d2", "sex", "2", "female", 2)));

            // GetByDictId and Get both read by DICT_ID. A new row has DelFlag 0 and keeps the
            // create time from its entry.
            SysDictData d = dao.GetByDictId("d1");
            Assert.Equal("male", d.DictLabel);
            Assert.Equal(T.AddMinutes(1), d.CreateTime);
            Assert.Equal(0, d.DelFlag);
            Assert.Equal("female", dao.Get("d2").DictLabel);
            // Looks up by type and value together.
            Assert.Equal("d2", dao.GetByDictValue("sex", "2").DictId);

            d.DictLabel = "man";
            d.UpdateBy = "bob";
            Assert.True(dao.Update(d));
            Assert.Equal("man", dao.Get("d1").DictLabel);
            Assert.Equal("bob", dao.Get("d1").UpdateBy);

            // UpdateStatus changes only the status: the label set just before stays "man".
            Assert.True(dao.UpdateStatus(new SysDictData { DictId = "d1", Status = 1, UpdateBy = "eve", UpdateTime = T }));
            Assert.Equal(1, dao.Get("d1").Status);
            Assert.Equal("man", dao.Get("d1").DictLabel);

            // Delete is soft: it sets DelFlag to 2, and the row can still be read by ID, but the
            // search and the full list skip it.
            Assert.True(dao.Delete(new SysDictData { DictId = "d2", UpdateBy = "eve", UpdateTime = T }));
            Assert.Equal(2, dao.GetByDictId("d2").DelFlag);
            int count;
            Assert.Equal(new[] { "d1" }, Ids(dao.LoadInfoList(null, "sex", 10, 1, out count)));
            Assert.Equal(1, count);
            Assert.Equal(new[] { "d1" }, Ids(dao.getAllList(new SysDictData { ParanSource = -1, Status = -1 })));
        }

        [Fact]
        public void LoadInfoListFiltersByLabelAndTypeAndPages()
        {
            dao.Add(Entry("a1", "sex", "1", "male", 1));
            dao.Add(Entry("a2", "sex", "2", "female", 2));
            dao.Add(Entry("a0", "yesno", "1", "yes", 1));

            int count;
            // The label filter matches inside labels, so "male" also finds "female"; an empty type
            // means any type.
            Assert.Equal(new[] { "a1", "a2" }, Ids(dao.LoadInfoList("male", "", 10, 1, out count)));
            Assert.Equal(2, count);
            Assert.Equal(new[] { "a0" }, Ids(dao.LoadInfoList("", "yesno", 10, 1, out count)));
            // Label and type combine: "e" lies inside "yes" under type yesno.
            Assert.Equal(new[] { "a0" }, Ids(dao.LoadInfoList("e", "yesno", 10, 1, out count)));

            // Pages are cut from the rows sorted by type: "yesno" comes last.
            Assert.Equal(new[] { "a1", "a2" }, Ids(dao.LoadInfoList(null, null, 2, 1, out count)));
            Assert.Equal(3, count);
            Assert.Equal(new[] { "a0" }, Ids(dao.LoadInfoList(null, null, 2, 2, out count)));
        }

        [Fact]
        public void GetAllListTakesMinusOneAsAnyAndOtherValuesExactly()
        {
            dao.Add(Entry("s0", "t", "10", "zero", 1, 0));
            dao.Add(Entry("s1", "t", "11", "one", 2, 1));
            dao.Add(Entry("u1", "u", "20", "two", 3, 1));
            // Only s1 gets a PARAN_SOURCE value.
            Db.Run("UPDATE SYS_DICT_DATA SET PARAN_SOURCE = :P WHERE DICT_ID = :ID", new OracleParameter(":P", 2), new OracleParameter(":ID", "s1"));

            // Add leaves PARAN_SOURCE NULL: -1 keeps those rows, a value matches exactly.
            Assert.Equal(new[] { "s0", "s1", "u1" }, Ids(dao.getAllList(new SysDictData { ParanSource = -1, Status = -1 })));
            Assert.Equal(new[] { "s1" }, Ids(dao.getAllList(new SysDictData { ParanSource = 2, Status = -1 })));
            Assert.Equal(new[] { "s1", "u1" }, Ids(dao.getAllList(new SysDictData { ParanSource = -1, Status = 1 })));
            Assert.Equal(new[] { "s0" }, Ids(dao.getAllList(new SysDictData { ParanSource = -1, Status = 0 })));
            // Value and label match in part: "1" fits both "10" and "11", but only "one" contains
            // "on", so s0 ("zero") drops out and s1 remains.
            Assert.Equal(new[] { "s1" }, Ids(dao.getAllList(new SysDictData { ParanSource = -1, Status = -1, DictType = "t", DictValue = "1", DictLabel = "on" })));
        }
    }
}
