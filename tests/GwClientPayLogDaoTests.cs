/*
 * Exercises the client pay log DAO against GW_CLIENT_PAYLOG, which the constructor empties before
 * each test. The Recharge helper first asks GetPayReChargeID for an id, then inserts a recharge
 * carrying that id and returns it. The tests then read the record back, change its state and page
 * through one client's records. Ids are expected to rise by one per insert, so the test can
 * predict the order of the ids it gets back.
 */
using System;
using System.Linq;
using Model;
using Xunit;

namespace Dao.Tests
{
    public class GwClientPayLogDaoTests
    {
        private readonly GwClientPayLogDao dao = new GwClientPayLogDao();

        public GwClientPayLogDaoTests() => Db.Clear("GW_CLIENT_PAYLOG");

        private int Recharge(string sp, string client, int amount)
        {
            // The id is taken before the insert and placed in the record, so AddPayRecharge stores
            // the caller's id.
            int id = dao.GetPayReChargeID();
            Assert.True(dao.AddPayRecharge(new GwClientPayLog
            {
                PayLogID = id, SPID = sp, ClientID = client, ReceiverName = "Shop", Amount = amount, Balance = 5000000000L,
                Price = 3, PayMentID = 2, PayMentName = "alipay", State = 9, Remark = "top up"
            }));
            return id;
        }

        [Fact]
        public void RechargeGetAndUpdateState()
        {
            int id = Recharge("SP1", "C1", 100);
            // After a record with id is stored, the next id handed out is expected to be exactly
            // id + 1.
            Assert.Equal(id + 1, dao.GetPayReChargeID());

            GwClientPayLog p = dao.GetPay(id.ToString());
            // State comes back as 0 although 9 was passed, so the insert sets its own starting
            // state.
            Assert.Equal(("SP1", "C1", 100, 5000000000L, 3L, 2, "alipay", 0, "top up"),
                (p.SPID, p.ClientID, p.Amount, p.Balance, p.Price, p.PayMentID, p.PayMentName, p.State, p.Remark));
            Assert.True((DateTime.Now - p.CrateTime).Duration() < TimeSpan.FromMinutes(1));
            // No completion time is written on insert, and it reads back as DateTime.MinValue.
            Assert.Equal(DateTime.MinValue, p.ComppLeteTime);

            // Only PayLogID and State are filled in. The update is also expected to stamp the
            // completion time with the current time.
            Assert.True(dao.UpdatePayState(new GwClientPayLog { PayLogID = id, State = 1 }));
            p = dao.GetPay(id.ToString());
            Assert.Equal(1, p.State);
            Assert.True((DateTime.Now - p.ComppLeteTime).Duration() < TimeSpan.FromMinutes(1));
            // An unknown id makes the update return false. GetPay for a missing id returns an
            // object with null fields rather than null.
            Assert.False(dao.UpdatePayState(new GwClientPayLog { PayLogID = -5, State = 1 }));
            Assert.Null(dao.GetPay("0").SPID);
        }

        [Fact]
        public void ClientPayLogPagedBySpAndState()
        {
            int a = Recharge("SP1", "C1", 1), b = Recharge("SP2", "C1", 2), c = Recharge("SP1", "C1", 3);
            Recharge("SP1", "C2", 4);
            dao.UpdatePayState(new GwClientPayLog { PayLogID = c, State = 1 });

            int count;
            // The arguments are sp filter, state, client, count, page size and page index. An
            // empty sp and a state of -1 apply no filter, so all three C1 rows come back, newest
            // id first, and the C2 row is left out.
            Assert.Equal(new[] { c, b, a }, dao.GetClientIDPayLog("", -1, "C1", out count, 10, 1).Select(x => x.PayLogID));
            Assert.Equal(3, count);
            // With 3 matching rows and a page size of 2, page 2 holds only the third row, a.
            Assert.Equal(new[] { a }, dao.GetClientIDPayLog("", -1, "C1", out count, 2, 2).Select(x => x.PayLogID));
            Assert.Equal(new[] { c, a }, dao.GetClientIDPayLog("SP1", -1, "C1", out count, 10, 1).Select(x => x.PayLogID));
            // A null sp acts like an empty one. State 0 drops c, which was moved to state 1.
            Assert.Equal(new[] { b, a }, dao.GetClientIDPayLog(null, 0, "C1", out count, 10, 1).Select(x => x.PayLogID));
            // The two filters combine, and count follows the filtered rows rather than all of the
            // client's rows.
            Assert.Equal(new[] { a }, dao.GetClientIDPayLog("SP1", 0, "C1", out count, 10, 1).Select(x => x.PayLogID));
            Assert.Equal(1, count);
        }
    }
}
