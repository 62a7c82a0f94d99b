/*
 * Holds one signature setup: a normalized signature list, an SpID, a ClientID and a numeric check
 * mode, plus a helper that turns the mode into display text.
 */
using System;
using Oracle.DataAccess.Client;
using Common;

namespace Dao
{
    public class SpSignatureInfo
    {
        private string _Signatures;
        public string Signatures
        {
            get
            {
                return _Signatures;
            }
            set
            {
                if (value == null) value = string.Empty;
                // Comma, semicolon, full-width semicolon, CR, LF and tab all separate entries, and
                // empty pieces are dropped, so "A,B;;C" is stored as "A\nB\nC"; null is stored as
                // an empty string.
                _Signatures = string.Join("\n", value.Split(",;；\r\n\t".ToCharArray(), StringSplitOptions.RemoveEmptyEntries));
            }
        }

        public string SpID { get; set; }
        /// 签名验证模式(0:不校验签名;1：后置签名;2:前置签名;3：混合签名）
        public int SignatureMode { get; set; }

        public string ClientID { get; set; }

        /// <summary>
        /// Only 0 to 3 have texts; any other value, negatives included, gives "--".
        /// </summary>
        public static string GetSignatureModeText(int n)
        {
            if (n == 0) return "不校验签名";
            else if (n == 1) return "校验后置签名";
            else if (n == 2) return "校验前置签名";
            else return n == 3 ? "混合校验签名" : "--";
        }
    }
}
