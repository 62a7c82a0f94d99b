/*
 * Manages MO forwarding rules stored in GW_MO_ROUTE: a paged and filtered listing, a full load, a
 * lookup by id, an insert, an update, a delete, and a refresh request written to GW_EVENT_LOG.
 * Every statement runs through OracleHelper on its shared Connection with bound parameters, and
 * every row is mapped by ReadInfo into a GwMoRoute. The paged listing first counts the matching
 * rows and then passes that count to PubConstant.doOracleSql, which wraps the row query. Add and
 * Update both set IS_MANUAL to 1. Dispose does nothing.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Text;
using Common;
using Model;
using Oracle.DataAccess.Client;

namespace Dao
{

    public class GwMoRouteDao : IDisposable
    {
        /// <summary>
        /// MO转发规则管理页面查询
        /// </summary>
        /// <returns></returns>
        public List<GwMoRoute> LoadInfoList(int OpID, string SpID, string AccessCode, out int recordcount, int PageIndex, int pageSize)
        {

            List<GwMoRoute> list = new List<GwMoRoute>();
            recordcount = 0;

            try
            {

                StringBuilder sbSql = new StringBuilder();
                sbSql.Append("from GW_MO_ROUTE_VIEW where 1=1");
                // Each filter has a fixed slot: 0 for OpID, 1 for SpID and 2 for AccessCode. A
                // slot whose filter is unused stays null, and the same array goes to both the
                // count query and the page query.
                OracleParameter[] parameters = new OracleParameter[3];
                if (OpID > 0)
                {
                    parameters[0] = new OracleParameter(":OpID", OracleDbType.Int32); ;
                    parameters[0].Value = OpID;
                    sbSql.Append(" and OP_ID=:OpID");
                }
                if (SpID != null && SpID != "")
                {
                    parameters[1] = new OracleParameter(":SpID", OracleDbType.Varchar2); ;
                    parameters[1].Value = SpID;
                    sbSql.Append(" and SP_ID=:SpID");
                }
                if (AccessCode != null && AccessCode != "")
                {
                    parameters[2] = new OracleParameter(":AccessCode", OracleDbType.Varchar2); ;
                    parameters[2].Value = AccessCode;
                    // This matches rows whose ACCESS_CODE is a prefix of the code passed in. For
                    // example, input 106581234 matches stored codes 10658 and 106581234 but not
                    // 1065899.
                    sbSql.Append(" and INSTR(:AccessCode,ACCESS_CODE) = 1");
                }

                //取得总记录数
                using (OracleDataReader odr = Common.OracleHelper.ExecuteReader("select count(*) as count " + sbSql.ToString(), Common.OracleHelper.Connection, parameters))
                {
                    // The count query yields one row, and its value, read through the alias count,
                    // becomes recordcount.
                    while (odr.Read())
                    {
                        OracleReaderWrapper reader = new OracleReaderWrapper(odr);
                        recordcount = reader.GetInt("count", 0);
                    }
                }
                // Ordering is appended only after the count has run, because the aggregate count
                // row has no OP_ID to sort on. Within each operator, higher access codes come
                // first and then higher priorities.
                sbSql.Append(" order by OP_ID ASC,ACCESS_CODE DESC,PRIORITY DESC");
                //查询记录
                using (OracleDataReader dr = Common.OracleHelper.ExecuteReader(PubConstant.doOracleSql(PageIndex, pageSize, recordcount, "select * " + sbSql.ToString()).ToString(), Common.OracleHelper.Connection, parameters))
                {
                    while (dr.Read())
                    {
                        GwMoRoute item = new GwMoRoute();
                        if (ReadInfo(dr, item))
                            list.Add(item);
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






        /// <summary>
        /// 获取MO转发规则表
        /// </summary>
        /// <returns></returns>
        public List<GwMoRoute> LoadInfoList()
        {
            List<GwMoRoute> list = new List<GwMoRoute>();
            using (OracleDataReader reader = OracleHelper.ExecuteReader("SELECT * FROM GW_MO_ROUTE", OracleHelper.Connection))
            {
                while (reader.Read())
                {
                    GwMoRoute item = new GwMoRoute();
                    if (ReadInfo(reader, item))
                        list.Add(item);
                }
            }
            return list;
        }

        /// <summary>
        /// Always returns true, so callers that test the result never skip a row and never throw.
        /// </summary>
        private bool ReadInfo(OracleDataReader reader, GwMoRoute o)
        {
            var r = new OracleReaderWrapper(reader);
            o.RouteID = r.GetInt("ROUTE_ID", 0);
            o.Priority = r.GetInt("PRIORITY", 0);
            o.OpID = r.GetInt("OP_ID", 0);
            o.AccessCode = r.GetString("ACCESS_CODE", "");
            o.SpID = r.GetString("SP_ID", "");
            o.IsManual = r.GetInt("IS_MANUAL", 0);

            return true;
        }


        /// <summary>
        /// MO转发规则管理页面栏位修改
        /// </summary>
        /// <param name="o"></param>
        /// <returns></returns>
        public bool Update(GwMoRoute o)
        {
            // IS_MANUAL is set to 1 whatever o.IsManual holds. The result is true only when some
            // row had the given ROUTE_ID.
            return OracleHelper.ExecuteSql("update GW_MO_ROUTE set PRIORITY=:PRIORITY,OP_ID=:OP_ID,ACCESS_CODE=:ACCESS_CODE,SP_ID=:SP_ID,IS_MANUAL=1 where ROUTE_ID=:ROUTE_ID", OracleHelper.Connection,
                new OracleParameter(":ROUTE_ID", o.RouteID),
                new OracleParameter(":PRIORITY", o.Priority),
                new OracleParameter(":OP_ID", o.OpID),
                new OracleParameter(":ACCESS_CODE", o.AccessCode),
                new OracleParameter(":SP_ID", o.SpID)
                ) > 0;
        }


        /// <summary>
        /// MO转发规则管理页面增加
        /// </summary>
        /// <param name="o"></param>
        /// <returns></returns>
        public bool Add(GwMoRoute o)
        {
            
            // ROUTE_ID comes from GW_MO_ROUTE_ID_SEQ, so o.RouteID is not used, and IS_MANUAL is
            // fixed at 1.
            return OracleHelper.ExecuteSql("insert into GW_MO_ROUTE(ROUTE_ID,PRIORITY,OP_ID,ACCESS_CODE,SP_ID,IS_MANUAL) values(GW_MO_ROUTE_ID_SEQ.NEXTVAL,:PRIORITY,:OP_ID,:ACCESS_CODE,:SP_ID,1)", OracleHelper.Connection,                                
                new OracleParameter(":PRIORITY", o.Priority),
                new OracleParameter(":OP_ID", o.OpID),
                new OracleParameter(":ACCESS_CODE", o.AccessCode),
                new OracleParameter(":SP_ID", o.SpID)
                ) > 0;
        }
        /// <summary>
        /// MO转发规则管理页面查询
        /// </summary>
        /// <param name="rid"></param>
        /// <returns></returns>
        public GwMoRoute GetGwMoRoute(int rid)
        {
            GwMoRoute item = new GwMoRoute();
            // For rid 0, and also for an id that matches no row, the caller gets a freshly
            // constructed GwMoRoute.
            if (rid == 0)
                return item;

            string getSQL = string.Format("select * from GW_MO_ROUTE where ROUTE_ID=:ROUTE_ID");

            using (OracleDataReader dr = Common.OracleHelper.ExecuteReader(getSQL, Common.OracleHelper.Connection, new OracleParameter(":ROUTE_ID", rid)))
            {

                if (dr.Read())
                {
                    if (!ReadInfo(dr, item))
                        throw new Exception("ReadInfo发生异常");
                    return item;
                }
            }
            return item;
        }
        /// <summary>
        /// MO转发规则页面数据删除
        /// </summary>
        /// <param name="rid"></param>
        /// <returns></returns>
        public bool Delete(int rid)
        {
            // An id of 0 returns false without touching the database.
            if (rid == 0)
                return false;
            return OracleHelper.ExecuteSql("delete from GW_MO_ROUTE where ROUTE_ID=:ROUTE_ID", OracleHelper.Connection, new OracleParameter(":ROUTE_ID", rid)) > 0;
        }
        /// <summary>
        /// MO转发规则管理页面 点击“刷新”执行
        /// </summary>
        /// <returns></returns>
        public bool LoadRefresh()
        {
            // Writes a pending event with HANDLE_FLAG 0, ASSIGNED_TO 'SMEXC', EVENT_TYPE 'MO',
            // empty content and the database time. The result is true when the row is inserted.
            return OracleHelper.ExecuteSql("INSERT INTO GW_EVENT_LOG(EVENT_ID,ASSIGNED_TO,EVENT_TYPE,CONTENT,EVENT_TIME,HANDLE_FLAG)"
                   + "VALUES(GW_EVENT_LOG_SEQ.NEXTVAL,'SMEXC','MO','',SYSDATE,0)", OracleHelper.Connection) > 0;
        }
        public void Dispose()
        {
        }

    }
}
