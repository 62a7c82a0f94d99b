/*
 * Pages through the GW_RM_RESEND table, newest REPORT_TIME first. LoadGwRmSendList counts all
 * rows, then runs the page query built by PubConstant.doOracleSql from that total, turning each
 * row into a GwRmResend through ReadInfo.
 */
using System;
using System.Collections.Generic;
using Common;
using Oracle.DataAccess.Client;
using Model;
using System.Text;
using System.Data;

namespace Dao
{
    /**
     * 报表数据
     */
    public class GwRmResendDao : IDisposable
    {
        /**
       * 分页加载重发记录列表
       * pageIndex,pageSize 输入第几页,每页显示的数量
       * recordcount 记录总数
       */
        public List<GwRmResend> LoadGwRmSendList(string sDate, out int recordcount, int pageSize, int PageIndex)
        {
            List<GwRmResend> infoList = new List<GwRmResend>();
            // Set before the try, so a failed count leaves recordcount at 0.
            recordcount = 0;
            try
            {
                // The same text serves the count and the page query. Ordering the page query by
                // REPORT_TIME DESC puts the newest records on the first page.
                string strSql = " FROM GW_RM_RESEND";
                using (OracleDataReader reader = OracleHelper.ExecuteReader("select count(*) as count " + strSql.ToString(), OracleHelper.Connection))
                {
                    while (reader.Read())
                        recordcount = ReadCount(reader);
                }
                using (OracleDataReader reader = OracleHelper.ExecuteReader(PubConstant.doOracleSql(PageIndex, pageSize, recordcount, "select * " + strSql.ToString() + " ORDER BY REPORT_TIME DESC").ToString(), OracleHelper.Connection))
                {
                    GwRmResend st;
                    while (reader.Read())
                    {
                        st = new GwRmResend();
                        if (ReadInfo(reader, st)) infoList.Add(st);
                    }

                }
            }
            catch (Exception e)
            {
                // Any failure is logged, and the rows read so far are returned instead of an
                // exception.
                LogHelper.Error(e);
                return infoList;
            }
            return infoList;
        }

        //返回条数
        private int ReadCount(OracleDataReader reader)
        {
            // A failed read of the count is logged and becomes 0 instead of reaching
            // LoadGwRmSendList's catch, so the page query still runs with a total of 0.
            OracleReaderWrapper wrapper = new OracleReaderWrapper(reader);
            int count;
            try
            {
                count = wrapper.GetInt("count", 0);
            }
            catch (Exception e)
            {
                LogHelper.Error(e);
                return 0;
            }
            return count;
        }

        /// <summary>
        /// SUBMIT_TIME and DONE_TIME are read as strings, while REPORT_TIME is read as a DateTime.
        /// The method always returns true, so every row is kept.
        /// </summary>
        private bool ReadInfo(OracleDataReader reader, GwRmResend o)
        {
            OracleReaderWrapper wrapper = new OracleReaderWrapper(reader);
            o.APMID = wrapper.GetString("AP_MID", string.Empty);
            o.OPMID = wrapper.GetString("OP_MID", string.Empty);
            o.ClientID = wrapper.GetString("CLIENT_ID", string.Empty);
            o.SPID = wrapper.GetString("SP_ID", string.Empty);
            o.ApID = wrapper.GetInt("AP_ID", 0);
            o.OpID = wrapper.GetInt("OP_ID", 0);
            o.AccessCode = wrapper.GetString("ACCESS_CODE","");
            o.Mobile = wrapper.GetString("MOBILE","");
            o.Stat = wrapper.GetString("STAT","");
            o.SubmitTime = wrapper.GetString("SUBMIT_TIME","");
            o.DoneTime = wrapper.GetString("DONE_TIME","");
            o.ReportTime = wrapper.GetDateTime("REPORT_TIME");
            o.ExtMsg = wrapper.GetString("EXT_MSG","");
            return true;
        }

        public void Dispose()
        {
        }
    }
}
