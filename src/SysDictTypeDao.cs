/*
 * Reads and writes rows of SYS_DICT_TYPE through OracleHelper on its shared connection, mapping
 * each row to Model.SysDictType with ReadInfo. Filters are collected as a FROM/WHERE fragment plus
 * parameters, and paged lists count the matches before fetching. Writes report success when a row
 * changes, and deletion only sets DEL_FLAG to 2. SysDictTypeUseCount queries SYS_DICT_DATA to
 * count the entries that carry a given type.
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
    /// Used through Instance, which creates one shared object on first read.
    /// </summary>
    public class SysDictTypeDao : IDisposable
    {
        private static SysDictTypeDao _instance;

        /// <summary>
        /// 释放对象
        /// </summary>
        public void Dispose()
        {
        }

        public static SysDictTypeDao Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new SysDictTypeDao();
                }
                return _instance;
            }
        }

        /// <summary>
        /// Returns one page of undeleted types ordered by CREATE_TIME and sets recordcount to the
        /// total match count. The DICT_NAME filter is a substring match on dictName and is skipped
        /// when dictName is null or empty. Exceptions are logged, and the rows read so far are
        /// returned.
        /// </summary>
        public List<Model.SysDictType> LoadInfoList(string dictName, int pageSize, int PageIndex, out int recordcount)
        {
            List<Model.SysDictType> list = new List<Model.SysDictType>();
            recordcount = 0;
            try
            {
                StringBuilder sb = new StringBuilder();
                List<OracleParameter> paramList = new List<OracleParameter>();
                sb.Append("from SYS_DICT_TYPE where 1=1 AND DEL_FLAG=0 ");

                if (!string.IsNullOrEmpty(dictName))
                {
                    sb.Append(" and DICT_NAME like :DICT_NAME");
                    paramList.Add(new OracleParameter(":DICT_NAME", "%" + dictName + "%"));
                }

                // The count runs first because doOracleSql takes the total along with the page
                // index and size.
                using (OracleDataReader reader = OracleHelper.ExecuteReader("select count(*) as count " + sb.ToString(), OracleHelper.Connection, paramList.ToArray()))
                {
                    while (reader.Read())
                    {
                        recordcount = ReadCount(reader);
                    }
                }

                // The parameters are rebuilt from the first list, so this command gets its own
                // parameter objects.
                using (OracleDataReader reader = OracleHelper.ExecuteReader(PubConstant.doOracleSql(PageIndex, pageSize, recordcount, "select * " + sb.ToString() + " order by CREATE_TIME ").ToString(), OracleHelper.Connection, paramList.Select(p => new OracleParameter(p.ParameterName, p.Value)).ToArray()))
                {
                    while (reader.Read())
                    {
                        Model.SysDictType model = new Model.SysDictType();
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
        public List<Model.SysDictType> getAllList(Model.SysDictType bean)
        {
            // Unpaged list of undeleted types ordered by CREATE_TIME. A null bean throws inside
            // the try, so the method logs and returns an empty list.
            List<Model.SysDictType> list = new List<Model.SysDictType>();
            try
            {
                StringBuilder sb = new StringBuilder();
                List<OracleParameter> paramList = new List<OracleParameter>();
                sb.Append("from SYS_DICT_TYPE where 1=1 AND DEL_FLAG=0 ");

                if (!string.IsNullOrEmpty(bean.DictName))
                {
                    sb.Append(" and DICT_NAME like :DICT_NAME");
                    paramList.Add(new OracleParameter(":DICT_NAME", "%" + bean.DictName + "%"));
                }

                // Status -1 means any status except -1, NULL included; any other value is matched
                // exactly, e.g. 0 appends "AND STATUS = 0 ".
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
                        Model.SysDictType model = new Model.SysDictType();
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
        /// Inserts the nine listed columns, and DEL_FLAG is not supplied. Exceptions reach the
        /// caller, and true means at least one row was inserted.
        /// </summary>
        public bool Add(Model.SysDictType o)
        {
            StringBuilder strSql = new StringBuilder();
            strSql.Append("INSERT INTO SYS_DICT_TYPE ( ");
            strSql.Append(" DICT_ID, DICT_TYPE, DICT_NAME, STATUS, CREATE_BY, CREATE_TIME, UPDATE_BY, UPDATE_TIME, REMARK ");
            strSql.Append(" ) ");
            strSql.Append(" VALUES (:DICT_ID, :DICT_TYPE, :DICT_NAME, :STATUS, :CREATE_BY, :CREATE_TIME, :UPDATE_BY, :UPDATE_TIME, :REMARK ");
            strSql.Append("  ) ");

            string sql = strSql.ToString();
            return OracleHelper.ExecuteSql(sql, OracleHelper.Connection, new OracleParameter(":DICT_ID", o.DictId), new OracleParameter(":DICT_TYPE", o.DictType), new OracleParameter(":DICT_NAME", o.DictName), new OracleParameter(":STATUS", o.Status), new OracleParameter(":CREATE_BY", o.CreateBy), new OracleParameter(":CREATE_TIME", o.CreateTime), new OracleParameter(":UPDATE_BY", o.UpdateBy), new OracleParameter(":UPDATE_TIME", o.UpdateTime), new OracleParameter(":REMARK", o.Remark)) > 0;
        }

        /// <summary>
        /// 删除
        /// </summary>
        public bool Delete(Model.SysDictType o)
        {
            // Soft delete: rejects a null object or an empty DictId, otherwise marks the row
            // DEL_FLAG 2. SYS_DICT_DATA entries that use this type are not changed here.
            if (o == null || string.IsNullOrEmpty(o.DictId))
                return false;

            return OracleHelper.ExecuteSql("UPDATE SYS_DICT_TYPE SET DEL_FLAG = 2, UPDATE_BY=:UPDATE_BY, UPDATE_TIME=:UPDATE_TIME where DICT_ID=:DICT_ID", OracleHelper.Connection, new OracleParameter(":UPDATE_BY", o.UpdateBy), new OracleParameter(":UPDATE_TIME", o.UpdateTime), new OracleParameter(":DICT_ID", o.DictId)) > 0;
        }

        /// <summary>
        /// Rewrites every listed column of the row with DictId, CREATE_BY and CREATE_TIME included,
        /// so the caller must carry their existing values; DEL_FLAG is left unchanged.
        /// </summary>
        public bool Update(Model.SysDictType o)
        {
            OracleParameter[] oracleParameters = new OracleParameter[]{
new OracleParameter(":DICT_ID", o.DictId),
new OracleParameter(":DICT_TYPE", o.DictType),
new OracleParameter(":DICT_NAME", o.DictName),
new OracleParameter(":STATUS", o.Status),
new OracleParameter(":CREATE_BY", o.CreateBy),
new OracleParameter(":CREATE_TIME", o.CreateTime),
new OracleParameter(":UPDATE_BY", o.UpdateBy),
new OracleParameter(":UPDATE_TIME", o.UpdateTime),
new OracleParameter(":REMARK", o.Remark)};

            StringBuilder strSql = new StringBuilder();
            strSql.Append("UPDATE SYS_DICT_TYPE SET ");
            strSql.Append(" DICT_TYPE=:DICT_TYPE ");
            strSql.Append(" , DICT_NAME =:DICT_NAME ");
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
        /// An empty id or a miss returns an unfilled SysDictType, not null. Soft-deleted rows are
        /// found too, since DEL_FLAG is not checked.
        /// </summary>
        public Model.SysDictType GetByDictId(string dictId)
        {
            Model.SysDictType o = new Model.SysDictType();
            if (string.IsNullOrEmpty(dictId))
                return o;

            using (OracleDataReader reader = OracleHelper.ExecuteReader(string.Format("select * from SYS_DICT_TYPE where DICT_ID=:DICT_ID"), OracleHelper.Connection, new OracleParameter(":DICT_ID", dictId)))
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
        /// Returns the first row with this DICT_TYPE, deleted or not, and an unfilled object on a
        /// miss or an empty argument.
        /// </summary>
        public Model.SysDictType GetByDictType(string dictType)
        {
            Model.SysDictType o = new Model.SysDictType();
            if (string.IsNullOrEmpty(dictType))
                return o;

            using (OracleDataReader reader = OracleHelper.ExecuteReader(string.Format("select * from SYS_DICT_TYPE where DICT_TYPE=:DICT_TYPE"), OracleHelper.Connection, new OracleParameter(":DICT_TYPE", dictType)))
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
        public bool UpdateStatus(Model.SysDictType o)
        {
            // Changes only STATUS and the update audit columns; a null object or an empty DictId
            // returns false without a query.
            if (o == null || string.IsNullOrEmpty(o.DictId))
                return false;

            return OracleHelper.ExecuteSql("UPDATE SYS_DICT_TYPE SET STATUS=:STATUS, UPDATE_BY=:UPDATE_BY, UPDATE_TIME=:UPDATE_TIME where DICT_ID=:DICT_ID", OracleHelper.Connection, new OracleParameter(":STATUS", o.Status), new OracleParameter(":UPDATE_BY", o.UpdateBy), new OracleParameter(":UPDATE_TIME", o.UpdateTime), new OracleParameter(":DICT_ID", o.DictId)) > 0;
        }

        /// <summary>
        /// Counts SYS_DICT_DATA rows whose DICT_TYPE equals dictType. It has no DEL_FLAG filter, so
        /// soft-deleted entries are counted as well. count(*) yields a single row, so the loop
        /// reads that one value.
        /// </summary>
        public int SysDictTypeUseCount(string dictType)
        {
            string sql = string.Format("SELECT count(*) as Count  from SYS_DICT_DATA where DICT_TYPE=:DICT_TYPE ");
            List<OracleParameter> paramArr = new List<OracleParameter>();

            int count = 0;

            using (OracleDataReader reader = OracleHelper.ExecuteReader(sql.ToString(), OracleHelper.Connection,
               new OracleParameter(":DICT_TYPE", dictType)))
            {
                while (reader.Read())
                    count = ReadCount(reader);
            }
            return count;
        }

        /// <summary>
        /// Reads the count alias from the current row, passing 0 as the default to the wrapper.
        /// </summary>
        private int ReadCount(OracleDataReader reader)
        {
            OracleReaderWrapper orw = new OracleReaderWrapper(reader);
            return orw.GetInt("count", 0);
        }

        /// <summary>
        /// Fills o from the current row, with empty strings as the text defaults and 0 for DEL_FLAG
        /// and STATUS. It returns true in every case, so every fetched row is added.
        /// </summary>
        private bool ReadInfo(OracleDataReader reader, Model.SysDictType o)
        {
            OracleReaderWrapper orw = new OracleReaderWrapper(reader);
            o.DictId = orw.GetString("DICT_ID", "");
            o.DictType = orw.GetString("DICT_TYPE", "");
            o.DictName = orw.GetString("DICT_NAME", "");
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
