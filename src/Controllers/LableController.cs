/*
 * Serves two POST endpoints that look up a label by id and return it as JSON with a success flag
 * and message. Each request creates its own LablePriceService. The store variant also uses
 * StoreService to fetch a store-specific price record and lay it over the base label. Exceptions
 * become success=false JSON bodies rather than HTTP error statuses, so clients must check the
 * success field.
 */
using System;
using ApplicationLayer;
using ApplicationLayer.SroreService;
using InfrastructureLayer.ViewModels.TallarelApi;
using System.Web.Http;

namespace Tallarel.Api.Controllers
{
    public class LableController : ApiController
    {
        /// <summary>
        /// Copies only Id and the two names into the view model, so the price and status fields are
        /// not set in this response.
        /// </summary>
        [Route("v1/lable/getlable/{lableId}")]
        [HttpPost]
        public IHttpActionResult GetLableInfo(int lableId)
        {
            try
            {
               var svc = new LablePriceService();
                var res = svc.GetById(lableId);
                // res.Entity is read only after IsSuccess is true; a failed lookup falls through
                // to the success=false response below.
                if (res.IsSuccess)
                {
                    LablePriceViewModel lable = new LablePriceViewModel()
                    {
                        Id = res.Entity.Id,
                        EnName = res.Entity.EnName,
                        FaName = res.Entity.FaName
                    };
                    return Json(new { success = true, message = "اطلاعات با موفقیت بارگزاری گردید.", lable });
                }

                return Json(new { success = false, message = "در بارگزاری اطلاعات خطایی رخ داد." });
            }
            catch (Exception)
            {
                // The exception is discarded, so this response does not say which step failed.
                return Json(new { success = false, message = "در انجام عملیات خطایی رخ داد." });
            }
        }

        [Route("v1/lable/getStorelable/{lableId}/{storeId}")]
        [HttpPost]
        public IHttpActionResult GetStoreLableInfo(int lableId, int storeId)
        {
            try
            {
                var svc = new LablePriceService();
                // A storeId of 0 means no store, so the label's own data is returned. For example,
                // /v1/lable/getStorelable/5/0 returns label 5 with its PriceChanges as
                // PriceChangesSale.
                if (storeId == 0)
                {
                    var res = svc.GetById(lableId);
                    if (res.IsSuccess)
                    {
                        LablePriceViewModel lable = new LablePriceViewModel()
                        {
                            Id = res.Entity.Id,
                            EnName = res.Entity.EnName,
                            FaName = res.Entity.FaName,
                            PriceChangesSale = res.Entity.PriceChanges,
                            PriceChangesBuy = res.Entity.PriceChangesBuy,
                            StatusLable = res.Entity.StatusLable
                        };
                        return Json(new { success = true, message = "اطلاعات با موفقیت بارگزاری گردید.", lable });
                    }
                    return Json(new { success = false, message = "در بارگزاری اطلاعات خطایی رخ داد." });
                }

                var StSvc = new StoreService();
                // For a nonzero store, the base label must still load because its EnName is
                // reused; if it fails, the store is never queried.
                var result = svc.GetById(lableId);
                if (result.IsSuccess)
                {
                    var storPricelable = StSvc.GetHobabLablePriceStore(storeId, lableId);
                    // A null result means the store has no record for this label, which gets the
                    // same failure response as a missing label.
                    if (storPricelable != null)
                    {
                        // Id comes from the store record's LablePriceId and FaName from its
                        // CustomName, so the store's name replaces the label's FaName while EnName
                        // stays the label's.
                        LablePriceViewModel lable = new LablePriceViewModel()
                        {
                            Id = storPricelable.LablePriceId,
                            EnName = result.Entity.EnName,
                            FaName = storPricelable.CustomName,
                            PriceChangesSale = storPricelable.PriceChangesSale,
                            PriceChangesBuy = storPricelable.PriceChangesBuy,
                            StatusLable = storPricelable.StatusLable
                        };
                        return Json(new { success = true, message = "اطلاعات با موفقیت بارگزاری گردید.", lable });
                    }
                    return Json(new { success = false, message = "در بارگزاری اطلاعات خطایی رخ داد." });
                }
                return Json(new { success = false, message = "در بارگزاری اطلاعات خطایی رخ داد." });
            }
            catch (Exception)
            {
                return Json(new { success = false, message = "در انجام عملیات خطایی رخ داد." });
            }
        }
    }

}
