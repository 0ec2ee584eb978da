/*
 * A label as stored in lableprice, with its names and price offsets.
 */
namespace DomainLayer
{
    public class LablePrice
    {
        public int Id { get; set; }
        public string EnName { get; set; }
        public string FaName { get; set; }
        /// <summary>
        /// Added to the newest price for a report's SalePrice; null counts as 0.
        /// </summary>
        public double? PriceChanges { get; set; }
        public double? PriceChangesBuy { get; set; }
        public bool StatusLable { get; set; }
        public string Currency { get; set; }
    }
}
