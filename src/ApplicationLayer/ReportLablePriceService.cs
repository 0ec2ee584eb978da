/*
 * Builds price reports for labels. One report compares a label's newest price from a price source
 * with the price before it, and adds the day's range and the label's sale and buy offsets. The
 * list methods pick a source per label, either the default or the one set for a store, and call
 * the single-label report for each, keeping only the reports that succeed.
 */
using ApplicationLayer.SroreService;
using Dapper;
using DomainLayer;
using InfrastructureLayer.HelperClass;
using InfrastructureLayer.Models.Responce;
using InfrastructureLayer.Resource;
using System;
using System.Collections.Generic;
using System.Linq;

namespace ApplicationLayer
{
    public class ReportLablePriceService
    {
        // The label's latest price of the source (null is the default source) against the one
        // before it, with the day's min and max and the label's sale and buy changes.
        public ResponceEntityModel<ReportLablePrice> GetReportLablePriceByLableId(int lableId, int? priceSourceId = null)
        {
            try
            {
                // Only null is replaced, so 0 is queried as source 0. With no default source the
                // id stays null, pricesourceid = NULL matches no row, and the report fails as
                // having no price.
                priceSourceId = priceSourceId ?? PriceSourceService.GetDefaultPriceSource()?.ID;
                using (var db = Db.Open())
                {
                    var lable = db.QueryFirstOrDefault<LablePrice>("SELECT * FROM lableprice WHERE id = @lableId", new { lableId });
                    // The two newest rows for this label and source, newest first; id breaks ties
                    // between prices stored at the same moment.
                    var last = db.Query<Prices>("SELECT * FROM prices WHERE lableid = @lableId AND pricesourceid = @priceSourceId ORDER BY datetimecreate DESC, id DESC LIMIT 2",
                        new { lableId, priceSourceId }).ToList();
                    if (lable == null || last.Count == 0)
                    {
                        return new ResponceEntityModel<ReportLablePrice> { IsSuccess = false, Message = "قیمتی برای این لیبل یافت نشد." };
                    }

                    var newPrice = last[0];
                    // With a single price the previous one equals the newest, so Diff is 0 and the
                    // direction is equal.
                    double prePrice = last.Count > 1 ? last[1].Price : newPrice.Price;
                    // Min and max cover only the calendar day of the newest price, from its
                    // midnight to the next.
                    var minMax = db.QueryFirst<(double min, double max)>("SELECT min(price) AS min, max(price) AS max FROM prices WHERE lableid = @lableId AND pricesourceid = @priceSourceId AND datetimecreate >= @day AND datetimecreate < @nextDay",
                        new { lableId, priceSourceId, day = newPrice.DateTimeCreate.Date, nextDay = newPrice.DateTimeCreate.Date.AddDays(1) });
                    double diff = newPrice.Price - prePrice;

                    // For a new price of 105 after 100, Diff is 5 and Diff_percent is 5 * 100 /
                    // 100 = 5, rounded to two places and written with the current culture; a
                    // previous price of 0 gives "0" to avoid dividing by zero. Sale and buy prices
                    // add the label's offsets to the newest price, a null offset counting as 0, so
                    // with PriceChanges 2 a price of 100 sells at 102.
                    var report = new ReportLablePrice
                    {
                        LableId = lableId,
                        NewPrice = newPrice.Price,
                        PrePrice = prePrice,
                        MinPrice = minMax.min,
                        MaxPrice = minMax.max,
                        Diff = diff,
                        Diff_percent = prePrice == 0 ? "0" : Math.Round(diff * 100 / prePrice, 2).ToString(),
                        DirectionPrice = diff > 0 ? "up" : diff < 0 ? "down" : "equal",
                        LableEnName = lable.EnName,
                        LableFaName = lable.FaName,
                        SalePrice = newPrice.Price + (lable.PriceChanges ?? 0),
                        BuyPrice = newPrice.Price + (lable.PriceChangesBuy ?? 0),
                        PerDateCreateNewPrice = ConvertCalendar.MiladiToShamsi(newPrice.DateTimeCreate) + newPrice.DateTimeCreate.ToString(" HH:mm:ss"),
                        DateTimeCreateNewPrice = newPrice.DateTimeCreate
                    };
                    return new ResponceEntityModel<ReportLablePrice> { IsSuccess = true, Message = MessageResource.LoadedSuccessfully, Entity = report };
                }
            }
            catch (Exception)
            {
                return new ResponceEntityModel<ReportLablePrice> { IsSuccess = false, Message = ErrorMessageResource.Catch };
            }
        }

        /// <summary>
        /// Uses the default price source.
        /// </summary>
        public ResponceEntityModel<ReportLablePrice> GetReportLablePrice(int lableId)
        {
            return GetReportLablePriceByLableId(lableId);
        }

        // The report of every label that has a price of the default source.
        public ResponceEntityModel<List<ReportLablePrice>> GetReportLablePrice()
        {
            var lables = new LablePriceService().GetAll();
            if (!lables.IsSuccess)
            {
                return new ResponceEntityModel<List<ReportLablePrice>> { IsSuccess = false, Message = lables.Message };
            }
            int? defaultSourceId = PriceSourceService.GetDefaultPriceSource()?.ID;
            // The default source is looked up once for all labels; labels without a price of that
            // source are left out rather than failing the list.
            return GetReports(lables.Entity.Select(l => l.Id), lableId => defaultSourceId);
        }

        // The report of each of these labels, from the price source the store's label settings name.
        public ResponceEntityModel<List<ReportLablePrice>> GetReportLablePriceByListLableIds(int storeId, List<int> lableIds)
        {
            var storeService = new StoreService();
            // A store with no settings row for a label, or one with a null source, yields null,
            // which makes the single-label report use the default source.
            return GetReports(lableIds, lableId => storeService.GetHobabLablePriceStore(storeId, lableId)?.PriceSourceId);
        }

        private ResponceEntityModel<List<ReportLablePrice>> GetReports(IEnumerable<int> lableIds, Func<int, int?> priceSourceOf)
        {
            // Each label opens its own connections in turn. Failed reports are dropped: for labels
            // 1, 2 and 3 where only 2 has no price, the list holds two reports and the call still
            // succeeds, as it does with an empty list.
            var reports = lableIds.Select(id => GetReportLablePriceByLableId(id, priceSourceOf(id)))
                .Where(r => r.IsSuccess).Select(r => r.Entity).ToList();
            return new ResponceEntityModel<List<ReportLablePrice>> { IsSuccess = true, Message = MessageResource.LoadedSuccessfully, Entity = reports };
        }
    }
}
