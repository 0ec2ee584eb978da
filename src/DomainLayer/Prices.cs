/*
 * One stored price of a label at a moment, from one price source.
 */
using System;

namespace DomainLayer
{
    public class Prices
    {
        public int Id { get; set; }
        public int LableId { get; set; }
        public double Price { get; set; }
        public DateTime DateTimeCreate { get; set; }
        public string ReceivedDataFrom { get; set; }
        public int PriceSourceId { get; set; }
    }
}
