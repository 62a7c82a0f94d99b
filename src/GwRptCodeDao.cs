/*
 * Data access for two lookup tables: GW_RPT_CODE, which maps an old status code to a new one, and
 * GW_ERR_CODE, a read-only list of error codes with a type. Each method runs one statement through
 * OracleHelper on the shared connection, and rows are copied into RptCode or ErrCode through
 * OracleReaderWrapper. Writes are keyed by OLD_CODE and return true only when at least one row was
 * affected. No method catches exceptions.
 */
using System;
using System.Collections.Generic;
using System.Text;

using Common;
using Oracle.DataAccess.Client;


namespace Dao
{
    /// <summary>
    /// One mapping row: OldCode is the key used by every lookup, update and delete, and NewCode is
    /// the value it maps to.
    /// </summary>
    public class RptCode 
    {
        public string NewCode { get; set; }
        public string OldCode { get; set; }
        public DateTime CreateTime { get; set; }

        public string Remark { get; set; }
    }

    public class ErrCode
    {
        public string Code { get; set; }
        public string Remark { get; set; }

        public int Type { get; set; }
    }
    public class GwRptCodeDao:IDisposable
    {
        /// <summary>  
        /// 获得映射状态码表的数据列表
        /// </summary>  
        public List<RptCode> LoadRptCodeList()
        {
            List<RptCode> CodeList = new List<RptCode>();

            string GetSql = "SELECT * FROM GW_RPT_CODE ORDER BY CREATE_TIME ASC";

            // A null reader is treated like an empty table, so the method returns an empty list.
            using (OracleDataReader dataReader = OracleHelper.ExecuteReader(GetSql, OracleHelper.Connection))
            {
                while (dataReader != null && dataReader.Read())
                {
                    OracleReaderWrapper reader = new OracleReaderWrapper(dataReader);


                    CodeList.Add(new RptCode()
                    {
                        NewCode = reader.GetString("NEW_CODE",""),
                        OldCode = reader.GetString("OLD_CODE",""),
                        CreateTime =reader.GetDateTime("CREATE_TIME"),
                        Remark = reader.GetString("REMARK","")
                    });
                }
            }
            return CodeList;
        }

        public void Dispose()
        {
        }

        /// <summary>  
        /// 获得某条状态码的映射记录
        /// </summary>  
        public RptCode GetRptCode(string oldCode)
        {
            string GetSql = "SELECT * FROM GW_RPT_CODE WHERE OLD_CODE=:OLD_CODE";

            using (OracleDataReader dataReader = OracleHelper.ExecuteReader(GetSql, OracleHelper.Connection,
                new OracleParameter(":OLD_CODE", oldCode)))
            {
                if (dataReader != null && dataReader.Read())
                {
                    OracleReaderWrapper reader = new OracleReaderWrapper(dataReader);

                    return new RptCode()
                    {
                        NewCode = reader.GetString("NEW_CODE", ""),
                        OldCode = reader.GetString("OLD_CODE", ""),
                        CreateTime = reader.GetDateTime("CREATE_TIME"),
                        Remark = reader.GetString("REMARK", "")
                    };
                    

                    
                }
            }
            return null;
        }

        /// <summary>  
        /// 修改某条状态码的映射记录
        /// </summary>  
        public bool UpdateCode(RptCode code)
        {
            string UpdateSql = "UPDATE GW_RPT_CODE SET NEW_CODE =:NEW_CODE,REMARK=:REMARK WHERE OLD_CODE=:OLD_CODE";
            OracleParameter[] UpdateSqlParam = new OracleParameter[]{
		new OracleParameter(":NEW_CODE",code.NewCode),
		new OracleParameter(":OLD_CODE",code.OldCode),
        new OracleParameter(":REMARK",code.Remark)
            };
            return  OracleHelper.ExecuteSql(UpdateSql, OracleHelper.Connection, UpdateSqlParam) > 0;
        }

        /// <summary>  
        /// 删除某条状态码的映射记录
        /// </summary>  
        public bool DeleteCode(string oldCode)
        {
            string DelSql = "DELETE FROM GW_RPT_CODE WHERE OLD_CODE = :OLD_CODE";
	        OracleParameter[] DelSqlParam = new OracleParameter[]
            {
		        new OracleParameter(":OLD_CODE",oldCode)
	        };
            return OracleHelper.ExecuteSql(DelSql,OracleHelper.Connection, DelSqlParam)>0;
        }
        /// <summary>  
        /// 增加某条状态码的映射记录
        /// </summary>  
        public bool AddCode(RptCode code)
        {
            string AddSql = "INSERT INTO GW_RPT_CODE(OLD_CODE,NEW_CODE,CREATE_TIME,REMARK) VALUES(:OLD_CODE,:NEW_CODE,SYSDATE,:REMARK)";
			OracleParameter[] AddSqlParam = new OracleParameter[]
              {
					new OracleParameter(":OLD_CODE",code.OldCode),
					new OracleParameter(":NEW_CODE",code.NewCode),
                    new OracleParameter(":REMARK",code.Remark)
			  };
            return OracleHelper.ExecuteSql(AddSql,OracleHelper.Connection,AddSqlParam)>0;
        }
        /// <summary>
        /// 错误码集
        /// </summary>
        public List<ErrCode> LoadErrCodeList()
        {
            List<ErrCode> CodeList = new List<ErrCode>();

            // ASC applies only to CODE, while TYPE sorts ascending by default. CODE is read as a
            // string, so if it holds text the order is by characters: "10" comes before "9".
            string GetSql = "SELECT * FROM GW_ERR_CODE ORDER BY TYPE,CODE ASC";

            using (OracleDataReader dataReader = OracleHelper.ExecuteReader(GetSql, OracleHelper.Connection))
            {
                while (dataReader != null && dataReader.Read())
                {
                    OracleReaderWrapper reader = new OracleReaderWrapper(dataReader);


                    CodeList.Add(new ErrCode()
                    {
                        Code = reader.GetString("CODE", ""),
                        Remark = reader.GetString("REMARK", ""),
                        Type = reader.GetInt("TYPE", 0)
                    });
                }
            }
            return CodeList;
        }
    }
   
}
