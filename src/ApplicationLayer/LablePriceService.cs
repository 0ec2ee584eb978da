/*
 * Loads labels from the lableprice table, one by id or all of them. Each result is wrapped in a
 * response whose IsSuccess and Message tell a found record, a missing one and a database error
 * apart.
 */
using Dapper;
using DomainLayer;
using InfrastructureLayer.Models.Responce;
using InfrastructureLayer.Resource;
using System;
using System.Collections.Generic;
using System.Linq;

namespace ApplicationLayer
{
    public class LablePriceService
    {
        public ResponceEntityModel<LablePrice> GetById(int id)
        {
            try
            {
                using (var db = Db.Open())
                {
                    var lable = db.QueryFirstOrDefault<LablePrice>("SELECT * FROM lableprice WHERE id = @id", new { id });
                    // A missing id gives IsSuccess false with the not-found message and a null
                    // Entity; an error gives the catch message instead.
                    return new ResponceEntityModel<LablePrice> { IsSuccess = lable != null, Message = lable != null ? MessageResource.LoadedSuccessfully : MessageResource.NotFoundRecord, Entity = lable };
                }
            }
            catch (Exception)
            {
                return new ResponceEntityModel<LablePrice> { IsSuccess = false, Message = ErrorMessageResource.Catch };
            }
        }

        public ResponceEntityModel<List<LablePrice>> GetAll()
        {
            try
            {
                using (var db = Db.Open())
                {
                    var lables = db.Query<LablePrice>("SELECT * FROM lableprice ORDER BY id").ToList();
                    // An empty table still counts as success, with an empty list ordered by id.
                    return new ResponceEntityModel<List<LablePrice>> { IsSuccess = true, Message = MessageResource.LoadedSuccessfully, Entity = lables };
                }
            }
            catch (Exception)
            {
                return new ResponceEntityModel<List<LablePrice>> { IsSuccess = false, Message = ErrorMessageResource.Catch };
            }
        }
    }
}
