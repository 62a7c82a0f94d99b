/*
 * Writes client certification records into GW_CLIENT_CERTIFICATION through OracleHelper's shared
 * connection. It also holds a private mapper from a reader row to a GwClientCertification.
 */
using System.Text;
using Common;
using Oracle.DataAccess.Client;
using System.Data;
using Model;

namespace Dao
{
    public class GwClientCertificationDao
    {
        /// <summary>
        /// No ID column is inserted, so item.Id is not written. Returns true when a row is
        /// inserted.
        /// </summary>
        public bool Insert(GwClientCertification item)
        {
            return OracleHelper.ExecuteSql("INSERT INTO GW_CLIENT_CERTIFICATION(CLIENT_ID,CERTIFICATE_PATH,CLIENT_CLASSES,AUDIT_STATUS,CERTIFICATION_TIME,OPERATOR,UPLOAD_TIME,REMARK) VALUES(:CLIENTID,:CERTIFICATE_PATH,:CLIENT_CLASSES,:AUDIT_STATUS,:CERTIFICATION_TIME,:OPERATOR,:UPLOAD_TIME,:REMARK)",
                OracleHelper.Connection,
                new OracleParameter(":CLIENTID", item.Client_ID),
                new OracleParameter(":CERTIFICATE_PATH", item.Certificate_Path),
                new OracleParameter(":CLIENT_CLASSES", item.Client_Classes),
                new OracleParameter(":AUDIT_STATUS", item.Audit_Status),
                new OracleParameter(":CERTIFICATION_TIME", item.Certification_Time),
                new OracleParameter(":OPERATOR", item.Operator),
                new OracleParameter(":REMARK", item.Remark),
                new OracleParameter(":UPLOAD_TIME", item.Upload_Time)
                )>0;
        }
        /// <summary>
        /// Fills every field from the current row, with 0 or "" defaults for numbers and strings;
        /// the two dates are read with no default argument. Always returns true.
        /// </summary>
        private bool ReadInfo(OracleDataReader reader, GwClientCertification o)
        {
            OracleReaderWrapper wapper = new OracleReaderWrapper(reader);
            o.Id = wapper.GetInt("ID", 0);
            o.Client_ID = wapper.GetString("CLIENT_ID", "");
            o.Certificate_Path = wapper.GetString("Certificate_Path", "");
            o.Client_Classes = wapper.GetInt("Client_Classes", 0);
            o.Audit_Status = wapper.GetInt("Audit_Status", 0);
            o.Certification_Time = wapper.GetDateTime("Certification_Time");
            o.Operator = wapper.GetString("Operator", "");
            o.Upload_Time = wapper.GetDateTime("Upload_Time");
            o.Remark = wapper.GetString("Remark", "");
            return true;
        }
    }
}
