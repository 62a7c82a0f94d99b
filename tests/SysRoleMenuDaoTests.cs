/*
 * Tests SysRoleMenuDao over SYS_ROLE_MENU, which pairs role ids with menu ids, and SYS_MENU; both
 * tables are cleared before each test. Pairs flattens results to sorted "role:menu" strings, so
 * the assertions ignore row order. Menu inserts SYS_MENU rows directly, which gives
 * LoadRoleMenuList menu details to return. The tests cover single-row access, filtered paging, the
 * menu lookup by role and the replace-all behaviour of UpdatePermission.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Model;
using Oracle.DataAccess.Client;
using Xunit;

namespace Dao.Tests
{
    public class SysRoleMenuDaoTests
    {
        private readonly SysRoleMenuDao dao = SysRoleMenuDao.Instance;

        public SysRoleMenuDaoTests() => Db.Clear("SYS_ROLE_MENU", "SYS_MENU");

        private static string[] Pairs(IEnumerable<SysRoleMenu> list) => list.Select(x => x.RoleId + ":" + x.MenuId).OrderBy(x => x).ToArray();

        private static void Menu(string id, string name, string parent, int lv) =>
            Db.Run("INSERT INTO SYS_MENU (MENU_ID, MENU_NAME, PARENT_ID, MENU_LV, REMARK) VALUES (:ID, :N, :P, :LV, :R)",
                new OracleParameter(":ID", id), new OracleParameter(":N", name), new OracleParameter(":P", parent), new OracleParameter(":LV", lv), new OracleParameter(":R", name + " page"));

        [Fact]
        public void AddGetListDelete()
        {
            Assert.True(dao.Add(new SysRoleMenu { RoleId = "admin", MenuId = 1 }));
            Assert.True(dao.Add(new SysRoleMenu { RoleId = "admin", MenuId = 2 }));
            Assert.True(dao.Add(new SysRoleMenu { RoleId = "ops", MenuId = 2 }));

            Assert.Equal("admin", dao.Get("admin", 2).RoleId);
            // A pair that does not exist comes back as an object with a null RoleId, not as null.
            Assert.Null(dao.Get("ops", 1).RoleId);

            int count;
            // The arguments are role, menu id, page size, page index and the total as an out
            // value; a menu id of -1 turns the menu filter off.
            Assert.Equal(new[] { "admin:1", "admin:2" }, Pairs(dao.LoadInfoList("admin", -1, 10, 1, out count)));
            Assert.Equal(2, count);
            // An empty role turns the role filter off, leaving both rows for menu 2.
            Assert.Equal(new[] { "admin:2", "ops:2" }, Pairs(dao.LoadInfoList("", 2, 10, 1, out count)));
            // Three rows in pages of two leave one row on page 2, and count still gives the total.
            List<SysRoleMenu> page2 = dao.LoadInfoList(null, -1, 2, 2, out count);
            Assert.Equal(3, count);
            Assert.Single(page2);

            Assert.Equal(new[] { "ops:2" }, Pairs(dao.getAllList(new SysRoleMenu { RoleId = "ops", MenuId = -1 })));
            // With RoleId unset, only the menu filter applies.
            Assert.Equal(new[] { "admin:1" }, Pairs(dao.getAllList(new SysRoleMenu { MenuId = 1 })));

            Assert.True(dao.Delete(new SysRoleMenu { RoleId = "admin", MenuId = 1 }));
            // Deleting the same pair again finds nothing and returns false.
            Assert.False(dao.Delete(new SysRoleMenu { RoleId = "admin", MenuId = 1 }));
            Assert.Equal(new[] { "admin:2", "ops:2" }, Pairs(dao.getAllList(new SysRoleMenu { MenuId = -1 })));
        }

        [Fact]
        public void LoadRoleMenuListGivesTheRolesMenusByMenuId()
        {
            Menu("1", "Channels", "0", 1);
            Menu("2", "Routes", "1", 2);
            Menu("3", "Orders", "0", 1);
            dao.Add(new SysRoleMenu { RoleId = "ops", MenuId = 1 });
            dao.Add(new SysRoleMenu { RoleId = "ops", MenuId = 2 });
            dao.Add(new SysRoleMenu { RoleId = "admin", MenuId = 3 });

            Dictionary<string, SysMenu> menus = dao.LoadRoleMenuList("ops");
            // The keys are menu ids as strings. Menu 3 belongs to another role and is left out.
            Assert.Equal(new[] { "1", "2" }, menus.Keys.OrderBy(x => x));
            Assert.Equal("Routes", menus["2"].MenuName);
            Assert.Equal("1", menus["2"].ParentID);
            Assert.Equal(2, menus["2"].MenuLV);
            Assert.Equal("Routes page", menus["2"].Remark);
            Assert.Empty(dao.LoadRoleMenuList("nobody"));
        }

        [Fact]
        public void UpdatePermissionReplacesTheRolesMenus()
        {
            dao.Add(new SysRoleMenu { RoleId = "ops", MenuId = 1 });
            dao.Add(new SysRoleMenu { RoleId = "ops", MenuId = 2 });
            dao.Add(new SysRoleMenu { RoleId = "admin", MenuId = 1 });

            // Only the ops rows are replaced; the admin row is untouched.
            dao.UpdatePermission("ops", new[] { "2", "5" });
            Assert.Equal(new[] { "admin:1", "ops:2", "ops:5" }, Pairs(dao.getAllList(new SysRoleMenu { MenuId = -1 })));
            // A failing insert leaves the role's menus as they were.
            Assert.ThrowsAny<Exception>(() => dao.UpdatePermission("ops", new[] { "3", "3" }));
            Assert.Equal(new[] { "admin:1", "ops:2", "ops:5" }, Pairs(dao.getAllList(new SysRoleMenu { MenuId = -1 })));

            // A null list removes every menu of the role.
            dao.UpdatePermission("ops", null);
            Assert.Equal(new[] { "admin:1" }, Pairs(dao.getAllList(new SysRoleMenu { MenuId = -1 })));
        }
    }
}
