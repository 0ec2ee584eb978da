/*
 * A channel's named filter, and its items, each tying a label id to an expression that captures
 * that label's price.
 */
namespace DomainLayer
{
    public class PostFilter
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public bool IsActive { get; set; }
        public string ChannelUserName { get; set; }
    }

    public class PostFilterItem
    {
        public int Id { get; set; }
        public int PostFilterId { get; set; }
        public int LableId { get; set; }
        // The first group of this expression is the price.
        public string Regex { get; set; }
    }
}
