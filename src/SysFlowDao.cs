/*
 * Reads and writes rows of the SYS_FLOW table through OracleHelper, mapping each row's ID,
 * FLOW_CODE, FLOW_NAME, FLOW_GROUP and STATUS columns to and from a SysFlow. Callers reach it
 * through the shared Instance. The query methods build SQL from a "WHERE 1=1" base so optional
 * filters can be appended, and each row they read goes through ReadInfo to fill a fresh SysFlow.
 * Add, Update and Delete return true only when the database reports at least one affected row.
 */
using System;
using System.Collections.Generic;

using System.Text;

using Oracle.DataAccess.Client;
using System.Data;
using Model;
using Common;

namespace Dao
{
    public class SysFlowDao : IDisposable
    {
        private static SysFlowDao _instance;
        public void Dispose()
        {
        }
        /// <summary>
        /// Created on the first read of this property; later reads return that same object.
        /// </summary>
        public static SysFlowDao Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new SysFlowDao();
                }
                return _instance;
            }
        }
        /// <summary> 流程处理方式列表查询</summary>
        public List<SysFlow> List(SysFlow sysFlow)
        {
            List<SysFlow> list = new List<SysFlow>();
            try
            {
                StringBuilder sql = new StringBuilder();
                List<OracleParameter> parms = new List<OracleParameter>();
                sql.Append("SELECT SFN.*  ");

                sql.Append(" FROM SYS_FLOW SFN ");
                // The always-true 1=1 lets each optional filter below start with AND whether or
                // not an earlier one was added.
                sql.Append(" WHERE 1=1 ");
                // A null or empty FlowCode adds no filter, so every flow is listed.
                if (sysFlow.FlowCode != null && sysFlow.FlowCode != "")
                {
                    sql.Append(" AND FLOW_CODE= :FLOW_CODE ");
                    parms.Add(new OracleParameter(":FLOW_CODE", sysFlow.FlowCode));
                }
                // Status 0 means any status; a nonzero value is written into the SQL text as a
                // number instead of being bound, e.g. Status 1 adds " AND STATUS= 1 ".
                if (sysFlow.Status != 0)
                {
                    sql.Append(" AND STATUS= " + sysFlow.Status + " ");
                }
                sql.Append(" ORDER BY FLOW_CODE ");

                using (OracleDataReader reader = OracleHelper.ExecuteReader(sql.ToString(), OracleHelper.Connection, parms.ToArray()))
                {
                    while (reader.Read())
                    {
                        SysFlow o = new SysFlow();
                        // ReadInfo always returns true, so every row read is added.
                        if (ReadInfo(reader, o))
                            list.Add(o);
                    }
                }
            }
            catch (Exception ex)
            {
                // The error is logged, not rethrown; the list may hold the rows read before the
                // failure, so an empty or short list does not prove the table has fewer rows.
                LogHelper.Error(ex);
                return list;
            }
            return list;
        }

        /// <summary> 处理方式 添加</summary>
        public bool Add(SysFlow o)
        {
            StringBuilder sql = new StringBuilder();
            sql.Append("INSERT INTO SYS_FLOW ( ");
            sql.Append(" ID, FLOW_CODE, FLOW_NAME, FLOW_GROUP, STATUS ");
            sql.Append(" ) ");
            sql.Append(" VALUES (:ID, :FLOW_CODE, :FLOW_NAME, :FLOW_GROUP, :STATUS " );
            sql.Append("  ) ");

            string text = sql.ToString();

            // Nothing here catches database errors, so they reach the caller; the ID comes from
            // the object and is not generated here.
            return OracleHelper.ExecuteSql(text, OracleHelper.Connection, 
                                new OracleParameter(":ID", o.Id),
                                new OracleParameter(":FLOW_CODE", o.FlowCode),
                                new OracleParameter(":FLOW_NAME", o.FlowName),
                                new OracleParameter(":FLOW_GROUP", o.FlowGroup),
                                new OracleParameter(":STATUS", o.Status)
                                ) > 0;
            
        }
        /// <summary>
        /// 处理方式 删除
        /// </summary>
        public bool Delete(string id)
        {
            // A null or empty id returns false without a database call.
            if (string.IsNullOrEmpty(id)) return false;

            // True only when a row with that ID existed and was removed.
            return OracleHelper.ExecuteSql("delete from SYS_FLOW where ID=:ID", OracleHelper.Connection,
                new OracleParameter(":ID", id)
            ) > 0;
        }
        /// <summary>
        /// 处理方式 修改保存
        /// </summary>
        public bool Update(SysFlow o)
        {
            // Every column except ID is overwritten with the object's values, and ID only selects
            // the row, so Update returns false when no row has that ID.
            OracleParameter[] parms = new OracleParameter[]
                { 
                new OracleParameter(":ID", o.Id),
                new OracleParameter(":FLOW_CODE", o.FlowCode),
                new OracleParameter(":FLOW_NAME", o.FlowName),
                new OracleParameter(":FLOW_GROUP", o.FlowGroup),
                new OracleParameter(":STATUS", o.Status)
                };
            StringBuilder sql = new StringBuilder();
            sql.Append("UPDATE SYS_FLOW SET ");
            sql.Append(" FLOW_CODE =:FLOW_CODE ");
            sql.Append(" , FLOW_NAME =:FLOW_NAME ");
            sql.Append(" , FLOW_GROUP =:FLOW_GROUP ");
            sql.Append(" , STATUS=:STATUS ");
            sql.Append(" WHERE ID=:ID ");
            string text = sql.ToString();

            return OracleHelper.ExecuteSql(text, OracleHelper.Connection, parms) > 0;
        }
        /// <summary>
        /// 处理方式 查询详情
        /// </summary>
        public SysFlow Get(string id)
        {
            // A blank id or an unmatched one gives back an empty SysFlow rather than null, so a
            // missing record is not signalled by null.
            SysFlow info = new SysFlow();
            if (string.IsNullOrEmpty(id)) return info;
            using (OracleDataReader reader = OracleHelper.ExecuteReader(string.Format("select * from SYS_FLOW where ID=:ID"), OracleHelper.Connection, new OracleParameter(":ID", id)))
            {
                // Only the first row returned is read.
                if (reader.Read())
                {
                    ReadInfo(reader, info);
                    return info;
                }
            }
            return info;
        }

        /// <summary>
        /// 根据流程编码查询详情
        /// </summary>
        public SysFlow Get(SysFlow sysFlow)
        {
            SysFlow info = new SysFlow();
            // A null argument gives an empty SysFlow; otherwise Id, FlowCode and a nonzero Status
            // each narrow the match, and with none of them set the first row of the whole table is
            // returned.
            if (sysFlow == null) return info;
            try
            {
                StringBuilder sql = new StringBuilder();
                List<OracleParameter> parms = new List<OracleParameter>();
                sql.Append("SELECT SFN.*  ");

                sql.Append(" FROM SYS_FLOW SFN ");
                sql.Append(" WHERE 1=1 ");
                if (sysFlow.Id != null && sysFlow.Id != "")
                {
                    sql.Append(" AND ID= :ID ");
                    parms.Add(new OracleParameter(":ID", sysFlow.Id));
                }

                if (sysFlow.FlowCode != null && sysFlow.FlowCode != "")
                {
                    sql.Append(" AND FLOW_CODE= :FLOW_CODE ");
                    parms.Add(new OracleParameter(":FLOW_CODE", sysFlow.FlowCode));
                }
                if (sysFlow.Status != 0)
                {
                    sql.Append(" AND STATUS= " + sysFlow.Status + " ");
                }
                // There is no ORDER BY, so among several matches the query does not fix which one
                // is read.
                using (OracleDataReader reader = OracleHelper.ExecuteReader(sql.ToString(), OracleHelper.Connection, parms.ToArray()))
                {
                    if (reader.Read())
                    {
                        ReadInfo(reader, info);
                        return info;
                    }
                }
            }
            catch (Exception ex)
            {
                LogHelper.Error(ex);
                // Unlike the no-match path and Get(string), an error here returns null, so callers
                // must handle both null and an empty object.
                return null;
            }
            return info;
        }

        /// <summary>
        /// 读取记录总数
        /// </summary>
        /// <param name="reader"></param>
        /// <returns></returns>
        private int ReadCount(OracleDataReader reader)
        {
            OracleReaderWrapper dr = new OracleReaderWrapper(reader);
            // Reads a column named "count" as an int, with 0 as the fallback.
            return dr.GetInt("count", 0);
        }
        /// <summary>
        /// 读取单条记录
        /// </summary>
        /// <param name="reader"></param>
        /// <param name="o"></param>
        private bool ReadInfo(OracleDataReader reader, SysFlow o)
        {
            // Each column is read through OracleReaderWrapper with "" or 0 as the fallback value;
            // the method always returns true, so the callers' checks never skip a row.
            OracleReaderWrapper dr = new OracleReaderWrapper(reader);
            o.Id = dr.GetString("ID", "");
            o.FlowCode = dr.GetString("FLOW_CODE", "");
            o.FlowName = dr.GetString("FLOW_NAME", "");
            o.FlowGroup = dr.GetString("FLOW_GROUP", "");
            o.Status = dr.GetInt("STATUS", 0);
            return true;
        }
    }
}
