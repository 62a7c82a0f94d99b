/*
 * Reads and maintains rows of GW_STRATEGY, each holding an id, a name, a word list bound as a
 * CLOB, and a pattern list. The list methods build one WHERE clause from optional id and name
 * filters: the paged one counts first and hands that total to the paging wrapper, and the other
 * returns all matches. Insert, update and delete write through OracleHelper, getObjById loads one
 * row, and the has methods answer existence questions for ids and names. ReadInfo maps a row to
 * GwStrategy, and ReadCount reads a count(*) result.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Data;
using Oracle.DataAccess.Client;

using Model;
using Common;
using System.Data.Common;

namespace Dao
{
    public class GwStrategyDao : IDisposable
    {
        /// <summary>
        /// 加载列表
        /// </summary>
        /// <param name="StrategyId"></param>
        /// <param name="StrategyName"></param>
        /// <param name="recordcount">总条数</param>
        /// <param name="pageSize"></param>
        /// <param name="PageIndex"></param>
        /// <returns></returns>
        public List<GwStrategy> LoadInfoList(string StrategyId, string StrategyName, out int recordcount, int pageSize, int PageIndex)
        {
            // On any exception the error is logged and the list built so far is returned, with
            // recordcount possibly already set; nothing is thrown to the caller.
            List<GwStrategy> retList = new List<GwStrategy>();
            recordcount = 0;
            try
            {
                StringBuilder strSql = new StringBuilder();
                strSql.Append("from GW_STRATEGY where 1=1");
                
                // Slot 0 holds the id filter and slot 1 the name filter; a filter left empty
                // leaves its slot null.
                OracleParameter[] parm = new OracleParameter[2];
                if (StrategyId!=null && StrategyId!="")
                {
                    // The id arrives as text but is declared Int32 here.
                    parm[0] = new OracleParameter(":StrategyId", OracleDbType.Int32);
                    parm[0].Value = StrategyId;
                    strSql.Append(" and STRATEGY_ID=:StrategyId");
                }
                if (StrategyName!=null && StrategyName!="")
                {
                    parm[1] = new OracleParameter(":StrategyName", OracleDbType.Varchar2);
                    parm[1].Value = StrategyName;
                    // Matches the name anywhere in STRATEGY_NAME by concatenating % on both sides
                    // in SQL; any % or _ in the name also acts as a LIKE wildcard.
                    strSql.Append(" and STRATEGY_NAME like '%'||:StrategyName||'%'");
                }

                using (OracleDataReader hReader = OracleHelper.ExecuteReader("select count(*) as count " + strSql.ToString(), OracleHelper.Connection, parm))
                {
                    // count(*) returns one row, and ReadCount gives 0 if the value cannot be read.
                    while (hReader.Read())
                        recordcount = ReadCount(hReader);
                }

                // The count is an input to PubConstant.doOracleSql along with the page index and
                // size. No ORDER BY is added, so row order within pages is left to the database.
                using (OracleDataReader hReader = OracleHelper.ExecuteReader(PubConstant.doOracleSql(PageIndex, pageSize, recordcount, "select * " + strSql.ToString()).ToString(), OracleHelper.Connection, parm))
                {
                    while (hReader.Read())
                    {
                        GwStrategy obj = new GwStrategy();
                        if (ReadInfo(hReader, obj))
                            retList.Add(obj);
                    }
                }
            }
            catch (Exception e)
            {
                LogHelper.Error(e);
                return retList;
            }
            return retList;
        }

        /// <summary>
        /// 加载列表
        /// </summary>
        /// <param name="StrategyId"></param>
        /// <param name="StrategyName"></param>
        /// <returns></returns>
        public List<GwStrategy> LoadInfoList(string StrategyId, string StrategyName)
        {
            // Uses the same filters as the paged overload but returns every match, with no count
            // and no paging; errors are logged and yield the partial list.
            List<GwStrategy> retList = new List<GwStrategy>();
            try
            {
                StringBuilder strSql = new StringBuilder();
                strSql.Append("from GW_STRATEGY where 1=1");

                OracleParameter[] parm = new OracleParameter[2];
                if (StrategyId!=null && StrategyId!="")
                {
                    parm[0] = new OracleParameter(":StrategyId", OracleDbType.Int32);
                    parm[0].Value = StrategyId;
                    strSql.Append(" and STRATEGY_ID=:StrategyId");
                }
                if (StrategyName!=null && StrategyName!="")
                {
                    parm[1] = new OracleParameter(":StrategyName", OracleDbType.Varchar2);
                    parm[1].Value = StrategyName;
                    strSql.Append(" and STRATEGY_NAME like '%'||:StrategyName||'%'");
                }

                using (OracleDataReader hReader = OracleHelper.ExecuteReader("select * " + strSql.ToString(), OracleHelper.Connection, parm))
                {
                    while (hReader.Read())
                    {
                        GwStrategy obj = new GwStrategy();
                        if (ReadInfo(hReader, obj))
                            retList.Add(obj);
                    }
                }
            }
            catch (Exception e)
            {
                LogHelper.Error(e);
                return retList;
            }
            return retList;
        }

        /// <summary>
        /// 更新操作
        /// </summary>
        /// <param name="o"></param>
        /// <returns></returns>
        public bool UpdateInfo(GwStrategy o)
        {
            // WORD_LIST is bound explicitly as Clob, while the other values take types from their
            // values. Returns true when at least one row with the id was updated; errors are not
            // caught here.
            return OracleHelper.ExecuteSql("update GW_STRATEGY set STRATEGY_NAME=:StrategyName,WORD_LIST=:WordList,PATTERN_LIST=:PatternList where STRATEGY_ID=:StrategyId",
                OracleHelper.Connection, new OracleParameter[]{
                    new OracleParameter(":StrategyName",o.StrategyName),
                    new OracleParameter(":WordList",OracleDbType.Clob, o.WordList,ParameterDirection.Input),
                    new OracleParameter(":PatternList",o.PatternList),
                    new OracleParameter(":StrategyId",o.StrategyId) }) > 0;
        }

        /// <summary>
        /// 插入操作
        /// </summary>
        /// <param name="o"></param>
        /// <returns></returns>
        public bool InsertInfo(GwStrategy o)
        {
            // The new id comes from GW_STRATEGY_SEQ, so o.StrategyId is not used. Returns true
            // when a row was inserted; errors propagate to the caller.
            return OracleHelper.ExecuteSql("insert into GW_STRATEGY(STRATEGY_ID,STRATEGY_NAME,WORD_LIST,PATTERN_LIST) values(GW_STRATEGY_SEQ.nextval,:StrategyName,:WordList,:PatternList)",
                OracleHelper.Connection, new OracleParameter[]{
                    new OracleParameter(":StrategyName",o.StrategyName),
                    new OracleParameter(":WordList",OracleDbType.Clob, o.WordList,ParameterDirection.Input),
                    new OracleParameter(":PatternList",o.PatternList) }) > 0;
        }

        /// <summary>
        /// 根据id查找
        /// </summary>
        /// <param name="StrategyId"></param>
        /// <returns></returns>
        public GwStrategy getObjById(string StrategyId)
        {
            // Never returns null: an empty id, or an id with no row, gives a freshly constructed
            // GwStrategy. Query errors are not caught and reach the caller.
            GwStrategy retObj = new GwStrategy();
            if (string.IsNullOrEmpty(StrategyId))
                return retObj;
            using (OracleDataReader hReader = OracleHelper.ExecuteReader("select * from GW_STRATEGY where STRATEGY_ID=:STRATEGY_ID", OracleHelper.Connection,new OracleParameter[]{
                new OracleParameter(":STRATEGY_ID",StrategyId)}))
            {
                if (hReader.Read())
                {
                    if (!ReadInfo(hReader, retObj))
                        throw new Exception("读取策略出错！");
                    return retObj;
                }
            }
            return retObj;
        }

        /// <summary>
        /// 根据id
        /// </summary>
        /// <param name="StrategyId"></param>
        /// <returns></returns>
        public bool hasId(string StrategyId)
        {
            // An empty id or "0" counts as present without a query. Otherwise the answer is
            // whether a row with that id exists; a database error is logged and reported as false.
            if (string.IsNullOrEmpty(StrategyId) || string.Equals("0",StrategyId))
                return true;
            try
            {
                using (OracleDataReader hReader = OracleHelper.ExecuteReader("select * from GW_STRATEGY where STRATEGY_ID=:STRATEGY_ID", OracleHelper.Connection, new OracleParameter[]{
                    new OracleParameter(":STRATEGY_ID",StrategyId)}))
                {
                    if (hReader.Read())
                        return true;
                }
            }
            catch (Exception e)
            {
                LogHelper.Error(e);
                return false;
            }
            return false;
        }

        /// <summary>
        /// 根据名称查找
        /// </summary>
        /// <param name="StrategyName"></param>
        /// <param name="StrategyId"></param>
        /// <returns></returns>
        public bool hasName(string StrategyName, string StrategyId)
        {
            // Returns true without a query when the name is empty or "0", or when the id is empty.
            // Otherwise it looks for another row with the same name and a different id, so the row
            // being edited does not match its own name. Errors are logged and give false.
            if (string.IsNullOrEmpty(StrategyName) || string.Equals("0", StrategyName) || string.IsNullOrEmpty(StrategyId))
                return true;
            try
            {
                using (OracleDataReader hReader = OracleHelper.ExecuteReader("select * from GW_STRATEGY where STRATEGY_NAME=:STRATEGY_NAME and STRATEGY_ID<>:STRATEGY_ID", OracleHelper.Connection, new OracleParameter[]{
                    new OracleParameter(":STRATEGY_NAME",StrategyName),
                    new OracleParameter(":STRATEGY_ID",StrategyId)}))
                {
                    if (hReader.Read())
                        return true;
                }
            }
            catch (Exception e)
            {
                LogHelper.Error(e);
                return false;
            }
            return false;
        }

        /// <summary>
        /// 根据名称查找
        /// </summary>
        /// <param name="StrategyName"></param>
        /// <returns></returns>
        public bool hasName(string StrategyName)
        {
            // Works like the two-argument form but matches the name against every row, with no id
            // excluded. An empty name or "0" returns true, and errors give false.
            if (string.IsNullOrEmpty(StrategyName) || string.Equals("0", StrategyName))
                return true;
            try
            {
                using (OracleDataReader hReader = OracleHelper.ExecuteReader("select * from GW_STRATEGY where STRATEGY_NAME=:STRATEGY_NAME", OracleHelper.Connection, new OracleParameter[]{
                    new OracleParameter(":STRATEGY_NAME",StrategyName)}))
                {
                    if (hReader.Read())
                        return true;
                }
            }
            catch (Exception e)
            {
                LogHelper.Error(e);
                return false;
            }
            return false;
        }

        /// <summary>
        /// 删除数据
        /// </summary>
        /// <param name="StrategyId"></param>
        /// <returns></returns>
        public bool delById(string StrategyId)
        {
            // An empty id or "0" is refused with false before any query. True means at least one
            // row was deleted; errors are logged and give false.
            if (string.IsNullOrEmpty(StrategyId) || string.Equals("0", StrategyId))
                return false;
            try
            {
                return OracleHelper.ExecuteSql("delete from GW_STRATEGY where STRATEGY_ID=:STRATEGY_ID", OracleHelper.Connection, new OracleParameter[]{
                    new OracleParameter(":STRATEGY_ID",StrategyId)}) > 0;
            }
            catch (Exception e)
            {
                LogHelper.Error(e);
                return false;
            }
        }

        /// <summary>
        /// 读取信息
        /// </summary>
        /// <param name="reader"></param>
        /// <param name="o"></param>
        /// <returns></returns>
        private bool ReadInfo(OracleDataReader reader, GwStrategy o)
        {
            // Fills o by column name with defaults of 0 or empty string, reads WORD_LIST as a
            // string, and returns true on every path.
            OracleReaderWrapper ow = new OracleReaderWrapper(reader);
            o.StrategyId = ow.GetInt("STRATEGY_ID", 0);
            o.StrategyName = ow.GetString("STRATEGY_NAME","");
            o.WordList = ow.GetString("WORD_LIST", "");
            o.PatternList = ow.GetString("PATTERN_LIST","");
            return true;
        }

        /// <summary>
        /// 读取总记录数
        /// </summary>
        /// <param name="reader"></param>
        /// <returns></returns>
        private int ReadCount(OracleDataReader reader)
        {
            // Reads the "count" alias with default 0; any exception is logged and also gives 0.
            int recordCount = 0;
            try
            {
                recordCount = new OracleReaderWrapper(reader).GetInt("count", 0);
            }
            catch (Exception e)
            {
                LogHelper.Error(e);
                return 0;
            }
            return recordCount;
        }

        /// <summary>
        /// Nothing to release: the class holds no fields, and readers are closed by the using
        /// blocks in each method.
        /// </summary>
        public void Dispose()
        {
        }
    }
}
