/*
 * A store's own settings for one label; a null PriceSourceId makes reports use the default source.
 */
namespace DomainLayer
{
    public class StoreLablePrice
    {
        public int Id { get; set; }
        public int StoreId { get; set; }
        public int LablePriceId { get; set; }
        public string CustomName { get; set; }
        public double? PriceChangesSale { get; set; }
        public double? PriceChangesBuy { get; set; }
        public bool StatusLable { get; set; }
        public int? PriceSourceId { get; set; }
    }
}
