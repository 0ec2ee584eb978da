/*
 * A source that prices come from; reports fall back to the one marked IsDefault.
 */
namespace DomainLayer
{
    public class PriceSource
    {
        public int ID { get; set; }
        public string Name { get; set; }
        public bool IsDefault { get; set; }
    }
}
