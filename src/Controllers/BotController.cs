/*
 * Exposes three POST endpoints that forward a request body to the Telegram Bot API and report the
 * outcome as JSON with isSuccess, message and, on success, messageId. Plain sends go through
 * BotApi.SendTextMessageAsync, which handles parse mode and pinning. Trade sends and edits build
 * their own client from the token and botApiUrl app settings. Every action catches all exceptions
 * and turns them into an isSuccess false body, so callers get HTTP 200 even when Telegram rejects
 * the call.
 */
using InfrastructureLayer.ViewModels.Bot.RequestBot;
using System;
using System.Configuration;
using System.Threading.Tasks;
using System.Web.Http;
using Telegram.Bot;
using Telegram.Bot.Types.Enums;
using Telegram.Bot.Types.ReplyMarkups;

namespace Tallarel.Api.Controllers
{
    public class BotController : ApiController
    {
        [HttpPost, Route("v1/bot/SendMessageAsync/")]
        public async Task<IHttpActionResult> SendMessageAsync(RequestSendTextMessageViewModel req)
        {
            try
            {
                // BotApi.SendTextMessageAsync catches its own errors and reports them in res, so
                // Telegram failures arrive here as IsSuccess false rather than as exceptions.
                var res = await HelperClass.Bot.BotApi.SendTextMessageAsync(req.chatId, req.text, req.pinMessage, req.parseModeEnum);
                // Entity is only set on success, so messageId is null whenever the send failed.
                return Json(new
                {
                    isSuccess = res.IsSuccess,
                    message = res.Message,
                    messageId = res.Entity?.MessageId
                });
            }
            catch (Exception w)
            {
                // Reached for failures outside the helper, such as a null request body when the
                // field reads throw.
                return Json(new { isSuccess = false, message = w.Message });
            }
        }

        [HttpPost, Route("v1/bot/SendTradeMessageAsync/")]
        public async Task<IHttpActionResult> SendTradeMessageAsync(RequestSendTextMessageViewModel req)
        {
            try
            {
                var token = ConfigurationManager.AppSettings["token"];
                var _bot = new TelegramBotClient(new TelegramBotClientOptions(token, ConfigurationManager.AppSettings["botApiUrl"]));
                InlineKeyboardMarkup tradeKeyboard = null;

                // Without the trade flag the message goes out with no keyboard, since
                // tradeKeyboard stays null.
                if (req.trade)
                {
                    var listInline = new System.Collections.Generic.List<InlineKeyboardButton>();
                    var forRow = new System.Collections.Generic.List<int>();

                    InlineKeyboardButton buy = new InlineKeyboardButton("خرید");
                    buy.Text = "🟢 بخرید";
                    buy.CallbackData = "buy";
                    buy.Url = req.buyUrl;
                    listInline.Add(buy);

                    InlineKeyboardButton sale = new InlineKeyboardButton("فروش");
                    sale.Text = "🔴 بفروشید";
                    sale.CallbackData = "sale";
                    sale.Url = req.saleUrl;
                    listInline.Add(sale);

                    // forRow gets one entry equal to the button count, so both buttons share a
                    // single row: [2].
                    if (listInline.Count > 0)
                    {
                        forRow.Add(listInline.Count);
                        tradeKeyboard = HelperClass.Bot.CreateGlassKeyBoard.CreatGlassKeyborad(listInline, forRow);
                    }
                }

                // Parse mode is fixed to HTML here, and the request's parseModeEnum and pinMessage
                // fields are not read by this action.
                var message = await _bot.SendMessage(req.chatId, req.text, parseMode: ParseMode.Html, replyMarkup: tradeKeyboard);

                return Json(new
                {
                    isSuccess = true,
                    message = "پیام با موفقیت ارسال شد",
                    messageId = message.MessageId
                });
            }
            catch (Exception ex)
            {
                return Json(new
                {
                    isSuccess = false,
                    message = ex.Message
                });
            }
        }

        [HttpPost, Route("v1/bot/EditMessageTextAsync/")]
        public async Task<IHttpActionResult> EditMessageTextAsync(RequestEditTextMessageViewModel req)
        {
            try
            {
                var token = ConfigurationManager.AppSettings["token"];
                var _bot = new TelegramBotClient(new TelegramBotClientOptions(token, ConfigurationManager.AppSettings["botApiUrl"]));

                // EditMessageText is called without a parse mode, so markup in req.text is not
                // interpreted.
                var chatId = new Telegram.Bot.Types.ChatId(req.chatId);
                var message = await _bot.EditMessageText(chatId,req.messageId,req.text);

                return Json(new
                {
                    isSuccess = true,
                    message = "پیام با موفقیت ویرایش شد",
                    messageId = message.MessageId
                });
            }
            catch (Exception ex)
            {
                return Json(new
                {
                    isSuccess = false,
                    message = ex.Message
                });
            }
        }
    }
}
