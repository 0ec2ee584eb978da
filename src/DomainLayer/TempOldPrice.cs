namespace DomainLayer
{
    public class TempOldPrice
    {
        public int LableId { get; set; }
        public string Price { get; set; }
        public string LableName { get; set; }
        public string Category { get; set; }
        public double PriceNum { get; set; }
    }
}
