/*
 * Reads operator warning events from GW_EVENT_LOG and returns them as a list of string-keyed
 * dictionaries, with each event's operator name taken from GW_OP. A single lazily created instance
 * is exposed through Instance. Dispose does nothing, so that instance holds nothing that needs
 * releasing. GetOpStatus builds the query from fixed filters plus a caller-supplied fragment and
 * runs it on OracleHelper.Connection. It then copies each row's columns into a new dictionary.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Model;
using Common;
using Oracle.DataAccess.Client;
using System.Data;

namespace Dao
{
    public class GwEventLogDao : IDisposable
    {
        /// <summary>
        /// Backing field for Instance; it stays null until the first read of Instance creates the
        /// object.
        /// </summary>
        private static GwEventLogDao _instance;
        public void Dispose()
        {
        }
        public static GwEventLogDao Instance
        {
            get
            {
                // The instance is created on first access and the same object is returned on every
                // later access.
                if (_instance == null)
                {
                    _instance = new GwEventLogDao();
                }
                return _instance;
            }
        }
        /// <summary>
        /// 获取系统运行数据
        /// </summary>
        /// <param name="permissionsSQL"></param>
        /// <returns></returns>
        public List<Dictionary<String, Object>> GetOpStatus(String permissionsSQL)
        {
            List<Dictionary<String, Object>> datas = new List<Dictionary<String, Object>>();
            StringBuilder sbSql = new StringBuilder();
            sbSql.Append(" SELECT GEL.*, GWO.OP_NAME FROM GW_EVENT_LOG GEL ");
            sbSql.Append(" LEFT JOIN GW_OP GWO ON GWO.OP_ID = GEL.OP_ID ");
            // The always-true condition lets every following condition, including the caller's
            // fragment, start with AND.
            sbSql.Append(" WHERE 1=1 ");
            sbSql.Append(" AND EVENT_TYPE = 'OPWARING' AND ASSIGNED_TO = 'WEB' ");
            // The fragment is placed between the fixed filters and ORDER BY, so it must be empty
            // or begin with AND and must not contain its own ORDER BY.
            sbSql.Append(permissionsSQL);
            // Rows are sorted by ascending HANDLE_FLAG and then by latest HANDLE_TIME first, so
            // rows with flag 0 come before rows with flag 1.
            sbSql.Append(" ORDER BY HANDLE_FLAG, HANDLE_TIME DESC ");
            using (OracleDataReader odr = OracleHelper.ExecuteReader(sbSql.ToString(), OracleHelper.Connection))
            {
                // A null reader skips the loop, and the method then returns an empty list.
                while (odr != null && odr.Read())
                {
                    Common.OracleReaderWrapper reader = new OracleReaderWrapper(odr);
                    int opId = reader.GetInt("OP_ID", 0);
                    // OP_NAME comes from the left-joined GW_OP row, so an event whose OP_ID has no
                    // match in GW_OP still appears.
                    string opName = reader.GetString("OP_NAME", "");
                    int apId = reader.GetInt("AP_ID", 0);
                    string clientId = reader.GetString("CLIENT_ID", "");
                    string spId = reader.GetString("SP_ID", "");
                    DateTime eventTime = reader.GetDateTime("EVENT_TIME");
                    string eventType = reader.GetString("EVENT_TYPE", "");
                    string content = reader.GetString("CONTENT", "");
                    int handleFlag = reader.GetInt("HANDLE_FLAG", 0);
                    DateTime handleTime = reader.GetDateTime("HANDLE_TIME");

                    // Consumers look values up by these exact camelCase keys; all ten keys are
                    // distinct, so Add never meets a duplicate.
                    Dictionary<String, Object> data = new Dictionary<String, Object>();
                    data.Add("opId", opId);
                    data.Add("opName", opName);
                    data.Add("apId", apId);
                    data.Add("clientId", clientId);
                    data.Add("spId", spId);
                    data.Add("eventTime", eventTime);
                    data.Add("eventType", eventType);
                    data.Add("content", content);
                    data.Add("handleFlag", handleFlag);
                    data.Add("handleTime", handleTime);
                    datas.Add(data);
                }
            }
            return datas;
        }
    }
}
