/*
 * Tests the DAO for mobile number segment areas on GW_MOBILEAREA: add, read by id, update,
 * filtered paging and the province list. AddMobileArea only reports success, so the IdOf helper
 * looks up the new row's ID by its segment. The constructor empties the table before each test.
 */
using System;
using System.Linq;
using Model;
using Oracle.DataAccess.Client;
using Xunit;

namespace Dao.Tests
{
    public class GwMobileAreaDaoTests
    {
        private readonly GwMobileAreaDao dao = new GwMobileAreaDao();

        public GwMobileAreaDaoTests() => Db.Clear("GW_MOBILEAREA");

        private void Add(string segment, string city, string province, string card) =>
            Assert.True(dao.AddMobileArea(new GwMobileArea { MobileSegment = segment, City = city, Province = province, CardType = card }));

        /// <summary>
        /// The lookup only makes sense when the segment is unique among the rows the test inserted.
        /// </summary>
        private static int IdOf(string segment) =>
            Convert.ToInt32(Db.Scalar("SELECT ID FROM GW_MOBILEAREA WHERE MOBILE_SEGMENT=:S", new OracleParameter(":S", segment)));

        [Fact]
        public void AddGetUpdate()
        {
            Add("1380571", "Hangzhou", "Zhejiang", "mobile");

            GwMobileArea area = dao.GetMobileArea(IdOf("1380571"));
            Assert.Equal(("1380571", "Hangzhou", "Zhejiang", "mobile"), (area.MobileSegment, area.City, area.Province, area.CardType));
            // The add is expected to stamp LastUpdateTime with the current time, so the value must
            // be within five minutes of now.
            Assert.True((DateTime.Now - area.LastUpdateTime).TotalMinutes < 5);

            area.MobileSegment = "1390571";
            area.City = "Ningbo";
            // The update is keyed by area.ID. Province was not changed and is expected to stay
            // "Zhejiang".
            Assert.True(dao.UpdateMobileArea(area));
            GwMobileArea back = dao.GetMobileArea(area.ID);
            Assert.Equal(("1390571", "Ningbo", "Zhejiang"), (back.MobileSegment, back.City, back.Province));
        }

        [Fact]
        public void PageFiltersAndProvinces()
        {
            Add("1380571", "Hangzhou", "Zhejiang", "mobile");
            Add("1380574", "Ningbo", "Zhejiang", "mobile");
            Add("1860100", "Beijing", "Beijing", "unicom");
            Add("0138999", "Beijing", "Beijing", "mobile");

            int count;
            // The arguments are segment, city, province, card type, count, page size and page
            // index. Empty strings apply no filter.
            Assert.Equal(4, dao.MobilAreaPageList("", "", "", "", out count, 10, 1).Count);
            Assert.Equal(4, count);
            // the segment matches anywhere in the stored value
            Assert.Equal(3, dao.MobilAreaPageList("138", "", "", "", out count, 10, 1).Count);
            Assert.Equal("Ningbo", Assert.Single(dao.MobilAreaPageList("", "Ningbo", "", "", out count, 10, 1)).City);
            // The filters combine: "138", Beijing and mobile together leave only 0138999.
            Assert.Equal("0138999", Assert.Single(dao.MobilAreaPageList("138", "", "Beijing", "mobile", out count, 10, 1)).MobileSegment);
            Assert.Equal("1860100", Assert.Single(dao.MobilAreaPageList("", "", "", "unicom", out count, 10, 1)).MobileSegment);
            // page 2 of 3-row pages holds the last row
            Assert.Single(dao.MobilAreaPageList("", "", "", "", out count, 3, 2));
            // count is the total number of matching rows, not the number of rows on the returned
            // page.
            Assert.Equal(4, count);

            // GetMobilAreaList gives one entry per distinct province, so the four rows collapse to
            // two. Order is not asserted, so the names are sorted first.
            Assert.Equal(new[] { "Beijing", "Zhejiang" }, dao.GetMobilAreaList().Select(a => a.Province).OrderBy(p => p));
        }
    }
}
