/*
 * Reads and writes rows of the GW_AP table through OracleHelper, mapping each row into a GwAp with
 * the private ReadInfo and reading totals with ReadCount. Single-record lookups and the uniqueness
 * checks run a parameterized select and only test whether a first row comes back. Paged listings
 * run a count query first and pass that total, with page size and index, to
 * PubConstant.doOracleSql, which builds the select that is then executed. Every reader is opened
 * inside a using block, and the class has no fields, so no state is kept between calls.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Common;
using Oracle.DataAccess.Client;
using System.Data;
using Model;
namespace Dao
{
    public class GwApDao : IDisposable
    {
        /// <summary>
        /// Empty because the class holds no fields; readers are released per call by their own
        /// using blocks.
        /// </summary>
        public void Dispose()
        {

        }

        public GwAp Get(string apID)
        {
            // Created up front so callers get an empty GwAp rather than null when the ID is empty,
            // "0", or matches no row.
            GwAp gwAp = new GwAp();
            // Empty or "0" IDs skip the database entirely and fall through to the empty result.
            if (!String.IsNullOrEmpty(apID) && !String.Equals("0", apID))
            {
                string sqlText = string.Format("select * from GW_AP where AP_ID=:AP_ID");
                OracleParameter[] oracleParameters = new OracleParameter[1];
                oracleParameters[0] = new OracleParameter(":AP_ID", apID);

                using (OracleDataReader reader = OracleHelper.ExecuteReader(sqlText, OracleHelper.Connection, oracleParameters))
                {
                    if (reader.Read())
                    {
                        this.ReadInfo(reader, gwAp);
                        return gwAp;
                    }
                }
            }
            return gwAp;
        }

        public bool IsApIDExits(string apID)
        {
            // Empty or "0" IDs are reported as existing without a query, so a caller that rejects
            // existing IDs also rejects these values.
            if (String.IsNullOrEmpty(apID) || String.Equals("0", apID))
            {
                return true;
            }

            string sqlText = string.Format("select * from GW_AP where AP_ID=:AP_ID");
            OracleParameter[] oracleParameters = new OracleParameter[1];
            oracleParameters[0] = new OracleParameter(":AP_ID", apID);
            using (OracleDataReader reader = OracleHelper.ExecuteReader(sqlText, OracleHelper.Connection, oracleParameters))
            {
                // Only the first row matters; returning inside the loop stops after one read, and
                // leaving the using block closes the reader.
                while (reader.Read())
                {
                    return true;
                }
            }
            return false;
        }

        public bool IsNameEixsts(string apName, int apID)
        {
            // An empty or "0" name, or an ID of 0, is answered as taken without a query.
            if (String.IsNullOrEmpty(apName) || String.Equals("0", apName) || apID == 0)
            {
                return true;
            }

            // AP_ID<>:AP_ID leaves out the record being edited, so an AP keeping its own name is
            // not a clash; name "A" on AP 5 clashes only with a different row named "A".
            string sqlText = string.Format("select * from GW_AP where AP_NAME=:AP_NAME and AP_ID<>:AP_ID");
            OracleParameter[] oracleParameters = new OracleParameter[2];
            oracleParameters[0] = new OracleParameter(":AP_ID", apID);
            oracleParameters[1] = new OracleParameter(":AP_NAME", apName);
            using (OracleDataReader reader = OracleHelper.ExecuteReader(sqlText, OracleHelper.Connection, oracleParameters))
            {
                while (reader.Read())
                {
                    return true;
                }
            }
            return false;
        }


        public bool IsPortExits(int port, int apID)
        {
            // A port or ID of 0 is answered as taken without querying.
            if (port == 0 || apID == 0)
            {
                return true;
            }

            // The AP's own row is excluded so re-saving an unchanged port passes; port 9000 on AP
            // 5 clashes only if another AP already uses 9000.
            string sqlText = string.Format("select * from GW_AP where AP_PORT=:AP_PORT and AP_ID<>:AP_ID");
            OracleParameter[] oracleParameters = new OracleParameter[2];
            oracleParameters[0] = new OracleParameter(":AP_PORT", port);
            oracleParameters[1] = new OracleParameter(":AP_ID", apID);
            using (OracleDataReader reader = OracleHelper.ExecuteReader(sqlText, OracleHelper.Connection, oracleParameters))
            {
                while (reader.Read())
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// 读GW_AP信息
        /// </summary>
        public List<GwAp> LoadInfoList()
        {
            List<GwAp> recordList = new List<GwAp>();
            string sqlText = @"SELECT * FROM GW_AP";
            using (OracleDataReader reader = OracleHelper.ExecuteReader(sqlText, OracleHelper.Connection))
            {
                while (reader.Read())
                {
                    GwAp o = new GwAp();
                    // ReadInfo always returns true, so every row read is added.
                    if (ReadInfo(reader, o))
                    {
                        recordList.Add(o);
                    }
                }
            }
            return recordList;
        }

        /// <summary>
        /// 带分页获取GW_AP信息
        /// </summary>
        public List<GwAp> LoadInfoList(out int recordCount, int pageSize, int pageIndex)
        {
            List<GwAp> recordList = new List<GwAp>();
            // Set before any query so the out value stays 0 if the count query yields no row.
            recordCount = 0;
            string sqlText = @"SELECT count(*) as count FROM GW_AP";
            using (OracleDataReader reader = OracleHelper.ExecuteReader(sqlText, OracleHelper.Connection))
            {
                while (reader.Read())
                {
                    recordCount = this.ReadCount(reader);
                }
            }
            string sql = @"SELECT * FROM GW_AP";
            // The total from the count query is handed to doOracleSql with the page index and
            // size, so the count must run before this select.
            using (OracleDataReader reader = OracleHelper.ExecuteReader(PubConstant.doOracleSql(pageIndex, pageSize, recordCount, sql).ToString(), OracleHelper.Connection))
            {
                while (reader.Read())
                {
                    GwAp o = new GwAp();
                    if (ReadInfo(reader, o))
                    {
                        recordList.Add(o);
                    }
                }
            }
            return recordList;
        }

        /// <summary>
        /// 带分页获取GW_AP信息
        /// </summary>
        public List<GwAp> LoadInfoList(string ApID, string ApName, string ApPort, out int recordcount, int pageSize, int PageIndex)
        {
            List<GwAp> recordList = new List<GwAp>();
            recordcount = 0;
            try
            {
                StringBuilder strSql = new StringBuilder();
                // where 1=1 lets each optional filter be appended with a leading and; the same
                // fragment feeds both the count and the paged select, so the total matches the
                // filtered rows.
                strSql.Append("from GW_AP where 1=1");
                // Slots are fixed per filter: 0 for the ID, 1 for the name, 2 for the port; a slot
                // stays null when its filter is empty.
                OracleParameter[] parameters = new OracleParameter[3];
                if (ApID != null && ApID != "")
                {
                    parameters[0] = new OracleParameter(":ApID", OracleDbType.Int32);
                    parameters[0].Value = ApID;
                    strSql.Append(" and AP_ID=:ApID");
                }
                if (ApName != null && ApName != "")
                {
                    parameters[1] = new OracleParameter(":ApName", OracleDbType.Varchar2);
                    parameters[1].Value = ApName;
                    // Substring match: ApName "gw" builds '%gw%' and matches names such as "sgw1".
                    strSql.Append(" and AP_NAME like '%'||:ApName||'%'");
                }
                if (ApPort != null && ApPort != "")
                {
                    parameters[2] = new OracleParameter(":ApPort", OracleDbType.Int32);
                    parameters[2].Value = ApPort;
                    strSql.Append(" and AP_PORT=:ApPort");
                }
                using (OracleDataReader reader = OracleHelper.ExecuteReader("select count(*) as count " + strSql.ToString(), OracleHelper.Connection, parameters))
                {
                    while (reader.Read())
                    {
                        recordcount = ReadCount(reader);
                    }
                }
                // Runs only after recordcount is set, because the paged select is built from that
                // total.
                using (OracleDataReader reader = OracleHelper.ExecuteReader(PubConstant.doOracleSql(PageIndex, pageSize, recordcount, "select * " + strSql.ToString()).ToString(), OracleHelper.Connection, parameters))
                {
                    while (reader.Read())
                    {
                        GwAp o = new GwAp();
                        if (ReadInfo(reader, o))
                        {
                            recordList.Add(o);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Errors are logged and the list gathered so far is returned; recordcount keeps
                // whatever value was read before the failure.
                LogHelper.Error(ex);
                return recordList;
            }
            return recordList;
        }

        private int ReadCount(OracleDataReader reader)
        {
            // Reads the count alias that both count queries give to count(*).
            OracleReaderWrapper d = new OracleReaderWrapper(reader);
            return d.GetInt("count", 0);
        }

        /// <summary>
        ///读GW_AP信息
        /// </summary>
        /// <param name="reader">OracleDataReader</param>
        private bool ReadInfo(OracleDataReader reader, GwAp o)
        {
            // Copies each GW_AP column onto the matching GwAp property; ALARM_SETTING goes into
            // AlarmData.
            OracleReaderWrapper d = new OracleReaderWrapper(reader);
            o.ApID = d.GetInt("AP_ID", 0);
            o.ApName = d.GetString("AP_NAME", "");
            o.ApPort = d.GetInt("AP_PORT", 0);
            o.AccessCode = d.GetString("ACCESS_CODE", "");
            o.CMSegments = d.GetString("CM_SEGMENTS", "");
            o.CTSegments = d.GetString("CT_SEGMENTS", "");
            o.UNSegments = d.GetString("UN_SEGMENTS", "");
            o.AlarmData = d.GetString("ALARM_SETTING", "");
            return true;
        }

        /// <summary>
        /// 更新AP
        /// </summary>
        /// <param name="o">AP实体</param>
        public bool Update(GwAp o)
        {
            OracleParameter[] parameters = new OracleParameter[]
            {
                new OracleParameter(":ApName", o.ApName),
                new OracleParameter(":ApPort", o.ApPort),
                new OracleParameter(":ApID", o.ApID),
                new OracleParameter(":ACCESS_CODE", o.AccessCode),
                new OracleParameter(":CM_SEGMENTS", o.CMSegments),
                new OracleParameter(":UN_SEGMENTS", o.UNSegments),
                new OracleParameter(":CT_SEGMENTS", o.CTSegments),
                new OracleParameter(":ALARM_SETTING", o.AlarmData)
            };
            var sqlText = "UPDATE GW_AP SET AP_NAME=:APNAME,AP_PORT=:APPORT,ACCESS_CODE=:ACCESS_CODE,CM_SEGMENTS=:CM_SEGMENTS,CT_SEGMENTS=:CT_SEGMENTS,UN_SEGMENTS=:UN_SEGMENTS,ALARM_SETTING=:ALARM_SETTING WHERE AP_ID=:APID";
            // Succeeds only when at least one row changed, so an ApID matching no row returns
            // false.
            return OracleHelper.ExecuteSql(sqlText, OracleHelper.Connection, parameters) > 0;

        }

        /// <summary>
        /// 更新AP
        /// </summary>
        /// <param name="o">AP实体</param>
        public bool UpdateSegments(GwAp o)
        {
            // Only the three segment columns are bound; the other GwAp fields are not sent.
            OracleParameter[] parameters = new OracleParameter[]
            {
                new OracleParameter(":CM_SEGMENTS", o.CMSegments), 
                new OracleParameter(":UN_SEGMENTS", o.UNSegments), 
                new OracleParameter(":CT_SEGMENTS", o.CTSegments),         
            };
            var sqlText = "UPDATE GW_AP SET CM_SEGMENTS=:CM_SEGMENTS,CT_SEGMENTS=:CT_SEGMENTS,UN_SEGMENTS=:UN_SEGMENTS ";
            // Returns true when the statement changed at least one row.
            return OracleHelper.ExecuteSql(sqlText, OracleHelper.Connection, parameters) > 0;

        }
    }
}
