/*
 * Stores the gateway settings as a single row in GW_SETTING, always the one with SETTING_ID 1, and
 * maps it to the GwSetting class. GetCurrentSetting reads that row and turns the three empty
 * profile strings into "{}". Update overwrites the editable columns of the same row. Both rely on
 * that row already existing, because neither method inserts it.
 */
using System;
using System.Text;

using Common;
using Oracle.DataAccess.Client;
namespace Dao
{
    public class GwSetting
    {

        public string SmtpProfile { get; set; }
        public string WxProfile { get; set; }
        public string SmsProfile { get; set; }

        public string CmSegments { get; set; }
        public string CuSegments { get; set; }
        public string CtSegments { get; set; }

        public string GwName { get; set; }

        /// <summary>
        /// Version is only ever read; Update has no parameter for it.
        /// </summary>
        public string Version { get; set; }

        public string BlackMoContent { get; set; }
          
    }

    public class GwSettingDao : IDisposable
    {

        /// <summary>  
        /// 更新设置信息
        /// </summary>  
        public bool Update(string wxProfile, string smtpProfile, string smsProfile, string cmSegments, string cuSegments, string ctSegments, string gwName, string blackMoContent)
        {
            string UpdateSql = @"UPDATE  GW_SETTING SET SMTP_PROFILE=:SMTP_PROFILE,WX_PROFILE = :WX_PROFILE,SMS_PROFILE=:SMS_PROFILE,
CM_SEGMENTS = :CM_SEGMENTS,CU_SEGMENTS=:CU_SEGMENTS,CT_SEGMENTS =:CT_SEGMENTS ,GW_NAME=:GW_NAME,BLACK_MO_CONTENT=:BLACK_MO_CONTENT
                WHERE SETTING_ID=1";
            OracleParameter[] AddSqlParams = new OracleParameter[]{             
				new OracleParameter("WX_PROFILE",wxProfile),
				new OracleParameter("SMTP_PROFILE",smtpProfile),
				new OracleParameter("SMS_PROFILE",smsProfile),
                new OracleParameter("CM_SEGMENTS",cmSegments),
                new OracleParameter("CU_SEGMENTS",cuSegments),
				new OracleParameter("CT_SEGMENTS",ctSegments),
				new OracleParameter("BLACK_MO_CONTENT",blackMoContent),
				new OracleParameter("GW_NAME",gwName)
            };
            return OracleHelper.ExecuteSql(UpdateSql, OracleHelper.Connection, AddSqlParams) > 0;
        
        }

        /// <summary>  
        /// 获得当前的设置信息
        /// </summary>  
        public GwSetting GetCurrentSetting()
        {
            GwSetting setting = new GwSetting();
            string GetSql = "SELECT * FROM GW_SETTING WHERE SETTING_ID=1";
            using (OracleDataReader dataReader = OracleHelper.ExecuteReader(GetSql, OracleHelper.Connection))
            {
                if (dataReader != null && dataReader.Read())
                {
                    OracleReaderWrapper reader = new OracleReaderWrapper(dataReader);
                    setting.SmtpProfile=FormatJson(reader.GetString("SMTP_PROFILE", ""));
                    setting.WxProfile = FormatJson(reader.GetString("WX_PROFILE", ""));
                    setting.SmsProfile = FormatJson(reader.GetString("SMS_PROFILE", ""));
                    setting.CmSegments = reader.GetString("CM_SEGMENTS", "");
                    setting.CuSegments = reader.GetString("CU_SEGMENTS", "");
                    setting.CtSegments = reader.GetString("CT_SEGMENTS", "");
                    setting.GwName = reader.GetString("GW_NAME", "");
                    setting.Version = reader.GetString("VERSION", "");
                    setting.BlackMoContent = reader.GetString("BLACK_MO_CONTENT", "");

                    
                }
            }
            return setting;
        }

        /// <summary>
        /// Turns a null or empty profile into the empty JSON object "{}", so for example "" becomes
        /// "{}". Any other text is returned unchanged and is not checked for valid JSON.
        /// </summary>
        private string FormatJson(string v)
        {
            if (string.IsNullOrEmpty(v))
                return "{}";
            return v;
        }

        public void Dispose()
        {
        }
    }
}
