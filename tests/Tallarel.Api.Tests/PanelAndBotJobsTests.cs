using System;
using System.IO;
using System.Linq;
using Xunit;
using static Tallarel.Api.Tests.Site;

namespace Tallarel.Api.Tests
{
    public class PanelAndBotJobsTests
    {
        [Fact]
        public void CountUpStateAddsOne()
        {
            int first = int.Parse((string)Get("v1/ops/CountUpState/")["Message"]);
            Assert.Equal((first + 1).ToString(), (string)Get("v1/ops/CountUpState/")["Message"]);
        }

        [Fact]
        public void OnlineUserAddsTheNumber()
        {
            int before = int.Parse((string)Sql("SELECT value FROM setting WHERE name = 'ops_OnlineUser'"));
            Assert.True((bool)Post("v1/ops/onlineuser/3")["success"]);
            Assert.Equal((before + 3).ToString(), (string)Sql("SELECT value FROM setting WHERE name = 'ops_OnlineUser'"));
        }

        [Fact]
        public void RegisterChecksRequiredFieldsPhoneAndTakenNames()
        {
            string user = "u" + NewNumber();
            Assert.Equal("وارد کردن نام کاربری الزامی است.", (string)Post("v1/ops/Register/", new { Password = "p", Phone = "09121234567" })["Message"]);
            Assert.Equal("وارد کردن رمز عبور الزامی است.", (string)Post("v1/ops/Register/", new { UserName = user, Phone = "09121234567" })["Message"]);
            Assert.Equal("وارد کردن تلفن همراه الزامی است.", (string)Post("v1/ops/Register/", new { UserName = user, Password = "p" })["Message"]);
            Assert.Equal("شماره تلفن همراه را به درستی وارد کنید.", (string)Post("v1/ops/Register/", new { UserName = user, Password = "p", Phone = "0912123456" })["Message"]);

            Assert.True((bool)Post("v1/ops/Register/", new { UserName = user, Password = "p", Phone = "+989121234567" })["success"]);
            Assert.Equal("این نام کاربری قبلا ثبت شده است.", (string)Post("v1/ops/Register/", new { UserName = user, Password = "p", Phone = "09121234567" })["Message"]);
        }

        [Fact]
        public void LoginLetsInOnlyAValidatedUnexpiredUser()
        {
            string user = "u" + NewNumber();
            Post("v1/ops/Register/", new { UserName = user, Password = "p", Phone = "09121234567" });
            Assert.Equal("حساب کاربری شما هنوز تایید نشده است.", (string)Post("v1/ops/Login/", new { UserName = user, Password = "p" })["Message"]);

            Sql("UPDATE user_op SET validated = true, validuntildate = now() - interval '1 day' WHERE username = $1", user);
            Assert.Equal("اعتبار حساب کاربری شما به پایان رسیده است.", (string)Post("v1/ops/Login/", new { UserName = user, Password = "p" })["Message"]);

            Sql("UPDATE user_op SET validuntildate = now() + interval '1 day' WHERE username = $1", user);
            Assert.False((bool)Post("v1/ops/Login/", new { UserName = user, Password = "wrong" })["success"]);
            Assert.True((bool)Post("v1/ops/Login/", new { UserName = user, Password = "p" })["success"]);
        }

        [Fact]
        public void BotSendsPinsAndFormatsMessages()
        {
            string chat = NewNumber().ToString();
            int first = (int)Post("v1/bot/SendMessageAsync/", new { chatId = chat, text = "<b>یک</b>", pinMessage = true, parseModeEnum = 0 })["messageId"];
            int second = (int)Post("v1/bot/SendMessageAsync/", new { chatId = chat, text = "دو" })["messageId"];

            Assert.Equal((1, 2), (first, second));
            var messages = BotMessages(chat);
            Assert.Equal(("<b>یک</b>", true, "Html"), ((string)messages[0]["text"], (bool)messages[0]["pinned"], (string)messages[0]["parse_mode"]));
            Assert.Null(messages[1]["pinned"]);
        }

        [Fact]
        public void TradeMessageCarriesBuyAndSaleButtons()
        {
            string chat = NewNumber().ToString();
            Assert.True((bool)Post("v1/bot/SendTradeMessageAsync/", new { chatId = chat, text = "معامله", trade = true, buyUrl = "https://example.com/buy", saleUrl = "https://example.com/sale" })["isSuccess"]);

            var row = BotMessages(chat).Single()["reply_markup"]["inline_keyboard"][0].AsArray();
            Assert.Equal(new[] { "🟢 بخرید https://example.com/buy", "🔴 بفروشید https://example.com/sale" }, row.Select(b => $"{b["text"]} {b["url"]}"));
        }

        [Fact]
        public void EditChangesTheSentTextAndRefusesAnUnknownMessage()
        {
            string chat = NewNumber().ToString();
            Post("v1/bot/SendMessageAsync/", new { chatId = chat, text = "قبل" });

            Assert.True((bool)Post("v1/bot/EditMessageTextAsync/", new { chatId = chat, messageId = 1, text = "بعد" })["isSuccess"]);
            Assert.Equal("بعد", (string)BotMessages(chat).Single()["text"]);
            Assert.False((bool)Post("v1/bot/EditMessageTextAsync/", new { chatId = chat, messageId = 9, text = "x" })["isSuccess"]);
        }

        [Fact]
        public void ChannelsLastTradeMessageLosesItsButtonsAndIsForgotten()
        {
            long chat = -1000000000000 - NewNumber();
            Post("v1/bot/SendTradeMessageAsync/", new { chatId = chat.ToString(), text = "معامله", trade = true, buyUrl = "https://example.com/b", saleUrl = "https://example.com/s" });
            int channel = (int)Sql("INSERT INTO channel (chatid) VALUES ($1) RETURNING id", chat);
            Sql("INSERT INTO lastmessageidchannelnotedite (channelid, messageid) VALUES ($1, 1)", channel);

            Assert.True((bool)Post($"channel/Edite_LastMessageChannelMoameleh/{channel}")["isSuccess"]);
            Assert.Null(BotMessages(chat.ToString()).Single()["reply_markup"]);
            Assert.Equal("NotFoundRecord", (string)Post($"channel/Edite_LastMessageChannelMoameleh/{channel}")["message"]);
        }

        [Fact]
        public void CalendarImagesAreDrawn()
        {
            Assert.True((bool)Get("v1/drowphoto/insertsticker/")["isSuccess"]);
            foreach (var name in new[] { "Calendar_1.png", "Calendar_2.png" })
            {
                var header = File.ReadAllBytes(ContentFile("Calendar/Export/" + name)).Take(24).ToArray();
                // The PNG header holds the width and height at bytes 16 to 23.
                Assert.Equal((1080, 1511), (header[18] << 8 | header[19], header[22] << 8 | header[23]));
            }
        }
    }
}
