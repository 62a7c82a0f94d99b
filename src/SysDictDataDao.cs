/*
 * Reads and writes rows of the SYS_DICT_DATA table through OracleHelper on its shared connection,
 * mapping each row to Model.SysDictData. Queries build a FROM/WHERE fragment and a matching
 * parameter list together, then put a select clause in front of it. ReadInfo turns each fetched
 * row into a model. The paged list runs a count query first because the paging wrapper needs the
 * total. Writes are single parameterised statements that report true when at least one row
 * changed, and deletion only sets DEL_FLAG to 2, which hides the row from the list queries.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Oracle.DataAccess.Client;
using System.Data;
using Common;

namespace Dao
{
    /// <summary>
    /// Callers reach it through Instance; the only field is the static shared instance, so one
    /// object serves every query.
    /// </summary>
    public class SysDictDataDao : IDisposable
    {
        private static SysDictDataDao _instance;

        /// <summary>
        /// 释放对象
        /// </summary>
        public void Dispose()
        {
        }

        /// <summary>
        /// Builds the shared object the first time it is read and returns that same object on every
        /// later read.
        /// </summary>
        public static SysDictDataDao Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new SysDictDataDao();
                }
                return _instance;
            }
        }

        /// <summary>
        /// Returns one page of undeleted rows and sets recordcount to the total match count across
        /// all pages. The DICT_LABEL filter matches a substring and the DICT_TYPE filter matches
        /// exactly, and either is skipped when null or empty. On any exception it logs and returns
        /// the rows gathered so far, which may be none.
        /// </summary>
        public List<Model.SysDictData> LoadInfoList(string dictLabel, string dictType, int pageSize, int PageIndex, out int recordcount)
        {
            List<Model.SysDictData> list = new List<Model.SysDictData>();
            recordcount = 0;
            try
            {
                StringBuilder sb = new StringBuilder();
                List<OracleParameter> paramList = new List<OracleParameter>();
                // The fragment starts at FROM so the same filters feed both the count query and
                // the row query; 1=1 lets every optional filter begin with "and".
                sb.Append("from SYS_DICT_DATA where 1=1 AND DEL_FLAG=0 ");

                if (!string.IsNullOrEmpty(dictLabel))
                {
                    sb.Append(" and DICT_LABEL like :DICT_LABEL");
                    // The label is wrapped in % for a contains match, e.g. dictLabel "sex" binds
                    // "%sex%".
                    paramList.Add(new OracleParameter(":DICT_LABEL", "%" + dictLabel + "%"));
                }

                if (!string.IsNullOrEmpty(dictType))
                {
                    sb.Append(" and DICT_TYPE = :DICT_TYPE");
                    paramList.Add(new OracleParameter(":DICT_TYPE", dictType));
                }

                // The total is read first because it is passed to PubConstant.doOracleSql together
                // with the page index and size.
                using (OracleDataReader reader = OracleHelper.ExecuteReader("select count(*) as count " + sb.ToString(), OracleHelper.Connection, paramList.ToArray()))
                {
                    while (reader.Read())
                    {
                        recordcount = ReadCount(reader);
                    }
                }

                // New parameter objects with the same names and values are built here, so the
                // objects given to the count query are not passed to a second command. Rows are
                // ordered by DICT_TYPE, then DICT_SORT.
                using (OracleDataReader reader = OracleHelper.ExecuteReader(PubConstant.doOracleSql(PageIndex, pageSize, recordcount, "select * " + sb.ToString() + " order by DICT_TYPE, DICT_SORT ").ToString(), OracleHelper.Connection, paramList.Select(p => new OracleParameter(p.ParameterName, p.Value)).ToArray()))
                {
                    while (reader.Read())
                    {
                        Model.SysDictData model = new Model.SysDictData();
                        // ReadInfo returns true in every case, so every fetched row is added.
                        if (this.ReadInfo(reader, model))
                        {
                            list.Add(model);
                        }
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
        /// 根据获取字典表的数据信息
        /// </summary>
        public List<Model.SysDictData> getAllList(Model.SysDictData bean)
        {
            // Returns every undeleted row matching the bean's filters, unpaged and ordered by
            // CREATE_TIME. A null bean throws inside the try, so the method logs and returns an
            // empty list.
            List<Model.SysDictData> list = new List<Model.SysDictData>();
            try
            {
                StringBuilder sb = new StringBuilder();
                List<OracleParameter> paramList = new List<OracleParameter>();
                sb.Append("from SYS_DICT_DATA where 1=1 AND DEL_FLAG=0 ");

                if (!string.IsNullOrEmpty(bean.DictLabel))
                {
                    sb.Append(" and DICT_LABEL like :DICT_LABEL");
                    paramList.Add(new OracleParameter(":DICT_LABEL", "%" + bean.DictLabel + "%"));
                }

                // DICT_VALUE is a substring match like the label, while DICT_TYPE below must match
                // exactly.
                if (!string.IsNullOrEmpty(bean.DictValue))
                {
                    sb.Append(" and DICT_VALUE like :DICT_VALUE");
                    paramList.Add(new OracleParameter(":DICT_VALUE", "%" + bean.DictValue + "%"));
                }

                if (!string.IsNullOrEmpty(bean.DictType))
                {
                    sb.Append(" and DICT_TYPE = :DICT_TYPE");
                    paramList.Add(new OracleParameter(":DICT_TYPE", bean.DictType));
                }

                // -1 works as a wildcard: it keeps rows whose PARAN_SOURCE is anything but -1,
                // NULL included. Any other value must match exactly, e.g. ParanSource 1 appends
                // "AND PARAN_SOURCE = 1 ".
                if (bean.ParanSource == -1)
                {
                    sb.Append(" AND (PARAN_SOURCE != " + bean.ParanSource.ToString() + " OR PARAN_SOURCE IS NULL) ");
                }
                else
                {
                    sb.Append(" AND PARAN_SOURCE = " + bean.ParanSource.ToString() + " ");
                }

                // Status follows the same -1 rule, so a bean with Status -1 returns rows of every
                // other status.
                if (bean.Status == -1)
                {
                    sb.Append(" AND (STATUS != " + bean.Status.ToString() + " OR STATUS IS NULL) ");
                }
                else
                {
                    sb.Append(" AND STATUS = " + bean.Status.ToString() + " ");
                }

                using (OracleDataReader reader = OracleHelper.ExecuteReader("select * " + sb.ToString() + " order by CREATE_TIME ", OracleHelper.Connection, paramList.ToArray()))
                {
                    while (reader.Read())
                    {
                        Model.SysDictData model = new Model.SysDictData();
                        if (this.ReadInfo(reader, model))
                        {
                            list.Add(model);
                        }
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
        /// Inserts one row into the eleven listed columns. PARAN_SOURCE and DEL_FLAG are not
        /// supplied, so they get whatever the table gives them. The caller supplies DictId. Errors
        /// are not caught here, and true means at least one row was inserted.
        /// </summary>
        public bool Add(Model.SysDictData o)
        {
            StringBuilder strSql = new StringBuilder();
            strSql.Append("INSERT INTO SYS_DICT_DATA ( ");
            strSql.Append(" DICT_ID, DICT_VALUE, DICT_LABEL, DICT_TYPE, DICT_SORT, STATUS, CREATE_BY, CREATE_TIME, UPDATE_BY, UPDATE_TIME, REMARK ");
            strSql.Append(" ) ");
            strSql.Append(" VALUES (:DICT_ID, :DICT_VALUE, :DICT_LABEL, :DICT_TYPE, :DICT_SORT, :STATUS, :CREATE_BY, :CREATE_TIME, :UPDATE_BY, :UPDATE_TIME, :REMARK ");
            strSql.Append("  ) ");

            string sql = strSql.ToString();
            return OracleHelper.ExecuteSql(sql, OracleHelper.Connection, new OracleParameter(":DICT_ID", o.DictId), new OracleParameter(":DICT_VALUE", o.DictValue), new OracleParameter(":DICT_LABEL", o.DictLabel), new OracleParameter(":DICT_TYPE", o.DictType), new OracleParameter(":DICT_SORT", o.DictSort), new OracleParameter(":STATUS", o.Status), new OracleParameter(":CREATE_BY", o.CreateBy), new OracleParameter(":CREATE_TIME", o.CreateTime), new OracleParameter(":UPDATE_BY", o.UpdateBy), new OracleParameter(":UPDATE_TIME", o.UpdateTime), new OracleParameter(":REMARK", o.Remark)) > 0;
        }

        /// <summary>
        /// 删除
        /// </summary>
        public bool Delete(Model.SysDictData o)
        {
            // A null object or an empty DictId returns false without a query. Otherwise the row is
            // kept and marked DEL_FLAG 2, which hides it from both list methods. GetByDictId, Get
            // and GetByDictValue do not check DEL_FLAG and still find it.
            if (o == null || string.IsNullOrEmpty(o.DictId))
                return false;

            return OracleHelper.ExecuteSql("UPDATE SYS_DICT_DATA SET DEL_FLAG = 2, UPDATE_BY=:UPDATE_BY, UPDATE_TIME=:UPDATE_TIME where DICT_ID=:DICT_ID", OracleHelper.Connection, new OracleParameter(":UPDATE_BY", o.UpdateBy), new OracleParameter(":UPDATE_TIME", o.UpdateTime), new OracleParameter(":DICT_ID", o.DictId)) > 0;
        }

        /// <summary>
        /// Overwrites every listed column of the row with DictId, CREATE_BY and CREATE_TIME
        /// included, so the caller must pass the values to keep for those. PARAN_SOURCE and
        /// DEL_FLAG are left unchanged.
        /// </summary>
        public bool Update(Model.SysDictData o)
        {
            OracleParameter[] oracleParameters = new OracleParameter[]{
new OracleParameter(":DICT_ID", o.DictId),
new OracleParameter(":DICT_VALUE", o.DictValue),
new OracleParameter(":DICT_LABEL", o.DictLabel),
new OracleParameter(":DICT_TYPE", o.DictType),
new OracleParameter(":DICT_SORT", o.DictSort),
new OracleParameter(":STATUS", o.Status),
new OracleParameter(":CREATE_BY", o.CreateBy),
new OracleParameter(":CREATE_TIME", o.CreateTime),
new OracleParameter(":UPDATE_BY", o.UpdateBy),
new OracleParameter(":UPDATE_TIME", o.UpdateTime),
new OracleParameter(":REMARK", o.Remark)};

            StringBuilder strSql = new StringBuilder();
            strSql.Append("UPDATE SYS_DICT_DATA SET ");
            strSql.Append(" DICT_VALUE=:DICT_VALUE ");
            strSql.Append(" , DICT_LABEL =:DICT_LABEL ");
            strSql.Append(" , DICT_TYPE=:DICT_TYPE ");
            strSql.Append(" , DICT_SORT =:DICT_SORT ");
            strSql.Append(" , STATUS =:STATUS ");
            strSql.Append(" , CREATE_BY =:CREATE_BY ");
            strSql.Append(" , CREATE_TIME =:CREATE_TIME ");
            strSql.Append(" , UPDATE_BY =:UPDATE_BY ");
            strSql.Append(" , UPDATE_TIME =:UPDATE_TIME ");
            strSql.Append(" , REMARK=:REMARK ");
            strSql.Append(" WHERE DICT_ID=:DICT_ID ");
            string sql = strSql.ToString();
            return OracleHelper.ExecuteSql(sql, OracleHelper.Connection, oracleParameters) > 0;
        }

        /// <summary>
        /// Returns a new, unfilled SysDictData rather than null when dictId is empty or no row
        /// matches, so callers must inspect the fields to tell a miss.
        /// </summary>
        public Model.SysDictData GetByDictId(string dictId)
        {
            Model.SysDictData o = new Model.SysDictData();
            if (string.IsNullOrEmpty(dictId))
                return o;

            using (OracleDataReader reader = OracleHelper.ExecuteReader(string.Format("select * from SYS_DICT_DATA where DICT_ID=:DICT_ID"), OracleHelper.Connection, new OracleParameter(":DICT_ID", dictId)))
            {
                if (reader.Read())
                {
                    this.ReadInfo(reader, o);
                    return o;
                }
            }
            return o;
        }

        /// <summary>
        /// Returns the first row with this DICT_TYPE and DICT_VALUE. Only an empty dictValue skips
        /// the query, while dictType is bound as given. A miss returns an unfilled object, not
        /// null.
        /// </summary>
        public Model.SysDictData GetByDictValue(string dictType, string dictValue)
        {
            Model.SysDictData o = new Model.SysDictData();
            if (string.IsNullOrEmpty(dictValue))
                return o;

            using (OracleDataReader reader = OracleHelper.ExecuteReader(string.Format("select * from SYS_DICT_DATA where DICT_TYPE=:DICT_TYPE AND DICT_VALUE=:DICT_VALUE"), OracleHelper.Connection, new OracleParameter(":DICT_TYPE", dictType), new OracleParameter(":DICT_VALUE", dictValue)))
            {
                if (reader.Read())
                {
                    this.ReadInfo(reader, o);
                    return o;
                }
            }
            return o;
        }

        /// <summary>
        /// Runs the same query as GetByDictId and likewise returns an unfilled object on a miss.
        /// </summary>
        public Model.SysDictData Get(string dictId)
        {
            Model.SysDictData o = new Model.SysDictData();
            if (string.IsNullOrEmpty(dictId))
                return o;

            using (OracleDataReader reader = OracleHelper.ExecuteReader(string.Format("select * from SYS_DICT_DATA where DICT_ID=:DICT_ID"), OracleHelper.Connection, new OracleParameter(":DICT_ID", dictId)))
            {
                if (reader.Read())
                {
                    this.ReadInfo(reader, o);
                    return o;
                }
            }
            return o;
        }

        /// <summary>
        /// 变更字典表状态
        /// </summary>
        public bool UpdateStatus(Model.SysDictData o)
        {
            // Changes only STATUS and the update audit columns; a null object or an empty DictId
            // returns false without a query.
            if (o == null || string.IsNullOrEmpty(o.DictId))
                return false;

            return OracleHelper.ExecuteSql("UPDATE SYS_DICT_DATA SET STATUS=:STATUS, UPDATE_BY=:UPDATE_BY, UPDATE_TIME=:UPDATE_TIME where DICT_ID=:DICT_ID", OracleHelper.Connection, new OracleParameter(":STATUS", o.Status), new OracleParameter(":UPDATE_BY", o.UpdateBy), new OracleParameter(":UPDATE_TIME", o.UpdateTime), new OracleParameter(":DICT_ID", o.DictId)) > 0;
        }

        /// <summary>
        /// Reads the column aliased count from the current row, passing 0 as the default to the
        /// wrapper.
        /// </summary>
        private int ReadCount(OracleDataReader reader)
        {
            OracleReaderWrapper orw = new OracleReaderWrapper(reader);
            return orw.GetInt("count", 0);
        }

        /// <summary>
        /// Copies one row into o and passes defaults to the wrapper: empty strings for text, 1 for
        /// DICT_SORT and PARAN_SOURCE, 0 for DEL_FLAG and STATUS. It returns true in every case.
        /// </summary>
        private bool ReadInfo(OracleDataReader reader, Model.SysDictData o)
        {
            OracleReaderWrapper orw = new OracleReaderWrapper(reader);
            o.DictId = orw.GetString("DICT_ID", "");
            o.DictValue = orw.GetString("DICT_VALUE", "");
            o.DictLabel = orw.GetString("DICT_LABEL", "");
            o.DictType = orw.GetString("DICT_TYPE", "");
            o.DictSort = orw.GetInt("DICT_SORT", 1);
            o.ParanSource = orw.GetInt("PARAN_SOURCE", 1);
            o.DelFlag = orw.GetInt("DEL_FLAG", 0);
            o.Status = orw.GetInt("STATUS", 0);
            o.CreateBy = orw.GetString("CREATE_BY", "");
            o.CreateTime = orw.GetDateTime("CREATE_TIME");
            o.UpdateBy = orw.GetString("UPDATE_BY", "");
            o.UpdateTime = orw.GetDateTime("UPDATE_TIME");
            o.Remark = orw.GetString("REMARK", "");
            return true;
        }
    }
}
