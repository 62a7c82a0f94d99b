/*
 * Manages phone-number segment records in GW_MOBILEAREA, each holding a segment with its city,
 * province and card type. It offers a paged filtered search, a distinct province list, a lookup by
 * ID, an insert and an update. The paged search first counts matching rows through ReadCount, then
 * runs a page query built by PubConstant.doOracleSql with the same parameter array. Every row is
 * mapped into a GwMobileArea by ReadInfo, and all statements run through OracleHelper on its
 * shared Connection. ReadCount turns any read error into a logged zero, and Dispose does nothing.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Text;
using Common;
using Model;
using Oracle.DataAccess.Client;

namespace Dao
{
    public class GwMobileAreaDao : IDisposable
    {
        #region 归属地查询及管理
        /// <summary>
        /// 根据手机号的归属地管理页面查询 归属地
        /// </summary>
        /// <param name="recordcount"></param>
        /// <param name="pageSize"></param>
        /// <param name="PageIndex"></param>
        /// <returns></returns>
        public List<GwMobileArea> MobilAreaPageList(string mobileSegment, string city, string province, string cardType, out int recordcount, int pageSize, int PageIndex)
        {
            List<GwMobileArea> list = new List<GwMobileArea>();
            recordcount = 0;

            try
            {

                StringBuilder sbSql = new StringBuilder();
                sbSql.Append("from GW_MOBILEAREA where 1=1");

                // There is one slot per possible filter; a slot stays null when its filter is
                // unused, and the same array is passed to both queries.
                OracleParameter[] parameters = new OracleParameter[4];

                if (!string.IsNullOrEmpty(mobileSegment))
                {
                    parameters[0] = new OracleParameter(":MOBILE_SEGMENT", OracleDbType.Varchar2); ;
                    // The segment is matched anywhere in MOBILE_SEGMENT. For example, 139 becomes
                    // %139% and matches both 1391234 and 1861390.
                    parameters[0].Value = "%" + mobileSegment + "%";
                    sbSql.Append(" and MOBILE_SEGMENT like :MOBILE_SEGMENT");
                }
                if (!string.IsNullOrEmpty(city))
                {
                    parameters[1] = new OracleParameter(":CITY", OracleDbType.Varchar2); ;
                    parameters[1].Value = city;
                    // City and province must match exactly, unlike the substring match on the
                    // segment.
                    sbSql.Append(" and CITY=:CITY ");
                }
                if (!string.IsNullOrEmpty(province))
                {
                    parameters[2] = new OracleParameter(":PROVINCE", OracleDbType.Varchar2); ;
                    parameters[2].Value = province;
                    sbSql.Append(" and PROVINCE=:PROVINCE ");
                }
                if (!string.IsNullOrEmpty(cardType))
                {
                    parameters[3] = new OracleParameter(":CARD_TYPE", OracleDbType.Varchar2); ;
                    parameters[3].Value =cardType;
                    sbSql.Append(" and CARD_TYPE=:CARD_TYPE");
                }

                using (OracleDataReader odr = Common.OracleHelper.ExecuteReader("select count(*) as count " + sbSql.ToString(), Common.OracleHelper.Connection, parameters))
                {
                    while (odr.Read())
                    {
                        // If ReadCount fails, it gives 0, and that zero total is then passed into
                        // the page query.
                        recordcount = ReadCount(odr);
                    }
                }

                //查询记录
                using (OracleDataReader dr = Common.OracleHelper.ExecuteReader(PubConstant.doOracleSql(PageIndex, pageSize, recordcount, "select * " + sbSql.ToString()).ToString(), Common.OracleHelper.Connection, parameters))
                {
                    while (dr.Read())
                    {
                        GwMobileArea item = new GwMobileArea();
                        if (ReadInfo(dr, item))
                            list.Add(item);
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
        /// 返回归属地列表
        /// </summary>
        /// <returns></returns>
        public List<GwMobileArea> GetMobilAreaList()
        {
            // The query returns only the PROVINCE column, with one row per distinct value, and
            // each row is passed through ReadInfo.
            string getSQL = "SELECT distinct PROVINCE FROM GW_MOBILEAREA";
            List<GwMobileArea> list = new List<GwMobileArea>();
           
            using (OracleDataReader reader = OracleHelper.ExecuteReader(getSQL, OracleHelper.Connection))
            {
                while (reader.Read())
                {
                    GwMobileArea item = new GwMobileArea();
                    if (ReadInfo(reader, item))
                        list.Add(item);
                }
            }
           
            return list;
        }

        /// <summary>
        /// 更新归属地信息
        /// </summary>
        /// <param name="o"></param>
        /// <returns></returns>
        public bool UpdateMobileArea(GwMobileArea o)
        {
            // LAST_UPDATE_TIME is set to the database time rather than o.LastUpdateTime, and
            // IS_DELETED is left unchanged. The result is true when a row with o.ID existed.
            return OracleHelper.ExecuteSql("update GW_MOBILEAREA set MOBILE_SEGMENT=:MOBILE_SEGMENT,CITY=:CITY,PROVINCE=:PROVINCE,CARD_TYPE=:CARD_TYPE,LAST_UPDATE_TIME=sysdate where ID=:ID", OracleHelper.Connection,
            new OracleParameter(":ID", o.ID),
            new OracleParameter(":MOBILE_SEGMENT", o.MobileSegment),
            new OracleParameter(":CITY", o.City),
            new OracleParameter(":PROVINCE", o.Province),
            new OracleParameter(":CARD_TYPE", o.CardType)
            ) > 0;
        }
        /// <summary>
        /// 根据归属地ID 查询归属地
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public GwMobileArea GetMobileArea(int id)
        {
            // There is no guard on id here; an id that matches no row yields a freshly constructed
            // GwMobileArea.
            GwMobileArea item = new GwMobileArea();

            //查询记录
            using (OracleDataReader reader = OracleHelper.ExecuteReader("SELECT * FROM GW_MOBILEAREA WHERE ID=:ID", OracleHelper.Connection, new OracleParameter(":ID", id)))
            {
                if (reader.Read())
                {
                    if (!ReadInfo(reader, item))
                        throw new Exception("ReadInfo发生异常");
                    return item;
                }
            }
            return item;
        }
        #endregion

        #region 公共方法
        public bool AddMobileArea(GwMobileArea item)
        {
            // ID comes from GW_MOBILEAREA_ID_SEQ and LAST_UPDATE_TIME from sysdate, so item.ID and
            // item.LastUpdateTime are not stored. IS_DELETED is taken from the item.
            return OracleHelper.ExecuteSql("INSERT INTO GW_MOBILEAREA(ID,MOBILE_SEGMENT,CITY,PROVINCE,CARD_TYPE,LAST_UPDATE_TIME,IS_DELETED) VALUES(GW_MOBILEAREA_ID_SEQ.NEXTVAL,:MOBILE_SEGMENT,:CITY,:PROVINCE,:CARD_TYPE,            sysdate,:IS_DELETED)", OracleHelper.Connection,
            new OracleParameter(":MOBILE_SEGMENT", item.MobileSegment),
            new OracleParameter(":CITY", item.City),
            new OracleParameter(":PROVINCE", item.Province),
            new OracleParameter(":CARD_TYPE", item.CardType),
            new OracleParameter(":IS_DELETED", item.IsDeleted)
            ) > 0;

        }
        /// <summary>
        /// 读取归属地信息
        /// </summary>
        /// <param name="reader"></param>
        /// <param name="o"></param>
        /// <returns></returns>
        private bool ReadInfo(OracleDataReader reader, GwMobileArea o)
        {
            var r = new OracleReaderWrapper(reader);
            o.ID = r.GetInt("ID", 0);
            o.MobileSegment = r.GetString("MOBILE_SEGMENT","");
            o.City = r.GetString("CITY", "");
            o.Province = r.GetString("PROVINCE", "");
            o.CardType = r.GetString("CARD_TYPE", "");
            o.LastUpdateTime = r.GetDateTime("LAST_UPDATE_TIME");
            o.IsDeleted = r.GetInt("IS_DELETED", 0);
            return true;
        }

        /// <summary>
        /// The value is read from the column aliased count in the count query. Any exception is
        /// logged and becomes 0, so the search continues instead of failing.
        /// </summary>
        private int ReadCount(OracleDataReader reader)
        {
            try
            {
                var r = new OracleReaderWrapper(reader);
                return r.GetInt("count", 0);
               

            }
            catch (Exception e)
            {
                LogHelper.Error(e);
                return 0;
            }
        }
        public void Dispose()
        {
        } 
        #endregion

        
    }
}
