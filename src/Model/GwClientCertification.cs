/*
 * Plain data holder for one certification upload, with settable properties and no logic of its
 * own.
 */
using System;

namespace Model
{
    /// <summary>
    /// A client certification upload (GW_CLIENT_CERTIFICATION).
    /// </summary>
    public class GwClientCertification
    {
        public int Id { get; set; }
        public string Client_ID { get; set; }
        public string Certificate_Path { get; set; }
        public int Client_Classes { get; set; }
        public int Audit_Status { get; set; }
        /// <summary>
        /// Both times are non-nullable DateTime, so a new object holds DateTime.MinValue in each
        /// until it is set.
        /// </summary>
        public DateTime Certification_Time { get; set; }
        public string Operator { get; set; }
        public DateTime Upload_Time { get; set; }
        public string Remark { get; set; }
    }
}
