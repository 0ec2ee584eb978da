/*
 * Exposes an ASP.NET Web API controller that takes in gold and currency prices, stores them, and
 * serves stored prices back to clients and channel bots. Incoming prices come either as direct
 * label/price pairs or as channel message text that post filters parse into label/price items.
 * Each write goes through PriceService.InsertAsync. Certain label ids then trigger derived
 * recalculations: CalcGold.Calc_Mesghal_Gram_Async for the label picked by the
 * "send_abshode_to_tv" setting, and a computed label 57 whenever label 23 or 1 changes. Read
 * endpoints project ReportLablePrice rows into PriceApi objects. The channel endpoints also keep a
 * per-token last-seen price in TempOldPriceService so they can report a direction. Every action
 * catches all exceptions and returns a JSON object with success false instead of an HTTP error.
 */
using ApplicationLayer;
using DomainLayer;
using InfrastructureLayer.Helper;
using InfrastructureLayer.HelperClass;
using InfrastructureLayer.Models.Responce;
using InfrastructureLayer.ViewModels.TallarelApi;
using InfrastructureLayer.ViewModels.PostFilter;
using InfrastructureLayer.ViewModels.PriceGold;
using Tallarel.Api.ViewModels;
using Tallarel.Api.HelperClass;
using Tallarel.Api.HelperClass.Bot;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using System.Web.Http;
using System.Web.Routing;
using Telegram.Bot;

namespace Tallarel.Api.Controllers
{
    /// <summary>
    /// Creates a fresh service instance inside each action, so no state is shared between requests.
    /// Every response is an anonymous object with success, message and sometimes entity, serialized
    /// with Json(), and failures still return HTTP 200.
    /// </summary>
    public class TallarelController : ApiController
    {
        /// <summary>
        /// Liveness probe with a fixed reply and no service calls; it has no await, so it completes
        /// synchronously.
        /// </summary>
        [HttpGet]
        [Route("v1/m/tc/")]
        public async Task<IHttpActionResult> TestConnection()
        {
            return Json(new { message = "Ok" });
        }

        /// <summary>
        /// Stores a single label price, then runs the derived calculations that depend on that
        /// label and price source.
        /// </summary>
        [HttpPost]
        [Route("v1/m/insert/")]
        public async Task<IHttpActionResult> Insert(ReqInsertTallarelViewModel req)
        {
            // Any exception below becomes a fixed failure message, and ex is not reported, so
            // callers cannot tell which step failed.
            try
            {
                PriceService priceService = new PriceService();
                // The insert uses priceSourceId exactly as sent. The default-source substitution
                // further down runs only after this call.
                var resInsertPrice = await priceService.InsertAsync(req.lableId, req.price.ToString(), req.receivedDataFrom, req.priceSourceId);
                // Derived recalculations run only after a successful insert; a failed insert
                // returns the service message unchanged.
                if (resInsertPrice.IsSuccess)
                {
                    SettingService settingService = new SettingService();
                    // The setting value chooses which label id counts as the base for the
                    // Calc_Mesghal_Gram recalculation on the default price source.
                    var settingValueStr = settingService.GetItemByName("send_abshode_to_tv");

                    // Stays 0 when the setting matches none of the three cases, and 0 cannot equal
                    // a real label id here. In that case the default-source branch below never
                    // recalculates. Example: setting "mesghal_fardaei" gives 59, so only a label
                    // 59 insert triggers it.
                    int? settingValueInt = 0;
                    switch (settingValueStr.Trim())
                    {
                        case "mesghal":
                            settingValueInt = 32;
                            break;
                        case "mesghal_fardaei":
                            settingValueInt = 59;
                            break;
                        case "mesghal_pasfardaei":
                            settingValueInt = 60;
                            break;
                    }
                    // True only when the resolved price source has IsDefault set. That flag
                    // selects which label triggers the recalculation and which source id is passed
                    // to it.
                    bool specialPriceSource = false;
                    // A priceSourceId of 0 means "use the default source" and is replaced by its
                    // ID. If the returned default has IsDefault false, the else branch at the
                    // recalculation step runs with that replaced id.
                    if (req.priceSourceId == 0)
                    {

                        var psDefault = PriceSourceService.GetDefaultPriceSource();
                        if (psDefault != null)
                        {
                            specialPriceSource = psDefault.IsDefault;
                            req.priceSourceId = psDefault.ID;
                        }
                    }
                    else
                    {
                        // An unknown source id returns null, which leaves specialPriceSource false
                        // and sends the request down the non-default path.
                        var ps = PriceSourceService.GetPriceSourceById(req.priceSourceId);
                        if (ps != null)
                        {
                            specialPriceSource = ps.IsDefault;
                        }
                    }

                    if (specialPriceSource)
                    {
                        // On the default source, the trigger label comes from the setting and the
                        // calculation gets a null source id.
                        if (req.lableId == settingValueInt)
                        {
                            // The result is discarded; only the side effect of the recalculation
                            // matters here.
                            var re_Calc_Mesghal_Gram = await CalcGold.Calc_Mesghal_Gram_Async(req.price, $"calc by {req.price}", true, null);
                        }
                    }
                    else
                    {

                        // On a non-default source, the trigger label is fixed at 59 whatever the
                        // setting says, and the source id is passed along so the calculation
                        // applies to that source.
                        if (req.lableId == 59)
                        {
                            var re_Calc_Mesghal_Gram = await CalcGold.Calc_Mesghal_Gram_Async(req.price, $"calc by PS {req.priceSourceId}", true, req.priceSourceId);
                        }
                    }

                    //اگر تالا و نسبت طلا یکی از لیبل هارو داشت بقیه لیبل هارو رو محاسبه کن
                    if (req.lableId == 23 || req.lableId == 1)
                    {
                        // Runs for label 23 or 1 after the Calc_Mesghal_Gram step, regardless of
                        // the price source.
                        await CalcGold.Calc_TalaJahani_Async();
                    }

                    return Json(new { success = true, message = "اطلاعات با موفقیت ثبت گردید." });
                }
                else
                {
                    return Json(new { success = false, message = resInsertPrice.Message });
                }
            }
            catch (Exception ex)
            {
                return Json(new { success = false, message = "در روند اجرای برنامه خطایی رخ داد+++." });
            }
        }

        /// <summary>
        /// Parses a channel post with every post filter registered for the sending channel
        /// username, stores each numeric item it extracts, and returns a multi-line text report of
        /// what happened per filter and per item.
        /// </summary>
        [HttpPost]
        [Route("v1/m/InsertPostMessage/")]
        public async Task<IHttpActionResult> InsertPostMessage(ReqChannelMessage reqChannelMessage)
        {
            // Unlike Insert, the catch returns ex.Message to the caller. Date parsing and the
            // filter and price services can all raise errors here.
            try
            {
                bool checkApiKey = false;
                string reciveFrom = "";
                string resultMessage = "";
                // The token decides whether the request is accepted and which prefix tags the
                // stored prices. The forward token is the client token plus "-forward" and
                // produces the "ForwardFromChannel-" prefix that later bypasses the
                // inactive-filter check.
                switch (reqChannelMessage.ApiToken)
                {
                    case "<CLIENT_BOT_API_TOKEN>":
                        reciveFrom = "ClientBot--" + reqChannelMessage.Username;
                        checkApiKey = true;
                        break;
                    case "<CLIENT_BOT_API_TOKEN>-forward":
                        reciveFrom = "ForwardFromChannel-" + reqChannelMessage.Username;
                        checkApiKey = true;
                        break;
                    case "<SENDER_API_TOKEN>":
                        reciveFrom = "SendBy-" + reqChannelMessage.Username;
                        checkApiKey = true;
                        break;
                }

                if (checkApiKey)
                {
                    // A missing receive time is filled with the current local time as a Shamsi
                    // date plus H:M:S without zero padding, for example "… - 9:5:7". It is only
                    // echoed in the report.
                    if (string.IsNullOrEmpty(reqChannelMessage.Time))
                    {
                        reqChannelMessage.Time = $"{InfrastructureLayer.HelperClass.ConvertCalendar.MiladiToShamsi(DateTime.Now)} - {DateTime.Now.Hour}:{DateTime.Now.Minute}:{DateTime.Now.Second}";
                    }

                    if (!string.IsNullOrEmpty(reqChannelMessage.Event_date))
                    {
                        // DateTime.Parse uses the server culture, and text it cannot parse throws,
                        // which lands in the catch and returns the parse error.
                        var tempDateTime = DateTime.Parse(reqChannelMessage.Event_date);
                        reqChannelMessage.Event_date = $"{InfrastructureLayer.HelperClass.ConvertCalendar.MiladiToShamsi(tempDateTime)} - {tempDateTime.Hour}:{tempDateTime.Minute}:{tempDateTime.Second}";
                    }

                    PostFilterService _postFilter = new PostFilterService();
                    // Filters are looked up by the lowercased username, so channel names in filter
                    // records must match in lowercase form.
                    var filtersByPost = _postFilter.GetListByUserNameChannel(reqChannelMessage.Username.ToLower());
                    // Reads Entity.Count before IsSuccess is checked, so the count line is written
                    // first in the report.
                    resultMessage += $"💡 Channel Filters: {filtersByPost.Entity.Count}" + Environment.NewLine + Environment.NewLine;
                    if (filtersByPost.IsSuccess)
                    {
                        int indexChannelFilter = 1;
                        foreach (var pf in filtersByPost.Entity)
                        {
                            resultMessage += $"💡 Result Channel Filter {indexChannelFilter}" + Environment.NewLine;
                            resultMessage += $"🔖 FilterName: {pf.Name}" + Environment.NewLine;
                            resultMessage += $"—————————" + Environment.NewLine;
                            // Forwarded posts run every filter, even inactive ones; other senders
                            // only run filters with IsActive set.
                            if (reciveFrom.Contains("ForwardFromChannel") || pf.IsActive)
                            {
                                // Each extracted item pairs a label id (Key) with the raw price
                                // text (Value) that the filter found in the message.
                                var resExpractPriceInChannelMessage = _postFilter.ExtractPriceInChannelMessageById(pf.Id, reqChannelMessage.Message);
                                if (resExpractPriceInChannelMessage.IsSuccess)
                                {
                                    PriceService _priceService = new PriceService();
                                    string prices = "";
                                    resultMessage += $"▫️ Item Filter : {resExpractPriceInChannelMessage.Entity.Count}" + Environment.NewLine;
                                    foreach (var item in resExpractPriceInChannelMessage.Entity)
                                    {
                                        // The value passes through CheckStr.ConvertNumberToEn
                                        // before the CheckStr.IsNumeric test, and the converted
                                        // text is what gets stored.
                                        var stringValue = CheckStr.ConvertNumberToEn(item.Value);
                                        if (CheckStr.IsNumeric(stringValue))
                                        {
                                            // Stored without a price source id and tagged with
                                            // reciveFrom, so the stored record shows which token
                                            // and channel supplied it.
                                            var res = await _priceService.InsertAsync(item.Key, stringValue, reciveFrom);
                                            if (res.IsSuccess)
                                            {
                                                SettingService settingService = new SettingService();
                                                // The setting is read again for every successfully
                                                // stored item, so a change takes effect within a
                                                // single message.
                                                var settingValueStr = settingService.GetItemByName("send_abshode_to_tv");

                                                int? settingValueInt = 0;
                                                switch (settingValueStr.Trim())
                                                {
                                                    case "mesghal":
                                                        settingValueInt = 32;
                                                        break;
                                                    case "mesghal_fardaei":
                                                        settingValueInt = 59;
                                                        break;
                                                    case "mesghal_pasfardaei":
                                                        settingValueInt = 60;
                                                        break;
                                                }

                                                if (item.Key == settingValueInt)
                                                {
                                                    ReportLablePriceService _ReportLablePrice = new ReportLablePriceService();
                                                    // Recalculates from the stored SalePrice of that
                                                    // label, not from the parsed value; a null SalePrice
                                                    // becomes 0 and is passed on as 0.
                                                    var resultMesghalAbsheh = _ReportLablePrice.GetReportLablePrice(item.Key);
                                                    double mesghalnew = resultMesghalAbsheh.Entity.SalePrice ?? 0;
                                                    var re_Calc_Mesghal_Gram = await CalcGold.Calc_Mesghal_Gram_Async(mesghalnew, $"{reciveFrom}& CalcByApi", true);
                                                }

                                                //اگر تالا و نسبت طلا یکی از لیبل هارو داشت بقیه لیبل هارو رو محاسبه کن
                                                if (item.Key == 23 || item.Key == 1)
                                                {
                                                    ReportLablePriceService _ReportLablePrice = new ReportLablePriceService();
                                                    // Both labels are read back after the insert, so
                                                    // whichever one just arrived is combined with the
                                                    // other's latest stored NewPrice.
                                                    var resultGoldRatioPossition = _ReportLablePrice.GetReportLablePriceByLableId(23);
                                                    var resultTala = _ReportLablePrice.GetReportLablePriceByLableId(1);

                                                    if (resultGoldRatioPossition.IsSuccess && resultTala.IsSuccess)
                                                    {
                                                        //محاسبه تالا جواهری
                                                        var resTalaJahani = PriceHelper.RoundTooman((resultGoldRatioPossition.Entity.NewPrice * resultTala.Entity.NewPrice) / 9.57, 1000);
                                                        // Label 57 is stored as label 23's NewPrice times
                                                        // label 1's NewPrice divided by 9.57, with the
                                                        // quotient passed to PriceHelper.RoundTooman along
                                                        // with 1000. Example: 2 and 957 give 200 before
                                                        // rounding.
                                                        await _priceService.InsertAsync(57, resTalaJahani.ToString(), "ClientBot calc");
                                                    }
                                                }

                                                // ✅ marks a successful insert and ⛔️ a rejected one;
                                                // both lines show the original, unconverted value.
                                                prices += "✅ [" + item.Key + "] - { " + item.Value + " }" + Environment.NewLine;
                                            }
                                            else
                                            {
                                                prices += "⛔️ [" + item.Key + "] - { " + item.Value + " }" + Environment.NewLine;
                                            }
                                        }
                                        else
                                        {
                                            // Non-numeric values are reported with their text and
                                            // not stored, and the loop moves on to the next item.
                                            prices += $"⚠️ Not Number: {item.Value} " + Environment.NewLine;
                                        }
                                    }

                                    resultMessage += prices + Environment.NewLine;
                                }
                                else
                                {
                                    // When extraction fails, the service message replaces the item
                                    // list for this filter.
                                    resultMessage += resExpractPriceInChannelMessage.Message + Environment.NewLine;
                                }
                            }
                            else
                            {
                                resultMessage += "فیلتر غیر فعال" + Environment.NewLine;
                            }
                            resultMessage += "—————————" + Environment.NewLine + Environment.NewLine;
                            // The index only numbers the filter blocks in the report; it does not
                            // affect which filters run.
                            indexChannelFilter++;
                        }
                    }
                    else
                    {
                        resultMessage += "فیلتری برای این کانال پیدا نشد" + Environment.NewLine;
                    }
                }
                else
                {
                    return Json(new { success = false, message = "توکن منقضی شده است." });
                }

                // Time and Event_date are appended after the filter blocks, along with reciveFrom,
                // so the caller can match the report to the post.
                resultMessage += $"⏰ReceiveReq: {reqChannelMessage.Time}" + Environment.NewLine;
                resultMessage += $"⏰PostDteTime: {reqChannelMessage.Event_date}" + Environment.NewLine + Environment.NewLine;

                resultMessage += $"📥 {reciveFrom}";


                return Json(new { success = true, message = resultMessage });
            }
            catch (Exception ex)
            {
                return Json(new { success = false, message = ex.Message });
            }
        }

        /// <summary>
        /// Same pipeline as InsertPostMessage with three differences. Client-token posts are tagged
        /// "ClientBot-mohiti-". Values are checked with CheckStr.IsFloatOrIntOrDouble instead of
        /// IsNumeric. Each outcome is also posted through BotApi.SendMessageToChannelIncoming.
        /// </summary>
        [HttpPost]
        [Route("v1/m/InsertPostMessageOns/")]
        public async Task<IHttpActionResult> InsertPostMessageOns(ReqChannelMessage reqChannelMessage)
        {
            // Both the token failure and the catch post a message to the incoming channel before
            // returning. An exception from that post inside the catch would leave this action
            // without a JSON reply.
            try
            {
                bool checkApiKey = false;
                string reciveFrom = "";
                string resultMessage = "";
                switch (reqChannelMessage.ApiToken)
                {
                    case "<CLIENT_BOT_API_TOKEN>":
                        reciveFrom = "ClientBot-mohiti-" + reqChannelMessage.Username;
                        checkApiKey = true;
                        break;
                    case "<CLIENT_BOT_API_TOKEN>-forward":
                        reciveFrom = "ForwardFromChannel-" + reqChannelMessage.Username;
                        checkApiKey = true;
                        break;
                    case "<SENDER_API_TOKEN>":
                        reciveFrom = "SendBy-" + reqChannelMessage.Username;
                        checkApiKey = true;
                        break;
                }

                if (checkApiKey)
                {
                    if (string.IsNullOrEmpty(reqChannelMessage.Time))
                    {
                        reqChannelMessage.Time = $"{InfrastructureLayer.HelperClass.ConvertCalendar.MiladiToShamsi(DateTime.Now)} - {DateTime.Now.Hour}:{DateTime.Now.Minute}:{DateTime.Now.Second}";
                    }

                    if (!string.IsNullOrEmpty(reqChannelMessage.Event_date))
                    {
                        var tempDateTime = DateTime.Parse(reqChannelMessage.Event_date);
                        reqChannelMessage.Event_date = $"{InfrastructureLayer.HelperClass.ConvertCalendar.MiladiToShamsi(tempDateTime)} - {tempDateTime.Hour}:{tempDateTime.Minute}:{tempDateTime.Second}";
                    }

                    PostFilterService _postFilter = new PostFilterService();
                    var filtersByPost = _postFilter.GetListByUserNameChannel(reqChannelMessage.Username.ToLower());
                    resultMessage += $"💡 Channel Filters: {filtersByPost.Entity.Count}" + Environment.NewLine + Environment.NewLine;
                    if (filtersByPost.IsSuccess)
                    {
                        int indexChannelFilter = 1;
                        foreach (var pf in filtersByPost.Entity)
                        {
                            resultMessage += $"💡 Result Channel Filter {indexChannelFilter}" + Environment.NewLine;
                            resultMessage += $"🔖 FilterName: {pf.Name}" + Environment.NewLine;
                            resultMessage += $"—————————" + Environment.NewLine;
                            if (reciveFrom.Contains("ForwardFromChannel") || pf.IsActive)
                            {
                                var resExpractPriceInChannelMessage = _postFilter.ExtractPriceInChannelMessageById(pf.Id, reqChannelMessage.Message);
                                if (resExpractPriceInChannelMessage.IsSuccess)
                                {
                                    PriceService _priceService = new PriceService();
                                    string prices = "";
                                    resultMessage += $"▫️ Item Filter : {resExpractPriceInChannelMessage.Entity.Count}" + Environment.NewLine;
                                    foreach (var item in resExpractPriceInChannelMessage.Entity)
                                    {
                                        var stringValue = CheckStr.ConvertNumberToEn(item.Value);
                                        // Uses IsFloatOrIntOrDouble, so decimal values that the
                                        // IsNumeric check in InsertPostMessage may reject can be
                                        // stored here.
                                        if (CheckStr.IsFloatOrIntOrDouble(stringValue))
                                        {
                                            var res = await _priceService.InsertAsync(item.Key, stringValue, reciveFrom);
                                            if (res.IsSuccess)
                                            {
                                                SettingService settingService = new SettingService();
                                                var settingValueStr = settingService.GetItemByName("send_abshode_to_tv");

                                                int? settingValueInt = 0;
                                                switch (settingValueStr.Trim())
                                                {
                                                    case "mesghal":
                                                        settingValueInt = 32;
                                                        break;
                                                    case "mesghal_fardaei":
                                                        settingValueInt = 59;
                                                        break;
                                                    case "mesghal_pasfardaei":
                                                        settingValueInt = 60;
                                                        break;
                                                }

                                                // Same setting-driven trigger as in
                                                // InsertPostMessage: the recalculation runs from the
                                                // label's stored SalePrice, with null treated as 0.
                                                if (item.Key == settingValueInt)
                                                {
                                                    ReportLablePriceService _ReportLablePrice = new ReportLablePriceService();
                                                    var resultMesghalAbsheh = _ReportLablePrice.GetReportLablePrice(item.Key);
                                                    double mesghalnew = resultMesghalAbsheh.Entity.SalePrice ?? 0;
                                                    var re_Calc_Mesghal_Gram = await CalcGold.Calc_Mesghal_Gram_Async(mesghalnew, $"{reciveFrom}& CalcByApi", true);
                                                }

                                                //اگر تالا و نسبت طلا یکی از لیبل هارو داشت بقیه لیبل هارو رو محاسبه کن
                                                if (item.Key == 23 || item.Key == 1)
                                                {
                                                    ReportLablePriceService _ReportLablePrice = new ReportLablePriceService();
                                                    var resultGoldRatioPossition = _ReportLablePrice.GetReportLablePriceByLableId(23);
                                                    var resultTala = _ReportLablePrice.GetReportLablePriceByLableId(1);

                                                    if (resultGoldRatioPossition.IsSuccess && resultTala.IsSuccess)
                                                    {
                                                        //محاسبه تالا جواهری
                                                        var resTalaJahani = PriceHelper.RoundTooman((resultGoldRatioPossition.Entity.NewPrice * resultTala.Entity.NewPrice) / 9.57, 1000);
                                                        await _priceService.InsertAsync(57, resTalaJahani.ToString(), "ClientBot calc");
                                                    }
                                                }

                                                prices += "✅ [" + item.Key + "] - { " + item.Value + " }" + Environment.NewLine;
                                            }
                                            else
                                            {
                                                prices += "⛔️ [" + item.Key + "] - { " + item.Value + " }" + Environment.NewLine;
                                            }
                                        }
                                        else
                                        {
                                            // Unlike InsertPostMessage, this line omits the
                                            // rejected value.
                                            prices += "⚠️ Not Number" + Environment.NewLine;
                                        }
                                    }

                                    resultMessage += prices + Environment.NewLine;
                                }
                                else
                                {
                                    resultMessage += resExpractPriceInChannelMessage.Message + Environment.NewLine;
                                }
                            }
                            else
                            {
                                resultMessage += "فیلتر غیر فعال" + Environment.NewLine;
                            }
                            resultMessage += "—————————" + Environment.NewLine + Environment.NewLine;
                            indexChannelFilter++;
                        }
                    }
                    else
                    {
                        resultMessage += "فیلتری برای این کانال پیدا نشد" + Environment.NewLine;
                    }
                }
                else
                {
                    // Rejected tokens are reported to the incoming channel as well as to the
                    // caller.
                    await BotApi.SendMessageToChannelIncoming("توکن منقضی شده است.");
                    return Json(new { success = false, message = "توکن منقضی شده است." });
                }

                resultMessage += $"⏰ReceiveReq: {reqChannelMessage.Time}" + Environment.NewLine;
                resultMessage += $"⏰PostDteTime: {reqChannelMessage.Event_date}" + Environment.NewLine + Environment.NewLine;

                resultMessage += $"📥 {reciveFrom}";

                // Posts the original message text, a separator and the full report, so the channel
                // shows what was parsed from what.
                await BotApi.SendMessageToChannelIncoming(reqChannelMessage.Message + Environment.NewLine + "~~~~~~~~~~~~" + Environment.NewLine + resultMessage);

                return Json(new { success = true, message = resultMessage });
            }
            catch (Exception ex)
            {
                await BotApi.SendMessageToChannelIncoming("در روند اجرای برنامه خطایی رخ داد.");
                return Json(new { success = false, message = ex.Message });
            }
        }

        /// <summary>
        /// Stores a batch of label prices, skipping any whose price equals the last stored one,
        /// then posts a summary of the whole batch to a Telegram channel.
        /// </summary>
        [HttpPost]
        [Route("v1/m/lstprices/")]
        public async Task<IHttpActionResult> InsertListPrice(ReqInsertListTallarelViewModel req)
        {
            try
            {
                // A null body returns early. A body with a null ListPrice passes this check and
                // fails in the loop, reaching the catch.
                if (req == null)
                {
                    return Json(new { success = false, message = "Req Is Null" });
                }

                //خواندن لابل های کهن
                LablePriceService _lableService = new LablePriceService();
                // All labels are loaded once and used only to look up display names for the
                // channel summary.
                var lables = _lableService.GetAll();

                string resMsg = "";

                string msgPost = "";
                // The summary starts with receivedDataFrom followed directly by the Shamsi date
                // and an unpadded H:M:S time.
                msgPost = req.receivedDataFrom + InfrastructureLayer.HelperClass.ConvertCalendar.MiladiToShamsi(DateTime.Now) + $" {DateTime.Now.Hour}:{DateTime.Now.Minute}:{DateTime.Now.Second}" + Environment.NewLine;

                foreach (var item in req.ListPrice)
                {
                    // A label id with no match gives a null FaName through ?. and an empty name in
                    // the summary; it does not throw.
                    DomainLayer.LablePrice findLable = lables.Entity.Find(m => m.Id == item.lableId);
                    // Every item is added to the channel summary before the duplicate check, so
                    // skipped or failed items are posted too.
                    msgPost += $"{findLable?.FaName} : {CheckStr.ToSplitPrice(item.price.ToString())}" + Environment.NewLine;

                    PriceService priceService = new PriceService();

                    //بررسی اینکه قیمت جدید قبلا درج شده یا خیر!
                    ReportLablePriceService reportService = new ReportLablePriceService();
                    // An item is stored only when a last price exists and differs. If the lookup
                    // fails, for example for a label with no stored price yet, the item is
                    // reported and not inserted.
                    var lastPrice = reportService.GetReportLablePriceByLableId(item.lableId);
                    if (lastPrice.IsSuccess)
                    {
                        if (lastPrice.Entity.NewPrice != item.price)
                        {
                            // Stored without a price source id and without the derived
                            // recalculations that Insert performs.
                            var res = await priceService.InsertAsync(item.lableId, item.price.ToString(), req.receivedDataFrom);
                            if (res.IsSuccess)
                            {
                                resMsg += $"{item.lableId}-{item.price} -{"OK!"}" + Environment.NewLine;
                            }
                            else
                            {
                                resMsg += $"{item.lableId}-{item.price} -{res.Message}" + Environment.NewLine;
                            }
                        }
                        else
                        {
                            resMsg += $"{item.lableId}-{item.price} -{"new price equal last price"}" + Environment.NewLine;
                        }
                    }
                    else
                    {
                        resMsg += $"{item.lableId}-{item.price} -{lastPrice.Message}" + Environment.NewLine;
                    }



                }

                // The bot token and API base URL come from appSettings keys "token" and
                // "botApiUrl". A fresh TelegramBotClient is created on every call.
                string token = ConfigurationManager.AppSettings["token"];
                var botClient = new Telegram.Bot.TelegramBotClient(new Telegram.Bot.TelegramBotClientOptions(token, ConfigurationManager.AppSettings["botApiUrl"]));
                // The post happens after all inserts, so a send failure returns the generic
                // failure message even though the prices were already stored.
                var msg = await botClient.SendMessage(chatId: "@samplepricechannel", msgPost);

                return Json(new { success = true, message = resMsg });
            }
            catch (Exception ex)
            {
                return Json(new { success = false, message = "در درج قیمت خطایی رخ داد." });
            }
        }

        /// <summary>
        /// Returns every label as Id, FaName and EnName only, leaving out the other LablePrice
        /// fields.
        /// </summary>
        [HttpGet]
        [Route("v1/m/lstlables/")]
        public IHttpActionResult GetAllLableList()
        {
            try
            {
                //خواندن لابل های کهن
                LablePriceService _lableService = new LablePriceService();
                var lables = _lableService.GetAll();
                if (lables.IsSuccess)
                {
                    List<LablePriceViewModel> resLables = new List<LablePriceViewModel>();
                    // Order follows what LablePriceService.GetAll returns; no sorting happens
                    // here.
                    foreach (var item in lables.Entity)
                    {
                        resLables.Add(new LablePriceViewModel()
                        {
                            Id = item.Id,
                            FaName = item.FaName,
                            EnName = item.EnName
                        });
                    }
                    return Json(new { success = true, message = "لیست با موفقیت بارگزاری شد.", entity = resLables });
                }
                else
                {
                    return Json(new { success = false, message = "در بارگزاری لیست خطایی رخ داد." });
                }
            }
            catch (Exception ex)
            {
                return Json(new { success = false, message = "در انجام عملیات خطایی رخ داد." });
            }
        }


        /// <summary>
        /// Returns the latest stored report for every label as PriceApi objects, with numeric
        /// fields converted to strings.
        /// </summary>
        [HttpGet]
        [Route("v1/m/prices/")]
        public IHttpActionResult GetUpdateAllPrices()
        {
            try
            {
                ReportLablePriceService _reportService = new ReportLablePriceService();
                // GetReportLablePrice with no argument returns the full list. The gold endpoint
                // below uses the same call and filters it afterwards.
                ResponceEntityModel<List<ReportLablePrice>> res = _reportService.GetReportLablePrice();

                List<PriceApi> priceApi = new List<PriceApi>();
                if (res.IsSuccess)
                {
                    foreach (var item in res.Entity)
                    {
                        // slug carries the English label name and f_slug the Persian one; the
                        // label id itself is not included.
                        priceApi.Add(new PriceApi
                        {
                            api_updated_at = item.PerDateCreateNewPrice,
                            api_updated_at_DateTime = item.DateTimeCreateNewPrice,
                            price = item.NewPrice.ToString(),
                            pre_price = item.PrePrice.ToString(),
                            min = item.MinPrice.ToString(),
                            max = item.MaxPrice.ToString(),
                            diff = item.Diff.ToString(),
                            diff_percent = item.Diff_percent,
                            direction = item.DirectionPrice,
                            slug = item.LableEnName,
                            f_slug = item.LableFaName,
                            priceBuy = item.BuyPrice.ToString(),
                            priceSale = item.SalePrice.ToString(),
                        });
                    }

                    return Json(new { success = true, entity = priceApi, message = "قیمت ها با موفقیت بارگزاری گردید." });
                }
                else
                {
                    return Json(new { success = false, entity = "", message = "در انجام عملیات خطایی رخ داد." });
                }
            }
            catch (Exception ex)
            {
                return Json(new { success = false, message = "در روند اجرای برنامه خطایی رخ داد." });
            }
        }

        /// <summary>
        /// Same projection as GetUpdateAllPrices, limited to a fixed set of gold-related label ids.
        /// </summary>
        [HttpGet]
        [Route("v1/m/Goldprices/")]
        public IHttpActionResult GetUpdateGoldPrices()
        {
            try
            {
                // Eleven fixed label ids, including the computed label 57 that the message
                // endpoints write. Adding a label to this endpoint means adding its id here.
                List<int> lstLableIdGold = new List<int>();
                lstLableIdGold.Add(1);
                lstLableIdGold.Add(3);
                lstLableIdGold.Add(14);
                lstLableIdGold.Add(15);
                lstLableIdGold.Add(16);
                lstLableIdGold.Add(17);
                lstLableIdGold.Add(23);
                lstLableIdGold.Add(51);
                lstLableIdGold.Add(52);
                lstLableIdGold.Add(53);
                lstLableIdGold.Add(57); //تالا جواهری محاسباتی

                ReportLablePriceService _reportService = new ReportLablePriceService();
                ResponceEntityModel<List<ReportLablePrice>> res = _reportService.GetReportLablePrice();

                List<PriceApi> priceApi = new List<PriceApi>();
                if (res.IsSuccess)
                {
                    foreach (var item in res.Entity)
                    {
                        // Filters in memory after loading every report row. Output order follows
                        // the report list, not this id list.
                        if (lstLableIdGold.Any(m => m == item.LableId))
                        {
                            priceApi.Add(new PriceApi
                            {
                                api_updated_at = item.PerDateCreateNewPrice,
                                api_updated_at_DateTime = item.DateTimeCreateNewPrice,
                                price = item.NewPrice.ToString(),
                                pre_price = item.PrePrice.ToString(),
                                min = item.MinPrice.ToString(),
                                max = item.MaxPrice.ToString(),
                                diff = item.Diff.ToString(),
                                diff_percent = item.Diff_percent,
                                direction = item.DirectionPrice,
                                slug = item.LableEnName,
                                f_slug = item.LableFaName,
                                priceBuy = item.BuyPrice.ToString(),
                                priceSale = item.SalePrice.ToString(),
                            });
                        }
                    }

                    return Json(new { success = true, entity = priceApi, message = "قیمت ها با موفقیت بارگزاری گردید." });
                }
                else
                {
                    return Json(new { success = false, entity = "", message = "در انجام عملیات خطایی رخ داد." });
                }
            }
            catch (Exception ex)
            {
                return Json(new { success = false, message = "در روند اجرای برنامه خطایی رخ داد." });
            }
        }

        /// <summary>
        /// Returns one label's latest price for a channel consumer identified by token, with a
        /// direction relative to the price that same token last received.
        /// </summary>
        [HttpPost]
        [Route("v1/m/priceGoldChannel/{lableId}/{token}")]
        public IHttpActionResult GetUpdatePriceForChannel(int lableId, string token)
        {
            try
            {
                ReportLablePriceService _reportService = new ReportLablePriceService();
                ResponceEntityModel<ReportLablePrice> getItemPrice = _reportService.GetReportLablePriceByLableId(lableId);

                PriceApi priceApi = new PriceApi();
                if (getItemPrice.IsSuccess)
                {
                    TempOldPriceService _oldPriceService = new TempOldPriceService();

                    // Direction is worked out against the stored last-seen price for this token
                    // before that record is overwritten below. Reversing the two steps would
                    // compare the price with itself.
                    var resDirection = _oldPriceService.GetDirectionPrice(getItemPrice.Entity.LableId, getItemPrice.Entity.NewPrice, token);

                    // pre_price, diff and diff_percent are sent empty. priceSale is not set here,
                    // while the list variant below fills it.
                    priceApi = new PriceApi
                    {
                        api_updated_at = getItemPrice.Entity.PerDateCreateNewPrice,
                        api_updated_at_DateTime = getItemPrice.Entity.DateTimeCreateNewPrice,
                        price = getItemPrice.Entity.NewPrice.ToString(),
                        pre_price = "",
                        min = getItemPrice.Entity.MinPrice.ToString(),
                        max = getItemPrice.Entity.MaxPrice.ToString(),
                        diff = "",
                        diff_percent = "",
                        direction = resDirection.Entity,
                        slug = getItemPrice.Entity.LableEnName,
                        f_slug = getItemPrice.Entity.LableFaName,
                        priceBuy = getItemPrice.Entity.BuyPrice.ToString(),
                    };

                    // The token is stored as Category, so each consumer keeps its own last-seen
                    // price per label. The InsertOrUpdate result is not checked.
                    TempOldPrice temp = new TempOldPrice { LableId = getItemPrice.Entity.LableId, Price = getItemPrice.Entity.NewPrice.ToString(), LableName = getItemPrice.Entity.LableEnName, Category = token, PriceNum = getItemPrice.Entity.NewPrice };
                    var resTemp = _oldPriceService.InsertOrUpdate(temp);

                    return Json(new { success = true, entity = priceApi, message = "قیمت با موفقیت بارگزاری گردید." });
                }
                else
                {
                    // A label the report service cannot find returns its message with an empty
                    // entity.
                    return Json(new { success = false, entity = "", message = getItemPrice.Message });
                }
            }
            catch (Exception ex)
            {
                return Json(new { success = false, message = "در روند اجرای برنامه خطایی رخ داد." });
            }
        }

        /// <summary>
        /// List form of GetUpdatePriceForChannel: for each requested label it computes the
        /// direction and updates the last-seen price under req.Token.
        /// </summary>
        [HttpPost]
        [Route("v1/m/listPriceGoldChannel/")]
        public IHttpActionResult GetUpdateListPriceForChannel(RequestListPriceGoldChannel req)
        {
            try
            {

                ReportLablePriceService _reportService = new ReportLablePriceService();
                List<PriceApi> resp = new List<PriceApi>();

                // Labels whose lookup fails are silently left out, so the response can be shorter
                // than LableIds while success is still true.
                foreach (var lableId in req.LableIds)
                {
                    ResponceEntityModel<ReportLablePrice> getItemPrice = _reportService.GetReportLablePriceByLableId(lableId);

                    PriceApi priceApi = new PriceApi();
                    if (getItemPrice.IsSuccess)
                    {
                        TempOldPriceService _oldPriceService = new TempOldPriceService();

                        var resDirection = _oldPriceService.GetDirectionPrice(getItemPrice.Entity.LableId, getItemPrice.Entity.NewPrice, req.Token);

                        priceApi = new PriceApi
                        {
                            api_updated_at = getItemPrice.Entity.PerDateCreateNewPrice,
                            api_updated_at_DateTime = getItemPrice.Entity.DateTimeCreateNewPrice,
                            price = getItemPrice.Entity.NewPrice.ToString(),
                            pre_price = "",
                            min = getItemPrice.Entity.MinPrice.ToString(),
                            max = getItemPrice.Entity.MaxPrice.ToString(),
                            diff = "",
                            diff_percent = "",
                            direction = resDirection.Entity,
                            slug = getItemPrice.Entity.LableEnName,
                            f_slug = getItemPrice.Entity.LableFaName,
                            priceBuy = getItemPrice.Entity.BuyPrice.ToString(),
                            priceSale = getItemPrice.Entity.SalePrice.ToString(),
                        };

                        TempOldPrice temp = new TempOldPrice { LableId = getItemPrice.Entity.LableId, Price = getItemPrice.Entity.NewPrice.ToString(), LableName = getItemPrice.Entity.LableEnName, Category = req.Token, PriceNum = getItemPrice.Entity.NewPrice };
                        var resTemp = _oldPriceService.InsertOrUpdate(temp);

                        resp.Add(priceApi);

                    }
                }

                return Json(new { success = true, entity = resp, message = "قیمت با موفقیت بارگزاری گردید." });
            }
            catch (Exception ex)
            {
                return Json(new { success = false, message = "در روند اجرای برنامه خطایی رخ داد." });
            }
        }

        /// <summary>
        /// Passes the date text, label and confirmation flag straight to
        /// PriceService.RemoveExtraPrices. success is true whenever no exception is thrown, and the
        /// real outcome is in message.
        /// </summary>
        [HttpPost]
        [Route("v1/m/RemoveExP/")]
        public IHttpActionResult RemoveExtraPrices(int lableId, string perDate, bool AreYouSureForDelete = false)
        {
            try
            {
                PriceService priceService = new PriceService();
                var res = priceService.RemoveExtraPrices(perDate, lableId, AreYouSureForDelete);
                return Json(new { success = true, message = res.Message });
            }
            catch (Exception ex)
            {
                return Json(new { success = false, message = ex.Message });
            }
        }

        /// <summary>
        /// Runs RemoveExtraPrices across a whole year of Y/M/D date strings for one label and
        /// returns "ok" without looking at any result.
        /// </summary>
        [HttpPost]
        [Route("v1/m/RemoveExPInYear/")]
        public IHttpActionResult RemoveExtraPricesInYear(int lableId, string Year, bool AreYouSureForDelete = false)
        {
            try
            {
                PriceService _priceService = new PriceService();
                List<string> lstDays = new List<string>();
                // Months 1–6 get 31 day strings, 7–11 get 30 and month 12 gets 29, with no zero
                // padding, for example "Y/7/5".
                for (int i = 1; i <= 12; i++)
                {
                    switch (i)
                    {
                        case 1:
                        case 2:
                        case 3:
                        case 4:
                        case 5:
                        case 6:
                            for (int y = 1; y <= 31; y++)
                            {
                                lstDays.Add($"{Year}/{i}/{y}");
                            }
                            break;
                        case 7:
                        case 8:
                        case 9:
                        case 10:
                        case 11:
                            for (int y = 1; y <= 30; y++)
                            {
                                lstDays.Add($"{Year}/{i}/{y}");
                            }
                            break;
                        case 12:
                            for (int y = 1; y <= 29; y++)
                            {
                                lstDays.Add($"{Year}/{i}/{y}");
                            }
                            break;
                    }
                    // This runs inside the month loop over lstDays, which is never cleared, so
                    // each pass walks every date string collected so far.
                    foreach (var item in lstDays)
                    {
                        // Each result is discarded; only an exception changes the response.
                        var res = _priceService.RemoveExtraPrices(item, lableId, AreYouSureForDelete);
                    }
                }
                return Json(new { success = true, message = "ok" });
            }
            catch (Exception ex)
            {
                return Json(new { success = false, message = ex.Message });
            }
        }

        /// <summary>
        /// Summarizes one label's prices on a given day into opening, closing, highest and lowest
        /// values, plus the label's currency.
        /// </summary>
        [HttpGet]
        [Route("v1/m/GetDailyReport/")]
        public IHttpActionResult GetDailyReport(int lableId, DateTime dateTime)
        {
            try
            {
                LablePriceService _lablePriceService = new LablePriceService();
                PriceService _priceService = new PriceService();
                // 11 and 21 are passed through to GetReportPriceInDate as they stand; their effect
                // is decided inside that service.
                var rep = _priceService.GetReportPriceInDate(lableId, dateTime, 11, 21);
                if (rep.IsSuccess)
                {
                    // An empty result is reported as not found before First, Last, Max and Min
                    // run, since those would throw on an empty list.
                    if (rep.Entity.Count == 0)
                    {
                        return Json(new { success = false, message = InfrastructureLayer.Resource.MessageResource.NotFoundRecord });
                    }
                    // Looked up only after prices were found. A missing label would fail on
                    // Entity.Currency and be reported through ex.Message.
                    var resLable = _lablePriceService.GetById(lableId);

                    string currency = resLable.Entity.Currency;

                    // Opening and closing prices are the first and last rows in the order the
                    // service returns them. Example: rows 100, 120, 90, 110 give open 100, close
                    // 110, max 120, min 90.
                    var InitialPrice = rep.Entity.First().Price; //قیمت آغاز
                    var ClosingPrice = rep.Entity.Last().Price;  //قیمت پایانی
                    var Max = rep.Entity.Max(p => p.Price);      //قیمت روز - بالاترین
                    var Min = rep.Entity.Min(p => p.Price);      //قیمت روز - پایین ترین

                    var dailyReport = new { initialPrice = InitialPrice, closingPrice = ClosingPrice, max = Max, min = Min, currency };
                    return Json(new { success = true, message = InfrastructureLayer.Resource.MessageResource.LoadedSuccessfully, entity = dailyReport });
                }
                else
                {
                    return Json(new { success = false, message = rep.Message });
                }
            }
            catch (Exception ex)
            {
                return Json(new { success = false, message = ex.Message });
            }
        }
    }
}
