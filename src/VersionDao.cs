/*
 * Reads the first row of SYS_SYSTEM through OracleHelper and returns its first column, or null
 * when that value isn't a string.
 */
using System;
using Oracle.DataAccess.Client;
using Common;

namespace Dao
{
    public class VersionDao : IDisposable
    {
        public void Dispose()
        {
        }

        /// <summary>
        /// 获取Platform平台版本
        /// </summary>
        public string GetVersion()
        {
            return OracleHelper.ExecuteScalar("SELECT * FROM SYS_SYSTEM WHERE ROWNUM =1",
                OracleHelper.Connection) as string;
        }
    }
}
