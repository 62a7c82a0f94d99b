/*
 * Exercises the dictionary type DAO singleton against SYS_DICT_TYPE and SYS_DICT_DATA, both
 * emptied before each test. The tests cover add, reads by ID and by type, update, status change,
 * use count, soft delete, paged name search and the status-filtered list. Type sets the create
 * time n minutes after T. Ids keeps the order the DAO returns, so the checks below also test
 * ordering.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Model;
using Oracle.DataAccess.Client;
using Xunit;

namespace Dao.Tests
{
    public class SysDictTypeDaoTests
    {
        private readonly SysDictTypeDao dao = SysDictTypeDao.Instance;
        private static readonly DateTime T = new DateTime(2024, 3, 1, 10, 0, 0);

        public SysDictTypeDaoTests() => Db.Clear("SYS_DICT_TYPE", "SYS_DICT_DATA");

        private static SysDictType Type(string id, string type, string name, int n, int status = 0) =>
            new SysDictType { DictId = id, DictType = type, DictName = name, Status = status, CreateBy = "admin", CreateTime = T.AddMinutes(n), UpdateBy = "admin", UpdateTime = T };

        private static List<string> Ids(IEnumerable<SysDictType> list) => list.Select(d => d.DictId).ToList();

        [Fact]
        public void AddGetUpdateStatusDeleteAndUseCount()
        {
            Assert.True(dao.Add(Type("t1", "sex", "Sex", 1)));
            Assert.True(dao.Add(Type("t2", "yesno", "Yes or no", 2)));

            SysDictType t = dao.GetByDictId("t1");
            Assert.Equal("Sex", t.DictName);
            Assert.Equal(T.AddMinutes(1), t.CreateTime);
            Assert.Equal("t2", dao.GetByDictType("yesno").DictId);

            // Update writes both the name and the remark.
            t.DictName = "Gender";
            t.Remark = "renamed";
            Assert.True(dao.Update(t));
            Assert.Equal("Gender", dao.GetByDictType("sex").DictName);
            Assert.Equal("renamed", dao.GetByDictId("t1").Remark);

            // UpdateStatus records both the new status and the updater.
            Assert.True(dao.UpdateStatus(new SysDictType { DictId = "t1", Status = 1, UpdateBy = "eve", UpdateTime = T }));
            Assert.Equal(1, dao.GetByDictId("t1").Status);
            Assert.Equal("eve", dao.GetByDictId("t1").UpdateBy);

            foreach (string id in new[] { "d1", "d2" })
                Db.Run("INSERT INTO SYS_DICT_DATA (DICT_ID, DICT_TYPE) VALUES (:ID, :T)", new OracleParameter(":ID", id), new OracleParameter(":T", "sex"));
            // The use count is the number of data rows with that type: two for sex, none for
            // yesno.
            Assert.Equal(2, dao.SysDictTypeUseCount("sex"));
            Assert.Equal(0, dao.SysDictTypeUseCount("yesno"));

            // Soft delete: DelFlag becomes 2 and the type can still be read, but the search and
            // the full list leave it out.
            Assert.True(dao.Delete(new SysDictType { DictId = "t2", UpdateBy = "eve", UpdateTime = T }));
            Assert.Equal(2, dao.GetByDictType("yesno").DelFlag);
            int count;
            Assert.Equal(new[] { "t1" }, Ids(dao.LoadInfoList(null, 10, 1, out count)));
            Assert.Equal(1, count);
            Assert.Equal(new[] { "t1" }, Ids(dao.getAllList(new SysDictType { Status = -1 })));
        }

        [Fact]
        public void LoadInfoListPagesByName()
        {
            dao.Add(Type("t1", "sex", "Sex", 1));
            dao.Add(Type("t2", "yesno", "Yes or no", 2));
            dao.Add(Type("t3", "state", "State", 0));

            int count;
            // The name filter matches inside names: "or n" appears only in "Yes or no".
            Assert.Equal(new[] { "t2" }, Ids(dao.LoadInfoList("or n", 10, 1, out count)));
            Assert.Equal(1, count);
            // Pages follow create time, oldest first: t3 at T, t1 at T+1 minute, t2 at T+2
            // minutes, so page 1 of size 2 holds t3 and t1.
            Assert.Equal(new[] { "t3", "t1" }, Ids(dao.LoadInfoList("", 2, 1, out count)));
            Assert.Equal(3, count);
            Assert.Equal(new[] { "t2" }, Ids(dao.LoadInfoList("", 2, 2, out count)));
        }

        [Fact]
        public void GetAllListTakesMinusOneAsAnyStatus()
        {
            dao.Add(Type("t1", "sex", "Sex", 1, 0));
            dao.Add(Type("t2", "yesno", "Yes or no", 2, 1));
            // Inserted without a status, so it turns up when any status (-1) is asked for but not
            // with status 0.
            Db.Run("INSERT INTO SYS_DICT_TYPE (DICT_ID, DICT_TYPE, DICT_NAME, CREATE_TIME) VALUES (:ID, :T, :N, :C)",
                new OracleParameter(":ID", "t3"), new OracleParameter(":T", "state"), new OracleParameter(":N", "State"), new OracleParameter(":C", T.AddMinutes(3)));

            // With any status the rows come back in create-time order.
            Assert.Equal(new[] { "t1", "t2", "t3" }, Ids(dao.getAllList(new SysDictType { Status = -1 })));
            Assert.Equal(new[] { "t2" }, Ids(dao.getAllList(new SysDictType { Status = 1 })));
            Assert.Equal(new[] { "t1" }, Ids(dao.getAllList(new SysDictType { Status = 0 })));
            // "tat" lies inside "State", so the name filter keeps t3 alone.
            Assert.Equal(new[] { "t3" }, Ids(dao.getAllList(new SysDictType { Status = -1, DictName = "tat" })));
        }
    }
}
