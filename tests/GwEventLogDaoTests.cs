/*
 * Checks GetOpStatus, which reads channel warning events for the web from GW_EVENT_LOG, adds
 * channel names from GW_OP, and returns each row as a dictionary keyed by field name. The Event
 * helper writes rows directly with SQL, with an event time one hour before the handle time. The
 * tests check which events are kept, their order, and a condition passed in as raw SQL.
 */
using System;
using System.Linq;
using Oracle.DataAccess.Client;
using Xunit;

namespace Dao.Tests
{
    public class GwEventLogDaoTests
    {
        public GwEventLogDaoTests() => Db.Clear("GW_EVENT_LOG", "GW_OP");

        /// <summary>
        /// CONTENT is "slow " plus the id, which lets the assertions tell rows apart by content
        /// alone.
        /// </summary>
        private static void Event(int id, string type, string to, int opId, int flag, DateTime handled) =>
            Db.Run("INSERT INTO GW_EVENT_LOG(EVENT_ID, ASSIGNED_TO, EVENT_TYPE, CONTENT, EVENT_TIME, HANDLE_FLAG, HANDLE_TIME, OP_ID, AP_ID, CLIENT_ID, SP_ID) " +
                "VALUES(:ID, :TO_, :T, :C, :ET, :F, :HT, :OP, :AP, :CL, :SP)",
                new OracleParameter(":ID", id), new OracleParameter(":TO_", to), new OracleParameter(":T", type), new OracleParameter(":C", "slow " + id),
                new OracleParameter(":ET", handled.AddHours(-1)), new OracleParameter(":F", flag), new OracleParameter(":HT", handled),
                new OracleParameter(":OP", opId), new OracleParameter(":AP", 5), new OracleParameter(":CL", "C1"), new OracleParameter(":SP", "SP1"));

        [Fact]
        public void OpWarningsForTheWebWithChannelNames()
        {
            Db.Run("INSERT INTO GW_OP(OP_ID, OP_NAME) VALUES(:ID, :N)", new OracleParameter(":ID", 1), new OracleParameter(":N", "mobile one"));
            DateTime t = new DateTime(2024, 5, 1, 12, 0, 0);
            Event(1, "OPWARING", "WEB", 1, 1, t.AddHours(2));
            Event(2, "OPWARING", "WEB", 1, 0, t);
            Event(3, "OPWARING", "WEB", 9, 0, t.AddHours(1));
            Event(4, "TRANSFER", "WEB", 1, 0, t);
            Event(5, "OPWARING", "SMEXC", 1, 0, t);

            // Event 4 has another type and event 5 is assigned to SMEXC. Only OPWARING events
            // assigned to WEB are expected back.
            var rows = GwEventLogDao.Instance.GetOpStatus("");
            // unhandled first, then the latest handle time
            Assert.Equal(new[] { "slow 3", "slow 2", "slow 1" }, rows.Select(r => r["content"]));
            // Channel 9 has no GW_OP row but is still listed, with "" as its name.
            Assert.Equal(("", 9), (rows[0]["opName"], rows[0]["opId"]));
            var r2 = rows[1];
            Assert.Equal(("mobile one", 5, "C1", "SP1", "OPWARING", 0, t, t.AddHours(-1)),
                (r2["opName"], r2["apId"], r2["clientId"], r2["spId"], r2["eventType"], r2["handleFlag"], r2["handleTime"], r2["eventTime"]));

            // The argument is appended to the query's conditions as SQL text, using GEL as the
            // event log table's alias.
            Assert.Equal("slow 1", Assert.Single(GwEventLogDao.Instance.GetOpStatus(" AND GEL.HANDLE_FLAG = 1"))["content"]);
        }

        [Fact]
        public void NoHandleTimeSortsFirstGoingDownAsInOracle()
        {
            DateTime t = new DateTime(2024, 5, 1, 12, 0, 0);
            Event(1, "OPWARING", "WEB", 1, 0, t);
            Event(2, "OPWARING", "WEB", 1, 0, t);
            // With both flags at 0, event 2's null handle time puts it ahead of event 1. This
            // matches Oracle's default of placing nulls first in a descending sort.
            Db.Run("UPDATE GW_EVENT_LOG SET HANDLE_TIME = NULL WHERE EVENT_ID = :ID", new OracleParameter(":ID", 2));
            Assert.Equal(new[] { "slow 2", "slow 1" }, GwEventLogDao.Instance.GetOpStatus("").Select(r => r["content"]));
        }
    }
}
