/*
 * Reads channels and the per-channel rows of lastmessageidchannelnotedite through Dapper, opening
 * a fresh connection from Db for each call and closing it when the using block ends. GetById lets
 * database errors reach the caller. The other two methods catch any exception and report it as a
 * failed response with the common catch message.
 */
using Dapper;
using DomainLayer;
using InfrastructureLayer.Models.Responce;
using InfrastructureLayer.Resource;
using System;

namespace ApplicationLayer
{
    public class ChannelService
    {
        public Channel GetById(int id)
        {
            using (var db = Db.Open())
            {
                // Returns null when no channel has this id; a connection or query error is thrown,
                // not wrapped.
                return db.QueryFirstOrDefault<Channel>("SELECT * FROM channel WHERE id = @id", new { id });
            }
        }

        // The channel's newest recorded message whose buttons are still on.
        public ResponceEntityModel<LastMessageIdChannelNotEdite> GetById_LastMessageIdChannelNotEdite(int channelId)
        {
            try
            {
                using (var db = Db.Open())
                {
                    // Sorting by id descending and taking one row picks the most recently inserted
                    // row for the channel, not the one with the largest message id.
                    var last = db.QueryFirstOrDefault<LastMessageIdChannelNotEdite>("SELECT * FROM lastmessageidchannelnotedite WHERE channelid = @channelId ORDER BY id DESC LIMIT 1", new { channelId });
                    return new ResponceEntityModel<LastMessageIdChannelNotEdite> { IsSuccess = last != null, Message = last != null ? MessageResource.LoadedSuccessfully : MessageResource.NotFoundRecord, Entity = last };
                }
            }
            catch (Exception)
            {
                return new ResponceEntityModel<LastMessageIdChannelNotEdite> { IsSuccess = false, Message = ErrorMessageResource.Catch };
            }
        }

        public ResponceModel Delete_LastMessageIdChannelNotEdite(int id)
        {
            try
            {
                using (var db = Db.Open())
                {
                    // Deletes by the row's own id, not by channel id; zero affected rows is
                    // reported as not found.
                    bool deleted = db.Execute("DELETE FROM lastmessageidchannelnotedite WHERE id = @id", new { id }) > 0;
                    return new ResponceModel { IsSuccess = deleted, Message = deleted ? "Deleted" : MessageResource.NotFoundRecord };
                }
            }
            catch (Exception)
            {
                return new ResponceModel { IsSuccess = false, Message = ErrorMessageResource.Catch };
            }
        }
    }
}
