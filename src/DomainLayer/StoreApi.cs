/*
 * A store's API token with its expiry and label list, and the per-address call counter for a
 * token.
 */
using System;

namespace DomainLayer
{
    public class StoreApi
    {
        public int Id { get; set; }
        public int? StoreId { get; set; }
        public DateTime ExpireDate { get; set; }
        public string LableIds { get; set; }
        public string Token { get; set; }
    }

    public class StoreApiLog
    {
        public int StoreApiId { get; set; }
        public string Ip { get; set; }
        public int Count { get; set; }
        public DateTime LastDateTime { get; set; }
    }
}
