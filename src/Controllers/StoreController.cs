/*
 * Returns one label's current price for a store with that store's adjustments applied, and lets
 * those adjustments be edited. Both price actions fetch the store's per-label record with
 * GetHobabLablePriceStore and use its PriceSourceId to choose which report price to read. They
 * then add its sale and buy adjustments to the base price. One finds the store through a channel
 * and the other takes the store id directly. Exceptions are answered with a message prefixed
 * catch=, which sets them apart from the plain service-failure message.
 */
using ApplicationLayer;
using ApplicationLayer.SroreService;
using DomainLayer;
using InfrastructureLayer.ViewModels.Store;
using InfrastructureLayer.ViewModels.StoreApi;
using Newtonsoft.Json;
using System;
using System.Web.Http;

namespace Tallarel.Api.Controllers
{
    public class StoreController : ApiController
    {
        [HttpPost()]
        [Route("v1/store/GetLastPriceStore/{channelId}/{lableId}")]
        public IHttpActionResult GetLastPriceStore(int channelId,int lableId)
        {
            try
            {
                #region ws

                ReportLablePriceService reportLablePriceService = new ReportLablePriceService();
                StoreService storeService = new StoreService();
                ChannelService channelService = new ChannelService();
                // The channel only supplies its StoreId, and a channel without one is looked up as
                // store 0.
                var channel = channelService.GetById(channelId);
                if (channel == null)
                {
                    return Json(new { success = false, Message = "کانال یافت نشد." });

                }
                var StoreLablePrices = storeService.GetHobabLablePriceStore(channel.StoreId ?? 0, lableId);
                // When no store label record exists, priceSourceId stays null and
                // GetReportLablePriceByLableId receives null as the source.
                int? priceSourceId = null;
                if (StoreLablePrices != null)
                {
                    priceSourceId = StoreLablePrices.PriceSourceId;
                    
                }

                var responceModel = reportLablePriceService.GetReportLablePriceByLableId(lableId, priceSourceId);

                if (responceModel.IsSuccess)
                {

                    // Sale and buy share one base, SalePrice when present and NewPrice otherwise,
                    // and the adjustments are added only when a store record exists. Example:
                    // SalePrice 500 with PriceChangesSale 10 and PriceChangesBuy -5 returns Sale
                    // 510 and Buy 495.
                    double stSale = responceModel.Entity.SalePrice != null ? (double)responceModel.Entity.SalePrice : responceModel.Entity.NewPrice;
                    double stBuy = responceModel.Entity.SalePrice != null ? (double)responceModel.Entity.SalePrice : responceModel.Entity.NewPrice;

                    if (StoreLablePrices != null)
                    {
                        stSale = stSale + (double)StoreLablePrices.PriceChangesSale;
                        stBuy = stBuy + (double)StoreLablePrices.PriceChangesBuy;
                    }

                    return Json(new { success = true, Message = "عملیات با موفقیت انجام شد.", entity = new LastPriceStore { Sale = stSale,Buy = stBuy } });

                }
                return Json(new { success = false, Message = "در روند اجرای برنامه خطایی رخ داد." });


                #endregion

            }
            catch (Exception)
            {
                return Json(new { success = false, Message = "catch= در روند اجرای برنامه خطایی رخ داد." });
            }
        }




        [HttpPost()]
        [Route("v1/store/GetLastPriceStoreByStoreId/{storeId}/{lableId}")]
        public IHttpActionResult GetLastPriceStoreByStoreId(int storeId, int lableId)
        {
            try
            {
                #region ws

                ReportLablePriceService reportLablePriceService = new ReportLablePriceService();
                StoreService storeService = new StoreService();

                // Same flow as GetLastPriceStore without the channel lookup, so storeId is used
                // exactly as given.
                var StoreLablePrices = storeService.GetHobabLablePriceStore(storeId, lableId);
                int? priceSourceId = null;
                if (StoreLablePrices != null)
                {
                    priceSourceId = StoreLablePrices.PriceSourceId;

                }

                var responceModel = reportLablePriceService.GetReportLablePriceByLableId(lableId, priceSourceId);

                if (responceModel.IsSuccess)
                {

                    double stSale = responceModel.Entity.SalePrice != null ? (double)responceModel.Entity.SalePrice : responceModel.Entity.NewPrice;
                    double stBuy = responceModel.Entity.SalePrice != null ? (double)responceModel.Entity.SalePrice : responceModel.Entity.NewPrice;

                    if (StoreLablePrices != null)
                    {
                        stSale = stSale + (double)StoreLablePrices.PriceChangesSale;
                        stBuy = stBuy + (double)StoreLablePrices.PriceChangesBuy;
                    }

                    return Json(new { success = true, Message = "عملیات با موفقیت انجام شد.", entity = new LastPriceStore { Sale = stSale, Buy = stBuy } });

                }
                return Json(new { success = false, Message = "در روند اجرای برنامه خطایی رخ داد." });


                #endregion

            }
            catch (Exception)
            {
                return Json(new { success = false, Message = "catch= در روند اجرای برنامه خطایی رخ داد." });
            }
        }





        [HttpPost()]
        [Route("v1/store/UpdateHobab")]
        public IHttpActionResult UpdateHobab_StoreLablePrice(ReqUpdateHobabStore reqUpdateHobabStore)
        {
            try
            {
                #region ws

                StoreService storeService = new StoreService();
                var storeLablePrices = storeService.GetHobabLablePriceStore(reqUpdateHobabStore.storeId, reqUpdateHobabStore.lableId);
                // No record is created when none exists for the store and label; the caller gets a
                // not-found message instead.
                if (storeLablePrices != null)
                {
                    // Both adjustments are overwritten together, so a request must carry both
                    // values even when only one of them changes.
                    storeLablePrices.PriceChangesSale = reqUpdateHobabStore.priceChangesSale;
                    storeLablePrices.PriceChangesBuy = reqUpdateHobabStore.priceChangesBuy;
                    var responceModel = storeService.UpdateLablePriceChange(storeLablePrices);
                    if (responceModel.IsSuccess)
                    {
                        return Json(new { success = true, Message = "تغییرات با موفقیت انجام شد." });

                    }
                    return Json(new { success = false, Message = responceModel.Message });

                }
                return Json(new { success = false, Message = "رکوردی یافت نشد." });


                #endregion

            }
            catch (Exception)
            {
                return Json(new { success = false, Message = "catch= در روند اجرای برنامه خطایی رخ داد." });
            }
        }

    }
}
