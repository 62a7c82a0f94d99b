/*
 * Stores and reads order audit records in GW_ORDER_AUDIT, each keyed by a string AUDIT_ID and tied
 * to an ORDER_ID. It supports a filtered list, a single get, an insert, an update and a delete. A
 * single lazily created instance is exposed through Instance, and Dispose does nothing. Rows are
 * mapped into GwOrderAudit by ReadInfo, and all statements run through OracleHelper on its shared
 * Connection. Unlike a sequence-keyed table, the caller supplies AUDIT_ID on insert, and that same
 * value is the key for update, delete and get.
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
    public class GwOrderAuditDao : IDisposable
    {
        /// <summary>
        /// Backing field for Instance; it stays null until the first read creates the object.
        /// </summary>
        private static GwOrderAuditDao _instance;
        public void Dispose()
        {
        }
        public static GwOrderAuditDao Instance
        {
            get
            {
                // The object is created on first access and the same object is returned on every
                // later access.
                if (_instance == null)
                {
                    _instance = new GwOrderAuditDao();
                }
                return _instance;
            }
        }
        #region 业务人员审核管理
        /// <summary>
        /// 获取业务人员审核列表
        /// </summary>
        /// <param name="gwOrderAudit"></param>
        /// <returns></returns>
        public List<GwOrderAudit> List(GwOrderAudit gwOrderAudit)
        {
            List<GwOrderAudit> res = new List<GwOrderAudit>();
            try
            {
                StringBuilder sbSql = new StringBuilder();
                // The list grows only for the filters actually used, so the array passed to the
                // reader holds exactly the placeholders in the SQL.
                List<OracleParameter> parameters = new List<OracleParameter>();
                sbSql.Append("SELECT GOA.*  ");
                sbSql.Append(" FROM GW_ORDER_AUDIT GOA ");
                sbSql.Append(" WHERE 1=1 ");
                // 审核记录号
                if (gwOrderAudit.AuditId != null && gwOrderAudit.AuditId != "")
                {
                    sbSql.Append(" AND AUDIT_ID= :AUDIT_ID ");
                    parameters.Add(new OracleParameter(":AUDIT_ID", gwOrderAudit.AuditId));
                }

                // 订购关系号
                if (gwOrderAudit.OrderId != null && gwOrderAudit.OrderId != "")
                {
                    sbSql.Append(" AND ORDER_ID= :ORDER_ID ");
                    parameters.Add(new OracleParameter(":ORDER_ID", gwOrderAudit.OrderId));
                }

                // 审核环节
                if (gwOrderAudit.AuditSort != 0)
                {
                    // AUDIT_SORT and AUDIT_STATUS are written into the SQL text rather than bound.
                    // For example, AuditSort 2 adds " AND AUDIT_SORT= 2 ".
                    sbSql.Append(" AND AUDIT_SORT= " + gwOrderAudit.AuditSort + " ");
                }

                // 审核结果
                if (gwOrderAudit.AuditStatus != 0)
                {
                    sbSql.Append(" AND AUDIT_STATUS= " + gwOrderAudit.AuditStatus + " ");
                }
                // Records are grouped by order, with each order's newest audit first.
                sbSql.Append(" ORDER BY ORDER_ID, AUDIT_TIME DESC ");

                using (OracleDataReader odr = Common.OracleHelper.ExecuteReader(sbSql.ToString(), Common.OracleHelper.Connection, parameters.ToArray()))
                {
                    while (odr.Read())
                    {
                        GwOrderAudit item = new GwOrderAudit();
                        if (ReadInfo(odr, item))
                            res.Add(item);
                    }
                }
            }
            catch (Exception e)
            {
                LogHelper.Error(e);
                return res;
            }
            return res;
        }
        /// <summary>
        /// 增加GW_ORDER_AUDIT数据
        /// </summary>
        /// <param name="o">GwOrderAudit表对象</param>
        /// <returns>GW_ORDER_AUDIT的操作结果</returns>
        public bool Add(GwOrderAudit o)
        {
            StringBuilder sbSql = new StringBuilder();
            sbSql.Append("INSERT INTO GW_ORDER_AUDIT ( ");
            sbSql.Append(" AUDIT_ID, ORDER_ID, AUDIT_SORT, AUDIT_STATUS, AUDITOR, AUDIT_REASON, AUDIT_TIME ");
            sbSql.Append(" ) ");
            sbSql.Append(" VALUES (:AUDIT_ID, :ORDER_ID, :AUDIT_SORT, :AUDIT_STATUS, :AUDITOR, :AUDIT_REASON, :AUDIT_TIME ");
            sbSql.Append("  ) ");

            string insertSQL = sbSql.ToString();

            return OracleHelper.ExecuteSql(insertSQL, OracleHelper.Connection,
                new OracleParameter(":AUDIT_ID", o.AuditId),
                new OracleParameter(":ORDER_ID", o.OrderId),
                new OracleParameter(":AUDIT_SORT", o.AuditSort),
                new OracleParameter(":AUDIT_STATUS", o.AuditStatus),
                new OracleParameter(":AUDITOR", o.Auditor),
                new OracleParameter(":AUDIT_REASON", o.AuditReason),
                new OracleParameter(":AUDIT_TIME", o.AuditTime)
                ) > 0;
        }

        /// <summary>
        /// 删除数据
        /// </summary>
        /// <param name="AuditId"></param>
        /// <returns></returns>
        public bool Delete(string AuditId)
        {
            // A null or empty id returns false without a database call.
            if (String.IsNullOrEmpty(AuditId))
                return false;
            return OracleHelper.ExecuteSql("delete from GW_ORDER_AUDIT where AUDIT_ID=:AUDIT_ID", OracleHelper.Connection, new OracleParameter(":AUDIT_ID", AuditId)) > 0;
        }
        /// <summary>
        /// 修改数据
        /// </summary>
        /// <param name="o"></param>
        /// <returns></returns>
        public bool Update(GwOrderAudit o)
        {
            // Every column except AUDIT_ID is overwritten from o, and AUDIT_ID only selects the
            // row. The result is true when a row with that id existed.
            OracleParameter[] parameters = new OracleParameter[] { 
                new OracleParameter(":AUDIT_ID", o.AuditId),
                new OracleParameter(":ORDER_ID", o.OrderId),
                new OracleParameter(":AUDIT_SORT", o.AuditSort),
                new OracleParameter(":AUDIT_STATUS", o.AuditStatus),
                new OracleParameter(":AUDITOR", o.Auditor),
                new OracleParameter(":AUDIT_REASON", o.AuditReason),
                new OracleParameter(":AUDIT_TIME", o.AuditTime)
            };

            StringBuilder tmpsql = new StringBuilder();
            tmpsql.Append("UPDATE GW_ORDER_AUDIT SET ");
            tmpsql.Append(" ORDER_ID =:ORDER_ID ");
            tmpsql.Append(" , AUDIT_SORT =:AUDIT_SORT ");
            tmpsql.Append(" , AUDIT_STATUS =:AUDIT_STATUS ");
            tmpsql.Append(" , AUDITOR=:AUDITOR, AUDIT_REASON=:AUDIT_REASON, AUDIT_TIME=:AUDIT_TIME ");
            tmpsql.Append(" WHERE AUDIT_ID=:AUDIT_ID ");
            string updateSQL = tmpsql.ToString();

            return OracleHelper.ExecuteSql(updateSQL, OracleHelper.Connection,parameters) > 0;
        }


        /// <summary>
        /// 根据审核记录ID获取审核记录信息
        /// </summary>
        /// <param name="auditId"></param>
        /// <returns></returns>
        public GwOrderAudit Get(string auditId)
        {
            // A null or empty id, or an id that matches no row, yields a freshly constructed
            // GwOrderAudit. The result of ReadInfo is not checked, since ReadInfo only ever
            // returns true.
            GwOrderAudit o = new GwOrderAudit();
            if (String.IsNullOrEmpty(auditId))
                return o;
            using (OracleDataReader odr = OracleHelper.ExecuteReader("select * from GW_ORDER_AUDIT where AUDIT_ID=:AUDIT_ID", OracleHelper.Connection, new OracleParameter(":AUDIT_ID", auditId)))
            {
                if (odr.Read())
                {
                    ReadInfo(odr, o);
                    return o;
                }
            }
            return o;
        }

        /// <summary>
        /// 根据记录数阅读
        /// </summary>
        /// <param name="reader"></param>
        /// <returns></returns>
        private int ReadCount(OracleDataReader reader)
        {
            Common.OracleReaderWrapper r = new OracleReaderWrapper(reader);
            return r.GetInt("count", 0);
        }

        /// <summary>
        /// Always returns true after copying all seven columns, so List adds every row it reads.
        /// </summary>
        private bool ReadInfo(OracleDataReader reader, GwOrderAudit o)
        {
            Common.OracleReaderWrapper r = new OracleReaderWrapper(reader);
            o.AuditId = r.GetString("AUDIT_ID", "");
            o.OrderId = r.GetString("ORDER_ID", "");
            o.AuditSort = r.GetInt("AUDIT_SORT", 0);
            o.AuditStatus = r.GetInt("AUDIT_STATUS", 0);
            o.Auditor = r.GetString("AUDITOR", "");
            o.AuditReason = r.GetString("AUDIT_REASON", "");
            o.AuditTime = r.GetDateTime("AUDIT_TIME");
            return true;
        }
        #endregion //业务人员审核管理
    }
}
