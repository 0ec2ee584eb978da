/*
 * Records prices of labels and reads or prunes them by time window, each method on its own
 * connection. Insert checks the amount and the label before writing and fills in the default price
 * source when none is given. The cleanup finds, per price source, prices that repeat the one
 * before them on a Shamsi day, and either counts or deletes them.
 */
using Dapper;
using DomainLayer;
using InfrastructureLayer.HelperClass;
using InfrastructureLayer.Models.Responce;
using InfrastructureLayer.Resource;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;

namespace ApplicationLayer
{
    public class PriceService
    {
        // Stores one price of a label; a null or 0 source is the default price source.
        public async Task<ResponceModel> InsertAsync(int lableId, string priceAmount, string receivedDataFrom, int? priceSourceId = null)
        {
            try
            {
                // Parsed with the invariant culture and NumberStyles.Float: "1234.5" and "1e3" are
                // accepted, while a thousands separator as in "1,234" fails before any database
                // access.
                if (!double.TryParse(priceAmount, NumberStyles.Float, CultureInfo.InvariantCulture, out double price))
                {
                    return new ResponceModel { IsSuccess = false, Message = "مبلغ وارد شده عدد نمیباشد." };
                }

                using (var db = Db.Open())
                {
                    if (await db.ExecuteScalarAsync<int>("SELECT count(*) FROM lableprice WHERE id = @lableId", new { lableId }) == 0)
                    {
                        return new ResponceModel { IsSuccess = false, Message = "لیبل یافت نشد." };
                    }

                    // GetDefaultPriceSource opens its own connection; with no default source the
                    // price is stored with a null source.
                    if (priceSourceId == null || priceSourceId == 0)
                    {
                        priceSourceId = PriceSourceService.GetDefaultPriceSource()?.ID;
                    }

                    await db.ExecuteAsync("INSERT INTO prices (lableid, price, datetimecreate, receiveddatafrom, pricesourceid) VALUES (@lableId, @price, @now, @receivedDataFrom, @priceSourceId)",
                        new { lableId, price, now = DateTime.Now, receivedDataFrom, priceSourceId });
                    return new ResponceModel { IsSuccess = true, Message = "قیمت با موفقیت ثبت شد." };
                }
            }
            catch (Exception)
            {
                return new ResponceModel { IsSuccess = false, Message = ErrorMessageResource.Catch };
            }
        }

        // The label's prices of that day between the two hours, oldest first.
        public ResponceEntityModel<List<Prices>> GetReportPriceInDate(int lableId, DateTime date, int fromHour, int toHour)
        {
            try
            {
                using (var db = Db.Open())
                {
                    // BETWEEN includes both ends: for fromHour 8 and toHour 12 the window is
                    // 08:00:00 to 12:00:00 of date, and a toHour of 24 reaches the next midnight.
                    // An empty result is still a success.
                    var rows = db.Query<Prices>("SELECT * FROM prices WHERE lableid = @lableId AND datetimecreate BETWEEN @from AND @to ORDER BY datetimecreate, id",
                        new { lableId, from = date.Date.AddHours(fromHour), to = date.Date.AddHours(toHour) }).ToList();
                    return new ResponceEntityModel<List<Prices>> { IsSuccess = true, Message = MessageResource.LoadedSuccessfully, Entity = rows };
                }
            }
            catch (Exception)
            {
                return new ResponceEntityModel<List<Prices>> { IsSuccess = false, Message = ErrorMessageResource.Catch };
            }
        }

        // On the given Shamsi day, a price that repeats the one just before it (of the same
        // source) is extra. The extra rows are only counted, unless areYouSure.
        public ResponceModel RemoveExtraPrices(string perDate, int lableId, bool areYouSure)
        {
            try
            {
                // The Shamsi date becomes the Gregorian midnight that starts the day; the query
                // takes the half-open window up to the next midnight.
                DateTime day = ConvertCalendar.ShamsiToMiladi(perDate);
                using (var db = Db.Open())
                {
                    var rows = db.Query<Prices>("SELECT * FROM prices WHERE lableid = @lableId AND datetimecreate >= @day AND datetimecreate < @nextDay ORDER BY datetimecreate, id",
                        new { lableId, day, nextDay = day.AddDays(1) });
                    // Rows keep their time order inside each source group, and Zip pairs each row
                    // with the one before it. For one source priced 100, 100, 101, 100 the pairs
                    // are (100,100), (101,100) and (100,101), so only the second row is extra;
                    // equal prices that are not adjacent stay.
                    var extraIds = rows.GroupBy(p => p.PriceSourceId)
                        .SelectMany(source => source.Skip(1).Zip(source, (current, previous) => new { current, previous }))
                        .Where(pair => pair.current.Price == pair.previous.Price)
                        .Select(pair => pair.current.Id).ToArray();

                    if (!areYouSure)
                    {
                        return new ResponceModel { IsSuccess = true, Message = $"{perDate}: {extraIds.Length} قیمت تکراری یافت شد." };
                    }

                    // The ids go as one array to ANY, so every extra row goes in a single
                    // statement; an empty array deletes nothing.
                    db.Execute("DELETE FROM prices WHERE id = ANY(@extraIds)", new { extraIds });
                    return new ResponceModel { IsSuccess = true, Message = $"{perDate}: {extraIds.Length} قیمت تکراری حذف شد." };
                }
            }
            catch (Exception)
            {
                return new ResponceModel { IsSuccess = false, Message = ErrorMessageResource.Catch };
            }
        }
    }
}
