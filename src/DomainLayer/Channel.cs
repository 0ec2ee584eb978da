/*
 * Rows of channel and lastmessageidchannelnotedite, filled by Dapper from columns of matching
 * names.
 */
namespace DomainLayer
{
    public class Channel
    {
        public int Id { get; set; }
        public long ChatId { get; set; }
        public int? StoreId { get; set; }
    }

    public class LastMessageIdChannelNotEdite
    {
        public int Id { get; set; }
        public int ChannelId { get; set; }
        public int? MessageId { get; set; }
    }
}
