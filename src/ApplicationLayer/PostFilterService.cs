/*
 * Looks up the message filters of a channel and applies one filter's items to a message text to
 * pull out prices. Each PostFilterItem pairs a label id with a regular expression. Matching every
 * item against the message yields a map from label id to the captured price text, which stays a
 * string for the caller to parse.
 */
using Dapper;
using DomainLayer;
using InfrastructureLayer.Models.Responce;
using InfrastructureLayer.Resource;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace ApplicationLayer
{
    public class PostFilterService
    {
        // The channel's filters; Entity is never null, IsSuccess only when there is one.
        public ResponceEntityModel<List<PostFilter>> GetListByUserNameChannel(string userName)
        {
            try
            {
                using (var db = Db.Open())
                {
                    // Both sides are lowered, so a channel user name matches regardless of letter
                    // case.
                    var filters = db.Query<PostFilter>("SELECT * FROM postfilter WHERE lower(channelusername) = lower(@userName) ORDER BY id", new { userName }).ToList();
                    return new ResponceEntityModel<List<PostFilter>> { IsSuccess = filters.Count > 0, Message = filters.Count > 0 ? MessageResource.LoadedSuccessfully : MessageResource.NotFoundRecord, Entity = filters };
                }
            }
            catch (Exception)
            {
                return new ResponceEntityModel<List<PostFilter>> { IsSuccess = false, Message = ErrorMessageResource.Catch, Entity = new List<PostFilter>() };
            }
        }

        // Runs each item of the filter on the message: the label id against the first group of
        // the item's expression.
        public ResponceEntityModel<Dictionary<int, string>> ExtractPriceInChannelMessageById(int postFilterId, string message)
        {
            try
            {
                using (var db = Db.Open())
                {
                    var found = new Dictionary<int, string>();
                    // Items run in id order; when two items share a label id and both match, the
                    // later item's capture replaces the earlier one.
                    foreach (var item in db.Query<PostFilterItem>("SELECT * FROM postfilteritem WHERE postfilterid = @postFilterId ORDER BY id", new { postFilterId }))
                    {
                        // An invalid or null pattern, or a null message, throws here, and the
                        // catch turns the whole call into a failure, dropping matches already
                        // found.
                        var match = Regex.Match(message, item.Regex);
                        if (match.Success)
                        {
                            found[item.LableId] = match.Groups[1].Value;
                        }
                    }
                    return new ResponceEntityModel<Dictionary<int, string>> { IsSuccess = found.Count > 0, Message = found.Count > 0 ? MessageResource.LoadedSuccessfully : "هیچ قیمتی با این فیلتر در پیام یافت نشد.", Entity = found };
                }
            }
            catch (Exception)
            {
                return new ResponceEntityModel<Dictionary<int, string>> { IsSuccess = false, Message = ErrorMessageResource.Catch };
            }
        }
    }
}
