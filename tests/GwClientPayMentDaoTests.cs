/*
 * Takes payment-method records through add, list, read, update, enabled-only listing and delete,
 * on a GW_CLIENT_PAYMENT table that the constructor empties.
 */
using System.Linq;
using Model;
using Xunit;

namespace Dao.Tests
{
    public class GwClientPayMentDaoTests
    {
        private readonly GwClientPayMentDao dao = new GwClientPayMentDao();

        public GwClientPayMentDaoTests() => Db.Clear("GW_CLIENT_PAYMENT");

        /// <summary>
        /// Every record is given PayMentID 999, but the test expects Add to ignore it and assign
        /// its own consecutive ids.
        /// </summary>
        private static GwClientPayMent Pay(string name, int enabled) =>
            new GwClientPayMent { PayMentID = 999, PayMentName = name, ReceiverName = "Shop", Account = "acc@" + name, PartnerID = "2088", Key = "k-" + name, IsEnabled = enabled };

        [Fact]
        public void AddGetUpdateListDelete()
        {
            Assert.True(dao.Add(Pay("alipay", 0)));
            Assert.True(dao.Add(Pay("bank", 1)));
            // Sorting by id gives a fixed order, so the names can be matched in insert order.
            GwClientPayMent[] all = dao.LoadPayList().OrderBy(x => x.PayMentID).ToArray();
            Assert.Equal(new[] { "alipay", "bank" }, all.Select(x => x.PayMentName));
            Assert.Equal(all[0].PayMentID + 1, all[1].PayMentID);
            Assert.NotEqual(999, all[0].PayMentID);

            GwClientPayMent p = dao.GetPayMentInfo(all[0].PayMentID);
            Assert.Equal(("alipay", "Shop", "acc@alipay", "2088", "k-alipay", 0), (p.PayMentName, p.ReceiverName, p.Account, p.PartnerID, p.Key, p.IsEnabled));
            // Only the record with IsEnabled 0 appears in the enabled list, so 0 is the value that
            // counts as enabled there.
            Assert.Equal("alipay", dao.LoadPayEnabledList().Single().PayMentName);

            p.Key = "new-key";
            p.IsEnabled = 1;
            Assert.True(dao.Update(p));
            p = dao.GetPayMentInfo(p.PayMentID);
            Assert.Equal(("new-key", 1), (p.Key, p.IsEnabled));
            // After IsEnabled is set to 1, the only record drops out of the enabled list.
            Assert.Empty(dao.LoadPayEnabledList());

            Assert.True(dao.Delete(p.PayMentID));
            // A second delete finds no row and returns false. GetPayMentInfo then returns an
            // object whose name is null rather than null itself.
            Assert.False(dao.Delete(p.PayMentID));
            Assert.Null(dao.GetPayMentInfo(p.PayMentID).PayMentName);
        }
    }
}
