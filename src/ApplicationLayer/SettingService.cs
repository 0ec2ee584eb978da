/*
 * Reads and changes values of the name and value rows in the setting table. Reading throws on a
 * database error, while writing reports it as a failed response.
 */
using Dapper;
using InfrastructureLayer.Models.Responce;
using InfrastructureLayer.Resource;
using System;

namespace ApplicationLayer
{
    public class SettingService
    {
        // The setting's value, or null when there is no setting of that name.
        public string GetItemByName(string name)
        {
            using (var db = Db.Open())
            {
                // Null also comes back when the row exists but its value is null.
                return db.QueryFirstOrDefault<string>("SELECT value FROM setting WHERE name = @name", new { name });
            }
        }

        public ResponceModel SetValueForItem(string name, string value)
        {
            try
            {
                using (var db = Db.Open())
                {
                    // Only an existing setting is changed; an unknown name updates no row, is
                    // reported as not found and is not created.
                    bool updated = db.Execute("UPDATE setting SET value = @value WHERE name = @name", new { name, value }) > 0;
                    return new ResponceModel { IsSuccess = updated, Message = updated ? "تغییرات با موفقیت انجام شد." : MessageResource.NotFoundRecord };
                }
            }
            catch (Exception)
            {
                return new ResponceModel { IsSuccess = false, Message = ErrorMessageResource.Catch };
            }
        }
    }
}
