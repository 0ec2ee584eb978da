/*
 * Exercises the price API end to end: each test seeds rows through Sql, calls endpoints through
 * Post, and checks the JSON that comes back against the seeded numbers. A store's price is a
 * label's latest price plus that store's sale and buy changes for the label. Most tests therefore
 * build a store with NewStore, insert a fresh price for label 23 with InsertPrice, and expect
 * price plus change. Token tests create a store API key, read and move its expiry, and check that
 * calls with the key are logged by caller address.
 */
using System;
using System.Linq;
using Xunit;
using static Tallarel.Api.Tests.Site;

namespace Tallarel.Api.Tests
{
    public class StoreJobsTests
    {
        // A store whose settings for label 23 raise the sale price by 1000 and lower the buy price by 300.
        private static int NewStore()
        {
            // The number serves as the store id; only the storelableprice row is written for it.
            int store = NewNumber();
            Sql("INSERT INTO storelableprice (storeid, lablepriceid, customname, pricechangessale, pricechangesbuy, statuslable) VALUES ($1, 23, 'دلار مغازه', 1000, -300, true)", store);
            return store;
        }

        [Fact]
        public void LableGivesItsIdAndNames()
        {
            var lable = Post("v1/lable/getlable/32")["lable"];
            Assert.Equal((32, "mesghal", "مثقال طلای آبشده"), ((int)lable["Id"], (string)lable["EnName"], (string)lable["FaName"]));
            // An unknown label id reports failure rather than an empty label.
            Assert.False((bool)Post("v1/lable/getlable/9999")["success"]);
        }

        [Fact]
        public void StoreLableGivesTheStoresOwnNameAndChanges()
        {
            // Store id 0 yields the label's own Persian name instead of a store's custom name.
            var own = Post("v1/lable/getStorelable/23/0")["lable"];
            Assert.Equal(("دلار", true), ((string)own["FaName"], (bool)own["StatusLable"]));

            var lable = Post($"v1/lable/getStorelable/23/{NewStore()}")["lable"];
            // The English name stays the label's, while the Persian name and both changes come
            // from the row NewStore inserted.
            Assert.Equal(("dollar", "دلار مغازه", 1000.0, -300.0), ((string)lable["EnName"], (string)lable["FaName"], (double)lable["PriceChangesSale"], (double)lable["PriceChangesBuy"]));
            // A fresh store number has no row for label 1, so the call fails.
            Assert.False((bool)Post($"v1/lable/getStorelable/1/{NewNumber()}")["success"]);
        }

        [Fact]
        public void ChannelsStorePriceAddsTheStoresChanges()
        {
            int store = NewStore();
            // The endpoint is addressed by the channel's returned id, not the store id; the
            // channel row links the two.
            int channel = (int)Sql("INSERT INTO channel (chatid, storeid) VALUES (-1000000000099, $1) RETURNING id", store);
            int price = NewNumber();
            InsertPrice(23, price);

            var entity = Post($"v1/store/GetLastPriceStore/{channel}/23")["entity"];
            // Each price gets only its own change.
            Assert.Equal((price + 1000.0, price - 300.0), ((double)entity["Sale"], (double)entity["Buy"]));
            // Channel id 0 matches no channel.
            Assert.False((bool)Post("v1/store/GetLastPriceStore/0/23")["success"]);
        }

        [Fact]
        public void StorePriceFollowsAnUpdatedHobab()
        {
            int store = NewStore();
            int price = NewNumber();
            InsertPrice(23, price);

            // UpdateHobab overwrites the store's changes: with price p, the later read gives p +
            // 200 and p - 100 instead of p + 1000 and p - 300.
            Assert.True((bool)Post("v1/store/UpdateHobab", new { storeId = store, lableId = 23, priceChangesSale = 200.0, priceChangesBuy = -100.0 })["success"]);
            var entity = Post($"v1/store/GetLastPriceStoreByStoreId/{store}/23")["entity"];
            Assert.Equal((price + 200.0, price - 100.0), ((double)entity["Sale"], (double)entity["Buy"]));
            // Label 1 has no row for this store, so the update answers with a message.
            Assert.Equal("رکوردی یافت نشد.", (string)Post("v1/store/UpdateHobab", new { storeId = store, lableId = 1 })["Message"]);
        }

        [Fact]
        public void StoreApiTokenIsCreatedReadAndExtended()
        {
            string token = (string)Post("store/insertapi/?storeId=5&expPerDate=1405/12/29&jsonArryayIds=[23]")["token"];
            int id = (int)Sql("SELECT id FROM storeapi WHERE token = $1", token);
            // The Persian-calendar expiry in the query string is stored as a Gregorian date.
            Assert.Equal(new DateTime(2027, 3, 20), (DateTime)Sql("SELECT expiredate FROM storeapi WHERE id = $1", id));

            var info = Post($"store/infostoreapi/{id}");
            Assert.Equal((token, "[23]", "1405/12/29"), ((string)info["token"], (string)info["jsonArryayIds"], (string)info["expireDateShamsi"]));

            Assert.True((bool)Post($"store/updateExpDateStoreApi?storeApiId={id}&expDate=1406/1/5")["success"]);
            // Month and day come back zero-padded.
            Assert.Equal("1406/01/05", (string)Post($"store/infostoreapi/{id}")["expireDateShamsi"]);
            Assert.False((bool)Post("store/infostoreapi/0")["success"]);
        }

        [Fact]
        public void StorePricesAnswerALiveTokenAndRefuseAnExpiredOne()
        {
            int store = NewStore();
            string token = (string)Post($"store/insertapi/?storeId={store}&expPerDate=1499/1/1&jsonArryayIds=[23]")["token"];
            int id = (int)Sql("SELECT id FROM storeapi WHERE token = $1", token);
            int price = NewNumber();
            InsertPrice(23, price);

            // The entity array has a single element because the store has a row for one label
            // only.
            var prices = Post("store/prices/", apiKey: token)["entity"].AsArray();
            Assert.Equal(("دلار مغازه", (price + 1000).ToString(), (price - 300).ToString()),
                ((string)prices.Single()["fa_slug"], (string)prices.Single()["price"], (string)prices.Single()["buyprice"]));
            // One call writes one log row, counted under the loopback address.
            Assert.Equal(1, (int)Sql("SELECT count FROM storeapilog WHERE storeapiid = $1 AND ip = '127.0.0.1'", id));

            // Moving the expiry into the past makes the same token be refused.
            Post($"store/updateExpDateStoreApi?storeApiId={id}&expDate=1400/1/1");
            Assert.Equal("توکن اشتباه میباشد.", (string)Post("store/prices/", apiKey: token)["Message"]);
            Assert.Equal("apikey تنظیم نشده است.", (string)Post("store/prices/")["Message"]);
        }

        [Fact]
        public void StoreApiTestLogsTheCaller()
        {
            var first = Post("api/StoreApi/test");
            var second = Post("api/StoreApi/test");
            Assert.True((bool)second["IsSuccess"]);
            // The third space-separated word of the first message is its request number, and the
            // second must be exactly one more, so no other call may reach the endpoint between
            // them.
            int count = int.Parse(((string)first["Message"]).Split(' ')[2]);
            Assert.StartsWith($"درخواست شماره {count + 1} از 127.0.0.1", (string)second["Message"]);
        }
    }
}
