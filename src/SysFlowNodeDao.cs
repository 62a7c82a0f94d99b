/*
 * Reads and writes rows of the SYS_FLOW_NODE table, mapping ID, FLOW_NODE_CODE, FLOW_NODE_NAME,
 * ROLE_ID, USER_ID, BUSINESS_TYPE and REMARK to and from a SysFlowNode. One shared Instance serves
 * all callers. List and IsAuth build SQL on a "WHERE 1=1" base with optional AND filters taken
 * from a SysFlowNode used as a filter template; IsAuth also matches a user id against the
 * comma-separated USER_ID column. Each row read passes through ReadInfo into a new SysFlowNode,
 * and write methods report success as at least one affected row.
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
    public class SysFlowNodeDao : IDisposable
    {
        private static SysFlowNodeDao _instance;
        public void Dispose()
        {
        }
        /// <summary>
        /// The object is made on the first access and then reused for every later one.
        /// </summary>
        public static SysFlowNodeDao Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new SysFlowNodeDao();
                }
                return _instance;
            }
        }
        /// <summary> 流程处理方式列表查询</summary>
        public List<SysFlowNode> List(SysFlowNode sysFlowNode)
        {
            List<SysFlowNode> list = new List<SysFlowNode>();
            try
            {
                StringBuilder sql = new StringBuilder();
                List<OracleParameter> parms = new List<OracleParameter>();
                sql.Append("SELECT SFN.*  ");
                
                sql.Append(" FROM SYS_FLOW_NODE SFN ");
                // 1=1 lets each optional condition that follows begin with AND.
                sql.Append(" WHERE 1=1 ");
                // Without a node code every node is listed, ordered by business type.
                if (sysFlowNode.FlowNodeCode != null && sysFlowNode.FlowNodeCode != "")
                {
                    sql.Append(" AND FLOW_NODE_CODE= :FLOW_NODE_CODE ");
                    parms.Add(new OracleParameter(":FLOW_NODE_CODE", sysFlowNode.FlowNodeCode));
                }
                // BusinessType 0 means no filter; other values go into the SQL text as a literal
                // number, e.g. 2 adds " AND BUSINESS_TYPE= 2 ".
                if (sysFlowNode.BusinessType != 0)
                {
                    sql.Append(" AND BUSINESS_TYPE= " + sysFlowNode.BusinessType + " ");
                }
                sql.Append(" ORDER BY BUSINESS_TYPE ");

                using (OracleDataReader reader = OracleHelper.ExecuteReader(sql.ToString(), OracleHelper.Connection, parms.ToArray()))
                {
                    while (reader.Read())
                    {
                        SysFlowNode o = new SysFlowNode();
                        // ReadInfo returns true for every row, so all rows read are kept.
                        if (ReadInfo(reader, o))
                            list.Add(o);
                    }
                }
            }
            catch (Exception ex)
            {
                // Errors are logged and swallowed; the result may be partial, holding whatever
                // rows were read before the failure.
                LogHelper.Error(ex);
                return list;
            }
            return list;
        }

        /// <summary> 处理方式 添加</summary>
        public bool Add(SysFlowNode o)
        {
            StringBuilder sql = new StringBuilder();
            sql.Append("INSERT INTO SYS_FLOW_NODE ( ");
            sql.Append(" ID, FLOW_NODE_CODE, FLOW_NODE_NAME, ROLE_ID, USER_ID, BUSINESS_TYPE, REMARK ");
            sql.Append(" ) ");
            sql.Append(" VALUES (:ID, :FLOW_NODE_CODE, :FLOW_NODE_NAME, :ROLE_ID, :USER_ID, :BUSINESS_TYPE, :REMARK " );
            sql.Append("  ) ");

            string text = sql.ToString();

            // Database errors are not caught here and reach the caller; the ID is supplied by the
            // object.
            return OracleHelper.ExecuteSql(text, OracleHelper.Connection, 
                                new OracleParameter(":ID", o.Id),
                                new OracleParameter(":FLOW_NODE_CODE", o.FlowNodeCode),
                                new OracleParameter(":FLOW_NODE_NAME", o.FlowNodeName),
                                new OracleParameter(":ROLE_ID", o.RoleId),
                                new OracleParameter(":USER_ID", o.UserId),
                                new OracleParameter(":BUSINESS_TYPE", o.BusinessType),
                                new OracleParameter(":REMARK", o.Remark)
                                ) > 0;
            
        }
        /// <summary>
        /// 处理方式 删除
        /// </summary>
        public bool Delete(string id)
        {
            // A blank id is rejected with false before any database work.
            if (string.IsNullOrEmpty(id)) return false;

            // True only when a row with that ID was actually deleted.
            return OracleHelper.ExecuteSql("delete from SYS_FLOW_NODE where ID=:ID", OracleHelper.Connection,
                new OracleParameter(":ID", id)
            ) > 0;
        }
        /// <summary>
        /// 处理方式 修改保存
        /// </summary>
        public bool Update(SysFlowNode o)
        {
            // All six data columns are overwritten from the object; ID only picks the row, so a
            // nonexistent ID gives false.
            OracleParameter[] parms = new OracleParameter[]
                { 
                new OracleParameter(":ID", o.Id),
                new OracleParameter(":FLOW_NODE_CODE", o.FlowNodeCode),
                new OracleParameter(":FLOW_NODE_NAME", o.FlowNodeName),
                new OracleParameter(":ROLE_ID", o.RoleId),
                new OracleParameter(":USER_ID", o.UserId),
                new OracleParameter(":BUSINESS_TYPE", o.BusinessType),
                new OracleParameter(":REMARK", o.Remark)
                };
            StringBuilder sql = new StringBuilder();
            sql.Append("UPDATE SYS_FLOW_NODE SET ");
            sql.Append(" FLOW_NODE_CODE =:FLOW_NODE_CODE ");
            sql.Append(" , FLOW_NODE_NAME =:FLOW_NODE_NAME ");
            sql.Append(" , ROLE_ID =:ROLE_ID ");
            sql.Append(" , USER_ID=:USER_ID, BUSINESS_TYPE=:BUSINESS_TYPE, REMARK=:REMARK ");
            sql.Append(" WHERE ID=:ID ");
            string text = sql.ToString();

            return OracleHelper.ExecuteSql(text, OracleHelper.Connection, parms) > 0;
        }
        /// <summary>
        /// 处理方式 查询详情
        /// </summary>
        public SysFlowNode Get(string id)
        {
            // A blank or unmatched id gives an empty SysFlowNode, never null.
            SysFlowNode info = new SysFlowNode();
            if (string.IsNullOrEmpty(id)) return info;
            using (OracleDataReader reader = OracleHelper.ExecuteReader(string.Format("select * from SYS_FLOW_NODE where ID=:ID"), OracleHelper.Connection, new OracleParameter(":ID", id)))
            {
                // Only the first returned row is used.
                if (reader.Read())
                {
                    ReadInfo(reader, info);
                    return info;
                }
            }
            return info;
        }

        /// <summary>
        /// 查询是否授权
        /// </summary>
        public List<SysFlowNode> IsAuth(SysFlowNode sysFlowNode)
        {
            // Returns the nodes that match the given code, nonzero business type and user; an
            // empty list means no node matched or the query failed, since errors are only logged.
            // ROLE_ID takes no part in the match.
            List<SysFlowNode> list = new List<SysFlowNode>();
            try
            {
                StringBuilder sql = new StringBuilder();
                List<OracleParameter> parms = new List<OracleParameter>();
                sql.Append("SELECT SFN.*  ");

                sql.Append(" FROM SYS_FLOW_NODE SFN ");
                sql.Append(" WHERE 1=1 ");
                // Each filter applies only when its field is set, so with all unset every node is
                // returned.
                if (sysFlowNode.FlowNodeCode != null && sysFlowNode.FlowNodeCode != "")
                {
                    sql.Append(" AND FLOW_NODE_CODE= :FLOW_NODE_CODE ");
                    parms.Add(new OracleParameter(":FLOW_NODE_CODE", sysFlowNode.FlowNodeCode));
                }
                if (sysFlowNode.BusinessType != 0)
                {
                    // Inlined as a number, the same way List does it.
                    sql.Append(" AND BUSINESS_TYPE= " + sysFlowNode.BusinessType + " ");
                }
                if (sysFlowNode.UserId != null && sysFlowNode.UserId != "")
                {
                    // USER_ID is matched as text, both sides wrapped in commas, so only a whole
                    // id in the list matches: ",3," is found in ",3,7," but not in ",13,7,".
                    sql.Append(" AND INSTR(','||USER_ID||',', ','||:USER_ID||',') > 0");
                    parms.Add(new OracleParameter(":USER_ID", sysFlowNode.UserId));
                }
                sql.Append(" ORDER BY BUSINESS_TYPE ");

                // Rows come back ordered by BUSINESS_TYPE.
                using (OracleDataReader reader = OracleHelper.ExecuteReader(sql.ToString(), OracleHelper.Connection, parms.ToArray()))
                {
                    while (reader.Read())
                    {
                        SysFlowNode o = new SysFlowNode();
                        if (ReadInfo(reader, o))
                            list.Add(o);
                    }
                }
            }
            catch (Exception ex)
            {
                // Logged and swallowed, so failure and no match both give an empty list.
                LogHelper.Error(ex);
                return list;
            }
            return list;
        }
        /// <summary>
        /// 读取记录总数
        /// </summary>
        /// <param name="reader"></param>
        /// <returns></returns>
        private int ReadCount(OracleDataReader reader)
        {
            OracleReaderWrapper dr = new OracleReaderWrapper(reader);
            // Reads the "count" column as an int, defaulting to 0.
            return dr.GetInt("count", 0);
        }
        /// <summary>
        /// 读取单条记录
        /// </summary>
        /// <param name="reader"></param>
        /// <param name="o"></param>
        private bool ReadInfo(OracleDataReader reader, SysFlowNode o)
        {
            // Fills every field using OracleReaderWrapper with "" or 0 as the fallback value, and
            // always returns true.
            OracleReaderWrapper dr = new OracleReaderWrapper(reader);
            o.Id = dr.GetString("ID", "");
            o.FlowNodeCode = dr.GetString("FLOW_NODE_CODE", "");
            o.FlowNodeName = dr.GetString("FLOW_NODE_NAME", "");
            o.RoleId = dr.GetString("ROLE_ID", "");
            o.UserId = dr.GetString("USER_ID", "");
            o.BusinessType = dr.GetInt("BUSINESS_TYPE", 0);
            o.Remark = dr.GetString("REMARK", "");
            return true;
        }
    }
}
