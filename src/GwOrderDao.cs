/*
 * Reads and writes rows of the GW_ORDER table in Oracle and maps each order row to a GwOrder.
 * Every query is built as SQL text with named parameters and run through OracleHelper on its
 * shared connection. Order reads go through ReadInfo, which copies columns into the model by name,
 * and the paged list also uses ReadCount to get its total; the two summary queries read their
 * aggregates directly. The list and summary queries append the caller's permissionsSQL to their
 * WHERE clause as it is, so that fragment must be empty or begin with a connective such as AND.
 * Writes return true when at least one row was affected.
 */
using Common;
using Model;
using Oracle.DataAccess.Client;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;

namespace Dao {
    /// <summary>
    /// Holds no per-instance state: each method builds its own SQL and readers, so the one shared
    /// Instance can serve every caller.
    /// </summary>
    public class GwOrderDao : IDisposable {
        private static GwOrderDao _instance = null;

        #region 实例化
        public static GwOrderDao Instance {
            get {
                // Created on first access and reused afterwards; nothing resets it.
                if (_instance == null) {
                    _instance = new GwOrderDao();
                }
                return _instance;
            }
        }
        #endregion

        /// <summary>
        /// 开启列表
        /// </summary>
        /// <param name="spId"></param>
        /// <param name="clientId"></param>
        /// <param name="compay"></param>
        /// <param name="flag"></param>
        /// <param name="startDate"></param>
        /// <param name="endDate"></param>
        /// <param name="pageSize"></param>
        /// <param name="PageIndex"></param>
        /// <param name="permissionsSQL"></param>
        /// <param name="recordcount"></param>
        /// <returns></returns>
        public List<GwOrder> LoadInfoList(string spId, string clientId, string compay, int flag, DateTime startDate, DateTime endDate, int pageSize, int PageIndex, string permissionsSQL, out int recordcount) {
            // The list is returned even when a query fails, so callers get an empty or partly
            // filled list rather than an exception.
            List<GwOrder> list = new List<GwOrder>();
            // Stays 0 unless the count query completes.
            recordcount = 0;

            try {

                //数据
                StringBuilder strSql = new StringBuilder();
                // The filtered query is wrapped as the derived table T so the same text can follow
                // either "select count(*) as count" or "select *", giving for example select
                // count(*) as count FROM ( SELECT GWO.*, ... WHERE 1=1 ... ) T.
                strSql.Append(" FROM ( ");
                strSql.Append("SELECT GWO.*, GWC.CLIENT_NAME, GWC.COMPANY, GWOA.AUDITOR  ");
                strSql.Append(" FROM GW_ORDER GWO ");
                // Collapses all audit rows of an order into one AUDITOR string. The inner query
                // orders GW_ORDER_AUDIT by ORDER_ID and AUDIT_SORT, each auditor account is
                // matched to its SYS_USER name, and wm_concat joins the names per ORDER_ID. Orders
                // with no audit rows get a null AUDITOR through the outer left join.
                strSql.Append(" LEFT JOIN (select ORDER_ID, wm_concat(SU.USER_NAME) AUDITOR from (select ORDER_ID, AUDITOR FROM GW_ORDER_AUDIT order by ORDER_ID, AUDIT_SORT) GOA LEFT JOIN SYS_USER SU ON SU.ACCOUNT = GOA.AUDITOR group by ORDER_ID ) GWOA ON GWOA.ORDER_ID = GWO.ORDER_ID   ");
                strSql.Append(" LEFT JOIN GW_SP GWS ON GWS.SP_ID = GWO.SP_ID ");
                strSql.Append(" LEFT JOIN GW_CLIENT GWC ON GWC.CLIENT_ID = GWO.CLIENT_ID ");

                // The always-true condition lets every later filter, permissionsSQL included,
                // start with AND whichever of them are present.
                strSql.Append(" WHERE 1=1 ");
                //已处理
                if (flag == 0) {
                    // flag 0 keeps statuses 0 and 1, and flag 1 keeps 2 to 4. Any other flag adds
                    // no status filter and lists orders of every status.
                    strSql.Append(" AND GWO.STATUS IN (0, 1) ");
                } else if (flag == 1) {
                    strSql.Append(" AND GWO.STATUS IN (2, 3, 4) ");
                }

                // BETWEEN includes both endpoints, compared as full date-time values.
                strSql.Append(" AND GWO.CREATE_TIME BETWEEN :START_TIME AND :END_TIME ");
                List<OracleParameter> paramList = new List<OracleParameter>();
                paramList.Add(new OracleParameter(":START_TIME", startDate));
                paramList.Add(new OracleParameter(":END_TIME", endDate));

                //sp_id查询
                if (spId != null && spId != "") {
                    // Substring match: the value is bound as a parameter and wrapped in % on the
                    // database side, so spId "12" matches SP_ID "A123". A null or empty spId skips
                    // this filter.
                    strSql.Append(" AND GWO.SP_ID like '%' || :SP_ID || '%' ");
                    paramList.Add(new OracleParameter(":SP_ID", spId));
                }
                //客户id查询
                if (clientId != null && clientId != "") {
                    // Same substring rule as SP_ID; a null or empty clientId adds nothing.
                    strSql.Append(" and GWO.CLIENT_ID like '%' || :CLIENT_ID || '%'");
                    paramList.Add(new OracleParameter(":CLIENT_ID", clientId));
                }
                //客户名称查询
                if (compay != null && compay != "") {
                    // Matches against the client's COMPANY through the GWC join, again as a
                    // substring; a null or empty value adds nothing.
                    strSql.Append(" and GWC.COMPANY like '%' || :COMPANY || '%'");
                    paramList.Add(new OracleParameter(":COMPANY", compay));
                }

                //权限
                strSql.Append(permissionsSQL);

                // permissionsSQL has just been appended inside the derived table, before ") T", so
                // it can refer to the GWO, GWS and GWC aliases. Outside T only T's columns would
                // be visible.
                strSql.Append(" ) T ");
                OracleParameter[] oracleParameter = paramList.ToArray();



                //记录数
                using (OracleDataReader sdrCount = OracleHelper.ExecuteReader("select count(*) as count " + strSql.ToString(), OracleHelper.Connection, oracleParameter)) {
                    while (sdrCount.Read()) {
                        // The count query yields one row, and its value is passed to doOracleSql
                        // together with PageIndex and pageSize.
                        recordcount = ReadCount(sdrCount);
                    }
                }
                // The count and page queries share the same SQL body and parameter array, so a
                // filter added to one applies to both. The ORDER BY goes inside the SQL that
                // doOracleSql pages, so each page is cut from the sorted rows.
                using (OracleDataReader sdr = OracleHelper.ExecuteReader(PubConstant.doOracleSql(PageIndex, pageSize, recordcount, "select * " + strSql.ToString() + " order by CREATE_TIME desc ").ToString(), OracleHelper.Connection, oracleParameter)) {
                    while (sdr.Read()) {
                        GwOrder spDetail = new GwOrder();
                        // ReadInfo always returns true, so every fetched row is added.
                        if (ReadInfo(sdr, spDetail)) {
                            list.Add(spDetail);
                        }
                    }
                }
            } catch (Exception ex) {
                // Errors from either query are logged here and do not reach the caller.
                LogHelper.Error(ex);
                return list;
            }
            return list;
        }

        /// <summary>
        /// 获取 用户  充值  开启列表
        /// </summary>
        /// <param name="gwOrder"></param>
        /// <param name="gwSp"></param>
        /// <param name="gwClient"></param>
        /// <param name="flag">0:开启     1:充值</param>
        /// <returns></returns>
        public List<GwOrder> List(GwOrder gwOrder, GwSp gwSp, GwClient gwClient, int flag) {
            // Unpaged and built without parameters: returns every order in the flag's status set,
            // newest first. The gwOrder, gwSp and gwClient arguments do not enter the query.
            List<GwOrder> list = new List<GwOrder>();

            try {
                StringBuilder strBuilder = new StringBuilder();
                // Only GW_ORDER columns are selected; the joins add no columns, so CLIENT_NAME,
                // COMPANY and AUDITOR are not in these rows.
                strBuilder.Append("SELECT GWO.*  ");
                strBuilder.Append(" FROM GW_ORDER GWO ");
                strBuilder.Append(" LEFT JOIN GW_SP GWS ON GWS.SP_ID = GWO.SP_ID ");
                strBuilder.Append(" LEFT JOIN GW_CLIENT GWC ON GWC.CLIENT_ID = GWO.CLIENT_ID ");

                strBuilder.Append(" WHERE 1=1 ");
                //已处理
                if (flag == 0) {
                    // Same status sets per flag as LoadInfoList; any other flag lists every
                    // status.
                    strBuilder.Append(" AND GWO.STATUS IN (0, 1) ");
                } else if (flag == 1) {
                    strBuilder.Append(" AND GWO.STATUS IN (2, 3, 4) ");
                }
                strBuilder.Append(" ORDER BY CREATE_TIME DESC ");


                using (OracleDataReader sdr = OracleHelper.ExecuteReader(strBuilder.ToString(), OracleHelper.Connection)) {
                    while (sdr.Read()) {
                        GwOrder spDetail = new GwOrder();
                        if (ReadInfo(sdr, spDetail)) list.Add(spDetail);
                    }
                }
            } catch (Exception ex) {
                LogHelper.Error(ex);
                return list;
            }
            return list;
        }

        /// <summary>
        /// 添加
        /// </summary>
        /// <param name="o"></param>
        /// <returns></returns>
        public bool Add(GwOrder o) {
            // Inserts one order with sixteen columns taken from o. Model fields such as Company,
            // ClientName and Auditor are not stored. The result is true when ExecuteSql reports
            // more than zero affected rows.
            StringBuilder strSql = new StringBuilder();
            strSql.Append("INSERT INTO GW_ORDER ( ");
            strSql.Append(" ORDER_ID, SP_ID, CLIENT_ID, PRODUCT_ID, COMBO_ID, BASIC_NUM, GIVING_NUM, PRICE, ORDER_NUM_TOTAL, ORDER_AMOUNT_TOTAL, PAY_AMOUNT, BEFORE_BALANCE_NUM ");
            strSql.Append(" , CREATOR, CREATE_TIME, STATUS, REMARK ");
            strSql.Append(" ) ");
            strSql.Append(" VALUES (:ORDER_ID, :SP_ID, :CLIENT_ID, :PRODUCT_ID, :COMBO_ID, :BASIC_NUM, :GIVING_NUM, :PRICE, :ORDER_NUM_TOTAL, :ORDER_AMOUNT_TOTAL, :PAY_AMOUNT, :BEFORE_BALANCE_NUM ");
            strSql.Append(" , :CREATOR, :CREATE_TIME, :STATUS, :REMARK ");
            strSql.Append("  ) ");
            string sqlStr = strSql.ToString();

            return OracleHelper.ExecuteSql(sqlStr,
                OracleHelper.Connection,
                new OracleParameter(":ORDER_ID", o.OrderId),
                new OracleParameter(":SP_ID", o.SpId),
                new OracleParameter(":CLIENT_ID", o.ClientId),
                new OracleParameter(":PRODUCT_ID", o.ProductId),
                new OracleParameter(":COMBO_ID", o.ComboId),
                new OracleParameter(":BASIC_NUM", o.BasicNum),
                new OracleParameter(":GIVING_NUM", o.GivingNum),
                new OracleParameter(":PRICE", o.Price),
                new OracleParameter(":ORDER_NUM_TOTAL", o.OrderNumTotal),
                new OracleParameter(":ORDER_AMOUNT_TOTAL", o.OrderAmountTotal),
                new OracleParameter(":PAY_AMOUNT", o.PayAmount),
                new OracleParameter(":BEFORE_BALANCE_NUM", o.BeforeBalanceNum),
                new OracleParameter(":CREATOR", o.Creator),
                new OracleParameter(":CREATE_TIME", o.CreateTime),
                new OracleParameter(":STATUS", o.Status),
                new OracleParameter(":REMARK", o.Remark)) > 0;
        }

        /// <summary>
        /// 删除 
        /// </summary>
        /// <param name="orderId"></param>
        /// <returns></returns>
        public bool Delete(string orderId) {
            // A null or empty id returns false without touching the database. False also comes
            // back when no row has that ORDER_ID.
            if (string.IsNullOrEmpty(orderId)) return false;
            return OracleHelper.ExecuteSql("delete from GW_ORDER where ORDER_ID=:ORDER_ID",
                 OracleHelper.Connection,
                new OracleParameter(":ORDER_ID", orderId)) > 0;
        }

        /// <summary>
        /// 修改状态
        /// </summary>
        /// <param name="status"></param>
        /// <param name="orderId"></param>
        /// <returns></returns>
        public bool UpdateStatus(int status, string orderId) {
            // Changes only STATUS. An empty id, or one that matches no row, gives false.
            if (string.IsNullOrEmpty(orderId)) return false;
            return OracleHelper.ExecuteSql("update GW_ORDER SET STATUS = :STATUS where ORDER_ID=:ORDER_ID",
                 OracleHelper.Connection,
                new OracleParameter(":STATUS", status),
                new OracleParameter(":ORDER_ID", orderId)) > 0;
        }

        /// <summary>
        /// 游戏价余额修改充值记录
        /// </summary>
        /// <returns></returns>
        public bool UpdateBalanceAndStatus(int basicNum, int givingNum, int orderNumTotal, int orderAmountTotal, int payAmount, int beforeGivingNum, int orderStatus, string orderId) {
            // Rewrites the quantity and amount columns and STATUS of one order in a single
            // statement, with beforeGivingNum stored in BEFORE_BALANCE_NUM. Other columns, such as
            // CREATOR and CREATE_TIME, keep their values.
            if (string.IsNullOrEmpty(orderId)) return false;
            return OracleHelper.ExecuteSql("update GW_ORDER SET BASIC_NUM=:BASIC_NUM, GIVING_NUM=:GIVING_NUM, ORDER_NUM_TOTAL=:ORDER_NUM_TOTAL, ORDER_AMOUNT_TOTAL=:ORDER_AMOUNT_TOTAL, PAY_AMOUNT=:PAY_AMOUNT, BEFORE_BALANCE_NUM=:BEFORE_BALANCE_NUM, STATUS = :STATUS where ORDER_ID=:ORDER_ID",
                OracleHelper.Connection,
                new OracleParameter(":BASIC_NUM", basicNum),
                new OracleParameter(":GIVING_NUM", givingNum),
                new OracleParameter(":ORDER_NUM_TOTAL", orderNumTotal),
                new OracleParameter(":ORDER_AMOUNT_TOTAL", orderAmountTotal),
                new OracleParameter(":PAY_AMOUNT", payAmount),
                new OracleParameter(":BEFORE_BALANCE_NUM", beforeGivingNum),
                new OracleParameter(":STATUS", orderStatus),
                new OracleParameter(":ORDER_ID", orderId)) > 0;
        }


        /// <summary>
        /// 修改 
        /// </summary>
        /// <param name="o"></param>
        /// <returns></returns>
        public bool Update(GwOrder o) {
            // Every column except ORDER_ID is overwritten from o, CREATOR and CREATE_TIME
            // included. o should therefore carry the full current row, for example as loaded by
            // Get, or those columns take whatever values o holds.
            OracleParameter[] para ={
                new OracleParameter(":ORDER_ID", o.OrderId),
                new OracleParameter(":SP_ID", o.SpId),
                new OracleParameter(":CLIENT_ID", o.ClientId),
                new OracleParameter(":PRODUCT_ID", o.ProductId),
                new OracleParameter(":COMBO_ID", o.ComboId),
                new OracleParameter(":BASIC_NUM", o.BasicNum),
                new OracleParameter(":GIVING_NUM", o.GivingNum),
                new OracleParameter(":PRICE", o.Price),
                new OracleParameter(":ORDER_NUM_TOTAL", o.OrderNumTotal),
                new OracleParameter(":ORDER_AMOUNT_TOTAL", o.OrderAmountTotal),
                new OracleParameter(":PAY_AMOUNT", o.PayAmount),
                new OracleParameter(":BEFORE_BALANCE_NUM", o.BeforeBalanceNum),
                new OracleParameter(":CREATOR", o.Creator),
                new OracleParameter(":CREATE_TIME", o.CreateTime),
                new OracleParameter(":STATUS", o.Status),
                new OracleParameter(":REMARK", o.Remark)
            };



            StringBuilder strSql = new StringBuilder();
            strSql.Append("UPDATE GW_ORDER SET ");
            strSql.Append(" SP_ID =:SP_ID ");
            strSql.Append(" , CLIENT_ID =:CLIENT_ID ");
            strSql.Append(" , PRODUCT_ID =:PRODUCT_ID ");
            strSql.Append(" , COMBO_ID =:COMBO_ID ");
            strSql.Append(" , BASIC_NUM=:BASIC_NUM, GIVING_NUM=:GIVING_NUM, PRICE=:PRICE, ORDER_NUM_TOTAL=:ORDER_NUM_TOTAL, ORDER_AMOUNT_TOTAL=:ORDER_AMOUNT_TOTAL ");
            strSql.Append(" , PAY_AMOUNT =:PAY_AMOUNT, BEFORE_BALANCE_NUM =:BEFORE_BALANCE_NUM, CREATOR=:CREATOR, CREATE_TIME=:CREATE_TIME ");
            strSql.Append(" , STATUS=:STATUS, REMARK=:REMARK ");
            strSql.Append(" WHERE ORDER_ID=:ORDER_ID ");
            string sqlStr = strSql.ToString();
            return OracleHelper.ExecuteSql(sqlStr,
                OracleHelper.Connection, para) > 0;
        }

        /// <summary>
        /// 获取
        /// </summary>
        /// <param name="orderId"></param>
        /// <returns></returns>
        public GwOrder Get(string orderId) {
            // Never returns null. A null or empty id, or an id with no row, yields a GwOrder that
            // ReadInfo never filled.
            GwOrder spDetail = new GwOrder();
            if (string.IsNullOrEmpty(orderId)) return spDetail;
            // Adds COMPANY from GW_CLIENT and the product's name as PRODUCT_NAME from GW_PRODUCT,
            // two of the columns ReadInfo looks for. CLIENT_NAME and AUDITOR are not selected
            // here.
            using (OracleDataReader sdrInfo = OracleHelper.ExecuteReader(string.Format("select gwo.*, gc.COMPANY, gp.name PRODUCT_NAME from gw_order gwo left join gw_client gc on gc.client_id = gwo.client_id left join gw_product gp on gp.id = gwo.product_id where gwo.ORDER_ID=:ORDER_ID"),
                   OracleHelper.Connection, new OracleParameter(":ORDER_ID", orderId))) {
                if (sdrInfo.Read()) {
                    ReadInfo(sdrInfo, spDetail);
                    return spDetail;
                }
            }
            return spDetail;
        }

        /// <summary>
        /// 开启订单 sql
        /// </summary>
        /// <param name="permissionsSQL"></param>
        /// <returns></returns>
        public List<Dictionary<string, object>> GetOrderDay(string permissionsSQL) {
            // Counts orders with status 2 and sums their ORDER_AMOUNT_TOTAL. The inner query gives
            // each order an update_time string: the yyyyMMdd date of its latest audit or, when it
            // has no audit rows, of its creation. An order created on one day and last audited two
            // days later is labelled with the later day.
            List<Dictionary<string, object>> list = new List<Dictionary<string, object>>();
            StringBuilder strSql = new StringBuilder();
            strSql.Append(" SELECT COUNT(1) order_num, SUM(order_amount_total) order_amount_total FROM ( ");
            strSql.Append(" SELECT a.order_id, a.client_id, a.status, a.order_amount_total ");
            strSql.Append(" , CASE WHEN b.update_time is null then TO_CHAR(a.create_time, 'yyyyMMdd') ELSE TO_CHAR(b.update_time, 'yyyyMMdd') END AS update_time ");
            strSql.Append(" FROM gw_order a ");
            strSql.Append(" LEFT JOIN ( ");
            strSql.Append(" SELECT order_id, max(audit_time) update_time FROM gw_order_audit goa ");
            strSql.Append(" GROUP BY order_id ");
            strSql.Append(" ) b ON b.order_id = a.order_id ");
            strSql.Append(" ) ");
            strSql.Append(" WHERE 1=1 AND status=2 ");
            // permissionsSQL follows the outer WHERE. It can only use the inner query's columns
            // order_id, client_id, status, order_amount_total and update_time, not the aliases a
            // and b.
            strSql.Append(permissionsSQL);

            //获取
            using (OracleDataReader sdr = OracleHelper.ExecuteReader(strSql.ToString(), OracleHelper.Connection)) {
                // An aggregate without GROUP BY returns one row, so the list holds at most one
                // dictionary, with the keys orderNum and orderAmountTotal.
                while (sdr != null && sdr.Read()) {
                    OracleReaderWrapper wp = new OracleReaderWrapper(sdr);
                    Int32 orderNum = wp.GetInt("ORDER_NUM", 0);
                    Int32 orderAmountTotal = wp.GetInt("ORDER_AMOUNT_TOTAL", 0);

                    Dictionary<string, object> dic = new Dictionary<string, object>();
                    dic.Add("orderNum", orderNum);
                    dic.Add("orderAmountTotal", orderAmountTotal);
                    list.Add(dic);
                }
            }
            return list;
        }


        /// <summary>
        /// 待处理订单
        /// </summary>
        /// <param name="permissionsSQL"></param>
        /// <returns></returns>
        public List<Dictionary<string, object>> GetOrderAudit(string permissionsSQL) {
            // Same shape as GetOrderDay, but for statuses 0 and 1. The inner query exposes no
            // update_time, so permissionsSQL here may use only order_id, client_id, status and
            // order_amount_total.
            List<Dictionary<string, object>> list = new List<Dictionary<string, object>>();
            StringBuilder strSql = new StringBuilder();
            strSql.Append(" SELECT COUNT(1) order_num, SUM(order_amount_total) order_amount_total FROM ( ");
            strSql.Append(" SELECT a.order_id, a.client_id, a.status, a.order_amount_total ");
            strSql.Append(" FROM gw_order a ");
            strSql.Append(" LEFT JOIN ( ");
            strSql.Append(" SELECT order_id, max(audit_time) update_time FROM gw_order_audit goa ");
            strSql.Append(" GROUP BY order_id ");
            strSql.Append(" ) b ON b.order_id = a.order_id ");
            strSql.Append(" ) ");
            strSql.Append(" WHERE 1=1 AND status IN (0,1) ");
            strSql.Append(permissionsSQL);

            //获取
            using (OracleDataReader sdr = OracleHelper.ExecuteReader(strSql.ToString(), OracleHelper.Connection)) {
                // One aggregate row at most, so the list holds a single dictionary or none.
                while (sdr != null && sdr.Read()) {
                    OracleReaderWrapper wp = new OracleReaderWrapper(sdr);
                    Int32 orderNum = wp.GetInt("ORDER_NUM", 0);
                    Int32 orderAmountTotal = wp.GetInt("ORDER_AMOUNT_TOTAL", 0);

                    Dictionary<string, object> dic = new Dictionary<string, object>();
                    dic.Add("orderNum", orderNum);
                    dic.Add("orderAmountTotal", orderAmountTotal);
                    list.Add(dic);
                }
            }
            return list;
        }



        #region Helper
        //读取总纪录数
        private int ReadCount(OracleDataReader reader) {
            // Reads the column aliased count by the paged list's count query; 0 is the default
            // handed to the wrapper.
            OracleReaderWrapper wp = new OracleReaderWrapper(reader);
            return wp.GetInt("count", 0);
        }


        //read data to model
        private bool ReadInfo(OracleDataReader reader, GwOrder o) {
            // Shared by LoadInfoList, List and Get, whose queries select different sets of
            // columns. Each field is read by column name, with an empty string or 0 as the
            // supplied default; CREATE_TIME has no default argument. It always returns true.
            OracleReaderWrapper wp = new OracleReaderWrapper(reader);

            o.OrderId = wp.GetString("ORDER_ID", "");
            o.SpId = wp.GetString("SP_ID", "");
            o.ClientId = wp.GetString("CLIENT_ID", "");
            o.Company = wp.GetString("COMPANY", "");
            o.ClientName = wp.GetString("CLIENT_NAME", "");
            o.ProductId = wp.GetString("PRODUCT_ID", "");
            o.ProductName = wp.GetString("PRODUCT_NAME", "");
            o.ComboId = wp.GetString("COMBO_ID", "");
            o.BasicNum = wp.GetInt("BASIC_NUM", 0);
            o.GivingNum = wp.GetInt("GIVING_NUM", 0);
            o.Price = wp.GetInt("PRICE", 0);
            o.OrderNumTotal = wp.GetInt("ORDER_NUM_TOTAL", 0);
            o.OrderAmountTotal = wp.GetInt("ORDER_AMOUNT_TOTAL", 0);
            o.PayAmount = wp.GetInt("PAY_AMOUNT", 0);
            o.BeforeBalanceNum = wp.GetInt("BEFORE_BALANCE_NUM", 0);
            o.Creator = wp.GetString("CREATOR", "");
            o.CreateTime = wp.GetDateTime("CREATE_TIME");
            o.Auditor = wp.GetString("AUDITOR", "");
            o.Status = wp.GetInt("STATUS", 0);
            o.Remark = wp.GetString("REMARK", "");

            return true;
        }


        #endregion End Helper

        #region IDisposable 成员

        public void Dispose() {

        }

        #endregion
    }
}
