/*
 * Compares a new price with the last one kept for a label and category, and stores the latest
 * price so later calls can tell whether a price rose, fell or stayed. Reading the direction leaves
 * the stored row as it is; only InsertOrUpdate changes it.
 */
using Dapper;
using DomainLayer;
using InfrastructureLayer.Models.Responce;
using InfrastructureLayer.Resource;
using System;

namespace ApplicationLayer
{
    // The price each category (a caller's token) was last given for a label.
    public class TempOldPriceService
    {
        public ResponceEntityModel<string> GetDirectionPrice(int lableId, double price, string category)
        {
            try
            {
                using (var db = Db.Open())
                {
                    double? old = db.QueryFirstOrDefault<double?>("SELECT pricenum FROM tempoldprice WHERE lableid = @lableId AND category = @category", new { lableId, category });
                    // No stored row, or a null pricenum, reads as equal; with 100 stored, 105
                    // gives "up" and 95 gives "down".
                    string direction = old == null || price == old ? "equal" : price > old ? "up" : "down";
                    return new ResponceEntityModel<string> { IsSuccess = true, Message = "", Entity = direction };
                }
            }
            catch (Exception)
            {
                return new ResponceEntityModel<string> { IsSuccess = false, Message = ErrorMessageResource.Catch, Entity = "equal" };
            }
        }

        public ResponceModel InsertOrUpdate(TempOldPrice tempOldPrice)
        {
            try
            {
                using (var db = Db.Open())
                {
                    // Needs a unique key over lableid and category: an existing pair has its
                    // price, label name and numeric price overwritten instead of gaining a second
                    // row.
                    db.Execute("INSERT INTO tempoldprice (lableid, category, price, lablename, pricenum) VALUES (@LableId, @Category, @Price, @LableName, @PriceNum) " +
                        "ON CONFLICT (lableid, category) DO UPDATE SET price = excluded.price, lablename = excluded.lablename, pricenum = excluded.pricenum", tempOldPrice);
                    return new ResponceModel { IsSuccess = true, Message = "" };
                }
            }
            catch (Exception)
            {
                return new ResponceModel { IsSuccess = false, Message = ErrorMessageResource.Catch };
            }
        }
    }
}
