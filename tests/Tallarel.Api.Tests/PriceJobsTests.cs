using System;
using System.Linq;
using System.Text.Json.Nodes;
using Xunit;
using static Tallarel.Api.Tests.Site;

namespace Tallarel.Api.Tests
{
    public class PriceJobsTests
    {
        [Fact]
        public void ConnectionChecksAnswer()
        {
            Assert.Equal("Ok", (string)Get("v1/m/tc/")["message"]);
            foreach (var path in new[] { "v1/notif/Insert", "v1/notif/GetAll", "v1/notif/IsRead" })
                Assert.True((bool)Post(path)["success"]);
        }

        [Fact]
        public void InsertOfMesghalDerivesEveryCalcGoldLabelRounded()
        {
            Assert.True((bool)InsertPrice(32, 20000000)["success"]);

            var expected = new (string slug, double price)[]
            {
                ("mesghal_18", 21277000), ("mesghal_20", 23631000), ("mesghal_21", 24823000), ("Gram_18", 4617000),
                ("Gram_24", 6155000), ("Gram_20", 5128000), ("Gram_21", 5387000), ("Geram_Shemsh_995", 6125000),
                ("ArzesheTalaeeSekeh", 44988000), ("Sek_Tamam", 44988000), ("TavizMotefaregheh", 4548000),
                ("KharidMotefaregheh", 4525000), ("Sekeh_Tamam_QeireBanki", 45055000), ("Sekeh_nim_QeireBanki", 22527000),
                ("Sekeh_rob_QeireBanki", 11264000),
            };
            foreach (var (slug, price) in expected)
                Assert.Equal(price, double.Parse((string)Report(slug)["price"]));
        }

        [Fact]
        public void InsertOfOunceOrDollarDerivesWorldGold()
        {
            InsertPrice(23, 50000);
            InsertPrice(1, 2000);
            // 50,000 x 2,000 / 9.57 = 10,449,321, rounded to the nearest 1000.
            Assert.Equal("10449000", (string)Report("world_gold")["price"]);
        }

        [Fact]
        public void InsertOfLable59FromAnotherSourceDerivesThatSourcesLables()
        {
            int source = (int)Sql("INSERT INTO pricesource (name, isdefault) VALUES ('test', false) RETURNING id");
            int store = NewNumber();
            Sql("INSERT INTO storelableprice (storeid, lablepriceid, customname, pricechangessale, pricechangesbuy, pricesourceid) VALUES ($1, 40, 'm18', 0, 0, $2)", store, source);

            InsertPrice(59, 20000000, source);

            var entity = Post($"v1/store/GetLastPriceStoreByStoreId/{store}/40")["entity"];
            Assert.Equal(21277000, (double)entity["Sale"]);
        }

        [Fact]
        public void InsertRefusesAnUnknownLable()
        {
            var answer = InsertPrice(9999, 100);
            Assert.False((bool)answer["success"]);
            Assert.Equal("لیبل یافت نشد.", (string)answer["message"]);
        }

        [Fact]
        public void PriceReportGivesDiffAndDirectionAgainstThePreviousPrice()
        {
            double first = NewNumber();
            InsertPrice(1, first);
            InsertPrice(1, first + 50);
            var up = Report("ounce");
            Assert.Equal((first + 50).ToString(), (string)up["price"]);
            Assert.Equal(first.ToString(), (string)up["pre_price"]);
            Assert.Equal("50", (string)up["diff"]);
            Assert.Equal("up", (string)up["direction"]);

            InsertPrice(1, first);
            var down = Report("ounce");
            Assert.Equal(("-50", "down"), ((string)down["diff"], (string)down["direction"]));
            InsertPrice(1, first);
            Assert.Equal("equal", (string)Report("ounce")["direction"]);
        }

        [Fact]
        public void LablesAndGoldPricesAreListed()
        {
            var lables = Get("v1/m/lstlables/")["entity"].AsArray();
            Assert.Contains(lables, l => (int)l["Id"] == 32 && (string)l["EnName"] == "mesghal");

            InsertPrice(32, 20000000);
            InsertPrice(1, NewNumber());
            var gold = Get("v1/m/Goldprices/")["entity"].AsArray().Select(p => (string)p["slug"]).ToList();
            Assert.Contains("ounce", gold);
            Assert.Contains("Gram_18", gold);
            Assert.DoesNotContain("mesghal", gold);
        }

        [Fact]
        public void ChannelPostsAreReadThroughTheChannelsFilters()
        {
            string channel = "chan" + NewNumber();
            int filter = (int)Sql("INSERT INTO postfilter (name, isactive, channelusername) VALUES ('f', true, $1) RETURNING id", channel);
            Sql("INSERT INTO postfilteritem (postfilterid, lableid, regex) VALUES ($1, 59, 'فردایی:\\s*(\\S+)'), ($1, 60, 'پس:\\s*(\\S+)')", filter);
            int price = NewNumber();
            string persian = string.Concat(price.ToString("#,0").Select(c => c == ',' ? ',' : (char)('۰' + c - '0')));

            var answer = Post("v1/m/InsertPostMessage/", new { ApiToken = "<CLIENT_BOT_API_TOKEN>", Username = channel.ToUpper(), Message = $"فردایی: {persian}\nپس: نامعلوم" });

            Assert.True((bool)answer["success"]);
            Assert.Contains($"✅ [59] - {{ {persian} }}", (string)answer["message"]);
            Assert.Contains("⚠️ Not Number: نامعلوم", (string)answer["message"]);
            Assert.Equal(price.ToString(), (string)Report("mesghal_fardaei")["price"]);

            Assert.Contains("فیلتری برای این کانال پیدا نشد", (string)Post("v1/m/InsertPostMessage/", new { ApiToken = "<SENDER_API_TOKEN>", Username = "nofilter", Message = "x" })["message"]);
            Assert.False((bool)Post("v1/m/InsertPostMessage/", new { ApiToken = "wrong", Username = channel, Message = "x" })["success"]);
        }

        [Fact]
        public void ChannelPostsAreReportedToTheIncomingChannel()
        {
            string channel = "ons" + NewNumber();
            int filter = (int)Sql("INSERT INTO postfilter (name, isactive, channelusername) VALUES ('f', true, $1) RETURNING id", channel);
            Sql("INSERT INTO postfilteritem (postfilterid, lableid, regex) VALUES ($1, 59, 'قیمت\\s+(\\d+)')", filter);
            int price = NewNumber();

            var answer = Post("v1/m/InsertPostMessageOns/", new { ApiToken = "<SENDER_API_TOKEN>", Username = channel, Message = $"قیمت {price}" });

            Assert.True((bool)answer["success"]);
            Assert.Equal(price.ToString(), (string)Report("mesghal_fardaei")["price"]);
            var report = (string)BotMessages("-1000000000002").Last()["text"];
            Assert.StartsWith($"قیمت {price}", report);
            Assert.Contains("✅ [59]", report);
        }

        [Fact]
        public void ListOfPricesIsStoredSkippingUnchangedAndPostedToTheChannel()
        {
            int price = NewNumber();
            InsertPrice(23, price);
            var answer = Post("v1/m/lstprices/", new { receivedDataFrom = "list ", ListPrice = new[] { new { lableId = 23, price = (double)price }, new { lableId = 1, price = (double)price + 1 } } });

            Assert.Contains($"23-{price} -new price equal last price", (string)answer["message"]);
            Assert.Contains($"1-{price + 1} -OK!", (string)answer["message"]);
            Assert.Equal((price + 1).ToString(), (string)Report("ounce")["price"]);
            Assert.Contains($"انس طلا : {price + 1:#,0}", (string)BotMessages("@samplepricechannel").Last()["text"]);
        }

        [Fact]
        public void ChannelPriceGivesTheDirectionSinceTheTokenLastAsked()
        {
            string token = "t" + NewNumber();
            double price = NewNumber();
            InsertPrice(1, price);
            Assert.Equal("equal", (string)Post($"v1/m/priceGoldChannel/1/{token}")["entity"]["direction"]);
            InsertPrice(1, price + 10);
            var entity = Post($"v1/m/priceGoldChannel/1/{token}")["entity"];
            Assert.Equal(((price + 10).ToString(), "up"), ((string)entity["price"], (string)entity["direction"]));
        }

        [Fact]
        public void ChannelListOfPricesGivesEachDirection()
        {
            string token = "l" + NewNumber();
            double price = NewNumber();
            InsertPrice(1, price);
            Post("v1/m/listPriceGoldChannel/", new { LableIds = new[] { 1, 23 }, Token = token });
            InsertPrice(1, price - 10);

            var entity = Post("v1/m/listPriceGoldChannel/", new { LableIds = new[] { 1, 23 }, Token = token })["entity"].AsArray();
            Assert.Equal(new[] { "ounce:down", "dollar:equal" }, entity.Select(p => $"{p["slug"]}:{p["direction"]}"));
            Assert.False((bool)Post("v1/m/listPriceGoldChannel/", new { Token = token })["success"]);
        }

        private static readonly System.Globalization.PersianCalendar persian = new System.Globalization.PersianCalendar();

        private static string Today => $"{persian.GetYear(DateTime.Now)}/{persian.GetMonth(DateTime.Now)}/{persian.GetDayOfMonth(DateTime.Now)}";

        [Fact]
        public void RepeatedPricesOfADayAreCountedAndRemovedOnlyWhenSure()
        {
            Post($"v1/m/RemoveExP/?lableId=60&perDate={Today}&AreYouSureForDelete=true");
            int price = NewNumber();
            foreach (var p in new[] { price, price, price + 1, price + 1, price })
                InsertPrice(60, p);

            Assert.StartsWith($"{Today}: 2 ", (string)Post($"v1/m/RemoveExP/?lableId=60&perDate={Today}")["message"]);
            Assert.StartsWith($"{Today}: 2 ", (string)Post($"v1/m/RemoveExP/?lableId=60&perDate={Today}")["message"]);
            Assert.Contains("حذف شد", (string)Post($"v1/m/RemoveExP/?lableId=60&perDate={Today}&AreYouSureForDelete=true")["message"]);
            Assert.StartsWith($"{Today}: 0 ", (string)Post($"v1/m/RemoveExP/?lableId=60&perDate={Today}")["message"]);
        }

        [Fact]
        public void RepeatedPricesOfAYearAreRemoved()
        {
            int price = NewNumber();
            InsertPrice(60, price);
            InsertPrice(60, price);
            Assert.Equal("ok", (string)Post($"v1/m/RemoveExPInYear/?lableId=60&Year={persian.GetYear(DateTime.Now)}&AreYouSureForDelete=true")["message"]);
            Assert.StartsWith($"{Today}: 0 ", (string)Post($"v1/m/RemoveExP/?lableId=60&perDate={Today}")["message"]);
        }

        [Fact]
        public void DailyReportTakesThePricesBetweenElevenAndTwentyOne()
        {
            Sql("DELETE FROM prices WHERE lableid = 1 AND datetimecreate::date = '2020-01-05'");
            foreach (var (time, price) in new[] { ("10:59", 1.0), ("11:00", 500), ("13:00", 900), ("15:00", 300), ("21:00", 700), ("21:01", 5) })
                Sql("INSERT INTO prices (lableid, price, datetimecreate, pricesourceid) VALUES (1, $1, $2, 1)", price, DateTime.Parse("2020-01-05 " + time));

            var answer = Get("v1/m/GetDailyReport/?lableId=1&dateTime=2020-01-05");
            var report = answer["entity"];
            Assert.Equal((500.0, 700.0, 900.0, 300.0, "دلار"), ((double)report["initialPrice"], (double)report["closingPrice"], (double)report["max"], (double)report["min"], (string)report["currency"]));
            Assert.False((bool)Get("v1/m/GetDailyReport/?lableId=1&dateTime=2020-01-04")["success"]);
        }
    }
}
