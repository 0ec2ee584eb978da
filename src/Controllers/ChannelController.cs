/*
 * Removes the inline keyboard from a channel message recorded as not yet edited, then deletes that
 * record through ChannelService. The record for the given id supplies the ChannelId and MessageId,
 * and the channel supplies the Telegram chat id. The Telegram edit runs before the record is
 * deleted, so when the edit throws the record stays and a later call can try again.
 */
using ApplicationLayer;
using InfrastructureLayer.Models.Responce;
using System;
using System.Configuration;
using System.Threading.Tasks;
using System.Web.Http;
using Telegram.Bot;
using Telegram.Bot.Types;
using Telegram.Bot.Types.ReplyMarkups;

namespace Tallarel.Api.Controllers
{
    public class ChannelController : ApiController
    {
        [HttpPost, Route("channel/Edite_LastMessageChannelMoameleh/{id}")]
        public async Task<IHttpActionResult> Edite_LastMessageChannelMoameleh(int id)
        {
            try
            {
                var _channelService = new ChannelService();

                var last = _channelService.GetById_LastMessageIdChannelNotEdite(id);
                // No pending record for id is reported as success with NotFoundRecord, so callers
                // cannot tell it from a completed edit by isSuccess alone.
                if (last.Entity != null)
                {
                    var channel = _channelService.GetById(last.Entity.ChannelId);

                    string token = ConfigurationManager.AppSettings["token"];
                    TelegramBotClient bot = new TelegramBotClient(new TelegramBotClientOptions(token, ConfigurationManager.AppSettings["botApiUrl"]));
                    try
                    {
                        ChatId chatId = new ChatId(channel.ChatId);
                        // Passing null as the markup clears the message's inline keyboard; a null
                        // MessageId falls back to 0.
                        await bot.EditMessageReplyMarkup(chatId, last.Entity.MessageId ?? 0, null);

                        ResponceModel deleteLast = _channelService.Delete_LastMessageIdChannelNotEdite(last.Entity.Id);
                        return Json(new { isSuccess = true, message = "Edited &" + deleteLast.Message });
                    }
                    catch (Exception w)
                    {
                        return Json(new { isSuccess = false, message = w.Message });
                    }
                }

                return Json(new { isSuccess = true, message = "NotFoundRecord"});

            }
            catch (Exception e)
            {
                return Json(new { isSuccess = false, message = "Catch:" + e.Message });
            }
        }
    }
}
