/*
 * Reads and edits a store's per-label settings in storelableprice, one connection per call.
 */
using Dapper;
using DomainLayer;
using InfrastructureLayer.Models.Responce;
using InfrastructureLayer.Resource;
using System;

namespace ApplicationLayer.SroreService
{
    public class StoreService
    {
        // The store's own settings for the label (its name, price changes, status and price
        // source), or null when it has none.
        public StoreLablePrice GetHobabLablePriceStore(int storeId, int lableId)
        {
            using (var db = Db.Open())
            {
                // Database errors reach the caller; null means the store has no row for that
                // label.
                return db.QueryFirstOrDefault<StoreLablePrice>("SELECT * FROM storelableprice WHERE storeid = @storeId AND lablepriceid = @lableId", new { storeId, lableId });
            }
        }

        public ResponceModel UpdateLablePriceChange(StoreLablePrice entity)
        {
            try
            {
                using (var db = Db.Open())
                {
                    // Only the two price changes are written, by the row's Id; other properties of
                    // entity are ignored, and a null change is stored as NULL.
                    bool updated = db.Execute("UPDATE storelableprice SET pricechangessale = @PriceChangesSale, pricechangesbuy = @PriceChangesBuy WHERE id = @Id", entity) > 0;
                    return new ResponceModel { IsSuccess = updated, Message = updated ? "" : MessageResource.NotFoundRecord };
                }
            }
            catch (Exception)
            {
                return new ResponceModel { IsSuccess = false, Message = ErrorMessageResource.Catch };
            }
        }
    }
}
