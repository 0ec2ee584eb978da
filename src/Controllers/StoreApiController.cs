/*
 * Manages per-store API keys and serves prices to the holders of those keys. Insert stores a
 * record with a fresh GUID token, a converted expiry and a JSON list of label ids. InfoStoreApi
 * and updateExpDateStoreApi read that record back or change its expiry. GetPrices finds the record
 * from the apikey header, logs the caller's IP and loads prices for the stored label ids. For a
 * store-bound key it also applies the store's per-label names and price adjustments. Each routed
 * action turns failures and exceptions into a success-false JSON reply.
 */
using ApplicationLayer;
using ApplicationLayer.SroreService;
using DomainLayer;
using InfrastructureLayer.HelperClass;
using InfrastructureLayer.Models.Responce;
using InfrastructureLayer.ViewModels.StoreApi;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
using System.Web;
using System.Web.Http;

namespace Tallarel.Api.Controllers
{
    public class StoreApiController : ApiController
    {
        [HttpPost()]
        [Route("store/insertapi/")]
        public IHttpActionResult Insert(int storeId, string expPerDate,string jsonArryayIds)
        {
            try
            {

                DateTime expireMilladi = ConvertCalendar.ShamsiToMiladi(expPerDate);

                // The GUID becomes the key a client must send in GetPrices' apikey header, and it
                // is returned only when the insert succeeds.
                string headToken = Guid.NewGuid().ToString();
                StoreApi storeApi = new StoreApi { StoreId = storeId, ExpireDate = expireMilladi, LableIds = jsonArryayIds, Token = headToken };

                StoreApiService storeApiService = new StoreApiService();
                var obj = storeApiService.Insert(storeApi);
                if (obj.IsSuccess)
                {
                    return Json(new { success = true, Message = "", token = headToken });
                }


                return Json(new { success = false, Message = "در روند اجرای برنامه خطایی رخ داد." });

            }
            catch (Exception)
            {

                return Json(new { success = false, Message = "در روند اجرای برنامه خطایی رخ داد." });
            }
        }


        [HttpPost()]
        [Route("store/infostoreapi/{storeApiId}")]
        public IHttpActionResult InfoStoreApi(int storeApiId)
        {
            try
            {
                StoreApiService storeApiService = new StoreApiService();
                var obj = storeApiService.GetInfoStoreApiById(storeApiId);
                if (obj.IsSuccess)
                {
                    // The expiry is converted with ConvertCalendar.MiladiToShamsi and returned as
                    // expireDateShamsi, together with the raw token and the label-id JSON.
                    string expireShamsi = ConvertCalendar.MiladiToShamsi(obj.Entity.ExpireDate);
                    return Json(new { success = true, Message = "", token = obj.Entity.Token, jsonArryayIds = obj.Entity.LableIds, expireDateShamsi = expireShamsi });
                }

                return Json(new { success = false, Message = "Not Found StoreApi" });
            }
            catch (Exception)
            {
                return Json(new { success = false, Message = "در روند اجرای برنامه خطایی رخ داد." });
            }
        }



        [HttpPost()]
        [Route("store/updateExpDateStoreApi")]
        public IHttpActionResult updateExpDateStoreApi(int storeApiId, string expDate)
        {
            try
            {
                StoreApiService storeApiService = new StoreApiService();
                // expDate is passed on as a string, so any parsing is done by
                // StoreApiService.UpdateExpDate, whose own Message is returned on failure.
                var obj = storeApiService.UpdateExpDate(storeApiId, expDate);
                if (obj.IsSuccess)
                {
                    return Json(new { success = true, Message = "تاریخ با موفقیت آپدیت شد." });
                }

                return Json(new { success = false, Message = obj.Message });
            }
            catch (Exception)
            {
                return Json(new { success = false, Message = "در روند اجرای برنامه خطایی رخ داد." });
            }
        }

        //// post : store/prices
        [HttpPost()]
        [Route("store/prices/")]
        public IHttpActionResult GetPrices()
        {
            // The list is created outside the try so every reply, error replies included, carries
            // an entity field that stays empty unless prices were built.
            List<Api_StoreGoldPrices> storeGoldPrices = new List<Api_StoreGoldPrices>();
            try
            {
                IEnumerable<string> headerValues;
                // Check for the existence of the header first
                if (Request.Headers.TryGetValues("apikey", out headerValues))
                {
                    // When several apikey values are sent, only the first is used.
                    var apiKeyHeaderValue = headerValues.First();

                    StoreApiService storeApiService = new StoreApiService();

                    StoreApi storeApi = storeApiService.GetByToken(apiKeyHeaderValue);
                    if (storeApi != null)
                    {
                        var hostip = HttpContext.Current.Request.UserHostAddress;

                        // Each request whose token matches is logged with the caller's IP before
                        // any prices are loaded.
                        storeApiService.InsertOrUpdateStoreApiLog(storeApi.Id, hostip);

                        ReportLablePriceService reportLablePriceService = new ReportLablePriceService();
                        TempOldPriceService tempOldPriceService = new TempOldPriceService();
                        StoreService storeService = new StoreService();

                        List<int> lableIds = new List<int>();
                        // A null LableIds gives an empty id list, and a null StoreId is passed as
                        // 0.
                        if (storeApi.LableIds != null)
                        {
                            lableIds = System.Text.Json.JsonSerializer.Deserialize<List<int>>(storeApi.LableIds);

                        }
                        var responceEntity = reportLablePriceService.GetReportLablePriceByListLableIds(storeApi.StoreId ?? 0, lableIds);

                        if (responceEntity.IsSuccess)
                        {

                            if (storeApi.StoreId != null)
                            {
                                // For store-bound keys, sale and buy both start from SalePrice
                                // when it is set and from NewPrice otherwise. A matching store
                                // label record then replaces LableFaName with CustomName and adds
                                // PriceChangesSale and PriceChangesBuy. Example: NewPrice 1000, no
                                // SalePrice, PriceChangesSale 20 and PriceChangesBuy -15 give sale
                                // 1020 and buy 985.
                                foreach (ReportLablePrice LablesPrices in responceEntity.Entity)
                                {
                                    //اولویت با مبلغ دستی/همچنین در صورت عدم ورود مبلغ دستی فید ارز خانه در نظر گرفته شود. 

                                    double sale = LablesPrices.SalePrice != null ? (double)LablesPrices.SalePrice : LablesPrices.NewPrice;
                                    double buy = LablesPrices.SalePrice != null ? (double)LablesPrices.SalePrice : LablesPrices.NewPrice;


                                    string LableName = LablesPrices.LableFaName;

                                    var obj = storeService.GetHobabLablePriceStore((int)storeApi.StoreId, LablesPrices.LableId);
                                    if (obj != null)
                                    {
                                        LableName = obj.CustomName;
                                        sale = sale + (double)obj.PriceChangesSale;
                                        buy = buy + (double)obj.PriceChangesBuy;
                                    }



                                    // The direction is looked up with the adjusted sale price
                                    // before that price is written by InsertOrUpdate. Both calls
                                    // use the same label and use the apikey as Category. The
                                    // stored record takes LableEnName as its name, not the custom
                                    // name.
                                    var responceEntityDir = tempOldPriceService.GetDirectionPrice(LablesPrices.LableId, sale, apiKeyHeaderValue);
                                    TempOldPrice tempOldPrice = new TempOldPrice { LableId = LablesPrices.LableId, Price = sale.ToString(), LableName = LablesPrices.LableEnName, Category = apiKeyHeaderValue, PriceNum = sale };
                                    ResponceModel responceModel = tempOldPriceService.InsertOrUpdate(tempOldPrice);

                                    storeGoldPrices.Add(new Api_StoreGoldPrices
                                    {
                                        fa_slug = LableName,
                                        en_slug = LablesPrices.LableEnName,
                                        price = sale.ToString(),
                                        buyprice = buy.ToString(),
                                        dir = responceEntityDir.Entity,
                                        last_update = LablesPrices.DateTimeCreateNewPrice,
                                        maxPrice = LablesPrices.MaxPrice.ToString(),
                                        minPrice = LablesPrices.MinPrice.ToString(),
                                        diff = LablesPrices.Diff,
                                        diff_percent = LablesPrices.Diff_percent,
                                    });


                                }
                            }
                            else
                            {
                                // Keys with no store get the report values as they are. price is
                                // SalePrice as a string, which is empty when SalePrice is null,
                                // buyprice is fixed at "0" and dir comes from the report record.
                                // max, min and diff are left unset.
                                foreach (var LablesPrices in responceEntity.Entity)
                                {
                                    storeGoldPrices.Add(new Api_StoreGoldPrices
                                    {
                                        fa_slug = LablesPrices.LableFaName,
                                        en_slug = LablesPrices.LableEnName,
                                        price = LablesPrices.SalePrice.ToString(),
                                        buyprice = "0",
                                        dir = LablesPrices.DirectionPrice,
                                        last_update = LablesPrices.DateTimeCreateNewPrice,
                                    });
                                }
                            }
                            return Json(new { success = true, Message = "", entity = storeGoldPrices });
                        }

                        return Json(new { success = false, Message = "در روند اجرای برنامه خطایی رخ داد.", entity = storeGoldPrices });
                    }

                    return Json(new { success = false, Message = "توکن اشتباه میباشد.", entity = storeGoldPrices });

                }

                return Json(new { success = false, Message = "apikey تنظیم نشده است.", entity = storeGoldPrices });

            }
            catch (Exception)
            {
                return Json(new { success = false, Message = "در روند اجرای برنامه خطایی رخ داد.", entity = storeGoldPrices });
            }
        }


        /// <summary>
        /// Carries no route or HTTP attribute. It logs a call for store API id 6 with the caller's
        /// IP and returns the service's ResponceModel as JSON unchanged.
        /// </summary>
        public IHttpActionResult test()
        {
            StoreApiService storeApiService = new StoreApiService();
            var hostip = HttpContext.Current.Request.UserHostAddress;
            var responceModel = storeApiService.InsertOrUpdateStoreApiLog(6, hostip);
            return Json(responceModel);
        }
    }
}
