/*
 * Reads and writes rows of the GW_OP_GROUP table through the static OracleHelper, passing its
 * shared Connection on every call, and maps result rows into GwOpGroup objects through
 * OracleReaderWrapper. The queries list all groups by ascending ID, fetch one group or throw, and
 * check whether another group already uses a name. The writes insert a row with a
 * sequence-generated ID and the database clock, update the name and data, or delete by ID. A
 * separate count reports how many GW_OP_GROUP_ITEM rows carry a given OP_ID. Every caller-supplied
 * value is sent as a bind parameter.
 */
using Common;
using Model;
using Oracle.DataAccess.Client;
using System;
using System.Collections.Generic;

namespace Dao
{
    public class GwOpGroupDao : IDisposable
    {
        public List<GwOpGroup> GetGroupList()
        {
            List<GwOpGroup> list = new List<GwOpGroup>();
            using (OracleDataReader oracleDataReader = OracleHelper.ExecuteReader("SELECT * FROM GW_OP_GROUP  ORDER BY GROUP_ID ASC", OracleHelper.Connection, new OracleParameter[0]))
            {
                // A null reader ends the loop at once, so the method returns an empty list instead
                // of throwing.
                while (oracleDataReader != null && oracleDataReader.Read())
                {
                    OracleReaderWrapper reader = new OracleReaderWrapper(oracleDataReader);
                    // GetInt and GetString receive fallback values (0 and an empty string), while
                    // GetDateTime receives none.
                    int @int = reader.GetInt("GROUP_ID", 0);
                    string @string = reader.GetString("GROUP_NAME", "");
                    string string2 = reader.GetString("GROUP_DATA", "");
                    DateTime dateTime = reader.GetDateTime("CREATE_TIME");
                    list.Add(new GwOpGroup
                    {
                        GroupID = @int,
                        GroupName = @string,
                        GroupData = string2,
                        CreateTime = dateTime
                    });
                }
            }
            return list;
        }
        public void Update(int groupID, string groupName, string groupData)
        {
            string cmdText = "UPDATE GW_OP_GROUP SET GROUP_NAME=:GROUP_NAME,GROUP_DATA=:GROUP_DATA WHERE GROUP_ID=:GROUP_ID";
            OracleHelper.ExecuteSql(cmdText, OracleHelper.Connection, new OracleParameter[]
            {
                new OracleParameter(":GROUP_NAME", groupName),
                new OracleParameter(":GROUP_DATA", groupData),
                new OracleParameter(":GROUP_ID", groupID)
            });
        }
        public int OpItemCount(int opid)
        {
            int num = 0;
            // COUNT(*) always yields exactly one row, so the loop runs once and num takes that
            // count; it stays 0 only if no row is read.
            using (OracleDataReader oracleDataReader = OracleHelper.ExecuteReader("SELECT count(*) as Count  from GW_OP_GROUP_ITEM where  OP_ID=:OP_ID ", OracleHelper.Connection, new OracleParameter[]
            {
                new OracleParameter(":OP_ID", opid)
            }))
            {
                while (oracleDataReader.Read())
                {
                    num = this.ReadCount(oracleDataReader);
                }
            }
            return num;
        }
        public void Add(string groupName, string groupData)
        {
            // GROUP_ID comes from the GW_OP_GROUP_ID sequence and CREATE_TIME from SYSDATE, so
            // callers supply only the name and data and get the new ID back from nothing here.
            string cmdText = "INSERT INTO GW_OP_GROUP(GROUP_ID,GROUP_NAME,GROUP_DATA,CREATE_TIME) VALUES(GW_OP_GROUP_ID.nextval,:GROUP_NAME,:GROUP_DATA,SYSDATE)";
            OracleHelper.ExecuteSql(cmdText, OracleHelper.Connection, new OracleParameter[]
            {
                new OracleParameter(":GROUP_NAME", groupName),
                new OracleParameter(":GROUP_DATA", groupData)
            });
        }
        public GwOpGroup GetGroup(int groupID)
        {
            GwOpGroup result;
            using (OracleDataReader oracleDataReader = OracleHelper.ExecuteReader("SELECT * FROM GW_OP_GROUP WHERE GROUP_ID=:GROUP_ID", OracleHelper.Connection, new OracleParameter[]
            {
                new OracleParameter(":GROUP_ID", groupID)
            }))
            {
                // Only the first row is used, and GroupID is taken from the argument rather than
                // from the row.
                if (oracleDataReader != null && oracleDataReader.Read())
                {
                    OracleReaderWrapper reader = new OracleReaderWrapper(oracleDataReader);
                    string @string = reader.GetString("GROUP_NAME", "");
                    string string2 = reader.GetString("GROUP_DATA", "");
                    DateTime dateTime = reader.GetDateTime("CREATE_TIME");
                    result = new GwOpGroup
                    {
                        GroupID = groupID,
                        GroupName = @string,
                        GroupData = string2,
                        CreateTime = dateTime
                    };
                    return result;
                }
            }
            // Reached when the reader is null or returns no row; the message ends with the
            // requested ID.
            throw new ArgumentException("通道组数据不存在！" + groupID);
        }
        public bool IsGroupNameExists(int groupID, string groupName)
        {
            // Excluding the given ID lets an edit keep its own name: renaming group 5 to the name
            // it already has returns false, while a name held by group 7 returns true.
            string cmdText = "SELECT COUNT(*) FROM GW_OP_GROUP WHERE GROUP_NAME=:GROUP_NAME AND GROUP_ID <> :GROUP_ID";
            object obj = OracleHelper.ExecuteScalar(cmdText, OracleHelper.Connection, new OracleParameter[]
            {
                new OracleParameter(":GROUP_NAME", groupName),
                new OracleParameter(":GROUP_ID", groupID)
            });
            return Convert.ToInt32(obj) > 0;
        }
        private int ReadCount(OracleDataReader reader)
        {
            int result;
            try
            {
                OracleReaderWrapper oracleReaderWrapper = new OracleReaderWrapper(reader);
                // Any exception while reading the column is logged and turned into 0, so a read
                // failure looks the same as a count of zero.
                result = oracleReaderWrapper.GetInt("count", 0);
            }
            catch (Exception ex)
            {
                LogHelper.Error(ex);
                result = 0;
            }
            return result;
        }
        /// <summary>
        /// Holds no resources, so Dispose does nothing; implementing IDisposable still lets callers
        /// wrap the DAO in a using block.
        /// </summary>
        public void Dispose()
        {
        }
        public void Delete(int groupID)
        {
            string cmdText = "DELETE FROM GW_OP_GROUP WHERE GROUP_ID=:GROUP_ID";
            // Unlike Update and Add, this calls OracleHelper.Execute, and its result is discarded,
            // so callers cannot tell whether any row was deleted.
            OracleHelper.Execute(cmdText, OracleHelper.Connection, new OracleParameter[]
            {
                new OracleParameter(":GROUP_ID", groupID)
            });
        }
    }
}
