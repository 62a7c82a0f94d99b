/*
 * Plain data holder for one carrier channel, with settable properties and no logic. Program builds
 * one with an id, name, access code, server address and ports, SP id and message format, leaves
 * every other property at its default (0 or null) and passes it to GwOpDao.Add.
 */
namespace Model
{
    /// <summary>
    /// A carrier channel (GW_OP): connection settings, message splitting and fee lengths, status
    /// and the blocklist pool it uses.
    /// </summary>
    public class GwOp
    {
        public int OpID { get; set; }
        public string OpName { get; set; }
        public int Threshold { get; set; }
        public string AccessCode { get; set; }
        public string ServerIp { get; set; }
        /// <summary>
        /// In Program, both channels share ServerPort 7890, while LocalPort is 9000 plus the id,
        /// for example 9101 for channel 101.
        /// </summary>
        public int ServerPort { get; set; }
        public string UserName { get; set; }
        public string SpID { get; set; }
        public string Password { get; set; }
        public int LocalPort { get; set; }
        public string DllPath { get; set; }
        public string ClassName { get; set; }
        public string ExtParams { get; set; }
        public int OpStatus { get; set; }
        public int OpError { get; set; }
        public string Remark { get; set; }
        public string WhiteSegments { get; set; }
        public string BlackSegments { get; set; }
        public int Priority { get; set; }
        public int UdhiMode { get; set; }
        public int MsgFormat { get; set; }
        public int FeeLongLength { get; set; }
        public int FeeShortLength { get; set; }
        public int SplitLength { get; set; }
        public int CurrentRate { get; set; }
        public int MaxConn { get; set; }
        public int ClearFixMode { get; set; }
        public string AlarmSetting { get; set; }
        public int SplitMode { get; set; }
        public int Price { get; set; }
        /// <summary>
        /// An int, so a channel that is never given a pool holds 0 here.
        /// </summary>
        public int BlackPoolID { get; set; }
    }
}
