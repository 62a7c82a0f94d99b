/*
 * Reads and writes rows of the GW_PRODUCT table through OracleHelper on its shared connection, and
 * turns each row into a GwProduct. Products form a tree: PARENT_ID links a row to its parent and
 * PATH holds the chain of ancestor ids, which UpdatePath rewrites for a whole subtree. Lists come
 * either from a paged count-then-page pair of queries or from a plain filtered query, and the
 * three list queries that return GwProduct sort by path, then sort, so siblings stay grouped under
 * their parent. Every row goes through ReadInfo and every count through ReadCount.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Common;
using Oracle.DataAccess.Client;
using Model;
using System.Data;
using Newtonsoft.Json;

/**
 * 前台产品Dao
 */
namespace Dao
{
    public class GwProductDao : IDisposable
    {
        #region 单例
        /// <summary>
        /// Created by Instance on first read; Dispose does nothing, so the same object is handed
        /// out on every later call.
        /// </summary>
        private static GwProductDao _instance;
        public static GwProductDao Instance
        {
            get
            {
                // First access creates the instance; every later access returns that same object.
                if (_instance == null)
                {
                    _instance = new GwProductDao();
                }
                return _instance;
            }
        }
        /**
         * 释放资源
         */
        public void Dispose()
        {
        }
        #endregion 单例

        /**
         * 根据条件加载前台产品列表
         * pageIndex,pageSize 输入第几页,每页显示的数量
         * recordcount 记录总数
         */
        public List<GwProduct> LoadInfoList(int classes, string name, int pageSize, int PageIndex, out int recordcount)
        {
            List<GwProduct> infoList = new List<GwProduct>();
            // Set before the try so that recordcount is 0 when the count query fails before any
            // row is read.
            recordcount = 0;

            try
            {
                StringBuilder strSql = new StringBuilder();
                // The FROM/WHERE tail is built once and prefixed with either the count or the
                // select list, so the total and the page always use the same filter; "where 1=1"
                // lets each later condition start with AND.
                strSql.Append("from GW_PRODUCT where 1=1");
                // -1 means no class filter: "CLASSES != -1 OR CLASSES IS NULL" matches every row
                // whose class is not -1, including rows with no class. For classes 2 the clause is
                // "CLASSES = 2".
                if (classes == -1)
                {
                    strSql.Append(" AND (CLASSES != " + classes + " OR CLASSES IS NULL) ");
                }
                else {
                    strSql.Append(" AND CLASSES = " + classes + " ");
                }
                // A null or empty name skips the name filter, and then no :NAME parameter is
                // bound.
                bool hasName = name != null && name != "";
                if (hasName)
                {
                    // The text is bound as a value with % on each side, so a name of "vip" matches
                    // any NAME that contains vip.
                    strSql.Append(" and name like :NAME");
                }
                OracleParameter[] countParams = hasName ? new OracleParameter[] { new OracleParameter(":NAME", "%" + name + "%") } : new OracleParameter[0];
                using (OracleDataReader reader = OracleHelper.ExecuteReader("select count(*) as count " + strSql.ToString(), OracleHelper.Connection, countParams))
                {
                    // The count query returns a single row; the loop keeps the value from the last
                    // row it reads.
                    while (reader.Read())
                    {
                        recordcount = ReadCount(reader);
                    }
                }
                OracleParameter[] listParams = hasName ? new OracleParameter[] { new OracleParameter(":NAME", "%" + name + "%") } : new OracleParameter[0];
                // The page number, the page size, the total just counted and the ordered select go
                // to PubConstant.doOracleSql, and the text it returns is what runs.
                using (OracleDataReader reader = OracleHelper.ExecuteReader(PubConstant.doOracleSql(PageIndex, pageSize, recordcount, "select * " + strSql.ToString() + " order by path, sort ").ToString(), OracleHelper.Connection, listParams))
                {
                    while (reader.Read())
                    {
                        GwProduct bean = new GwProduct();
                        // ReadInfo always returns true, so every row read is added.
                        if (ReadInfo(reader, bean))
                        {
                            infoList.Add(bean);
                        }
                    }

                }
            }
            catch (Exception e)
            {
                // A failure in either query is logged, and the rows read so far are returned. The
                // caller gets no exception, and recordcount keeps whatever value it had reached.
                LogHelper.Error(e);
                return infoList;
            }
            return infoList;
        }

        /// <summary>
        /// Unpaged list for one exact class and a name substring. There is no -1 "any class" case,
        /// and the name filter is always applied: a null or empty name binds "%%", which matches
        /// every row whose NAME is not null.
        /// </summary>
        public List<GwProduct> GwProductList(int classes, string name)
        {
            List<GwProduct> list = new List<GwProduct>();
            try
            {
                StringBuilder sb = new StringBuilder();
                sb.Append("SELECT * FROM GW_PRODUCT WHERE CLASSES=:CLASSES AND NAME LIKE :NAME ");
                OracleParameter[] param = { 
				new OracleParameter(":CLASSES",classes),
                new OracleParameter(":NAME","%"+name+"%")
                  };
           
                using (OracleDataReader reader = OracleHelper.ExecuteReader(sb.ToString() + " order by path, sort ", OracleHelper.Connection, param))
                {
                    while (reader.Read())
                    {
                        GwProduct bean = new GwProduct();
                        if (ReadInfo(reader, bean))
                            list.Add(bean);
                    }
                }
            }
            catch (Exception e)
            {
                // Errors are logged and the partial list is returned, as in LoadInfoList.
                LogHelper.Error(e);
                return list;
            }
            return list;
        }

        /**
        * 加载全部的产品
        */
        public List<GwProduct> getAllList(GwProduct bean)
        {
            List<GwProduct> infoList = new List<GwProduct>();
            try
            {
                // bean is used only as a filter. Classes, ParentId, IsDefault and IsEnable pick
                // the rows, and -1 in any of the three int fields means no filter on that column,
                // NULLs included.
                StringBuilder strWhere = new StringBuilder();
                strWhere.Append("from GW_PRODUCT where 1=1");
                if (bean.Classes == -1)
                {
                    strWhere.Append(" AND (CLASSES != " + bean.Classes + " OR CLASSES IS NULL) ");
                }
                else
                {
                    strWhere.Append(" AND CLASSES = " + bean.Classes + " ");
                }
                // The parameter list stays empty unless ParentId is given. ParentId is the only
                // bound value here, because the int filters are written into the SQL text.
                OracleParameter[] param = new OracleParameter[0];
                if (!string.IsNullOrEmpty(bean.ParentId))
                {
                    strWhere.Append(" AND PARENT_ID = :PARENT_ID ");
                    param = new OracleParameter[] { new OracleParameter(":PARENT_ID", bean.ParentId) };
                }
                // IsDefault 1 gives "IS_DEFAULT = 1"; IsDefault -1 gives "(IS_DEFAULT != -1 OR
                // IS_DEFAULT IS NULL)". IS_ENABLE below follows the same rule.
                if (bean.IsDefault == -1)
                {
                    strWhere.Append(" AND (IS_DEFAULT != " + bean.IsDefault + " OR IS_DEFAULT IS NULL) ");
                }
                else
                {
                    strWhere.Append(" AND IS_DEFAULT = " + bean.IsDefault + " ");
                }
                if (bean.IsEnable == -1)
                {
                    strWhere.Append(" AND (IS_ENABLE != " + bean.IsEnable + " OR IS_ENABLE IS NULL) ");
                }
                else
                {
                    strWhere.Append(" AND IS_ENABLE = " + bean.IsEnable + " ");
                }
                // Only id, name, classes, is_enable and is_default are selected. The other fields
                // that ReadInfo sets depend on what OracleReaderWrapper returns for a column that
                // is not in the result.
                using (OracleDataReader reader = OracleHelper.ExecuteReader("select id, name, classes, is_enable, is_default " + strWhere.ToString() + " order by path, sort ", OracleHelper.Connection, param))
                {
                    while (reader.Read())
                    {
                        GwProduct info = new GwProduct();
                        if (ReadInfo(reader, info))
                        {
                            infoList.Add(info);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                LogHelper.Error(e);
                return infoList;
            }

            return infoList;
        }

        /// <summary>
        /// Returns the ids of products that are default, enabled and in class 1, with no ORDER BY.
        /// This method has no try/catch of its own, unlike the list methods above.
        /// </summary>
        public List<string> GetDefaultProduct()
        {
            List<string> list = new List<string>();
            using (OracleDataReader reader = OracleHelper.ExecuteReader(string.Format("select id from GW_PRODUCT t where is_default=1 and is_enable=1 and classes=1"), OracleHelper.Connection))
            {
                while (reader.Read())
                {
                    // The id is read by position from the only selected column; empty ids are not
                    // added.
                    string productId = reader.GetString(0);
                    if (!string.IsNullOrEmpty(productId))
                    {
                        list.Add(productId);
                    }
                }
            }
            return list;
        }

        /// <summary>
        /// Inserts one row with the listed columns taken from o as given; nothing here generates
        /// Id, Path or CreateTime. CLIENT_IDS, UPDATE_TIME and UPDATEOR are not written, and
        /// CLIENT_IDS is set only through UpdateClientIds. Returns true when at least one row was
        /// inserted.
        /// </summary>
        public bool Add(GwProduct o)
        {
            StringBuilder strSql = new StringBuilder();
            strSql.Append("INSERT INTO GW_PRODUCT ( ");
            strSql.Append(" ID, NAME, ICON, INSTRUCTIONS, CLASSES, PARENT_ID, PATH, IS_DEFAULT, IS_ENABLE, SORT, ROUTER_TYPE, CM_OP_ID, CU_OP_ID, CT_OP_ID ");
            strSql.Append(" , CM_GROUPID, CU_GROUPID, CT_GROUPID, CM_EXT_PARAMS, CU_EXT_PARAMS, CT_EXT_PARAMS, PRICE, GIVING_NUM, REMARK, CREATE_TIME, CREATOR ");
            strSql.Append(" ) ");
            strSql.Append(" VALUES (:ID, :NAME, :ICON, :INSTRUCTIONS, :CLASSES, :PARENT_ID, :PATH, :IS_DEFAULT, :IS_ENABLE, :SORT, :ROUTER_TYPE, :CM_OP_ID, :CU_OP_ID, :CT_OP_ID ");
            strSql.Append(" , :CM_GROUPID, :CU_GROUPID, :CT_GROUPID, :CM_EXT_PARAMS, :CU_EXT_PARAMS, :CT_EXT_PARAMS, :PRICE, :GIVING_NUM, :REMARK, :CREATE_TIME, :CREATOR ");
            strSql.Append("  ) ");
            string sql = strSql.ToString();

            // The parameters are passed in the same order as the placeholders in the VALUES list.
            return OracleHelper.ExecuteSql(sql, OracleHelper.Connection, new OracleParameter(":ID", o.Id),
                new OracleParameter(":NAME", o.Name), new OracleParameter(":ICON", o.Icon), new OracleParameter(":INSTRUCTIONS", o.Instructions),
                 new OracleParameter(":CLASSES", o.Classes), new OracleParameter(":PARENT_ID", o.ParentId), new OracleParameter(":PATH", o.Path),
                  new OracleParameter(":IS_DEFAULT", o.IsDefault), new OracleParameter(":IS_ENABLE", o.IsEnable), new OracleParameter(":SORT", o.Sort),
                  new OracleParameter(":ROUTER_TYPE", o.RouterType),
                  new OracleParameter(":CM_OP_ID", o.CmOpId), new OracleParameter(":CU_OP_ID", o.CuOpId), new OracleParameter(":CT_OP_ID", o.CtOpId),
                  new OracleParameter(":CM_GROUPID", o.CmGroupid), new OracleParameter(":CU_GROUPID", o.CuGroupid), new OracleParameter(":CT_GROUPID", o.CtGroupid),
                  new OracleParameter(":CM_EXT_PARAMS", o.CmExtParams), new OracleParameter(":CU_EXT_PARAMS", o.CuExtParams), new OracleParameter(":CT_EXT_PARAMS", o.CtExtParams),
                  new OracleParameter(":PRICE", o.Price), new OracleParameter(":GIVING_NUM", o.GivingNum), new OracleParameter(":REMARK", o.Remark),
                  new OracleParameter(":CREATE_TIME", o.CreateTime), new OracleParameter(":CREATOR", o.Creator)) > 0;
        }

        public bool Delete(string id)
        {
            // A null or empty id returns false without touching the database; otherwise true means
            // at least one row was deleted.
            if (string.IsNullOrEmpty(id))
                return false;
            return OracleHelper.ExecuteSql("delete from GW_PRODUCT where ID=:ID", OracleHelper.Connection, new OracleParameter(":ID", id)) > 0;
        }


        /*
        * 更新信息
        */
        public bool Update(GwProduct o)
        {
            // Overwrites every editable column of the row whose ID is o.Id, including PARENT_ID
            // and PATH, and stamps UPDATE_TIME and UPDATEOR. CREATE_TIME, CREATOR and CLIENT_IDS
            // are not part of the SET list. A new PATH here does not reach descendants; UpdatePath
            // rewrites those.
            OracleParameter[] param ={ 
				new OracleParameter(":ID",o.Id),
                new OracleParameter(":NAME",o.Name),
                new OracleParameter(":ICON",o.Icon),
                new OracleParameter(":INSTRUCTIONS",o.Instructions),
                new OracleParameter(":CLASSES",o.Classes),
                new OracleParameter(":PARENT_ID",o.ParentId),
                new OracleParameter(":PATH",o.Path),
                new OracleParameter(":IS_DEFAULT",o.IsDefault),
                new OracleParameter(":IS_ENABLE",o.IsEnable),
                new OracleParameter(":SORT",o.Sort),
				new OracleParameter(":ROUTER_TYPE",o.RouterType),
                new OracleParameter(":CM_OP_ID",o.CmOpId),
                new OracleParameter(":CU_OP_ID",o.CuOpId),
                new OracleParameter(":CT_OP_ID",o.CtOpId),
                new OracleParameter(":CM_GROUPID",o.CmGroupid),
                new OracleParameter(":CU_GROUPID",o.CuGroupid),
                new OracleParameter(":CT_GROUPID",o.CtGroupid),
                new OracleParameter(":CM_EXT_PARAMS",o.CmExtParams),
                new OracleParameter(":CU_EXT_PARAMS",o.CuExtParams),
				new OracleParameter(":CT_EXT_PARAMS",o.CtExtParams),
                new OracleParameter(":PRICE",o.Price),
                new OracleParameter(":GIVING_NUM",o.GivingNum),
				new OracleParameter(":REMARK",o.Remark),
                new OracleParameter(":UPDATE_TIME",o.UpdateTime),
                new OracleParameter(":UPDATEOR",o.Updateor)
                  };
            StringBuilder strSql = new StringBuilder();
            strSql.Append("UPDATE GW_PRODUCT SET ");
            strSql.Append(" NAME=:NAME ");
            strSql.Append(" , ICON =:ICON ");
            strSql.Append(" , INSTRUCTIONS =:INSTRUCTIONS ");
            strSql.Append(" , CLASSES =:CLASSES ");
            strSql.Append(" , PARENT_ID =:PARENT_ID ");
            strSql.Append(" , PATH=:PATH, IS_DEFAULT=:IS_DEFAULT, IS_ENABLE=:IS_ENABLE, SORT=:SORT, ROUTER_TYPE=:ROUTER_TYPE ");
            strSql.Append(" , CM_OP_ID =:CM_OP_ID, CU_OP_ID=:CU_OP_ID, CT_OP_ID=:CT_OP_ID ");
            strSql.Append(" , CM_GROUPID=:CM_GROUPID, CU_GROUPID=:CU_GROUPID, CT_GROUPID=:CT_GROUPID, CM_EXT_PARAMS=:CM_EXT_PARAMS ");
            strSql.Append(" , CU_EXT_PARAMS =:CU_EXT_PARAMS, CT_EXT_PARAMS=:CT_EXT_PARAMS, PRICE=:PRICE, GIVING_NUM=:GIVING_NUM, REMARK=:REMARK ");
            strSql.Append(" , UPDATE_TIME=:UPDATE_TIME, UPDATEOR=:UPDATEOR ");
            strSql.Append(" WHERE ID=:ID ");
            string sql = strSql.ToString();
            // True when at least one row matched o.Id.
            return OracleHelper.ExecuteSql(sql, OracleHelper.Connection, param) > 0;
        }

        /*
        * 通过ID 查询信息
        */
        public GwProduct Get(string productId)
        {
            // Never returns null. An empty id, or an id with no matching row, gives a fresh
            // GwProduct, so callers must tell a miss from a hit by its fields.
            GwProduct bean = new GwProduct();
            if (string.IsNullOrEmpty(productId))
                return bean;
            using (OracleDataReader reader = OracleHelper.ExecuteReader(string.Format("select * from GW_PRODUCT where ID=:ID"), OracleHelper.Connection, new OracleParameter(":ID", productId)))
            {
                // Only the first row is read.
                if (reader.Read())
                {
                    ReadInfo(reader, bean);
                    return bean;
                }
            }
            return bean;
        }

        /// <summary>
        /// Sets only IS_ENABLE. isEnable is bound as text here, while Update binds the int
        /// IsEnable; an empty id returns false without a query.
        /// </summary>
        public bool UpdateStatus(string id, string isEnable)
        {
            if (string.IsNullOrEmpty(id))
                return false;
            return OracleHelper.ExecuteSql("UPDATE GW_PRODUCT SET IS_ENABLE=:IS_ENABLE where ID=:ID", OracleHelper.Connection,
                new OracleParameter(":IS_ENABLE", isEnable),
               new OracleParameter(":ID", id)) > 0;
        }

        /// <summary>
        /// The only method that writes CLIENT_IDS. clientIds is stored as given, and an empty id
        /// returns false without a query.
        /// </summary>
        public bool UpdateClientIds(string clientIds, string id)
        {
            if (string.IsNullOrEmpty(id))
                return false;
            return OracleHelper.ExecuteSql("UPDATE GW_PRODUCT SET CLIENT_IDS=:CLIENT_IDS where ID=:ID", OracleHelper.Connection,
                new OracleParameter(":CLIENT_IDS", clientIds),
               new OracleParameter(":ID", id)) > 0;
        }
        /// <summary>
        /// Rewrites PATH on every descendant of id, but not on id itself: the part of the row's PATH
        /// before id becomes path.
        /// </summary>
        public bool UpdatePath(string id, string path)
        {
            // Both id and path must be non-empty; otherwise nothing runs and the result is false.
            if (string.IsNullOrEmpty(id))
                return false;
            if (string.IsNullOrEmpty(path))
                return false;
            StringBuilder strSql = new StringBuilder();
            // Every level gets the same prefix. With path "0,3" and id 9, a child of 9 gets
            // "0,3,9", and a grandchild under product 12 gets "0,3,9,12".
            strSql.Append("UPDATE GW_PRODUCT SET PATH = :PATH||SUBSTR(PATH, INSTR(PATH||',', ','||:ID||',')) ");
            // The SET expression above appends ',' to PATH before searching, so ",id," is found
            // even when id is the last entry. For a child whose PATH is "0,1,9", with id 9, the
            // search finds ",9," at position 4, and SUBSTR keeps ",9".
            strSql.Append(" WHERE ID IN ( ");
            // START WITH ... CONNECT BY PRIOR ID = PARENT_ID collects id and every row below it at
            // any depth by following PARENT_ID links downward.
            strSql.Append(" SELECT ID FROM GW_PRODUCT START WITH ID = :ID  CONNECT BY PRIOR ID = PARENT_ID ");
            strSql.Append(" ) ");
            strSql.Append(" AND ID NOT IN (:ID) ");
            // :PATH, then :ID, bound by name wherever it appears.
            return OracleHelper.ExecuteSql(strSql.ToString(), OracleHelper.Connection, new OracleParameter(":PATH", path), new OracleParameter(":ID", id), new OracleParameter(":ID", id)) > 0;
        }

        /// <summary>
        /// Counts the rows whose PARENT_ID is productId, that is, the direct children only, not
        /// deeper descendants; 0 when there are none.
        /// </summary>
        public int GwProductUseCount(string productId)
        {
            string sql = string.Format(@"SELECT count(*) as Count  from GW_PRODUCT where PARENT_ID=:PARENT_ID ");
            int count = 0;
            using (OracleDataReader reader = OracleHelper.ExecuteReader(sql.ToString(), OracleHelper.Connection, new OracleParameter(":PARENT_ID", productId)))
            {
                while (reader.Read())
                    count = ReadCount(reader);
            }
            return count;
        }
        /// <summary>
        /// Counts the GW_SP rows whose PRODUCT_ID is productId; 0 when none reference it.
        /// </summary>
        public int GwSpUseCount(string productId)
        {
            string sql = string.Format(@"SELECT count(*) as Count  from GW_SP where PRODUCT_ID=:PRODUCT_ID ");
            int count = 0;
            using (OracleDataReader reader = OracleHelper.ExecuteReader(sql.ToString(), OracleHelper.Connection, new OracleParameter(":PRODUCT_ID", productId)))
            {
                while (reader.Read())
                    count = ReadCount(reader);
            }
            return count;
        }
        //返回条数
        private int ReadCount(OracleDataReader reader)
        {
            // Reads the column aliased count in the count queries, with 0 passed as the fallback
            // to GetInt.
            OracleReaderWrapper wrapper = new OracleReaderWrapper(reader);
            return wrapper.GetInt("count", 0);
        }

        /// <summary>
        /// Fills o by column name. Strings fall back to "" and ints to 0, while the two dates are
        /// read with no fallback argument. It always returns true, so the callers' checks never
        /// skip a row.
        /// </summary>
        private bool ReadInfo(OracleDataReader reader, GwProduct o)
        {
            OracleReaderWrapper wrapper = new OracleReaderWrapper(reader);
            o.Id = wrapper.GetString("ID", "");
            o.Name = wrapper.GetString("NAME", "");
            o.Icon = wrapper.GetString("ICON", "");
            o.Instructions = wrapper.GetString("INSTRUCTIONS", "");
            o.Classes = wrapper.GetInt("CLASSES", 0);
            o.ParentId = wrapper.GetString("PARENT_ID", "");
            o.Path = wrapper.GetString("PATH", "");
            o.IsDefault = wrapper.GetInt("IS_DEFAULT", 0);
            o.IsEnable = wrapper.GetInt("IS_ENABLE", 0);
            o.Sort = wrapper.GetInt("SORT", 0);
            o.RouterType = wrapper.GetInt("ROUTER_TYPE", 0);
            o.CmOpId = wrapper.GetInt("CM_OP_ID", 0);
            o.CuOpId = wrapper.GetInt("CU_OP_ID", 0);
            o.CtOpId = wrapper.GetInt("CT_OP_ID", 0);
            o.CmGroupid = wrapper.GetInt("CM_GROUPID", 0);
            o.CuGroupid = wrapper.GetInt("CU_GROUPID", 0);
            o.CtGroupid = wrapper.GetInt("CT_GROUPID", 0);
            o.CmExtParams = wrapper.GetString("CM_EXT_PARAMS", "");
            o.CuExtParams = wrapper.GetString("CU_EXT_PARAMS", "");
            o.CtExtParams = wrapper.GetString("CT_EXT_PARAMS", "");
            o.Price = wrapper.GetInt("PRICE", 0);
            o.GivingNum = wrapper.GetInt("GIVING_NUM", 0);
            // CLIENT_IDS is read back here, although only UpdateClientIds writes it.
            o.ClientIds = wrapper.GetString("CLIENT_IDS", "");
            o.Remark = wrapper.GetString("REMARK", "");
            o.CreateTime = wrapper.GetDateTime("CREATE_TIME");
            o.Creator = wrapper.GetString("CREATOR", "");
            o.UpdateTime = wrapper.GetDateTime("UPDATE_TIME");
            o.Updateor = wrapper.GetString("UPDATEOR", "");
            return true;
        }


    }
}
