/*
 * One label's price report, as filled by ReportLablePriceService.
 */
using System;

namespace DomainLayer
{
    public class ReportLablePrice
    {
        public int LableId { get; set; }
        public double NewPrice { get; set; }
        public double PrePrice { get; set; }
        public double MinPrice { get; set; }
        public double MaxPrice { get; set; }
        public double Diff { get; set; }
        /// <summary>
        /// The rounded percent change as text, "0" when the previous price is 0.
        /// </summary>
        public string Diff_percent { get; set; }
        /// <summary>
        /// "up", "down" or "equal", by the sign of Diff.
        /// </summary>
        public string DirectionPrice { get; set; }
        public string LableEnName { get; set; }
        public string LableFaName { get; set; }
        public double? BuyPrice { get; set; }
        public double? SalePrice { get; set; }
        public string PerDateCreateNewPrice { get; set; }
        public DateTime DateTimeCreateNewPrice { get; set; }
    }
}
