/*
 * Wraps Telegram Bot API calls for sending text, photos and stickers. Each method builds a fresh
 * TelegramBotClient from the token and botApiUrl app settings, so nothing is shared between calls.
 * SendTextMessageAsync and the two sticker methods catch errors and report them in a response
 * model, while SendTextMessageToAdmins and SendPhotoAsync let exceptions reach the caller. The two
 * channel helpers pass fixed chat ids into SendTextMessageAsync and discard its result, so their
 * failures go unreported.
 */
using InfrastructureLayer.Models.Responce;
using InfrastructureLayer.ViewModels.Bot.RequestBot;
using System;
using System.Configuration;
using System.IO;
using System.Threading.Tasks;
using System.Web.Hosting;
using Telegram.Bot;
using Telegram.Bot.Types;
using Telegram.Bot.Types.Enums;

namespace Tallarel.Api.HelperClass.Bot
{
    public class BotApi
    {
        /// <summary>
        /// Returns the sent Message in Entity on success; on failure Entity stays unset and Message
        /// holds the method tag, the target id and the exception text.
        /// </summary>
        public static async Task<ResponceEntityModel<Message>> SendTextMessageAsync(string userId, string text, bool pinMessage = false,ParseModeEnum? parseModeEnum = null)
        {
            var res = new ResponceEntityModel<Message>();
            try
            {
                var token = ConfigurationManager.AppSettings["token"];
                var _bot = new TelegramBotClient(new TelegramBotClientOptions(token, ConfigurationManager.AppSettings["botApiUrl"]));
                ParseMode parseMode = ParseMode.None;
                // A null parseModeEnum, or a value none of the cases match, leaves ParseMode.None,
                // so the text is sent without formatting.
                if (parseModeEnum != null)
                    switch (parseModeEnum)
                    {
                        case ParseModeEnum.HTML:
                            parseMode = ParseMode.Html;
                            break;
                        case ParseModeEnum.MarkDown:
                            parseMode = ParseMode.Markdown;
                            break;
                        case ParseModeEnum.MarkDownV2:
                            parseMode = ParseMode.MarkdownV2;
                            break;
                    }

                var message = await _bot.SendMessage(userId, text,parseMode: parseMode);

                if (pinMessage)
                {
                        // Pinning needs the id Telegram returned for the new message; if the pin
                        // throws, the catch reports failure although the message was already
                        // delivered.
                        await _bot.PinChatMessage(userId, message.MessageId);
                }

                res.IsSuccess = true;
                res.Entity = message;
                res.Message = "Sended";
                return res;
            }
            catch (Exception e)
            {
                res.IsSuccess = false;
                res.Message = "-BotApi.SendTextMessage"+ Environment.NewLine +
                    "--UserId= "+ userId + Environment.NewLine + e.Message;
                return res;
            }
        }
        public static async Task SendTextMessageToAdmins(string text)
        {
            var token = ConfigurationManager.AppSettings["token"];
            var _bot = new TelegramBotClient(new TelegramBotClientOptions(token, ConfigurationManager.AppSettings["botApiUrl"]));

            // No try block here: if the first send throws, the second chat is not reached and the
            // exception goes to the caller.
            await _bot.SendMessage("100000001", text);
            await _bot.SendMessage("100000002", text);
        }
        public static async Task SendErrorMessageToChannelError(string textMessage = "~~~~~~~~~~~~~~\r\n\r\n⚠️ در اجرای عملیات خطایی رخ داد\r\n\r\n~~~~~~~~~~~~~~")
        {
            // SendTextMessageAsync returns its outcome instead of throwing, and that result is
            // dropped here.
            await SendTextMessageAsync("-1000000000001", textMessage);
        }
        public static async Task SendMessageToChannelIncoming(string textMessage)
        {
            await SendTextMessageAsync("-1000000000002", textMessage,false,ParseModeEnum.HTML);
        }
        public static async Task SendPhotoAsync(string chatId, string caption = "", string urlPhoto = "", ParseMode? parseMode = null)
        {
            var token = ConfigurationManager.AppSettings["token"];
            var _bot = new TelegramBotClient(new TelegramBotClientOptions(token, ConfigurationManager.AppSettings["botApiUrl"]));
            // urlPhoto is an app-relative virtual path that MapPath turns into a disk path; the
            // file stream is disposed only after the upload finishes.
            using (var stream = System.IO.File.OpenRead(HostingEnvironment.MapPath(urlPhoto)))
            {
                var inputFileStream = new InputFileStream(stream);
                // A null parseMode falls back to ParseMode.None.
                var message = await _bot.SendPhoto(chatId, inputFileStream,caption: caption,parseMode:parseMode ?? ParseMode.None);
            }
        }
        public static async Task<ResponceModel> SendStickerAsync(string chatId, string urlPhoto = "")
        {
            try
            {
                var res = new ResponceModel();

                var token = ConfigurationManager.AppSettings["token"];
                var bot = new TelegramBotClient(new TelegramBotClientOptions(token, ConfigurationManager.AppSettings["botApiUrl"]));
                // Same local-file upload as SendPhotoAsync, but any error, including a missing
                // file, is returned in the ResponceModel instead of thrown.
                using (var stream = System.IO.File.OpenRead(HostingEnvironment.MapPath(urlPhoto)))
                {
                    var inputFileStream = new InputFileStream(stream);
                    var message = await bot.SendSticker(chatId, inputFileStream);
                }
               
                res.IsSuccess = true;
                res.Message = "Sended Sticker";
                return res;
            }
            catch (Exception ex)
            {
                var res = new ResponceModel();
                res.IsSuccess = false;
                res.Message = ex.Message;
                return res;
            }
        }
        public static async Task<ResponceModel> SendStickerAsyncByUrlPhoto(string chatId, string urlPhoto = "")
        {
            try
            {
                var res = new ResponceModel();

                var token = ConfigurationManager.AppSettings["token"];
                var bot = new TelegramBotClient(new TelegramBotClientOptions(token, ConfigurationManager.AppSettings["botApiUrl"]));
                // The sticker is fetched from a remote URL rather than the local site, and the
                // response stream is handed straight to Telegram without being saved.
                var request = (System.Net.HttpWebRequest)System.Net.WebRequest.Create(urlPhoto);
                request.AllowWriteStreamBuffering = true;
                request.Timeout = 30000; // 30 seconds

                // GetResponse blocks the thread until the download starts, or throws into the
                // catch once the 30 second timeout elapses.
                var response = request.GetResponse();

                using (var photoResponse = response.GetResponseStream())
                {
                    var inputFileStream = new InputFileStream(photoResponse);
                    var message = await bot.SendSticker(chatId, inputFileStream);
                }
                res.IsSuccess = true;
                res.Message = "Sended Sticker";
                return res;
            }
            catch (Exception ex)
            {
                var res = new ResponceModel();
                res.IsSuccess = false;
                res.Message = ex.Message;
                return res;
            }
        }
    }
}
