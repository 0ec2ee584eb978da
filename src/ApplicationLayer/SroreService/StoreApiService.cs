/*
 * Manages rows of storeapi, each a token tied to a store, a list of label ids and an expiry date,
 * and counts calls per token and client address in storeapilog. GetByToken refuses unknown or
 * expired tokens. The log upsert keeps one row per token and address whose count grows with every
 * call. Most methods turn errors into a failed response, but GetByToken lets them propagate.
 */
using Dapper;
using DomainLayer;
using InfrastructureLayer.HelperClass;
using InfrastructureLayer.Models.Responce;
using InfrastructureLayer.Resource;
using System;

namespace ApplicationLayer.SroreService
{
    // A store's API tokens, their expiry and the log of who called them.
    public class StoreApiService
    {
        public ResponceModel Insert(StoreApi storeApi)
        {
            try
            {
                using (var db = Db.Open())
                {
                    // Dapper takes each value from the StoreApi property of the same name, so
                    // token and expiry are stored as the caller built them; success carries an
                    // empty message.
                    db.Execute("INSERT INTO storeapi (storeid, expiredate, lableids, token) VALUES (@StoreId, @ExpireDate, @LableIds, @Token)", storeApi);
                    return new ResponceModel { IsSuccess = true, Message = "" };
                }
            }
            catch (Exception)
            {
                return new ResponceModel { IsSuccess = false, Message = ErrorMessageResource.Catch };
            }
        }

        public ResponceEntityModel<StoreApi> GetInfoStoreApiById(int id)
        {
            try
            {
                using (var db = Db.Open())
                {
                    var storeApi = db.QueryFirstOrDefault<StoreApi>("SELECT * FROM storeapi WHERE id = @id", new { id });
                    return new ResponceEntityModel<StoreApi> { IsSuccess = storeApi != null, Message = storeApi != null ? "" : MessageResource.NotFoundRecord, Entity = storeApi };
                }
            }
            catch (Exception)
            {
                return new ResponceEntityModel<StoreApi> { IsSuccess = false, Message = ErrorMessageResource.Catch };
            }
        }

        public ResponceModel UpdateExpDate(int id, string expPerDate)
        {
            try
            {
                using (var db = Db.Open())
                {
                    // The Shamsi date text is converted before the update; a date the converter
                    // rejects ends in the catch like a database error.
                    bool updated = db.Execute("UPDATE storeapi SET expiredate = @expireDate WHERE id = @id", new { id, expireDate = ConvertCalendar.ShamsiToMiladi(expPerDate) }) > 0;
                    return new ResponceModel { IsSuccess = updated, Message = updated ? "" : MessageResource.NotFoundRecord };
                }
            }
            catch (Exception)
            {
                return new ResponceModel { IsSuccess = false, Message = ErrorMessageResource.Catch };
            }
        }

        // The token's store API, or null for an unknown token or one whose expiry day has passed.
        public StoreApi GetByToken(string token)
        {
            using (var db = Db.Open())
            {
                var storeApi = db.QueryFirstOrDefault<StoreApi>("SELECT * FROM storeapi WHERE token = @token", new { token });
                // Only the date part counts, so a token expiring today works for the whole of
                // today and fails from tomorrow.
                return storeApi != null && storeApi.ExpireDate.Date >= DateTime.Today ? storeApi : null;
            }
        }

        // Counts the calls of a store API from each address.
        public ResponceModel InsertOrUpdateStoreApiLog(int storeApiId, string ip)
        {
            try
            {
                using (var db = Db.Open())
                {
                    // Insert and increment run as one statement relying on a unique key over
                    // storeapiid and ip: the first call from an address stores 1, and the third
                    // returns 3, which goes into the message.
                    int count = db.ExecuteScalar<int>("INSERT INTO storeapilog (storeapiid, ip, count, lastdatetime) VALUES (@storeApiId, @ip, 1, @now) " +
                        "ON CONFLICT (storeapiid, ip) DO UPDATE SET count = storeapilog.count + 1, lastdatetime = excluded.lastdatetime RETURNING count",
                        new { storeApiId, ip, now = DateTime.Now });
                    return new ResponceModel { IsSuccess = true, Message = $"درخواست شماره {count} از {ip} ثبت شد." };
                }
            }
            catch (Exception)
            {
                return new ResponceModel { IsSuccess = false, Message = ErrorMessageResource.Catch };
            }
        }
    }
}
