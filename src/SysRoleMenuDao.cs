/*
 * Maintains the SYS_ROLE_MENU link table between roles and menus, and reads a role's menus through
 * it. Lookups filter by ROLE_ID as a bound parameter and by MENU_ID as an integer written into the
 * SQL text, and rows are mapped by ReadInfo. UpdatePermission replaces a role's whole menu set by
 * queuing a delete and the inserts for one OracleHelper.ExecuteSqlTran call. A single lazily
 * created Instance holds no state and serves all callers.
 */
using Common;
using Oracle.DataAccess.Client;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;

namespace Dao
{
    public class SysRoleMenuDao : IDisposable
    {
        private static SysRoleMenuDao _instance = null;

        #region IDisposable 成员

        public void Dispose() { }

        #endregion

        #region 实例化
        public static SysRoleMenuDao Instance
        {
            get
            {
                // Created on first access and reused afterwards.
                if (_instance == null)
                {
                    _instance = new SysRoleMenuDao();
                }
                return _instance;
            }
        }
        #endregion

        #region 获取列表
        public List<Model.SysRoleMenu> LoadInfoList(string roleId,int menuId,int pageSize, int PageIndex, out int recordcount)
        {
            List<Model.SysRoleMenu> list = new List<Model.SysRoleMenu>();
            recordcount = 0;

            try
            {
                //数据
                StringBuilder strSql = new StringBuilder();
                // The shared body starts at "from" so it can follow either the count select or
                // "select *", as in select count(*) as count from SYS_ROLE_MENU where 1=1 and
                // ROLE_ID = :ROLE_ID AND MENU_ID = 5.
                strSql.Append("from SYS_ROLE_MENU where 1=1 ");
                List<OracleParameter> paramList = new List<OracleParameter>();

                if (!string.IsNullOrEmpty(roleId))
                {
                    strSql.Append(" and ROLE_ID = :ROLE_ID");
                    paramList.Add(new OracleParameter(":ROLE_ID", roleId));
                }
                // menuId -1 keeps rows whose MENU_ID is not -1 or is null, which in effect lists
                // every menu. Any other value, for example 5, becomes MENU_ID = 5. The int is
                // written into the text directly, so no parameter is added for it.
                if (menuId == -1)
                {
                    strSql.Append(" AND (MENU_ID != " + menuId.ToString() + " OR MENU_ID IS NULL) ");
                }
                else
                {
                    strSql.Append(" AND MENU_ID = " + menuId.ToString() + " ");
                }
                // The same array is bound to both the count query and the page query. It holds
                // ROLE_ID only when roleId is non-empty, and is empty otherwise.
                OracleParameter[] parameters = paramList.ToArray();
                //记录数
                using (OracleDataReader sdrCount = OracleHelper.ExecuteReader("select count(*) as count " + strSql.ToString(), OracleHelper.Connection, parameters))
                {
                    while (sdrCount.Read())
                    {
                        recordcount = ReadCount(sdrCount);
                    }
                }
                // The page is cut from rows sorted by ROLE_ID and then MENU_ID, using the count
                // just read.
                using (OracleDataReader sdr = OracleHelper.ExecuteReader(PubConstant.doOracleSql(PageIndex, pageSize, recordcount, "select * " + strSql.ToString() + " order by ROLE_ID, MENU_ID ").ToString(), OracleHelper.Connection, parameters))
                {
                    while (sdr.Read())
                    {
                        Model.SysRoleMenu syDetail = new Model.SysRoleMenu();
                        if (ReadInfo(sdr, syDetail))
                        {
                            list.Add(syDetail);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Errors are logged, and the list read so far is returned.
                LogHelper.Error(ex);
                return list;
            }
            return list;
        }



        #endregion

        #region 获取list
        public List<Model.SysRoleMenu> getAllList(Model.SysRoleMenu bean)
        {
            List<Model.SysRoleMenu> list = new List<Model.SysRoleMenu>();
            try
            {
                //数据
                StringBuilder strSql = new StringBuilder();
                // Same filters as LoadInfoList, read from bean, but the rows are not counted,
                // paged or sorted.
                strSql.Append("from SYS_ROLE_MENU where 1=1 ");
                List<OracleParameter> paramList = new List<OracleParameter>();
                if (!string.IsNullOrEmpty(bean.RoleId))
                {
                    strSql.Append(" and ROLE_ID = :ROLE_ID");
                    paramList.Add(new OracleParameter(":ROLE_ID", bean.RoleId));
                }
                if (bean.MenuId == -1)
                {
                    strSql.Append(" AND (MENU_ID != " + bean.MenuId.ToString() + " OR MENU_ID IS NULL) ");
                }
                else
                {
                    strSql.Append(" AND MENU_ID = " + bean.MenuId.ToString() + " ");
                }
                using (OracleDataReader sdr = OracleHelper.ExecuteReader("select * " + strSql.ToString() + " ", OracleHelper.Connection, paramList.ToArray()))
                {
                    while (sdr.Read())
                    {
                        Model.SysRoleMenu roleMenuDetail = new Model.SysRoleMenu();
                        if (ReadInfo(sdr, roleMenuDetail))
                        {
                            list.Add(roleMenuDetail);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                LogHelper.Error(ex);
                return list;
            }
            return list;
        }
        #endregion

        #region 添加 

        public bool Add(Model.SysRoleMenu o)
        {


            //插入语句
            StringBuilder strSql = new StringBuilder();
            // Inserts one role-menu link; the result is true when a row was written.
            strSql.Append("INSERT INTO SYS_ROLE_MENU ( ROLE_ID, MENU_ID ) ");
            strSql.Append(" VALUES (:ROLE_ID, :MENU_ID ) ");
            string sqlStr = strSql.ToString();

            return OracleHelper.ExecuteSql(sqlStr, OracleHelper.Connection,
                new OracleParameter(":ROLE_ID", o.RoleId),
                new OracleParameter(":MENU_ID", o.MenuId)) > 0;
        }
        #endregion

        #region 删除 单个

        public bool Delete(Model.SysRoleMenu o)
        {
            // Removes only the link that matches both ROLE_ID and MENU_ID; false when none
            // matched.
            return OracleHelper.ExecuteSql("delete from SYS_ROLE_MENU where ROLE_ID=:ROLE_ID AND MENU_ID=:MENU_ID", OracleHelper.Connection,
                 new OracleParameter(":ROLE_ID", o.RoleId),
                 new OracleParameter(":MENU_ID", o.MenuId)) > 0;
        }

        #endregion

        #region 获取单个
        public Model.SysRoleMenu Get(string roleId,int menuId)
        {
            // Returns an unfilled SysRoleMenu rather than null when no link matches.
            Model.SysRoleMenu notice = new Model.SysRoleMenu();
            using (OracleDataReader sdrInfo = OracleHelper.ExecuteReader(string.Format("select * from SYS_ROLE_MENU where ROLE_ID=:ROLE_ID AND MENU_ID=:MENU_ID"),
                   OracleHelper.Connection, new OracleParameter(":ROLE_ID", roleId), new OracleParameter(":MENU_ID", menuId)))
            {
                if (sdrInfo.Read())
                {
                    ReadInfo(sdrInfo, notice);
                    return notice;
                }
            }
            return notice;
        }
        #endregion

        #region 加载角色的权限菜单
        /// <summary>
        /// 加载角色的有权限的菜单
        /// </summary>
        /// <param name="roleId">角色</param>
        /// <returns></returns>
        public Dictionary<string, Model.SysMenu> LoadRoleMenuList(string roleId)
        {
            // left join 含权限为空
            StringBuilder strBuilder = new StringBuilder();
            // Only menus with a SYS_ROLE_MENU row for the given role come back: the WHERE on
            // srm.ROLE_ID discards the null-padded rows the left join adds for unlinked menus.
            strBuilder.Append("SELECT sm.* FROM SYS_MENU sm ");
            strBuilder.Append(" LEFT JOIN SYS_ROLE_MENU srm ON srm.MENU_ID = sm.MENU_ID ");
            strBuilder.Append(" WHERE srm.ROLE_ID=:ROLE_ID  ");

            Dictionary<string, Model.SysMenu> List = new Dictionary<string, Model.SysMenu>();

            using (OracleDataReader sdr = OracleHelper.ExecuteReader(strBuilder.ToString(), OracleHelper.Connection, new OracleParameter(":ROLE_ID", roleId)))
            {
                while (sdr != null && sdr.Read())
                {
                    OracleReaderWrapper wp = new OracleReaderWrapper(sdr);
                    string menuId =  wp.GetString("MENU_ID", "");
                    string menuName = wp.GetString("MENU_NAME", "");
                    string remark = wp.GetString("REMARK", "");
                    string parentId = wp.GetString("PARENT_ID", "");
                    Int32 menuLV = wp.GetInt("MENU_LV", 0);
                    Model.SysMenu menu = new Model.SysMenu();
                    menu.MenuID = menuId;
                    menu.MenuName = menuName;
                    menu.Remark = remark;
                    menu.ParentID = parentId;
                    menu.MenuLV = menuLV;
                    // Keyed by MENU_ID as a string. The indexer overwrites, so a menu linked to
                    // the role twice appears once instead of throwing as Dictionary.Add would.
                    List[menuId] = menu;
                }
            }
            return List;
        }
        #endregion

        #region 修改权限
        public void UpdatePermission(string roleId, string[] menuIDArray)
        {
            List<KeyValuePair<string, OracleParameter[]>> commandSql = new List<KeyValuePair<string, OracleParameter[]>>();
            //删除之前的权限设置
            string deleteSql = " DELETE FROM SYS_ROLE_MENU WHERE ROLE_ID=:ROLE_ID ";
            // The delete is queued first, so in the transaction it clears the role's old links
            // before any insert runs.
            OracleParameter[] deleteParams = { new OracleParameter(":ROLE_ID", roleId) };
            commandSql.Add(new KeyValuePair<string, OracleParameter[]>(deleteSql, deleteParams));

            // A null or empty array leaves the role with no menus: the delete runs alone.
            if (menuIDArray == null || menuIDArray.Length == 0)
            {
                OracleHelper.ExecuteSqlTran(commandSql, OracleHelper.Connection);
                return;
            }
            //插入当前页权限
            string insertSql = "INSERT INTO SYS_ROLE_MENU(ROLE_ID, MENU_ID) VALUES(:ROLE_ID,:MENU_ID)";
            foreach (string menuID in menuIDArray)
            {
                // Each insert gets its own parameter array because every queued command is bound
                // separately.
                OracleParameter[] parameters = { new OracleParameter(":ROLE_ID", roleId), new OracleParameter(":MENU_ID", menuID) };
                commandSql.Add(new KeyValuePair<string, OracleParameter[]>(insertSql, parameters));
            }
            // The delete and the inserts go in one transaction, so a failing insert (a repeated
            // menu id, which the table forbids) leaves the old permissions in place.
            OracleHelper.ExecuteSqlTran(commandSql, OracleHelper.Connection);
        }
        #endregion

        #region  其他方法

        //读取总纪录数
        private int ReadCount(OracleDataReader reader)
        {
            OracleReaderWrapper wp = new OracleReaderWrapper(reader);
            // Reads the value of the "count" alias produced by the count query.
            return wp.GetInt("count", 0);
        }

        //read data to model
        private bool ReadInfo(OracleDataReader reader, Model.SysRoleMenu o)
        {
            OracleReaderWrapper wp = new OracleReaderWrapper(reader);

            o.RoleId = wp.GetString("ROLE_ID", "");
            // The default handed to the wrapper for MENU_ID is 1, not 0.
            o.MenuId = wp.GetInt("MENU_ID", 1);

            return true;
        }
        #endregion
    }
}
